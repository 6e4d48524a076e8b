using UnityEngine;
using System;
using System.IO;

/// <summary>
/// Editor cloud save: the cloud copy is a file per id in the "cloud" folder under persistentDataPath.
/// A missing copy loads as empty data.
/// </summary>
public class EditorCloudSave : CloudSave
{
	private string Folder
	{
		get { return Path.Combine(Application.persistentDataPath, "cloud"); }
	}

	public override void Load(string id, Action<CloudSave.LoadResult> cb)
	{
		string file = Path.Combine(Folder, id);
		CloudSaveData cloudSaveData = new CloudSaveData();
		cloudSaveData.data = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
		cb(new LoadResult { Success = true, data = cloudSaveData });
	}

	public override void Save(string id, CloudSaveData d, Action<CloudSave.SaveResult> cb)
	{
		Directory.CreateDirectory(Folder);
		File.WriteAllBytes(Path.Combine(Folder, id), d.data);
		cb(new SaveResult { success = true });
	}

	public override bool IsCloudSaveSupported()
	{
		return true;
	}
}
