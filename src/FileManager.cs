/*
 * Reads and writes whole text files by name: in the persistent folder a name becomes
 * persistentDataPath/name.txt and its backup name_backup.txt, while Resources lookups use the bare
 * name, or name_backup, with no extension, as Resources.Load expects. Save refuses the Resources
 * folder, and an existing file when overrideOldSave is false, logging an error and returning
 * false. Load gives null and Exists gives false when nothing is found.
 */
using System.IO;
using UnityEngine;

namespace ALLETOR
{
	/// <summary>
	/// Text files by name: "name.txt" in the persistent-data folder (written and read), or the text
	/// asset "name" in Resources (read only). A backup is the same name with "_backup".
	/// </summary>
	public static class FileManager
	{
		public enum DirectoryType
		{
			Persistent,
			Resources
		}

		public enum FileType
		{
			Normal,
			Backup
		}

		private const string Extension = ".txt";
		private const string BackupSuffix = "_backup";

		public static bool Save(string fileName, string contents, DirectoryType directoryType = DirectoryType.Persistent, FileType fileType = FileType.Normal, bool overrideOldSave = true, bool createBackup = false)
		{
			if (directoryType == DirectoryType.Resources)
			{
				Logger.LogError("FileManager: Resources are read only, " + fileName + " not saved");
				return false;
			}

			string path = GetPersistentPath(fileName, fileType);
			// The check covers only the main file; a backup written later always replaces any
			// older backup.
			if (!overrideOldSave && File.Exists(path))
			{
				Logger.LogError("FileManager: " + path + " exists, not overridden");
				return false;
			}

			// Only IOException is caught and turned into false; the main file is written before
			// the backup, so a failed backup write still returns false with the main file already
			// replaced.
			try
			{
				File.WriteAllText(path, contents);
				if (createBackup)
				{
					File.WriteAllText(GetPersistentPath(fileName, FileType.Backup), contents);
				}
			}
			catch (IOException e)
			{
				Logger.LogException(e);
				return false;
			}

			return true;
		}

		/// <summary>
		/// The file's text, or null when there is no such file.
		/// </summary>
		public static string Load(string fileName, DirectoryType directoryType = DirectoryType.Persistent, FileType fileType = FileType.Normal)
		{
			if (directoryType == DirectoryType.Resources)
			{
				TextAsset asset = UnityEngine.Resources.Load<TextAsset>(GetName(fileName, fileType));
				return asset != null ? asset.text : null;
			}

			string path = GetPersistentPath(fileName, fileType);
			return File.Exists(path) ? File.ReadAllText(path) : null;
		}

		public static bool Exists(string fileName, DirectoryType directoryType = DirectoryType.Persistent, FileType fileType = FileType.Normal)
		{
			if (directoryType == DirectoryType.Resources)
			{
				return UnityEngine.Resources.Load<TextAsset>(GetName(fileName, fileType)) != null;
			}

			return File.Exists(GetPersistentPath(fileName, fileType));
		}

		private static string GetName(string fileName, FileType fileType)
		{
			// For example "progress" with Backup gives "progress_backup", and with Normal stays
			// "progress".
			return fileType == FileType.Backup ? fileName + BackupSuffix : fileName;
		}

		private static string GetPersistentPath(string fileName, FileType fileType)
		{
			// For example "progress" with Normal gives persistentDataPath/progress.txt.
			return Path.Combine(Application.persistentDataPath, GetName(fileName, fileType) + Extension);
		}
	}
}
