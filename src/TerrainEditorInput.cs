using UnityEngine;

/// <summary>
/// Reads only the first touch, or the mouse when there is no touch.
/// </summary>
public class TerrainEditorInput
{
    public static bool TapBegin(){
        return Input.touchCount > 0 ? Input.GetTouch(0).phase == TouchPhase.Began : Input.GetMouseButtonDown(0);
    }

    public static bool TapEnd(){
        return Input.touchCount > 0 ? Input.GetTouch(0).phase == TouchPhase.Ended : Input.GetMouseButtonUp(0);
    }

    public static Vector3 GetPointerPosition(){
        return Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
    }
}
