using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Briralio
{
	/// <summary>
	/// Base provider whose file methods do nothing and return default. It holds the shared
	/// extension, event and encryption helpers.
	/// </summary>
	public class SerializationProvider : Service
	{
		protected const string BINARY_SUFFIX = ".dat";
		protected const string XML_SUFFIX = ".xml";
		protected const string JSON_SUFFIX = ".json";

		public static event EventHandler OnSerializeGlobal;

		protected const string SAVE_LOG_FORMAT = "<color=green> Saving ({0})<i>{1}</i> at <b>{2}</b> </color>";
		protected const string LOAD_LOG_FORMAT = "<color=green> Loading <i>{0}</i> at <b>{1}</b> </color>";
		protected const string LOG_TAG = "Serialization Provider";
		protected const string NULL = "<color=red>NULL</color>";

		protected static ILogger m_Logger = new Logger(Debug.unityLogger);
		protected static bool ShouldLog { get { return m_Logger.logEnabled; } }

		public SerializationMethod DefaultSaveType { get; private set; }

		/// <summary>
		/// Without an argument the default method is Binary.
		/// </summary>
		public SerializationProvider() : this(SerializationMethod.Binary) {}

		public SerializationProvider (SerializationMethod method)
		{
			DefaultSaveType = method;
		}

		public override void Cleanup ()
		{
			
		}

		/// <summary>
		/// Serializes the object to file.
		/// </summary>
		/// <param name="obj">Object to save.</param>
		/// <param name="fileName">File name.</param>
		/// <param name="directory">Directory Path.</param>
		/// <param name="overwrite">If set to <c>true</c> overwrite.</param>
		/// <typeparam name="T">Object Type.</typeparam>
		public virtual void SerializeToFile<T> (T obj, string fileName, string directory, bool overwrite = true)
		{
			
		}

		/// <summary>
		/// Deserializes from file.
		/// </summary>
		/// <returns>The serialized object.</returns>
		/// <param name="path">Full path.</param>
		public virtual T DeserializeFromFile<T> (string path) where T : class
		{
			return default(T);
		}

		public T DeserializeFromFile<T> (string fileName, string directory) where T : class
		{
			return DeserializeFromFile<T>(Path.Combine(directory, fileName));
		}

		protected void FireOnSerialize ()
		{
			// A local copy keeps the delegate from turning null between the check and the call if
			// the last handler unsubscribes.
			EventHandler handler = OnSerializeGlobal;
			if(handler != null) {
				handler(this, EventArgs.Empty);
			}
		}

		public bool Exists(string path)
		{
			// path is given without an extension. The extension comes from DefaultSaveType.
			return File.Exists(path + GetFileExtension());
		}

		//Edits the path in some way that will prevent overwriting an existing file. Adds a number to the end of the name
		private string GetPathPreventingOverwrite (string path, string fileName)
		{
			int inc = 1;

			string currentFileName = fileName;
			string[] parts = currentFileName.Split('.');
			string extension = "." + parts[parts.Length - 1];

			string fileNameNoExtension = currentFileName.Substring(0, currentFileName.Length - extension.Length);

			while(File.Exists(path + currentFileName)) {
				currentFileName = fileNameNoExtension + "[" + inc + "]" + extension;
				inc++;
			}
			return path + currentFileName;
		}

		protected string GetFileExtension () { return GetFileExtension(DefaultSaveType); }
		protected string GetFileExtension (SerializationMethod method)
		{
			switch(method) {
			case SerializationMethod.Xml:
				return XML_SUFFIX;
			case SerializationMethod.JSON:
				return JSON_SUFFIX;
			default:
				return BINARY_SUFFIX;
			}
		}

		/// <summary>
		/// Uses a rijndael manager to encrypt the passed in text
		/// </summary>
		/// <returns>The data.</returns>
		/// <param name="toEncrypt">Text.</param>
		protected string EncryptData (string toEncrypt)
		{
			// The output is Base64 of the ciphertext. DecryptData takes exactly this form and must
			// use the same key, mode and padding.
			byte[] bytes = Encoding.UTF8.GetBytes(toEncrypt);

			RijndaelManaged RMCrypto = CreateRijndaelManaged();

			ICryptoTransform cryptTransform = RMCrypto.CreateEncryptor();
			byte[] resultArray = cryptTransform.TransformFinalBlock(bytes, 0, bytes.Length);
			return Convert.ToBase64String(resultArray, 0, resultArray.Length);
		}

		/// <summary>
		/// Uses a rijndael manager to decrypt the passed in text
		/// </summary>
		/// <returns>The data.</returns>
		/// <param name="toDecrypt">Text.</param>
		protected string DecryptData(string toDecrypt)
		{
			// Text that is not Base64 throws FormatException. Wrong key or padding throws
			// CryptographicException.
			byte[] bytes = Convert.FromBase64String(toDecrypt);
			RijndaelManaged RMCrypto = CreateRijndaelManaged();

			ICryptoTransform cryptTransform = RMCrypto.CreateDecryptor();
			byte[] resultArray = cryptTransform.TransformFinalBlock(bytes, 0, bytes.Length);
			return Encoding.UTF8.GetString(resultArray);
		}

		private static readonly string PrivateKey = "REPLACE_WITH_16_CHAR_KEY";

		private RijndaelManaged CreateRijndaelManaged ()
		{
			// Only the first 16 UTF-8 bytes become the 128-bit key. A key encoding to fewer than
			// 16 bytes makes Array.Copy throw, and later bytes are ignored.
			byte[] keyArray = Encoding.UTF8.GetBytes(PrivateKey);
			RijndaelManaged RMCrypto = new RijndaelManaged();

			//Set the private key
			byte[] tempKey = new byte[16];
			Array.Copy(keyArray, 0, tempKey, 0, 16);

			RMCrypto.Key = tempKey;

			//Set the mode to use
			RMCrypto.Mode = System.Security.Cryptography.CipherMode.ECB;

			//Pad the data if needed
			RMCrypto.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

			return RMCrypto;
		}
	}
}
