using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;

/// <summary>
/// Snaps a horizontal ScrollRect to whole pages. A swipe moves one page to the left or right: the
/// start event carries the page left, the scrolling event the page reached, the end event the page
/// it snapped to. SetSelectedID jumps to a page without raising them.
/// </summary>
public class ScrollRectSnap : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
	public ScrollRect scrollRect;
	/// <summary>
	/// Number of pages.
	/// </summary>
	public int screens;
	/// <summary>
	/// Screen pixels a swipe must travel to turn the page.
	/// </summary>
	public float swipeDistance = 50f;
	public float snapTime = 0.25f;

	public event Action<int> StartScrollingEvent = (a) => { };
	public event Action<int> ScrollingEvent = (a) => { };
	public event Action<int> EndScrollingEvent = (a) => { };

	private int target;
	private bool dragging;

	public int Target {
		get { return target; }
	}

	public void SetSelectedID(int page) {
		StopAllCoroutines();
		target = page;
		scrollRect.horizontalNormalizedPosition = PagePosition(page);
	}

	public void OnBeginDrag(PointerEventData eventData) {
		// While the ScrollRect is switched off the content does not move.
		dragging = scrollRect.enabled;
		if (dragging) {
			StopAllCoroutines();
			StartScrollingEvent(target);
		}
	}

	public void OnDrag(PointerEventData eventData) {
		if (!dragging) {
			return;
		}
		// The content follows the finger; one screen width is one page.
		float distance = eventData.position.x - eventData.pressPosition.x;
		scrollRect.horizontalNormalizedPosition = PagePosition(target) - distance / (Screen.width * Mathf.Max(1, screens - 1));
	}

	public void OnEndDrag(PointerEventData eventData) {
		if (!dragging) {
			return;
		}
		dragging = false;

		// A swipe to the left brings the next page in.
		float distance = eventData.position.x - eventData.pressPosition.x;
		int page = target;
		if (distance <= -swipeDistance) {
			page++;
		} else if (distance >= swipeDistance) {
			page--;
		}
		target = Mathf.Clamp(page, 0, screens - 1);
		StartCoroutine(SnapCoroutine(target));
	}

	IEnumerator SnapCoroutine(int page) {
		ScrollingEvent(page);

		float from = scrollRect.horizontalNormalizedPosition;
		float to = PagePosition(page);
		float time = 0f;
		while (time < snapTime) {
			scrollRect.horizontalNormalizedPosition = Mathf.Lerp(from, to, time / snapTime);
			time += Time.deltaTime;
			yield return null;
		}
		scrollRect.horizontalNormalizedPosition = to;

		EndScrollingEvent(page);
	}

	float PagePosition(int page) {
		if (screens <= 1) {
			return 0f;
		}
		return (float)page / (screens - 1);
	}
}
