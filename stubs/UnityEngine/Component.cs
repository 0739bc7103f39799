// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (the engine cannot be had
// here): components live on a GameObject; Behaviour.enabled raises OnEnable/OnDisable; scripts run
// coroutines (Coroutine.cs). Messages (Awake, Update, ...) are found by reflection (Engine.cs).
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal bool awoken, started, live;   // Awake ran / Start ran / OnEnable ran and no OnDisable since

		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		/// <summary>What OnEnable needs besides an active GameObject (Behaviour: enabled).</summary>
		internal virtual bool Enabled => true;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		internal override bool Enabled => enabledFlag;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (!value && live) Engine.Disable(this);
				else if (value && gameObject.activeInHierarchy) Engine.Wake(this);
			}
		}

		/// <summary>True once OnEnable ran, until OnDisable.</summary>
		public bool isActiveAndEnabled => live;
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine up to its first yield now; null (and an error) on an inactive GameObject.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine);
			Engine.coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.owner == this) routine.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in Engine.coroutines.ToArray())
				if (co.owner == this) co.Stop();
		}
	}
}
