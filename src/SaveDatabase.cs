/*
 * Keeps one SaveData per user in an encrypted file plus a backup copy, and reconciles it with a
 * cloud copy. Awake builds the paths, on Android first pulls saves from external storage, and
 * writes an empty save if none exists. Reads go through LoadContentFromFile, which decrypts, then
 * Deserialize from FullSerializer JSON; writes go through Serialize, then SaveContentToFile, which
 * encrypts. The cached saveData is shared by the SaveData getter, Save and Synchronize, and copies
 * are chosen by comparing SaveHelper freshness scores.
 */
using System;
using System.IO;
using FullSerializer;
using UMU;
using UnityEngine;

public class SaveDatabase : MonoBehaviour
{
  public const string saveFileName = "saveData";
  public const string backupFileName = "saveData_backup";
  private string saveFile;
  private string backupSaveFile;
  private string internalStoragePath;
  private string externalStoragePath;
  private string persistentDataPath;
  private fsSerializer serializer;
  private SaveData saveData;

  private void Awake()
  {
    Logger.Log("-- SaveDatabase Awake --");
    // Serialize and Deserialize use this instance, so no load or save works before Awake has run.
    this.serializer = new fsSerializer();
    this.SetupStoragePaths();
    // Migration runs before the existence check, so a save moved in from external storage stops an
    // empty save from being written over it.
    if (PlatformChecker.PlatformType == PlatformTypes.Android)
      this.CopyFromExternalToInternalIfNeeded();
    if (File.Exists(this.saveFile))
      return;
    Logger.Log("Save file not found, creating empty save.");
    this.CreateEmptySaveOnDisk();
  }

  private void SetupStoragePaths()
  {
    this.internalStoragePath = AndroidStorage.GetInternalStoragePath();
    Logger.Log("Internal path:" + this.internalStoragePath);
    this.externalStoragePath = AndroidStorage.GetExternalStoragePath();
    Logger.Log("External path:" + this.externalStoragePath);
    this.persistentDataPath = Application.persistentDataPath;
    Logger.Log("Unity path:" + this.persistentDataPath);
    // Only the internal paths get the user id appended; the external names used for migration do
    // not, so an external save moves into the current user's file.
    this.saveFile = Path.Combine(this.internalStoragePath, saveFileName) + Plugin_Miririo.userid;
    this.backupSaveFile = Path.Combine(this.internalStoragePath, backupFileName + Plugin_Miririo.userid);
  }

  private void CopyFromExternalToInternalIfNeeded()
  {
    string externalSaveFile = Path.Combine(this.externalStoragePath, saveFileName);
    string internalSaveFile = this.saveFile;
    string externalBackupFile = Path.Combine(this.externalStoragePath, backupFileName);
    string internalBackupFile = this.backupSaveFile;
    Logger.Log("Save file is probably external");
    try
    {
      // MoveSaveIfNeeded deletes its source, so equal paths would leave the only copy deleted
      // after it compares equal with itself.
      if (File.Exists(externalSaveFile) && externalSaveFile != internalSaveFile)
        this.MoveSaveIfNeeded(externalSaveFile, internalSaveFile);
      // Stops unless an external backup exists at a distinct path; because one try covers both
      // moves, an exception while moving the main save also skips the backup.
      if (!(File.Exists(externalBackupFile) & externalBackupFile != internalBackupFile))
        return;
      this.MoveSaveIfNeeded(externalBackupFile, internalBackupFile);
    }
    catch (Exception ex)
    {
      Logger.LogException(ex);
    }
  }

  /// <summary>
  /// The external copy replaces the internal one only when strictly fresher, so a tie keeps the
  /// internal file. The external file is deleted either way, but only after both files were read
  /// and parsed, since any exception leaves before the delete.
  /// </summary>
  private void MoveSaveIfNeeded(string externalFile, string internalFile)
  {
    Logger.Log(string.Format("Moving save from {0} to {1}", externalFile, internalFile));
    string externalContent = this.LoadContentFromFile(externalFile);
    Logger.Log("content: " + externalContent);
    SaveData externalSave = this.Deserialize(externalContent);
    if (File.Exists(internalFile))
    {
      Logger.Log(internalFile + " already exists");
      string internalContent = this.LoadContentFromFile(internalFile);
      SaveData internalSave = this.Deserialize(internalContent);
      if (SaveHelper.GetSaveFreshness(externalSave) > SaveHelper.GetSaveFreshness(internalSave))
        this.SaveContentToFile(internalFile, externalContent);
    }
    else
    {
      Logger.Log(internalFile + " does not exists");
      this.SaveContentToFile(internalFile, externalContent);
    }
    File.Delete(externalFile);
  }

  /// <summary>
  /// Loads on first access, then returns the cached instance until Save replaces it or
  /// CreateEmptySaveOnDisk clears it.
  /// </summary>
  public SaveData SaveData
  {
    get
    {
      if (this.saveData == null)
        this.saveData = this.Load();
      return this.saveData;
    }
  }

  /// <summary>
  /// Falls back from the main file to the backup and returns the empty save when both fail; the
  /// cache is set by the getter, not here.
  /// </summary>
  public SaveData Load()
  {
    SaveData saveData = this.CreateEmptySave();
    try
    {
      saveData = this.Deserialize(this.LoadContentFromFile(this.saveFile));
    }
    catch (Exception ex)
    {
      Logger.LogException(ex);
      try
      {
        saveData = this.Deserialize(this.LoadContentFromFile(this.backupSaveFile));
      }
      catch (Exception backupEx)
      {
        Logger.LogException(backupEx);
      }
    }
    return saveData;
  }

  /// <summary>
  /// Writes whatever the cache holds, without loading from disk first.
  /// </summary>
  public void Save() => this.Save(this.saveData);

  public void Save(SaveData save)
  {
    // The cache changes first, so in-memory data is updated even when the disk write fails.
    this.saveData = save;
    string str = string.Empty;
    try
    {
      str = this.Serialize(save);
      this.SaveContentToFile(this.saveFile, str);
    }
    catch (Exception ex)
    {
      Logger.LogError("Error during save");
      Logger.LogException(ex);
    }
    // str stays empty only if serialization threw, leaving the previous backup untouched; if
    // serialization succeeded but the main write failed, the backup is still written.
    if (str == string.Empty)
    {
      Logger.LogError("No valid save, backup aborted!");
    }
    else
    {
      try
      {
        // Round-trips the text so a backup that could not be loaded later is never written.
        this.Deserialize(str);
        this.SaveContentToFile(this.backupSaveFile, str);
      }
      catch (Exception ex)
      {
        Logger.LogError("Error during backup save");
        Logger.LogException(ex);
      }
    }
  }

  /// <summary>
  /// Downloads the cloud entry "save"; if it scores strictly higher than the local save it replaces
  /// it, otherwise (ties included) the local save is uploaded. The optional syncResult gets true
  /// after a cloud-to-local copy, the upload's success flag after an upload, and false when
  /// download or export fails.
  /// </summary>
  public void Synchronize(Action<bool> syncResult)
  {
    Logger.Log("Synchronize Start");
    Logger.Log("CloudSave.Load;");
    PluginManager.Instance.CloudSave.Load("save", loadResult =>
    {
      Logger.Log("CloudSave loadresult: " + loadResult.Success + " " + loadResult.error);
      if (loadResult.Success)
      {
        SaveData saveData = this.ImportFromByteArray(loadResult.data.data);
        // An unreadable cloud payload is treated as an empty save and still goes through the
        // comparison.
        if (saveData == null)
          saveData = global::SaveData.CreateEmpty();
        bool cloudOverwritesLocal = false;
        Logger.Log("--- Determining cloud save freshness ---");
        int cloudFreshness = SaveHelper.GetSaveFreshness(saveData);
        Logger.Log("Cloud save freshness: " + cloudFreshness);
        Logger.Log("--- Determining local save freshness ---");
        // Reading this.SaveData loads the local save from disk if it is not cached yet.
        int localFreshness = SaveHelper.GetSaveFreshness(this.SaveData);
        Logger.Log("Local save Freshness: " + localFreshness);
        if (saveData != null && cloudFreshness > localFreshness)
          cloudOverwritesLocal = true;
        Logger.Log("Cloud overwrites local: " + cloudOverwritesLocal);
        if (cloudOverwritesLocal)
        {
          this.Save(saveData);
          if (syncResult == null)
            return;
          syncResult(true);
        }
        else
        {
          byte[] exportData = this.ExportToByteArray(this.SaveData);
          if (exportData != null)
          {
            CloudSaveData cloudSaveData = new CloudSaveData();
            cloudSaveData.id = "save";
            cloudSaveData.name = "Save Data";
            cloudSaveData.description = "Save Data";
            cloudSaveData.lastModifiedTimestamp = DateTime.Now.Ticks;
            cloudSaveData.data = exportData;
            Logger.Log("CloudSave.Save");
            PluginManager.Instance.CloudSave.Save("save", cloudSaveData, saveResult =>
            {
              Logger.Log("CloudSave Saveresult: " + saveResult.success + " " + saveResult.error);
              if (syncResult == null)
                return;
              syncResult(saveResult.success);
            });
          }
          else
          {
            if (syncResult == null)
              return;
            syncResult(false);
          }
        }
      }
      else
      {
        if (syncResult == null)
          return;
        syncResult(false);
      }
    });
  }

  private byte[] ExportToByteArray(SaveData save)
  {
    try
    {
      return System.Text.Encoding.UTF8.GetBytes(this.Serialize(save));
    }
    catch (Exception ex)
    {
      Logger.LogError("Exception in ExportToByteArray");
      Logger.LogException(ex);
      return null;
    }
  }

  private SaveData ImportFromByteArray(byte[] byteArray)
  {
    try
    {
      return this.Deserialize(System.Text.Encoding.UTF8.GetString(byteArray));
    }
    catch (Exception ex)
    {
      Logger.LogError("Exception in ImportFromByteArray");
      Logger.LogException(ex);
      return null;
    }
  }

  private SaveData Deserialize(string content)
  {
    fsData data;
    fsResult fsResult = fsJsonParser.Parse(content, out data);
    // In debug mode warnings fail too; AssertSuccess throws on failure, so parse and type errors
    // reach callers as exceptions.
    if (DebugMode.IsDebug)
      fsResult.AssertSuccessWithoutWarnings();
    fsResult.AssertSuccess();
    SaveData instance = null;
    fsResult = this.serializer.TryDeserialize<SaveData>(data, ref instance);
    if (DebugMode.IsDebug)
      fsResult.AssertSuccessWithoutWarnings();
    fsResult.AssertSuccess();
    return instance;
  }

  private string Serialize(SaveData save)
  {
    Logger.Log("Serialize save");
    fsData data;
    fsResult fsResult = this.serializer.TrySerialize<SaveData>(save, out data);
    if (DebugMode.IsDebug)
      fsResult.AssertSuccessWithoutWarnings();
    fsResult.AssertSuccess();
    return fsJsonPrinter.CompressedJson(data);
  }

  private string LoadContentFromFile(string saveFile)
  {
    string content = File.ReadAllText(saveFile, System.Text.Encoding.UTF8);
    // Decrypt returns null rather than throwing on bad Base64 or ciphertext, so callers receive
    // null content.
    return FixKeyEncryptor.Decrypt(content);
  }

  private void SaveContentToFile(string saveFile, string content)
  {
    Logger.Log("SaveContentToFile");
    string contents = FixKeyEncryptor.Encrypt(content);
    File.WriteAllText(saveFile, contents, System.Text.Encoding.UTF8);
  }

  public void CreateEmptySaveOnDisk()
  {
    string str = this.Serialize(this.CreateEmptySave());
    this.SaveContentToFile(this.saveFile, str);
    // Clearing the cache makes the next SaveData access reload the file just written; no backup is
    // written here.
    this.saveData = null;
  }

  public SaveData CreateEmptySave()
  {
    Logger.Log("CreateEmptySave");
    return global::SaveData.CreateEmpty();
  }
}
