/*
 * Publishes the GUI camera through a static Instance and, on Awake, shows the mobile editor panel
 * and hides the Unity one, whatever the platform.
 */
using UnityEngine;

public class TerrainEditorGuiController : MonoBehaviour
{
    public RectTransform mobileEditorPanel;
    public RectTransform unityEditorPanel;
    public RectTransform editorPanel;

    public Camera GuiCamera;

    private static TerrainEditorGuiController instance;

    public static TerrainEditorGuiController Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        instance = this;

        mobileEditorPanel.gameObject.SetActive(true);        
        unityEditorPanel.gameObject.SetActive(false);
    }
}
