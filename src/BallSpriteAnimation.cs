using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// A character's ball drawn on an Image: Initialize shows the ball sprite of the character, Blink
/// shows its blink frame for a moment, Clear empties the image.
/// </summary>
public class BallSpriteAnimation : MonoBehaviour {
	public Image ballImage;
	public float blinkTime = 0.15f;

	private Sprite ballSprite;
	private Sprite blinkSprite;

	public void Initialize(string spriteResourceName) {
		StopAllCoroutines();
		ballSprite = Resources.Load<Sprite>(spriteResourceName);
		blinkSprite = Resources.Load<Sprite>(spriteResourceName + "_blink");

		ballImage.sprite = ballSprite;
		ballImage.color = Color.white;
	}

	public void Blink() {
		StartCoroutine(BlinkCoroutine());
	}

	IEnumerator BlinkCoroutine() {
		ballImage.sprite = blinkSprite;
		yield return new WaitForSeconds(blinkTime);
		ballImage.sprite = ballSprite;
	}

	public void Clear() {
		StopAllCoroutines();
		ballSprite = null;
		blinkSprite = null;

		ballImage.sprite = null;
		ballImage.color = new Color(1f, 1f, 1f, 0f);
	}
}
