// Stand-in for UnityEngine.EventSystems: EventSystem (current, selection), event data, the handler interfaces and ExecuteEvents.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() => isActiveAndEnabled;
	}

	public class BaseEventData
	{
		readonly EventSystem m_EventSystem;

		public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }

		internal EventSystem eventSystem => m_EventSystem;
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public Vector2 position { get; set; }
		public Vector2 pressPosition { get; set; }
		public Vector2 delta { get; set; }
	}

	/// <summary>The scene's event system: EventSystem.current is the last one enabled (one is made when asked for and none exists).</summary>
	public class EventSystem : UIBehaviour
	{
		static EventSystem s_Current;
		[NonSerialized] GameObject m_Selected;

		public static EventSystem current
		{
			get
			{
				if (s_Current == null)
				{
					GameObject go = new GameObject("EventSystem");
					s_Current = go.AddComponent<EventSystem>();
				}
				return s_Current;
			}
			set { s_Current = value; }
		}

		protected void OnEnable() { s_Current = this; }

		protected void OnDisable()
		{
			if (s_Current == (object)this) s_Current = null;
		}

		public GameObject currentSelectedGameObject => m_Selected;

		public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

		/// <summary>Sends OnDeselect to the old selection and OnSelect to the new one (their active components).</summary>
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (selected == m_Selected) return;
			GameObject old = m_Selected;
			if (old != null) ExecuteEvents.Execute<IDeselectHandler>(old, pointer, (h, d) => h.OnDeselect(d));
			m_Selected = selected;
			if (selected != null) ExecuteEvents.Execute<ISelectHandler>(selected, pointer, (h, d) => h.OnSelect(d));
		}
	}

	static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		/// <summary>Calls the handler on every active, enabled component of the target that implements T; true if there was one.</summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			List<T> handlers = Handlers<T>(target);
			foreach (T h in handlers)
			{
				try { functor(h, eventData); }
				catch (Exception e) { Debug.LogException(e); }
			}
			return handlers.Count > 0;
		}

		/// <summary>Execute on the first object from the target up its parents that handles T.</summary>
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
				if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
			return null;
		}

		static List<T> Handlers<T>(GameObject go)
		{
			List<T> list = new List<T>();
			if (go == null || !go.activeInHierarchy) return list;
			foreach (Component c in go.GetComponents<Component>())
				if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) list.Add(h);
			return list;
		}

		/// <summary>Delivers a drag step to each target the way the input module does (ExecuteHierarchy).</summary>
		internal static void Deliver<T>(GameObject[] targets, Action<T> call) where T : IEventSystemHandler
		{
			if (targets == null) return;
			foreach (GameObject target in targets)
				ExecuteHierarchy<T>(target, null, (h, d) => call(h));
		}
	}
}
