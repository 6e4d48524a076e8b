/*
 * Pans the terrain editor camera when the first touch or the mouse is dragged, and moves it in
 * fixed steps on request. Update runs a small state machine: a tap arms clickedWithMouse, a drag
 * past a threshold switches to cameraMovingWithMouse, and a release clears both and schedules
 * CameraMoving. The public cameraMoving flag and TerrainEditorController.selectActive are shared
 * with TerrainEditorController, which ignores releases while a pan is in progress. movingSpeed is
 * set from the tile size at Start and serves both as the button step and as the base of the drag
 * threshold.
 */
using UnityEngine;
using System.Collections.Generic;

public class TerrainEditorCameraController : MonoBehaviour
{
    //Inspector
    [HideInInspector]
    public bool cameraMoving;

    public bool activeController = true;
    // Private memmbers:
    private Camera mainCamera;
    private Vector3 beginPosition;
    private Vector3 beginPointEndActualPointDistance;

    private bool cameraMovingWithMouse = false;
    private bool clickedWithMouse = false;
    private static TerrainEditorCameraController instance;

    public static TerrainEditorCameraController Instance 
    {
        get
        {
            return instance;
        }
    }

    private float movingSpeed = 1.0f;

    private void Awake()
    {
        instance = this;
        mainCamera = gameObject.GetComponent<Camera>();
    }

    private void Start()
    {
        InitCameraToSelectedObject();
    }

    private void Update()
    {
        if (activeController)
        {
            Vector3 actualPosition = TerrainEditorInput.GetPointerPosition();

            if (TerrainEditorInput.TapBegin())
            {
                beginPosition = actualPosition;
                clickedWithMouse = true;
            }

            if (cameraMovingWithMouse || clickedWithMouse)
            {
                // This is computed before beginPosition moves on later in the frame, so while
                // panning it holds the pointer travel since the previous frame.
                beginPointEndActualPointDistance = actualPosition - beginPosition;
            }

            // The drag threshold compares the summed absolute x and y travel in screen pixels
            // against a quarter of movingSpeed. With 100 by 80 tiles movingSpeed is 90, so the
            // pointer must travel more than 22.5 pixels.
            if (clickedWithMouse && 
                (Mathf.Abs(beginPointEndActualPointDistance.x) +
                Mathf.Abs(beginPointEndActualPointDistance.y))
                > movingSpeed / 4.0f)
            {
                beginPosition = actualPosition;
                clickedWithMouse = false;
                cameraMovingWithMouse = true;
                // Once panning starts, tile selection is switched off until the release frame is
                // over (see CameraMoving), so releasing the drag does not also select a cell.
                TerrainEditorController.Instance.selectActive = false;
            }

            // On the frame the threshold is crossed, beginPosition was just reset, so the first
            // pan happens a frame later. The offset is scaled by orthographicSize over 300: at
            // size 300, a 10 pixel drag moves the camera 15.5 units the opposite way.
            if (cameraMovingWithMouse && actualPosition != beginPosition)
            {
                beginPosition = actualPosition;
                transform.position -= beginPointEndActualPointDistance * 1.55f * (mainCamera.orthographicSize / 300.0f);
                cameraMoving = true;
            }

            if (cameraMovingWithMouse || clickedWithMouse)
            {
                if (TerrainEditorInput.TapEnd())
                {
                    clickedWithMouse = cameraMovingWithMouse = false;
                    StartCoroutine(CameraMoving(false));
                }
            } 
        }
    }

    private System.Collections.IEnumerator CameraMoving(bool active)
    {
        // Waiting for the end of the frame keeps cameraMoving true through the release frame, so
        // TerrainEditorController.Update skips that release instead of selecting a tile.
        yield return new WaitForEndOfFrame();
        cameraMoving = active;
        TerrainEditorController.Instance.selectActive = true;
    }

    public void InitCameraToSelectedObject()
    {
        // This runs from Start, after every Awake, so TerrainEditorController has already created
        // selectObject.
        Vector3 screenCenter = mainCamera.ScreenToWorldPoint(new Vector3(0, 0));

        Vector3 actualObjectPosition = TerrainEditorController.Instance.selectObject.transform.position;

        Vector3 actualCameraPosition = TerrainEditorController.Instance.mainCamera.transform.position;

        Vector3 result = actualCameraPosition - actualObjectPosition - screenCenter;
        result = new Vector3(result.x, actualCameraPosition.y + actualObjectPosition.y + screenCenter.y);

        TerrainEditorController.Instance.mainCamera.transform.position = new Vector3(result.x, result.y, 0);
        movingSpeed = (ConfigDatabase.Instance.levelConfig.tileHeight + ConfigDatabase.Instance.levelConfig.tileWidth) / 2;
    }

    public void CameraToSelected()
    {
        Vector3 pos = TerrainEditorController.Instance.selectObject.transform.position;
        TerrainEditorController.Instance.mainCamera.transform.position = new Vector3(pos.x, pos.y + ConfigDatabase.Instance.levelConfig.tileHeight * 2, pos.z);
    }

    public enum MovingType
    {
        Up,
        Down,
        Left,
        Right
    }

    public void MovingCamera(MovingType type)
    {
        switch (type)
        {
            case MovingType.Up:
                transform.position += Vector3.up * movingSpeed;
                break;
            case MovingType.Down:
                transform.position += Vector3.down * movingSpeed;
                break;
            case MovingType.Left:
                transform.position += Vector3.left * movingSpeed;
                break;
            case MovingType.Right:
                transform.position += Vector3.right * movingSpeed;
                break;
        }
    }
}
