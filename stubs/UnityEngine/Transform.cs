// Stand-in for UnityEngine.Transform and UnityEngine.RectTransform: the hierarchy, sibling order and positions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		[SerializeField] internal Vector3 m_LocalPosition = Vector3.zero;
		[SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField] internal Vector3 m_LocalScale = Vector3.one;
		[NonSerialized] internal Transform m_Parent;
		[NonSerialized] internal List<Transform> m_Children = new List<Transform>();

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public int childCount => m_Children.Count;

		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, unlike Unity,
		/// which throws a UnityException.
		/// </summary>
		public Transform GetChild(int index) => m_Children[index];

		public void SetParent(Transform p) => SetParent(p, true);

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_Parent) return;
			if (p != null && p.IsChildOf(this))
			{
				Debug.LogError("Cannot make a GameObject a child of itself.");
				return;
			}
			GameObject go = gameObject;
			bool wasActive = go.activeInHierarchy;
			Vector3 wp = position;
			Vector3 ws = lossyScale;
			AttachRaw(p);
			if (worldPositionStays)
			{
				position = wp;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				m_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			bool nowActive = go.activeInHierarchy;
			if (go.IsLive && wasActive != nowActive)
			{
				if (nowActive) Player.Activate(go);
				else Player.Deactivate(go);
			}
		}

		/// <summary>Moves under p (at the end) without touching positions or sending messages.</summary>
		internal void AttachRaw(Transform p)
		{
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if (p != null) p.m_Children.Add(this);
		}

		public bool IsChildOf(Transform other)
		{
			for (Transform t = this; t != null; t = t.m_Parent)
				if (ReferenceEquals(t, other)) return true;
			return false;
		}

		public Transform Find(string n)
		{
			string[] parts = n.Split('/');
			Transform t = this;
			foreach (string part in parts)
			{
				Transform found = null;
				foreach (Transform c in t.m_Children)
					if (c.gameObject.m_Name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}

		public void SetAsLastSibling()
		{
			// A root object keeps its order here, unlike Unity, where SetAsLastSibling also
			// reorders root objects in the scene.
			if (m_Parent == null) return;
			m_Parent.m_Children.Remove(this);
			m_Parent.m_Children.Add(this);
		}

		// ---- positions (nothing here is ever rotated, so rotations are left out) ----

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

		public Vector3 TransformPoint(Vector3 p) => position + Vector3.Scale(lossyScale, p);

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale;
			Vector3 v = p - position;
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}

		static float Div(float a, float b) => b == 0f ? 0f : a / b;

		/// <summary>Swaps this Transform for a RectTransform keeping its place, values, parent and children.</summary>
		internal RectTransform ReplaceWithRectTransform()
		{
			GameObject go = gameObject;
			RectTransform rt = new RectTransform();
			rt.m_GameObject = go;
			rt.m_LocalPosition = m_LocalPosition;
			rt.m_LocalRotation = m_LocalRotation;
			rt.m_LocalScale = m_LocalScale;
			rt.m_Parent = m_Parent;
			if (m_Parent != null) m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = rt;
			rt.m_Children = m_Children;
			foreach (Transform c in m_Children) c.m_Parent = rt;
			go.m_Components[0] = rt;
			m_Destroyed = true;
			return rt;
		}
	}

	/// <summary>
	/// Only anchoredPosition is kept here, while Unity's RectTransform also has sizeDelta,
	/// anchorMin, anchorMax and pivot.
	/// </summary>
	public class RectTransform : Transform
	{
		/// <summary>The position relative to the anchors; the anchors stand at the parent's centre here, so it is the local x/y.</summary>
		public Vector2 anchoredPosition
		{
			get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
			set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
		}
	}
}
