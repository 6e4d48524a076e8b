// Stand-in for UnityEngine.Component and UnityEngine.Behaviour: what every component attached to a GameObject has.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;

		public GameObject gameObject => m_GameObject;

		public Transform transform => m_GameObject.transform;

		public override string name
		{
			get { return m_GameObject.name; }
			set { m_GameObject.name = value; }
		}

		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
		public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();

		/// <summary>Unity 4 shortcut (GetComponent&lt;Animation&gt;()).</summary>
		public Animation animation => GetComponent<Animation>();
	}

	public class Behaviour : Component
	{
		[SerializeField] internal bool m_Enabled = true;
		[NonSerialized] internal bool m_Awakened;
		[NonSerialized] internal bool m_EnabledState;   // OnEnable sent and no OnDisable since

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				Player.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled => m_Enabled && !m_Destroyed && m_GameObject.activeInHierarchy;
	}
}
