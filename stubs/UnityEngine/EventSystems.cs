// Stand-in for UnityEngine.EventSystems: EventSystem (current, selection), event data, the handler interfaces and ExecuteEvents.
using System;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class UIBehaviour : MonoBehaviour { }

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public Vector2 position { get; set; }
		public Vector2 pressPosition { get; set; }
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

		/// <summary>Selects the object and sends OnSelect to its active components.</summary>
		public void SetSelectedGameObject(GameObject selected)
		{
			if (selected == m_Selected) return;
			m_Selected = selected;
			if (selected != null) ExecuteEvents.Execute<ISelectHandler>(selected, h => h.OnSelect(new BaseEventData(this)));
		}
	}

	static class ExecuteEvents
	{
		/// <summary>Calls the handler on every active, enabled component of the target that implements T; true if there was one.</summary>
		internal static bool Execute<T>(GameObject target, Action<T> call) where T : IEventSystemHandler
		{
			if (target == null || !target.activeInHierarchy) return false;
			bool handled = false;
			foreach (Component c in target.GetComponents<Component>())
			{
				if (!(c is T h) || (c is Behaviour b && !b.isActiveAndEnabled)) continue;
				handled = true;
				try { call(h); }
				catch (Exception e) { Debug.LogException(e); }
			}
			return handled;
		}

		/// <summary>Delivers a drag step to each target as the input module does: to the first object from the target up its parents that handles it.</summary>
		internal static void Deliver<T>(GameObject[] targets, Action<T> call) where T : IEventSystemHandler
		{
			foreach (GameObject target in targets)
				for (Transform t = target.transform; t != null && !Execute(t.gameObject, call); t = t.parent) { }
		}
	}
}
