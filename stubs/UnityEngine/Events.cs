// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent (listeners called by Invoke; copied to clones by Instantiate).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized] internal List<UnityAction> m_Listeners = new List<UnityAction>();

		/// <summary>Instantiate: a copy whose listeners on objects of the cloned hierarchy point at their clones.</summary>
		internal UnityEventBase CloneFor(IDictionary<object, object> map)
		{
			UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
			foreach (UnityAction d in m_Listeners)
			{
				if (d.Target != null && map.TryGetValue(d.Target, out object target))
					copy.m_Listeners.Add((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, d.Method));
				else
					copy.m_Listeners.Add(d);
			}
			return copy;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => m_Listeners.Add(call);

		public void Invoke()
		{
			foreach (UnityAction d in m_Listeners.ToArray()) d();
		}
	}
}
