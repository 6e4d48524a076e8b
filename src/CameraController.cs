using UnityEngine;

/// <summary>
/// Keeps the camera on the ball, at a fixed offset, once initialized.
/// </summary>
public class CameraController : MonoBehaviour
{
	public Vector3 offset = new Vector3(0f, 0f, -10f);

	private Transform target;

	public void Initialize()
	{
		target = GameController.Instance.ballController.ball.transform;
		LateUpdate();
	}

	void LateUpdate()
	{
		if (target != null)
		{
			transform.position = target.position + offset;
		}
	}
}
