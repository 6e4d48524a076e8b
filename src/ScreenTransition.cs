/*
 * Holds full-screen transition panels that cover the screen while menus change and later reveal
 * it. Awake builds one inactive copy of each prefab under the canvas, and the integer passed to
 * each method indexes that set, so an index past the end throws. Cover plays the covering clip,
 * PrepareForUncover shows the panel frozen, and UnCover plays the revealing clip and then hides
 * the panel after a delay. onBeginTransition fires when a panel is shown and onEndTransition when
 * it is hidden.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// For transitions between whole Panels
/// </summary>
public class ScreenTransition : MonoBehaviour
{
    public MenuPanel[] screenTransitionPrefabs;

    public float transitionTime;

    public Action onBeginTransition = () => { };
    public Action onEndTransition = () => { };

    public Canvas canvas;

    private static ScreenTransition instance;
    public static ScreenTransition Instance
    {
        get
        {
            // ReferenceEquals skips Unity's overloaded null check, so a destroyed instance still
            // counts as set and is not searched for again.
            if (object.ReferenceEquals(instance, null))
            {
                instance = FindObjectOfType<ScreenTransition>();
            }

            return instance;
        }
    }

    private MenuPanel[] screenTransitions;

    void Awake()
    {
        // Claims the singleton even if the getter had already found another object.
        instance = this;

        // Instantiate ScreenTransition childs
        screenTransitions = new MenuPanel[screenTransitionPrefabs.Length];
        for (int i = 0; i < screenTransitionPrefabs.Length; i++)
        {
            // Copies sit at the canvas origin at unit scale, hidden until a transition uses them.
            MenuPanel panel = Instantiate(screenTransitionPrefabs[i]);
            panel.transform.SetParent(canvas.transform);
            panel.transform.localPosition = Vector3.zero;
            panel.transform.localScale = Vector3.one;
            panel.gameObject.SetActive(false);

            screenTransitions[i] = panel;
        }
    }

    public void Cover(int transition = 0)
    {
        // A pending end of an uncover must not hide this cover.
        StopAllCoroutines();
        onBeginTransition();

        // Activate screen transition
        screenTransitions[transition].gameObject.SetActive(true);
        // Moving to the last sibling draws the panel above every other child of the canvas.
        screenTransitions[transition].transform.SetAsLastSibling();
        screenTransitions[transition].Animator.CrossFade("Cover", 0.0f);
        screenTransitions[transition].Animator.speed = 1.0f;
    }

    public enum CoverType { Default, HorizontalLines }

    // A cover type plays the transition of the same index.
    public void Cover(CoverType type)
    {
        Cover((int)type);
    }

    public void PrepareForUncover(int transition = 0)
    {
        onBeginTransition();

        // Activate screen transition
        screenTransitions[transition].gameObject.SetActive(true);
        screenTransitions[transition].transform.SetAsLastSibling();
        // Speed zero holds the animator on its current state until UnCover sets it back to one.
        screenTransitions[transition].Animator.speed = 0.0f;
    }

    public void UnCover(int transition = 0)
    {
        onBeginTransition();

        // Uncover start
        screenTransitions[transition].gameObject.SetActive(true);
        screenTransitions[transition].transform.SetAsLastSibling();
        screenTransitions[transition].Animator.CrossFade("Uncover", 0.0f);
        screenTransitions[transition].Animator.speed = 1.0f;

        StartCoroutine(EndAfter(transition, transitionTime));
    }

    public void HideImmediate(int transition = 0)
    {
        // Deactivate screen transition
        screenTransitions[transition].gameObject.SetActive(false);
        onEndTransition();
    }

    IEnumerator EndAfter(int transition, float seconds)
    {
        // Waits half a second beyond transitionTime: with a transitionTime of 1, the panel is
        // turned off after 1.5 seconds.
        yield return new WaitForSeconds(seconds + 0.5f);

        // Deactivate screen transition
        screenTransitions[transition].gameObject.SetActive(false);
        onEndTransition();
    }
}
