using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;

/// <summary>
/// One character card of the character select screen: the ball, a cap coloured by whether the
/// character is owned or in use, and a frame while selected. The card drops in with its begin
/// animation and is taken back with its end animation.
/// </summary>
public class SampleCharacter : MonoBehaviour, IPointerClickHandler {
	public BallSpriteAnimation ball;
	public Image capImage;
	public GameObject selectedFrame;

	public float beginAnimationTime = 0.5f;
	public float endAnimationTime = 0.5f;

	/// <summary>
	/// Raised when the card itself is picked.
	/// </summary>
	public event Action<CharacterId> onSelected = (a) => { };
	/// <summary>
	/// Called when the begin animation has ended.
	/// </summary>
	public Action<CharacterId> onCreatedCharacter = (a) => { };

	private CharacterId characterId;

	public CharacterId id {
		get { return characterId; }
	}

	public void SetBallSprite(string sprite, CharacterId id) {
		characterId = id;
		ball.Initialize(sprite);
	}

	public void SetCapColor(bool owned, bool inUse) {
		if (inUse) {
			capImage.color = Database.Instance.GetColor(ColorType.ButtonGreen);
		} else if (owned) {
			capImage.color = Database.Instance.GetColor(ColorType.ButtonYellow);
		} else {
			capImage.color = Database.Instance.GetColor(ColorType.ButtonGray);
		}
	}

	public void Selected(bool selected) {
		selectedFrame.SetActive(selected);
	}

	/// <summary>
	/// Back to the state before the begin animation: the ball is not shown yet.
	/// </summary>
	public void Initialize() {
		StopAllCoroutines();
		ball.gameObject.SetActive(false);
	}

	public void StartBeginAnimation(float delay) {
		StartCoroutine(BeginAnimation(delay));
	}

	IEnumerator BeginAnimation(float delay) {
		yield return new WaitForSeconds(delay);
		ball.gameObject.SetActive(true);
		yield return new WaitForSeconds(beginAnimationTime);
		onCreatedCharacter(characterId);
	}

	public void StartEndAnimation(bool immediate) {
		StopAllCoroutines();
		if (immediate) {
			ball.gameObject.SetActive(false);
		} else {
			StartCoroutine(EndAnimation());
		}
	}

	IEnumerator EndAnimation() {
		yield return new WaitForSeconds(endAnimationTime);
		ball.gameObject.SetActive(false);
	}

	public void OnPointerClick(PointerEventData eventData) {
		onSelected(characterId);
	}
}
