/*
 * Sets up the terrain editor scene and tracks which grid cell is selected. Awake creates the
 * databases, the editor level and the selection marker. Update turns a pointer release into a cell
 * index and height and passes it to SetSelectItemPosition, which clamps it, records it in
 * selectedTileData, raises NewPositionSelectedEvent and moves the marker. A release is ignored
 * while selectActive is off, while the camera controller reports a pan, or when it lands at or
 * above the Blocker point.
 */
using UnityEngine;
using System;
using DatabaseEntries;
using System.Collections.Generic;

public class TerrainEditorController : MonoBehaviour
{
    // --- Inspector ---
    public Database databasePrefab;
    public ConfigDatabase configDatabasePrefab;

    public GameObject selectObjectPrefab;
    public Level levelPrefab;

    public Camera mainCamera;
    public Canvas gameObjectCanvas;

    public TileData selectedTileData;

    [HideInInspector]
    public GameObject selectObject;

    [HideInInspector]
    public Database database;
    [HideInInspector]
    public ConfigDatabase configDatabase;
    [HideInInspector]
    public Level level;

    private float defaultColumnWidth;
    private float defaultColumnHeight;

    private Camera guiCamera;
    private static TerrainEditorController instance;

    /// <summary>
    /// Never assigned or read.
    /// </summary>
    private static Action<Position> mz;

    public bool selectActive = true;

    [HideInInspector]
    public Dictionary<Position, int> checkpointValues = new Dictionary<Position, int>();

    /// <summary>
    /// It starts as an empty handler, so raising it needs no null check; listeners can be added
    /// with +=.
    /// </summary>
    public Action<Position> NewPositionSelectedEvent = new Action<Position>((Position a) => { });

    public static TerrainEditorController Instance
    {
        get
        {
            return instance;
        }
    }

    private Vector2 blocker = Vector2.zero;
    private Vector2 Blocker
    {
        get
        {
            // A zero vector marks the value as not yet computed, so the block's screen point is
            // worked out on first use and then kept, even if the panel moves.
            if (blocker == Vector2.zero)
            {
                blocker = RectTransformUtility.WorldToScreenPoint(guiCamera, TerrainEditorPanelController.Instance.block.transform.position);
            }
            return blocker;
        }
    }

    private void Awake()
    {
        instance = this;       

        database = Instantiate(databasePrefab);
        database.transform.parent = transform;

        configDatabase = Instantiate(configDatabasePrefab);
        configDatabase.transform.parent = transform;

        level = Instantiate(levelPrefab);
        level.isInEditor = true;
        level.transform.parent = gameObjectCanvas.transform;
        level.transform.localScale = new Vector3(1, 1, 1);

        checkpointValues = new Dictionary<Position, int>();

        // These reads go through ConfigDatabase.Instance, so they must come after the config copy
        // above is instantiated.
        defaultColumnWidth = ConfigDatabase.Instance.levelConfig.tileWidth;
        defaultColumnHeight = ConfigDatabase.Instance.levelConfig.tileHeight;

        selectObject = Instantiate(selectObjectPrefab);
        selectObject.transform.SetParent(gameObjectCanvas.transform);

        selectObject.transform.localScale = new Vector3(defaultColumnWidth, defaultColumnHeight, 1);

        selectedTileData = new TileData();
        selectedTileData.pickupData = null;
    }

    private void Start()
    {
        guiCamera = TerrainEditorGuiController.Instance.GuiCamera;
        gameObjectCanvas.transform.localScale = Vector3.one;        
        SetSelectItemPosition(new Position(0, 1));
    }

    private void Update()
    {
        // A release with no touch (the mouse) is read at the mouse position.
        if (Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)))
        {
            if (selectActive && !TerrainEditorCameraController.Instance.cameraMoving)
            {
                Vector3 touch = TerrainEditorInput.GetPointerPosition();
                // This is the distance from the camera to the canvas along z, so
                // ScreenToWorldPoint lands on the canvas plane.
                float z = gameObjectCanvas.transform.position.z - mainCamera.transform.position.z;

                Vector3 position = new Vector3(touch.x, touch.y, z);

                // Screen y grows upward, so releases at or above the block's height fall on the
                // GUI and are ignored.
                if (position.y >= Blocker.y)
                {                    
                    return;
                }
                position = mainCamera.ScreenToWorldPoint(position);

                // This inverts the marker placement in SetSelectItemPosition. With 100 by 100
                // tiles, a world point at (260, 140) gives index round(2.1) = 2 and height
                // round(1.9) = 2; Mathf.Round sends exact halves to the even number.
                int index = (int)Mathf.Round((position.x - defaultColumnWidth / 2.0f) / defaultColumnWidth);
                int height = (int)Mathf.Round((position.y + defaultColumnHeight / 2.0f) / defaultColumnHeight);

                SetSelectItemPosition(new Position(index, height));
            }
        }
    }

    public Position GetSelectItemActualPosition()
    {
        // Truncation is enough here because the marker sits at cell centres: with 100 by 100
        // tiles, x = 250 and y = 150 give (2, 2).
        return new Position
        {
            index = (int)((selectObject.transform.position.x - defaultColumnWidth / 2.0f) / defaultColumnWidth),
            height = (int)((selectObject.transform.position.y + defaultColumnHeight / 2.0f) / defaultColumnHeight)
        };
    }

    public void SetSelectItemPosition(Position position)
    {
        float z = gameObjectCanvas.transform.position.z - mainCamera.transform.position.z;

        int index = position.index;
        int height = position.height;
        if (index < 0)
        {
            index = 0;
            TerrainEditorPanelController.Instance.WarningToStatusBar("Ez a mező már nem a pálya része. (Mozgasd a kamerát)");
        }

        if (height < 0)
        {
            height = 0;
            TerrainEditorPanelController.Instance.WarningToStatusBar("Ez a mező már nem a pálya része. (Mozgasd a kamerát)");
        }

        Position newPosition = new Position(index, height);
        // Repeating the current position does nothing, so the event fires only on a real change,
        // and it fires before the marker moves.
        if (!newPosition.Equals(selectedTileData.position))
        {
            selectedTileData.position = newPosition;
            NewPositionSelectedEvent(newPosition);
            // Cell centres sit half a tile right of index times width and half a tile below height
            // times tile height, so cell (2, 2) with 100 by 100 tiles sits at (250, 150).
            selectObject.transform.position = new Vector3(index * defaultColumnWidth + defaultColumnWidth / 2.0f, height * defaultColumnHeight - defaultColumnHeight / 2.0f, z);
        }
    }
}
