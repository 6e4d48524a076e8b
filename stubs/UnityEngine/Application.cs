// Stand-in for UnityEngine.Application, Screen and SystemInfo: the host plays an Android phone (720x1280) whose folders Player sets.
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11
	}

	public enum SystemLanguage
	{
		English = 10,
		ChineseSimplified = 40,
		ChineseTraditional = 41
	}

	public static class Application
	{
		public static RuntimePlatform platform => RuntimePlatform.Android;

		public static string persistentDataPath => Player.PersistentDataPath;

		public static string dataPath => Player.DataPath;

		public static SystemLanguage systemLanguage => Player.SystemLanguage;

		public static int targetFrameRate { get; set; } = -1;

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Player.QuitRequested = true;
		}

		/// <summary>Loads the scene of that name at the end of the frame.</summary>
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation();
			int index = Player.SceneIndex(levelName);
			if (index < 0) Debug.LogError("Scene '" + levelName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
			else Player.RequestLoad(index, op);
			return op;
		}

		/// <summary>Writes a blank PNG (nothing is drawn here) into persistentDataPath.</summary>
		public static void CaptureScreenshot(string filename)
		{
			string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Player.PersistentDataPath, filename);
			File.WriteAllBytes(path, new Texture2D(1, 1).EncodeToPNG());
		}
	}

	public static class Screen
	{
		public static int width => 720;
		public static int height => 1280;
	}

	public static class SystemInfo
	{
		/// <summary>The stand-in phone's id (fixed).</summary>
		public static string deviceUniqueIdentifier => "a1b2c3d4e5f60718293a4b5c6d7e8f90";
	}
}
