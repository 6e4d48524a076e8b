// Stand-in for UnityEngine.MonoBehaviour: coroutines, InvokeRepeating and print; the messages are sent by Player.
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// Unity's MonoBehaviour also has Invoke, CancelInvoke and a string-named StartCoroutine, which
	/// this stub lacks.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		[System.NonSerialized] internal bool m_Started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!m_GameObject.activeInHierarchy || !m_GameObject.IsLive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutines.Start(this, routine);
		}

		public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, routine);

		public void StopAllCoroutines() => Coroutines.StopAll(this);

		public void InvokeRepeating(string methodName, float time, float repeatRate) => Player.AddInvoke(this, methodName, time, repeatRate);

		public static void print(object message) => Debug.Log(message);
	}
}
