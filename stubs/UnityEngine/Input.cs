// Stand-in for UnityEngine.Input (touches, mouse, keys), Touch, TouchPhase and KeyCode: fed frame by frame from Player.Tap/Drag/KeyPress.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		sealed class Frame
		{
			public Touch[] touches = Array.Empty<Touch>();
			public bool mouseDown, mouseHeld, mouseUp;
			public Vector2? pointer;
			public KeyCode key = KeyCode.None;
			public bool keyDown;
			public Action events;
		}

		static readonly Queue<Frame> s_Queue = new Queue<Frame>();
		static Frame s_Current = new Frame();
		static Vector3 s_MousePosition;

		public static int touchCount => s_Current.touches.Length;

		public static Touch[] touches => (Touch[])s_Current.touches.Clone();

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= s_Current.touches.Length) throw new ArgumentException("Index out of bounds.");
			return s_Current.touches[index];
		}

		public static Vector3 mousePosition => s_MousePosition;

		public static bool GetMouseButton(int button) => button == 0 && s_Current.mouseHeld;
		public static bool GetMouseButtonDown(int button) => button == 0 && s_Current.mouseDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && s_Current.mouseUp;

		public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && s_Current.keyDown && s_Current.key == key;
		public static bool GetKey(KeyCode key) => key != KeyCode.None && s_Current.keyDown && s_Current.key == key;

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

		static Touch MakeTouch(TouchPhase phase, Vector2 pos, Vector2 delta) =>
			new Touch { fingerId = 0, position = pos, deltaPosition = delta, phase = phase };

		internal static void EnqueueTap(Vector2 pos)
		{
			s_Queue.Enqueue(new Frame { touches = new[] { MakeTouch(TouchPhase.Began, pos, Vector2.zero) }, mouseDown = true, mouseHeld = true, pointer = pos });
			s_Queue.Enqueue(new Frame { touches = new[] { MakeTouch(TouchPhase.Ended, pos, Vector2.zero) }, mouseUp = true, pointer = pos });
		}

		internal static void EnqueueKey(KeyCode key)
		{
			s_Queue.Enqueue(new Frame { key = key, keyDown = true });
			s_Queue.Enqueue(new Frame { key = key, keyDown = false });
		}

		const int DragMoves = 6;

		internal static void EnqueueDrag(Vector2 from, Vector2 to, GameObject[] targets)
		{
			PointerEventData data = null;
			Func<PointerEventData> Data = () =>
			{
				if (data == null) data = new PointerEventData(EventSystem.current) { pressPosition = from, position = from };
				return data;
			};
			s_Queue.Enqueue(new Frame { touches = new[] { MakeTouch(TouchPhase.Began, from, Vector2.zero) }, mouseDown = true, mouseHeld = true, pointer = from });
			Vector2 last = from;
			for (int i = 1; i <= DragMoves; i++)
			{
				Vector2 p = Vector2.Lerp(from, to, i / (float)DragMoves);
				Vector2 delta = p - last;
				last = p;
				bool first = i == 1;
				s_Queue.Enqueue(new Frame
				{
					touches = new[] { MakeTouch(TouchPhase.Moved, p, delta) },
					mouseHeld = true,
					pointer = p,
					events = () =>
					{
						PointerEventData d = Data();
						d.position = p;
						d.delta = delta;
						if (first) ExecuteEvents.Deliver<IBeginDragHandler>(targets, h => h.OnBeginDrag(d));
						ExecuteEvents.Deliver<IDragHandler>(targets, h => h.OnDrag(d));
					}
				});
			}
			s_Queue.Enqueue(new Frame
			{
				touches = new[] { MakeTouch(TouchPhase.Ended, to, Vector2.zero) },
				mouseUp = true,
				pointer = to,
				events = () =>
				{
					PointerEventData d = Data();
					d.position = to;
					d.delta = Vector2.zero;
					ExecuteEvents.Deliver<IEndDragHandler>(targets, h => h.OnEndDrag(d));
				}
			});
		}
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Menu = 319,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325
	}
}
