// Stand-in for UnityEngine.Events (the engine cannot be had here): events holding runtime
// listeners only. Invoke calls a snapshot of them in the order they were added and, as Unity
// does, skips a listener whose target object has been destroyed.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent
	{
		[NonSerialized] List<UnityAction> calls;

		public void AddListener(UnityAction call) => (calls ??= new List<UnityAction>()).Add(call);

		public void Invoke()
		{
			if (calls == null) return;
			foreach (UnityAction call in calls.ToArray())
				if (Alive(call)) call();
		}

		internal static bool Alive(Delegate call) => !(call.Target is Object target) || target != null;
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		[NonSerialized] List<UnityAction<T0>> calls;

		public void AddListener(UnityAction<T0> call) => (calls ??= new List<UnityAction<T0>>()).Add(call);

		public void Invoke(T0 arg0)
		{
			if (calls == null) return;
			foreach (UnityAction<T0> call in calls.ToArray())
				if (UnityEvent.Alive(call)) call(arg0);
		}
	}
}
