using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Checks the connection by asking the game's server for checkUrl; the callback gets false when
/// it cannot be reached.
/// </summary>
public class InternetChecker : MonoBehaviour
{
	public string checkUrl = "http://config.example/settings.xml";

	private static InternetChecker instance;
	public static InternetChecker Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<InternetChecker>();
			}

			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}

	public void IsConnected(Action<bool> callback)
	{
		StartCoroutine(Check(callback));
	}

	private IEnumerator Check(Action<bool> callback)
	{
		WWW www = new WWW(checkUrl);
		yield return www;

		Logger.Log("InternetChecker: " + checkUrl + " -> " + (www.error == null ? "connected" : www.error));
		callback(www.error == null);
	}
}
