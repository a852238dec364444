/*
 * Routes Unity log output through a custom handler. Each handler captures the handler installed
 * before it, installs itself in its constructor, and forwards every message to the captured one
 * with a prefix. Cleanup puts the captured handler back. The StreamWriter variant also writes each
 * formatted message to logs.txt under the persistent data path.
 */
using UnityEngine;
using System.IO;
using System;
using System.Xml.Serialization;

namespace Briralio
{
	public class LogProvider : Service
	{
		public LogProvider() : base() { }

		public override void Cleanup() { }
	}

	public class LogProvider_Standard : LogProvider
	{
		readonly LogHandler_Std myFileLogHandler;

		public LogProvider_Standard() : base()
		{
			myFileLogHandler = new LogHandler_Std();
		}

		public override void Cleanup() {
			myFileLogHandler.Cleanup();
		}

		class LogHandler_Std : ILogHandler
		{
			const string PREFIX = "🌰";

			/// <summary>
			/// Field initializers run before the constructor body, so this captures the previous
			/// handler before this one is installed and never forwards to itself.
			/// </summary>
			ILogHandler m_DefaultLogHandler = Debug.unityLogger.logHandler;

			public LogHandler_Std() : base()
			{
				Debug.unityLogger.logHandler = this;
			}

			public void LogFormat( LogType logType , UnityEngine.Object context , string format , params object[] args )
			{
				// The prefix is joined to the format string, not the output, so the args still
				// line up with their placeholders.
				m_DefaultLogHandler.LogFormat( logType , context , PREFIX + format , args );
			}

			public void LogException( Exception exception , UnityEngine.Object context )
			{
				// An exception reaches the default handler twice: once as a prefixed error
				// message, then as the exception itself.
				LogFormat( LogType.Error , context , exception.Message );
				m_DefaultLogHandler.LogException( exception , context );
			}

			public void Cleanup()
			{
				Debug.unityLogger.logHandler = m_DefaultLogHandler;
			}
		}
	}

	public class LogProvider_StreamWriter : LogProvider
	{
		FileLogHandler myFileLogHandler;

		public LogProvider_StreamWriter() : base()
		{
			myFileLogHandler = new FileLogHandler();
		}

		public override void Cleanup() {
			myFileLogHandler.Cleanup();
		}

		class FileLogHandler : ILogHandler
		{
			FileStream m_FileStream;
			StreamWriter m_StreamWriter;

			const string PREFIX = "🌰";
			const string FILE_NAME = "logs.txt";

			ILogHandler m_DefaultLogHandler = Debug.unityLogger.logHandler;

			public FileLogHandler() : base()
			{
				string path = Path.Combine( Application.persistentDataPath , FILE_NAME );
				// Create truncates, so each session's log replaces the previous one.
				m_FileStream = new FileStream( path , FileMode.Create , FileAccess.ReadWrite );
				m_StreamWriter = new StreamWriter( m_FileStream );
				Debug.unityLogger.logHandler = this;
			}

			public void LogFormat( LogType logType , UnityEngine.Object context , string format , params object[] args )
			{
				// The file gets the message without the prefix. Flushing every line keeps the file
				// complete up to the last message.
				m_StreamWriter.WriteLine( string.Format( format , args ) );
				m_StreamWriter.Flush();
				m_DefaultLogHandler.LogFormat( logType , context , PREFIX + format , args );
			}

			public void LogException( Exception exception , UnityEngine.Object context )
			{
				LogFormat( LogType.Error , context , exception.Message );
				m_DefaultLogHandler.LogException( exception , context );
			}

			public void Cleanup()
			{
				// The handler is restored and the writer closes the file.
				Debug.unityLogger.logHandler = m_DefaultLogHandler;
				m_StreamWriter.Close();
			}
		}
	}
}
