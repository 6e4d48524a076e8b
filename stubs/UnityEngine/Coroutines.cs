// Stand-in for Unity's coroutine scheduler and yield instructions: Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>Yielded like a nested routine: the coroutine waits while keepWaiting is true (checked once a frame).</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	/// <summary>A scene load started by Application.LoadLevelAsync; done once the scene is loaded (end of frame).</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		public bool isDone => m_Done;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal float m_ResumeAt;
		internal int m_WaitFrame;
		internal int m_WaitTick;
		internal bool m_Done;
	}

	/// <summary>Runs coroutines: the first step at once, then after Update each frame (and at the end of the frame for WaitForEndOfFrame).</summary>
	static class Coroutines
	{
		static List<Coroutine> s_All = new List<Coroutine>();
		static int s_Tick;

		internal static void Clear() { s_All = new List<Coroutine>(); }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine };
			co.m_Stack.Push(routine);
			s_All.Add(co);
			Advance(co);
			return co;
		}

		internal static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine co in s_All)
				if (co.m_Owner == (object)owner && co.m_Routine == routine) co.m_Done = true;
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_All)
				if (ReferenceEquals(co.m_Owner, owner)) co.m_Done = true;
		}

		static void Advance(Coroutine co)
		{
			while (!co.m_Done)
			{
				IEnumerator top = co.m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					co.m_Done = true;
					Debug.LogException(e);
					return;
				}
				if (co.m_Done) return;
				if (!more)
				{
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0)
					{
						co.m_Done = true;
						ResumeWaitersOf(co);
						return;
					}
					continue;
				}
				object y = top.Current;
				co.m_WaitFrame = Time.frameCount;
				co.m_WaitTick = s_Tick;
				if (y is IEnumerator nested && !(y is YieldInstruction))
				{
					co.m_Stack.Push(nested);
					continue;
				}
				co.m_Wait = y;
				if (y is WaitForSeconds w) co.m_ResumeAt = Time.time + w.m_Seconds;
				return;
			}
		}

		/// <summary>A coroutine that yielded this one goes on as soon as it ends (same frame).</summary>
		static void ResumeWaitersOf(Coroutine finished)
		{
			foreach (Coroutine waiter in s_All.ToArray())
				if (!waiter.m_Done && ReferenceEquals(waiter.m_Wait, finished) && waiter.m_WaitFrame < Time.frameCount && !waiter.m_Owner.m_Destroyed)
					Advance(waiter);
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			if (co.m_Wait is WaitForEndOfFrame) return endOfFrame && co.m_WaitTick < s_Tick;
			if (endOfFrame || co.m_WaitFrame >= Time.frameCount) return false;
			switch (co.m_Wait)
			{
				case WaitForSeconds _: return Time.time >= co.m_ResumeAt;
				case Coroutine other: return other.m_Done;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}

		/// <summary>One pass: resumes every coroutine whose wait is over (coroutines started during the pass wait for the next).</summary>
		internal static void Run(bool endOfFrame)
		{
			s_Tick++;
			Coroutine[] snapshot = s_All.ToArray();
			foreach (Coroutine co in snapshot)
			{
				if (co.m_Done) continue;
				if (co.m_Owner.m_Destroyed) { co.m_Done = true; continue; }
				if (Ready(co, endOfFrame)) Advance(co);
			}
			s_All.RemoveAll(c => c.m_Done);
		}
	}
}
