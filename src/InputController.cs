using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Turns touches, the mouse button and the back key into InputEventType events for its listeners.
/// While inputEnaled is false nothing is sent.
/// </summary>
public class InputController : MonoBehaviour
{
	public bool inputEnaled = true;

	private List<IInputListener> listeners = new List<IInputListener>();

	private static InputController instance;
	public static InputController Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<InputController>();
			}

			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}

	public void AddInputListener(IInputListener listener)
	{
		if (!listeners.Contains(listener))
		{
			listeners.Add(listener);
		}
	}

	public void RemoveInputListener(IInputListener listener)
	{
		listeners.Remove(listener);
	}

	void Update()
	{
		if (!inputEnaled)
		{
			return;
		}

		// A touch and the mouse press it may come with count as one tap.
		bool touchStarted = Input.GetMouseButtonDown(0);
		for (int i = 0; i < Input.touchCount; i++)
		{
			if (Input.GetTouch(i).phase == TouchPhase.Began)
			{
				touchStarted = true;
			}
		}

		if (touchStarted)
		{
			Send(InputEventType.TouchStart);
			Send(InputEventType.TOUCH);
		}

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Send(InputEventType.Back);
		}
	}

	private void Send(InputEventType inputType)
	{
		// A copy, since a listener may add or remove listeners while it is told.
		foreach (IInputListener listener in listeners.ToArray())
		{
			listener.InputOccured(inputType);
		}
	}
}
