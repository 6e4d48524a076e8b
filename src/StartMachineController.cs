using UnityEngine;

/// <summary>
/// The machine that drops the ball onto its start tile at the beginning of a run. A restarted run
/// or a skipped intro puts it away at once.
/// </summary>
public class StartMachineController : MonoBehaviour
{
	public Animator animator;
	public float DropAnimationTime = 1.5f;

	public void Initialize()
	{
		transform.position = GameController.Instance.ballController.ball.transform.position;
	}

	public void DropDownBall(bool restarted)
	{
		if (restarted)
		{
			SkipIntroAnim();
		}
		else
		{
			animator.SetTrigger("DropDown");
		}
	}

	public void SkipIntroAnim()
	{
		gameObject.SetActive(false);
	}
}
