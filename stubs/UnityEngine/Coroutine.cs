// Stand-in for Unity's coroutines (the engine cannot be had here): Coroutine, YieldInstruction,
// WaitForSeconds (scaled time), WaitForEndOfFrame and AsyncOperation. A routine runs to its first
// yield at once; then `null` and WaitForSeconds resume after Update on a later frame,
// WaitForEndOfFrame after LateUpdate, and yielding an AsyncOperation, a Coroutine or an
// IEnumerator (started as a nested coroutine) resumes the moment that one is done.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal readonly List<Coroutine> waiting = new List<Coroutine>();

		public bool isDone { get; private set; }

		/// <summary>Done: the coroutines waiting for it go on at once, as in Unity.</summary>
		internal void Complete()
		{
			isDone = true;
			foreach (Coroutine co in waiting) co.Resume(this);
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		object waitingFor;       // what it yielded last
		int yieldFrame;          // the frame it yielded in
		int yieldPhase;          // the resume phase count when it yielded
		static int phase;
		double resumeAt;         // WaitForSeconds: scaled time to resume at
		bool done;
		Coroutine next;          // the coroutine waiting for this one

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		/// <summary>Out of the running ones. Stopped by a script, it never resumes, nor does one waiting for it.</summary>
		internal void Stop()
		{
			done = true;
			Engine.coroutines.Remove(this);
		}

		/// <summary>Runs the routine to its next yield, and reads what it waits for.</summary>
		internal void Step()
		{
			bool more;
			try
			{
				more = routine.MoveNext();
			}
			catch (Exception e)
			{
				Engine.Report(e);
				Stop();
				return;
			}
			if (done) return;
			if (!more)
			{
				Stop();
				next?.Resume(this);
				return;
			}
			waitingFor = routine.Current;
			yieldFrame = Time.frameCount;
			yieldPhase = phase;
			if (waitingFor is WaitForSeconds w) resumeAt = Time.timeD + w.seconds;
			if (waitingFor is IEnumerator nested) waitingFor = owner.StartCoroutine(nested);
			if (waitingFor is Coroutine child)
			{
				if (child.done) waitingFor = null;
				else child.next = this;
			}
			if (waitingFor is AsyncOperation op)
			{
				if (op.isDone) waitingFor = null;
				else op.waiting.Add(this);
			}
		}

		// Goes on if still running and waiting for that.
		internal void Resume(object awaited)
		{
			if (!done && waitingFor == awaited) Step();
		}

		/// <summary>The coroutines due in this phase: after Update (endOfFrame false) or after LateUpdate.</summary>
		internal static void ResumeAll(bool endOfFrame)
		{
			int current = ++phase;
			foreach (Coroutine co in Engine.coroutines.ToArray())
			{
				object w = co.waitingFor;
				if (co.done || w is Coroutine || w is AsyncOperation || (w is WaitForEndOfFrame) != endOfFrame) continue;
				bool due = endOfFrame ? co.yieldPhase < current
					: co.yieldFrame < Time.frameCount && (!(w is WaitForSeconds) || Time.timeD + 1e-6 >= co.resumeAt);
				if (due) co.Step();
			}
		}
	}
}
