/*
 * Saves objects as indented XML that is encrypted and stored as one base64 line, and loads them
 * back; Load also has a binary path. Callers pass names without an extension, and Save and Load
 * append the extension for the chosen method. Loading tries the XML file first. When that yields
 * null, it falls back to the default save type, because missing files and failed XML reads return
 * null rather than throwing.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Briralio
{
	public class SerializationProvider_Standard : SerializationProvider
	{
		private XmlSerializerNamespaces XSN;

		public SerializationProvider_Standard () : this(SerializationMethod.Xml) {}
		public SerializationProvider_Standard (SerializationMethod method) : base(method) 
		{
		}

		public override void Cleanup ()
		{
			
		}

		public override void SerializeToFile<T> (T obj, string fileName, string directory, bool overwrite = true)
		{
			// A missing directory is not created. The call returns without saving or firing
			// OnSerializeGlobal, and it writes XML whatever DefaultSaveType is.
			if(!Directory.Exists(directory))
				return;

			FireOnSerialize();

			Save<T>(obj, fileName, directory, SerializationMethod.Xml, overwrite);
		}

		private void Save<T> (T obj, string fileName, string directory, SerializationMethod method, bool overwrite = true)
		{
			string currentFileName = fileName + GetFileExtension(method);
			string path = Path.Combine(directory, currentFileName);

			// With overwrite off, an existing file gets a numbered name, so save.xml becomes
			// save[1].xml.
			if(!overwrite && File.Exists(path))
				path = GetPathPreventingOverwrite(directory, currentFileName);

			if(ShouldLog)
				m_Logger.Log(LOG_TAG, string.Format(SAVE_LOG_FORMAT, typeof(T).Name, currentFileName, path));
			
			// Only SerializationException is wrapped, with the object and directory in the
			// message. Other I/O errors propagate unchanged.
			try {
				switch(method) {
				case SerializationMethod.Binary:
					using(FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Write)) {
						BinaryFormatter formatter = new BinaryFormatter();
						formatter.Serialize(fs, obj);
					}
					break;
				case SerializationMethod.Xml:
					SaveXmlEncrypt(obj, path);
					break;
				default:
					throw new Exception("Invalid Formatter option");
				}
			} catch (SerializationException e) {
				string error = string.Format("Unable to serialize {0} into file {1}", obj, directory);
				throw new Exception(error, e);
			}
		}

		private void SaveXmlEncrypt<T> (T obj, string path) {
			// The namespaces object is built once and reused. Its empty prefix mapping keeps
			// xmlns:xsi and xmlns:xsd attributes off the root element.
			if(XSN == null) 
				CreateXmlSerializerNamespaces();

			var serializer = new XmlSerializer(typeof(T));
			using (var stream = new MemoryStream())
			{
				XmlWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
				writer.Settings?.OmitXmlDeclaration = true;
				(writer as XmlTextWriter).Formatting = Formatting.Indented;
				(writer as XmlTextWriter).Indentation = 4;

				serializer.Serialize(writer, obj, XSN);
				stream.Flush();
				// The stream must be rewound before reading, or the reader would start at the end
				// and return empty text.
				stream.Position = 0;

				string text;
				text = new System.IO.StreamReader(stream, Encoding.UTF8).ReadToEnd();

				System.IO.FileStream file = new System.IO.FileStream(path, FileMode.Create);
				System.IO.StreamWriter sw = new System.IO.StreamWriter(file);

				// The whole XML document becomes a single encrypted base64 line, which
				// LoadXmlDecrypt reads back with ReadToEnd.
				sw.WriteLine(EncryptData(text));

				writer.Close();
				sw.Close();
				file.Close();
			}
		}

		private void SaveXml<T> (T obj, string path) {
			if(XSN == null) 
				CreateXmlSerializerNamespaces();

			var serializer = new XmlSerializer(typeof(T));
			Stream stream = new FileStream(path, FileMode.Create);
			XmlWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
			writer.Settings?.OmitXmlDeclaration = true;
			(writer as XmlTextWriter).Formatting = Formatting.Indented;
			(writer as XmlTextWriter).Indentation = 4;
			serializer.Serialize(writer, obj, XSN);
			writer.Close();
		}

		public override T DeserializeFromFile<T> (string path)
		{
			T result = default(T);

			// XML is tried first, so a path of saves/slot1 is looked up as saves/slot1.xml. When
			// DefaultSaveType is Binary, a null result retries saves/slot1.dat.
			result = Load<T>(path, SerializationMethod.Xml);
			
			if(result == null) {
				result = Load<T>(path, DefaultSaveType);
			}

			return result;
		}

		private T Load<T> (string directory, SerializationMethod method) where T : class
		{
			string currentFileName = directory + GetFileExtension(method);

			if(ShouldLog)
				m_Logger.Log(LOG_TAG, string.Format(LOAD_LOG_FORMAT, typeof(T).Name, currentFileName));

			// A missing file yields null rather than an exception, which is what lets
			// DeserializeFromFile fall back.
			if(!(File.Exists(currentFileName)))
				return default(T);
		
			try {
				switch(method) {
				case SerializationMethod.Binary:
					using(FileStream fs = new FileStream(currentFileName, FileMode.Open, FileAccess.Read)) {
						IFormatter formatter = new BinaryFormatter();
						formatter.Binder = new SaveDataBinder();
						var serializedObj = formatter.Deserialize(fs);
						// A file holding another type raises ArgumentException instead of
						// returning a wrong object.
						if(!(serializedObj is T))
							throw new ArgumentException("Bad Data File");
						else
							return serializedObj as T;
					}
				case SerializationMethod.Xml:
					return LoadXmlDecrypt<T>(currentFileName); 
				default:
					throw new Exception("Invalid Formatter option");
				}
			} catch (SerializationException e) {
				string error = string.Format("Unable to deserialize {0} from file {1}", typeof(T), currentFileName);
				throw new Exception(error, e);
			}
		}

		public T LoadXml<T> (string path) 
		{
			var serializer = new XmlSerializer(typeof(T));

			Stream reader = new FileStream(path, FileMode.Open);
			// Clearing XmlResolver stops the reader from fetching external DTDs or entities. A
			// failed read is logged and returns default.
			using(XmlReader xmlReader = new XmlTextReader(reader) { XmlResolver = null }) {
				try {
					
					T ret =  (T) serializer.Deserialize(xmlReader);

					return ret;

				} catch {
					Debug.LogError("Failed to deserialize data at " + path);
				}
			}

			return default(T);
		}

		public T LoadXmlDecrypt<T> (string path)
		{
			T result;
			result = default(T);

			if(!File.Exists(path)) {
				Debug.LogWarning("File " + path + " does not exist!");
				return default(T);
			}

			string decryptedText;

			using(StreamReader sr = new StreamReader(path)) {
				try {
					// Decryption failures, including text that is not valid base64, are logged and
					// give default(T).
					decryptedText = DecryptData(sr.ReadToEnd());
				} catch {
					Debug.LogError("Failed to deserialize data at " + path);
					return result;
				}
			}

			MemoryStream tempStream = new MemoryStream();
			using(StreamWriter tempWriter = new StreamWriter(tempStream)) {
				try {
					// AutoFlush pushes the text into tempStream before it is rewound to position 0
					// for the serializer. Deserialization errors are logged and leave result at
					// default.
					tempWriter.AutoFlush = true;
					tempWriter.WriteLine(decryptedText);

					//Read the data from the stream back into the xmlserializer.
					tempStream.Position = 0;

					var serializer = new XmlSerializer(typeof(T));
					result = (T)serializer.Deserialize(tempStream);
				} catch {
					Debug.LogError("Failed to deserialize data at " + path);
				}
			}

			return result;
		}

		public T LoadXmlFromText<T> (string text)
		{
			var serializer = new XmlSerializer(typeof(T));

			// Unlike the file loaders, this lets deserialization exceptions reach the caller.
			return (T) serializer.Deserialize(new StringReader(text));
		}

		#region Private Methods

		private void CreateXmlSerializerNamespaces ()
		{
			XSN = new XmlSerializerNamespaces();
			XSN.Add("", "");
			XmlWriterSettings ws = new XmlWriterSettings() {
				OmitXmlDeclaration = true,
			};
		}

		//Edits the path in some way that will prevent overwriting an existing file. Adds a number to the end of the name
		private string GetPathPreventingOverwrite (string path, string fileName)
		{
			int inc = 1;

			string currentFileName = fileName;
			string[] parts = currentFileName.Split('.');
			string extension = "." + parts[parts.Length - 1];

			string fileNameNoExtension = currentFileName.Substring(0, currentFileName.Length - extension.Length);

			// Counts upward until a free name exists: with save.xml and save[1].xml present, the
			// result is save[2].xml. Only the text after the last dot is treated as the extension.
			while(File.Exists(Path.Combine(path, currentFileName))) {
				currentFileName = fileNameNoExtension + "[" + inc + "]" + extension;
				inc++;
			}
			return Path.Combine(path, currentFileName);
		}
		#endregion
	}
}
