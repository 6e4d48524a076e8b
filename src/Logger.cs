using System;
using UnityEngine;

/// <summary>
/// The game's log, handed to Unity's console.
/// </summary>
public static class Logger
{
	public static void Log(string message)
	{
		Debug.Log(message);
	}

	public static void LogError(string message)
	{
		Debug.LogError(message);
	}

	public static void LogException(Exception exception)
	{
		Debug.LogException(exception);
	}
}
