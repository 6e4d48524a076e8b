/*
 * Cloud save service: Load and Save work on a save by id and report their outcome through a result
 * object passed to a callback.
 */
using System;

/// <summary>
/// Cloud save service.
/// </summary>
public abstract class CloudSave
{
	public class LoadResult
	{
		public bool Success;
		public string error;
		public CloudSaveData data;
	}

	public class SaveResult
	{
		public bool success;
		public string error;
	}

	/// <summary>
	/// The outcome reaches the caller only through cb.
	/// </summary>
	public abstract void Load(string id, Action<CloudSave.LoadResult> cb);
	public abstract void Save(string id, CloudSaveData d, Action<CloudSave.SaveResult> cb);
	public abstract bool IsCloudSaveSupported();
}
