using UnityEngine;
using System.IO;
using System;
using System.Xml;
using System.Xml.Serialization;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace MIVEFEN.GoogleDriveAccess
{
	/// <summary>
	/// Helper class to cover some weirdness and complexity of the .NET File API and Unity.
	/// </summary>
	public class FileHelper
	{
		/// <summary>
		/// Generic method to deserialize an XML text to an object when the serializable object type is unknown.
		/// </summary>
		/// <returns>The deserialized object from the XML.</returns>
		/// <param name="text">Text containing the XML information.</param>
		/// <param name="extraTypes">If the object requires any extraTypes to be defined, pass an array of them here for serialization.</param>
		/// <typeparam name="T">The type of serialized object that the XML refers to</typeparam>
		public static T GetFromXMLText <T> (string text, Type[] extraTypes = null)
		{
			T returnType;
			
			using (var reader = new StringReader (text))
			{
				XmlSerializer xmlSerializer;
				if (extraTypes != null)
				{	
					xmlSerializer = new XmlSerializer (typeof(T), extraTypes);
				}
				else
				{
					xmlSerializer = new XmlSerializer (typeof(T));
				}
				XmlReaderSettings settings = new XmlReaderSettings ();
				settings.XmlResolver = null;
				using (XmlReader xmlReader = XmlReader.Create (reader, settings))
				{
					returnType = (T)xmlSerializer.Deserialize (xmlReader);
				}
			}
			return returnType; 
		}

		/// <summary>
		/// Deserialize the object to an XML file via XML text.
		/// </summary>
		/// <returns>The object with the data loaded from the XML file.</returns>
		/// <param name="file">TextAsset of the XML file.</param>
		/// <param name="extraTypes">Optional extra types to pass in to the deserializer.</param>
		/// <typeparam name="T">The type of object that is being deserialized.</typeparam>
		public static T GetFromXMLFile <T> (TextAsset file, Type[] extraTypes = null)
		{
			return GetFromXMLText<T> (file.text, extraTypes);
		}
		
		/// <summary>
		/// Deserialize the object to an XML file via the file's absolute path.
		/// </summary>
		/// <returns>The object with the data loaded from the XML file.</returns>
		/// <param name="filePath">Absolute path to the XML file.</param>
		/// <param name="extraTypes">Optional extra types to pass in to the deserializer.</param>
		/// <typeparam name="T">The type of object that is being deserialized.</typeparam>
		public static T GetFromXMLFile <T> (string filePath, Type[] extraTypes = null)
		{		
			T returnObject;
			
			using (StreamReader file = File.OpenText (filePath))
			{
				returnObject = GetFromXMLText<T>(file.ReadToEnd (), extraTypes);
			}
			
			return returnObject;
		}

		/// <summary>
		/// Returns XML data gathered from the serializable object.
		/// </summary>
		/// <param name="serializableObject">Serializable object.</param>
		/// <param name="extraTypes">Extra types to be included when serializing</param>
		/// <typeparam name="T">Type of object being serialized</typeparam>
		public static string XMLTextFromObject <T> (T serializableObject, System.Type[] extraTypes = null)
		{
			string returnText = null;
			
			using (StringWriter write = new StringWriter ())
			{
				XmlSerializer xmlSerializer;
				
				if (extraTypes != null)
				{
					xmlSerializer = new XmlSerializer (typeof(T), extraTypes);
				}
				else
				{
					xmlSerializer = new XmlSerializer (typeof(T));
				}				

				XmlTextWriter xmlWriter = new XmlTextWriter (write);
				xmlWriter.Formatting = Formatting.Indented;
				xmlWriter.Indentation = 1;
				xmlWriter.IndentChar = '\t';
				
				xmlSerializer.Serialize (xmlWriter, serializableObject);
				xmlWriter.Close ();
				
				returnText = write.ToString ();
			}
			
			return returnText;
		}

		
		/// <summary>
		/// Write the contents of a serializable object to a file
		/// </summary>
		/// <param name="path">Absolute path to the file being written.</param>
		/// <param name="serializableObject">Serializable object to be written.</param>
		/// <param name="extraTypes">Optional extra types to be included when serializing</param>
		/// <typeparam name="T">Type of serializable object being written</typeparam>
		public static void XMLFileFromObject <T> (string path, T serializableObject, System.Type[] extraTypes = null)
		{
			string dirPath = Path.GetDirectoryName (path);
			DirectoryInfo dirInfo = new DirectoryInfo(dirPath); 
			if (!dirInfo.Exists)
			{
				dirInfo.Create ();
			}
			
			if (!File.Exists (path))
			{
				File.Create (path).Dispose ();		
			}

			using (StreamWriter streamWriter = new StreamWriter (path))
			{
				streamWriter.Write (XMLTextFromObject (serializableObject, extraTypes));
			}
		}

		public static void WriteAllText (string path, string text)
		{
			Directory.CreateDirectory (Path.GetDirectoryName (path));
			File.WriteAllText (path, text);
			RefreshIfEditor (path);
		}

		public static string ReadAllText (string path)
		{
			return File.ReadAllText (path);
		}

		public static bool DoesFileExist (string path)
		{
			return File.Exists (path);
		}

		public static void BackupFile (string path)
		{
			if (File.Exists (path))
			{
				string ext = Path.GetExtension (path);
				string name = Path.GetFileNameWithoutExtension (path);

				string backupPath = Path.Combine (Path.GetDirectoryName (path), name + "_backup" + ext);
				File.Copy (path, backupPath, true);
			}
		}
		
		/// <summary>
		/// Clears directory files and other directories.
		/// </summary>
		/// <returns><c>true</c>, The directory existed and was cleared, <c>false</c> The directory did not exist and was not cleared. </returns>
		/// <param name="path">Absolute path to the directory to be cleared</param>
		public static bool ClearDirectory (string path)
		{
			DirectoryInfo dir = new DirectoryInfo (path);
			
			if (dir.Exists)
			{
				foreach (FileInfo file in dir.GetFiles ())
				{
					file.Delete ();
				}
				
				foreach (DirectoryInfo subDir in dir.GetDirectories ())
				{
					subDir.Delete (true);
				}
				
				return true;
			}
			
			return false;
		}		

		public static string GetEditorAssetPath (UnityEngine.Object asset)
		{
			#if UNITY_EDITOR
			return AssetDatabase.GetAssetPath (asset);
			#endif
			return string.Empty;
		}
		
		public static bool IsEditor ()
		{
			return false;
		}
		
		public static void RefreshIfEditor ()
		{
			#if UNITY_EDITOR
			AssetDatabase.Refresh ();
			#endif

		}

		public static void RefreshIfEditor (string assetPath)
		{
			#if UNITY_EDITOR
			AssetDatabase.Refresh ();
			#endif
		}

		public static string GetTag ()
		{
			return "[FileManager] ";
		}
	}
}
