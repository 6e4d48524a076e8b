// Stand-in for UnityEngine.Input (touches, mouse, keys), Touch, TouchPhase and KeyCode: fed frame by frame from Player.Tap/Drag/KeyPress.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum TouchPhase
	{
		/// <summary>
		/// Unlike Unity's TouchPhase, this enum has no Stationary member (value 2), so no touch
		/// here ever reports a finger held still.
		/// </summary>
		Began = 0,
		Moved = 1,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		/// <summary>
		/// Only None and Escape exist here, while Unity's KeyCode names every key.
		/// </summary>
		None = 0,
		Escape = 27
	}

	public static class Input
	{
		sealed class Frame
		{
			public Touch[] touches = Array.Empty<Touch>();
			public bool mouseDown, mouseUp;
			public Vector2? pointer;
			public KeyCode key = KeyCode.None;
			public Action events;
		}

		static readonly Queue<Frame> s_Queue = new Queue<Frame>();
		static Frame s_Current = new Frame();
		static Vector3 s_MousePosition;

		public static int touchCount => s_Current.touches.Length;

		public static Touch GetTouch(int index) => s_Current.touches[index];

		public static Vector3 mousePosition => s_MousePosition;

		/// <summary>
		/// In this stub only button 0 ever reads as pressed or released; Unity also reports the
		/// right and middle buttons (1 and 2).
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && s_Current.mouseDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && s_Current.mouseUp;

		public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && s_Current.key == key;

		// ---- fed by Player ----

		internal static void BeginFrame()
		{
			s_Current = s_Queue.Count > 0 ? s_Queue.Dequeue() : new Frame();
			if (s_Current.pointer.HasValue) s_MousePosition = s_Current.pointer.Value;
		}

		internal static void DeliverEvents()
		{
			Action a = s_Current.events;
			if (a == null) return;
			try { a(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		internal static void Reset()
		{
			s_Queue.Clear();
			s_Current = new Frame();
			s_MousePosition = Vector3.zero;
		}

		static Touch[] One(TouchPhase phase, Vector2 pos) => new[] { new Touch { position = pos, phase = phase } };

		internal static void EnqueueTap(Vector2 pos)
		{
			s_Queue.Enqueue(new Frame { touches = One(TouchPhase.Began, pos), mouseDown = true, pointer = pos });
			s_Queue.Enqueue(new Frame { touches = One(TouchPhase.Ended, pos), mouseUp = true, pointer = pos });
		}

		/// <summary>The key is down in the next frame and up in the one after.</summary>
		internal static void EnqueueKey(KeyCode key)
		{
			s_Queue.Enqueue(new Frame { key = key });
			s_Queue.Enqueue(new Frame());
		}

		const int DragMoves = 6;

		internal static void EnqueueDrag(Vector2 from, Vector2 to, GameObject[] targets)
		{
			PointerEventData data = new PointerEventData(null) { pressPosition = from, position = from };
			s_Queue.Enqueue(new Frame { touches = One(TouchPhase.Began, from), mouseDown = true, pointer = from });
			for (int i = 1; i <= DragMoves; i++)
			{
				Vector2 p = Vector2.Lerp(from, to, i / (float)DragMoves);
				bool first = i == 1;
				s_Queue.Enqueue(new Frame
				{
					touches = One(TouchPhase.Moved, p),
					pointer = p,
					events = () =>
					{
						data.position = p;
						if (first) ExecuteEvents.Deliver<IBeginDragHandler>(targets, h => h.OnBeginDrag(data));
						ExecuteEvents.Deliver<IDragHandler>(targets, h => h.OnDrag(data));
					}
				});
			}
			s_Queue.Enqueue(new Frame
			{
				touches = One(TouchPhase.Ended, to),
				mouseUp = true,
				pointer = to,
				events = () =>
				{
					data.position = to;
					ExecuteEvents.Deliver<IEndDragHandler>(targets, h => h.OnEndDrag(data));
				}
			});
		}
	}
}
