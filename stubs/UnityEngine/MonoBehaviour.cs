// Stand-in for UnityEngine.MonoBehaviour: coroutines, Invoke/InvokeRepeating and print; the messages are sent by Player.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[System.NonSerialized] internal bool m_Started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new System.NullReferenceException("routine is null");
			if (!m_GameObject.activeInHierarchy || !m_GameObject.IsLive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutines.Start(this, routine);
		}

		public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, routine);

		public void StopCoroutine(Coroutine routine) => Coroutines.Stop(routine);

		public void StopAllCoroutines() => Coroutines.StopAll(this);

		public void Invoke(string methodName, float time) => Player.AddInvoke(this, methodName, time, -1f);

		public void InvokeRepeating(string methodName, float time, float repeatRate) => Player.AddInvoke(this, methodName, time, repeatRate);

		public void CancelInvoke() => Player.CancelInvoke(this, null);

		public void CancelInvoke(string methodName) => Player.CancelInvoke(this, methodName);

		public static void print(object message) => Debug.Log(message);
	}
}
