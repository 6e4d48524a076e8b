using UnityEngine;

/// <summary>
/// Reads only the first touch; every call throws if there are no touches, so callers need
/// touchCount above zero.
/// </summary>
public class TerrainEditorInput
{
    public static bool TapBegin(){
        return Input.GetTouch(0).phase == TouchPhase.Began;
    }

    public static bool TapEnd(){
        return Input.GetTouch(0).phase == TouchPhase.Ended;
    }

    public static Vector3 GetPointerPosition(){
        return Input.GetTouch(0).position;
    }
}
