using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The editor's panel: status line, the block element where the GUI begins, and the edited level:
/// with "loadTerrain" the level named "name" is loaded; SaveLevel writes it to the persistent
/// folder, where LevelData.CreateFromSave finds it before the shipped one.
/// </summary>
public class TerrainEditorPanelController : MonoBehaviour
{
	// --- Inspector ---
	public GameObject block;
	public Text statusText;

	public string levelName = "testtube";
	public bool loadTerrain;

	private static TerrainEditorPanelController instance;

	public static TerrainEditorPanelController Instance
	{
		get
		{
			return instance;
		}
	}

	private void Awake()
	{
		instance = this;
	}

	public void OnLevelDataSet(Hashtable data)
	{
		if (data.ContainsKey("name"))
		{
			levelName = (string)data["name"];
		}

		if (data.ContainsKey("loadTerrain"))
		{
			loadTerrain = (bool)data["loadTerrain"];
		}
	}

	private void Start()
	{
		if (loadTerrain)
		{
			LoadLevel();
		}
	}

	public void WarningToStatusBar(string message)
	{
		statusText.text = message;
	}

	public void SaveLevel()
	{
		TerrainEditorController editor = TerrainEditorController.Instance;

		if (new SerializedLevelDataManager().SaveLevelData(levelName, editor.level, editor.checkpointValues))
		{
			WarningToStatusBar("Mentés sikeres: " + levelName);
		}
		else
		{
			WarningToStatusBar("Mentés sikertelen: " + levelName);
		}
	}

	private void LoadLevel()
	{
		TerrainEditorController editor = TerrainEditorController.Instance;
		LevelData levelData = LevelData.CreateFromSave(levelName);

		editor.level.data = levelData;
		editor.checkpointValues = levelData.checkpointValues;
		editor.level.CreateTiles();

		WarningToStatusBar("Pálya betöltve: " + levelName);
	}
}
