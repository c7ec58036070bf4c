// Stand-in for Unity's UnityEngine.MonoBehaviour, Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame
// (engine stand-in; not the real engine). The frame loop that calls the magic methods is in Engine.cs.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool mAwoken;
		[NonSerialized] internal bool mOnEnableCalled;
		[NonSerialized] internal bool mStarted;

		// The first step runs at once, inside StartCoroutine (as Unity).
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = Engine.CallForEnumerator(this, methodName, value);
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Engine.StartCoroutine(this, routine, methodName);
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

		// By name: stops the coroutines that were started by that name (Unity's rule).
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName, null, null); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, null, routine, null); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, null, null, routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, null, null, null); }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
		public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }
		public bool IsInvoking() { return Engine.IsInvoking(this, null); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal IEnumerator mRoutine;
		internal string mMethodName;
		internal bool mDone;
		// What the coroutine waits for: null (a frame), a Coroutine, a WWW, or the end of a frame / a time.
		internal object mWaitFor;
		internal int mResumeFrame;
		internal float mResumeTime;
		internal bool mWaitsForTime;
		internal bool mWaitsForEndOfFrame;
		internal int mLastStepFrame = -1;

		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float mSeconds;

		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
