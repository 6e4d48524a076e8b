/*
 * Sets or clears pickup and action sound properties on the tile at the editor's current selection.
 * A Select method records which property is being edited in type. DeleteProperty or
 * ActiveSelectPanel then changes the tile's data, rebuilds the tile through RefreshTerrainObject
 * and reports to the status bar, and both reset type to null. CreateOrDeletePickUp works on its
 * own, toggling a pickup on the top tile of the selected column.
 */
using UnityEngine;
using UnityEngine.UI;

public class TerrainEditorGuiPropertySelectController : MonoBehaviour
{
    // --- Inspector ---
    public TerrainEditorPanelController panelController;

    private Tile selectedTile;

    private enum SelectedType
    {
        Pickup,
        ActionSound
    }

    private SelectedType? type = null;

    private static TerrainEditorGuiPropertySelectController instance;

    public static TerrainEditorGuiPropertySelectController Instance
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

    /// <summary>
    /// Fetches the tile at the selected position into selectedTile, which the callers then edit; it
    /// returns false and posts a warning when no tile is there.
    /// </summary>
    private bool SelectedProperty()
    {
        selectedTile = TerrainEditorController.Instance.level.GetTile(TerrainEditorController.Instance.selectedTileData.position);
        if (selectedTile == null)
        {
            TerrainEditorPanelController.Instance.WarningToStatusBar("Nem jelöltél ki elemet.");
            return false;
        }
        return true;
    }

    public void SelectPickupProperty()
    {        
        if (SelectedProperty())
        {
            type = SelectedType.Pickup;
            UpdateProperty();
        }
    }

    public void SelectActionSoundProperty()
    {
        if (SelectedProperty())
        {
            type = SelectedType.ActionSound;
            UpdateProperty();
        }
    }

    public void DeleteProperty()
    {        
        if (type != null && SelectedProperty())
        {
            switch (type)
            {
                // For action sound, the tile is only rebuilt from its unchanged data.
                case SelectedType.ActionSound:                    
                    RefreshTerrainObject();
                    panelController.WarningToStatusBar("Action Sound tulajdonságok törlése sikeres.");
                    break;
                case SelectedType.Pickup:
                    selectedTile.data.pickupData = null;
                    RefreshTerrainObject();
                    panelController.WarningToStatusBar("Pickup tulajdonságok törlése sikeres.");
                    break;
            }

            type = null;
        }
    }

    public void ActiveSelectPanel(bool nextObject = false)
    {
        // Clearing type here makes the block below skip, so a call with true only ends the current
        // edit.
        if (nextObject)
            SwitchToSelectPanel();

        if (type != null && SelectedProperty())
        {
            switch (type)
            {
                case SelectedType.ActionSound:
                    RefreshTerrainObject();
                    panelController.WarningToStatusBar("Action Sound tulajdonságok beállítása sikeres.");
                    break;
                case SelectedType.Pickup:
                    // StringToEnum("0") always yields 0, so the pickup gets PickupType value 0.
                    selectedTile.data.pickupData = new PickupData((PickupType)StringToEnum("0", typeof(PickupType)));
                    RefreshTerrainObject();
                    panelController.WarningToStatusBar("Pickup tulajdonságok beállítása sikeres.");
                    break;
            }
            SwitchToSelectPanel();
        }
    }

    public void CreateOrDeletePickUp(PickupType pickupType)
    {
        selectedTile = TerrainEditorController.Instance.level.GetTile(TerrainEditorController.Instance.selectedTileData.position);
        if (selectedTile == null || selectedTile.data == null)
        {
            panelController.WarningToStatusBar("Nem választottál ki egyetlen elemet sem.");
            return;
        }

        TileData newData = TerrainEditorController.Instance.selectedTileData.CreateClone();
        int height = newData.position.height;

        TileData topData = TerrainEditorController.Instance.selectedTileData;
        Tile topTile;
        // Walks a probe upward from the selected cell until no tile is found, leaving topData as
        // the topmost tile of the unbroken stack. With tiles at heights 2, 3 and 4 and height 2
        // selected, the loop stops at 5 and topData is the tile at 4.
        while((topTile = TerrainEditorController.Instance.level.GetTile(newData.position)) != null)
        {
            topData = topTile.data;
            height++;
            newData.position.height++;
        }

        // Any existing pickup is removed, whatever its type, so the call toggles rather than
        // replaces.
        if (topData.pickupData != null)
        {
            topData.pickupData = null;
        }
        else
        {
            topData.pickupData = new PickupData(pickupType);
        }

        TileData creatable = topData.CreateClone();

        TerrainEditorController.Instance.level.DestroyTileAtPosition(creatable.position);
        TerrainEditorController.Instance.level.CreateTile(creatable);
        TerrainEditorController.Instance.level.Beautify();
    }

    private void RefreshTerrainObject()
    {
        // The data is cloned before the tile at that position is destroyed, and the new tile is
        // built from the clone.
        TileData newData = selectedTile.data.CreateClone();
        TerrainEditorController.Instance.level.DestroyTileAtPosition(newData.position);
        TerrainEditorController.Instance.level.CreateTile(newData);        
    }

    private void SwitchToSelectPanel()
    {
        type = null;
    }

    private int StringToEnum(string str, System.Type type)
    {
        int value = System.Convert.ToInt32(str);
        int count = System.Enum.GetNames(type).Length;
        // Values outside 0 to the number of names minus one become 0; with three names, "5" gives
        // 0 and "2" gives 2. A non-numeric string makes Convert.ToInt32 throw.
        if (value < 0 || value >= count)
        {
            value = 0;
        }
        return value;
    }

    private void UpdateProperty()
    {
        if (selectedTile == null)
        {
            return;
        }
    }
}
