// Stand-in for UnityEngine.GameObject: components, activation and the hierarchy searches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
		[NonSerialized] internal bool m_ActiveSelf = true;
		[NonSerialized] internal bool m_IsAsset;
		[NonSerialized] internal bool m_DontDestroyOnLoad;

		public GameObject(string name) : this(name, true)
		{
			Player.OnCreatedActive(this);
		}

		/// <summary>A bare object: registered as live (unless an asset is being built), with a Transform when asked.</summary>
		internal GameObject(string name, bool withTransform)
		{
			m_Name = name;
			m_IsAsset = Player.BuildingAsset;
			if (withTransform) AddRaw(new Transform());
			if (!m_IsAsset) Player.RegisterObject(this);
		}

		internal void AddRaw(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
			if (!m_IsAsset && c is MonoBehaviour mb) Player.RegisterBehaviour(mb);
		}

		public Transform transform => m_Components.Count > 0 ? m_Components[0] as Transform : null;

		public GameObject gameObject => this;

		public bool activeSelf => m_ActiveSelf;

		public bool activeInHierarchy
		{
			get
			{
				if (!m_ActiveSelf || m_Destroyed) return false;
				Transform p = transform.m_Parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		internal bool IsLive => !m_IsAsset && !m_Destroyed;

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (!IsLive || was == now) return;
			if (now) Player.Activate(this);
			else Player.Deactivate(this);
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return transform;
			if (typeof(RectTransform).IsAssignableFrom(componentType))
			{
				if (transform is RectTransform existing) return existing;
				return transform.ReplaceWithRectTransform();
			}
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			Component c = (Component)Cloner.CreateInstance(componentType);
			AddRaw(c);
			if (IsLive && activeInHierarchy) Player.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && c is T t) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

		public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			if (!includeInactive && !activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in transform.m_Children)
			{
				c = child.gameObject.GetComponentInChildren(type, includeInactive);
				if (c != null) return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}

		void CollectInChildren<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			list.AddRange(GetComponents<T>());
			foreach (Transform child in transform.m_Children)
				child.gameObject.CollectInChildren(list, includeInactive);
		}

		public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transform; t != null; t = t.m_Parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				Component c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		/// <summary>Calls the method of that name (private ones too) on every MonoBehaviour of the object.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			// The message reaches the behaviours even when this object is inactive in the
			// hierarchy, and options is never read; Unity sends no message to an inactive object.
			foreach (Component c in m_Components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_Destroyed) Player.CallMessage(mb, methodName, value, value != null);
		}

		/// <summary>SendMessage to this object and every active child below it.</summary>
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.DontRequireReceiver)
		{
			foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>(false))
				if (!mb.m_Destroyed) Player.CallMessage(mb, methodName, value, value != null);
		}

		/// <summary>Unity 4 shortcut (GetComponent&lt;Renderer&gt;()).</summary>
		public Renderer renderer => GetComponent<Renderer>();

		/// <summary>Finds an active live GameObject by name, or by path "A/B/C" from a root.</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Player.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (name.Contains("/"))
				{
					string path = name.TrimStart('/');
					string first = path.Split('/')[0];
					if (go.transform.m_Parent == null && go.m_Name == first)
					{
						Transform t = path.Length == first.Length ? go.transform : go.transform.Find(path.Substring(first.Length + 1));
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				}
				else if (go.m_Name == name) return go;
			}
			return null;
		}
	}

	/// <summary>
	/// Only DontRequireReceiver is defined in this stub. Unity also has RequireReceiver (0), which
	/// logs an error when no component receives the message.
	/// </summary>
	public enum SendMessageOptions
	{
		DontRequireReceiver = 1
	}
}
