using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a scene by build index and hands it its data: once the scene is loaded (after the new
/// objects' Awake, before their Start) every object with an OnLevelDataSet(Hashtable) gets the data,
/// an empty Hashtable when none was given.
/// </summary>
public static class SceneLoader
{
	private const string DataMessage = "OnLevelDataSet";

	private static int pendingScene = -1;
	private static Hashtable pendingData;

	/// <summary>
	/// dailyChallenge is set only by the daily start; the data already tells the scene what to play.
	/// </summary>
	public static void LoadLevel(int scene, bool dailyChallenge = false, Hashtable data = null)
	{
		pendingScene = scene;
		pendingData = data != null ? data : new Hashtable();

		SceneManager.sceneLoaded -= OnSceneLoaded;
		SceneManager.sceneLoaded += OnSceneLoaded;

		SceneManager.LoadScene(scene);
	}

	public static void LoadLevel(int scene, Hashtable data)
	{
		LoadLevel(scene, false, data);
	}

	private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		if (scene.buildIndex != pendingScene)
		{
			return;
		}

		SceneManager.sceneLoaded -= OnSceneLoaded;
		Hashtable data = pendingData;
		pendingScene = -1;
		pendingData = null;

		foreach (GameObject receiver in Object.FindObjectsOfType<GameObject>())
		{
			receiver.SendMessage(DataMessage, data, SendMessageOptions.DontRequireReceiver);
		}
	}
}
