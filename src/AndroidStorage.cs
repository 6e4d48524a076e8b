using System.IO;
using UnityEngine;

namespace UMU
{
	/// <summary>
	/// The phone's storage folders: the app's internal files folder and the external folder older
	/// versions kept the save in.
	/// </summary>
	public static class AndroidStorage
	{
		public static string GetInternalStoragePath()
		{
			string path = Path.Combine(Application.persistentDataPath, "files");
			Directory.CreateDirectory(path);
			return path;
		}

		public static string GetExternalStoragePath()
		{
			return Path.Combine(Application.persistentDataPath, "external");
		}
	}
}
