using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Scene 5, the terrain editor the menu's editor button opens, with "testtube" loaded.
	/// </summary>
	public static void Editor5()
	{
		BuildTerrainEditor().loadTerrain = true;
	}

	/// <summary>
	/// Scene 6, the terrain editor GameController.ReturnToEditor opens with the stage's "name" and
	/// "loadTerrain".
	/// </summary>
	public static void Editor6()
	{
		BuildTerrainEditor();
	}

	/// <summary>
	/// Scene 7, "DailyChallenge": the terrain editor a daily challenge returns to.
	/// </summary>
	public static void Daily7()
	{
		BuildTerrainEditor();
	}

	/// <summary>
	/// The terrain editor: the main camera (with the drag-to-pan controller) over the game object
	/// canvas the level and the selection marker go on, TerrainEditorController with its prefabs, and
	/// the GUI camera and canvas with the mobile editor panel: status line, the block element at the
	/// panel's lower edge, the selected cell and the property controller (the panel's buttons are the
	/// host's click). One world unit is one screen pixel on both cameras (orthographicSize = half the
	/// screen height).
	/// </summary>
	static TerrainEditorPanelController BuildTerrainEditor()
	{
		// Templates that play the part of prefab assets: Instantiate clones them, they never show.
		Transform prefabs = SceneKit.Obj("Editor Prefabs").transform;
		prefabs.gameObject.SetActive(false);
		GameObject selectMarker = SceneKit.Obj("Select Marker", prefabs);
		selectMarker.AddComponent<Image>();

		// TerrainEditorCameraController.InitCameraToSelectedObject moves the camera from here so that
		// columns 0-6 and heights 0-10 of the level fill the screen below the panel.
		Camera mainCamera = SceneKit.Make<Camera>("Main Camera");
		mainCamera.orthographicSize = Screen.height / 2f;
		mainCamera.transform.position = new Vector3(0f, 565f, -10f);

		Canvas gameObjectCanvas = SceneKit.Make<Canvas>("Game Object Canvas");
		gameObjectCanvas.renderMode = RenderMode.WorldSpace;
		gameObjectCanvas.worldCamera = mainCamera;

		TerrainEditorController editor = SceneKit.Make<TerrainEditorController>("TerrainEditorController");
		editor.databasePrefab = SceneKit.Prefab<Database>("Database");
		editor.configDatabasePrefab = SceneKit.Prefab<ConfigDatabase>("ConfigDatabase");
		editor.levelPrefab = SceneKit.Prefab<Level>("Level");
		editor.selectObjectPrefab = selectMarker;
		editor.mainCamera = mainCamera;
		editor.gameObjectCanvas = gameObjectCanvas;

		mainCamera.gameObject.AddComponent<TerrainEditorCameraController>();

		Camera guiCamera = SceneKit.Make<Camera>("GUI Camera");
		guiCamera.orthographicSize = Screen.height / 2f;
		guiCamera.transform.position = new Vector3(0f, 0f, -10f);

		Canvas guiCanvas = SceneKit.Make<Canvas>("Editor Canvas");
		guiCanvas.renderMode = RenderMode.ScreenSpaceCamera;
		guiCanvas.worldCamera = guiCamera;

		TerrainEditorGuiController gui = guiCanvas.gameObject.AddComponent<TerrainEditorGuiController>();
		gui.GuiCamera = guiCamera;
		gui.editorPanel = SceneKit.Make<RectTransform>("Editor Panel", guiCanvas.transform);
		gui.mobileEditorPanel = SceneKit.Make<RectTransform>("Mobile Editor Panel", gui.editorPanel);
		gui.unityEditorPanel = SceneKit.Make<RectTransform>("Unity Editor Panel", gui.editorPanel);

		// The panel covers the top 200 pixels of the screen: its block element's lower edge is at
		// screen y 1080, and releases from there up belong to the GUI.
		RectTransform mobilePanel = gui.mobileEditorPanel;
		mobilePanel.anchoredPosition = new Vector2(0f, 540f);

		TerrainEditorPanelController panel = mobilePanel.gameObject.AddComponent<TerrainEditorPanelController>();
		RectTransform block = SceneKit.Make<RectTransform>("Block", mobilePanel);
		block.anchoredPosition = new Vector2(0f, -100f);
		panel.block = block.gameObject;
		panel.statusText = SceneKit.Make<Text>("Status Text", mobilePanel);

		// The marker is not drawn here, so the panel names the cell it stands on.
		Text selectedCell = SceneKit.Make<Text>("Selected Cell Text", mobilePanel);
		editor.NewPositionSelectedEvent += position => selectedCell.text = "cell " + position.index + "," + position.height;

		TerrainEditorGuiPropertySelectController properties = mobilePanel.gameObject.AddComponent<TerrainEditorGuiPropertySelectController>();
		properties.panelController = panel;
		return panel;
	}
}
