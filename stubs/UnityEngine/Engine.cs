// Stand-in for the Unity player loop (the engine cannot be had here), driven by the host:
// Engine.Frame() runs one frame in Unity's order, with simulated, deterministic time. Messages
// (Awake, OnEnable, Start, Update, ...) are found by reflection, private and inherited ones too,
// and an exception in one is logged and the frame goes on, as in Unity.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Unscaled seconds per frame.</summary>
		public static float FrameLength = 1f / 60f;

		/// <summary>Exceptions thrown by game code in messages and coroutines since the last Reset.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		internal static readonly List<GameObject> objects = new List<GameObject>();      // scene objects, creation order
		internal static readonly List<Component> components = new List<Component>();   // their components, creation order
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(Object obj, double due)> pendingDestroy = new List<(Object, double)>();
		internal static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
		static List<Component> startQueue = new List<Component>();
		internal static bool deferring;   // a scene builder runs: Awake/OnEnable wait for its end
		static bool resetting;

		#region Host API
		/// <summary>Destroys everything (kept objects and assets too) and clears scenes, resources,
		/// input, time and coroutines; random numbers start again from seed 0.</summary>
		public static void Reset()
		{
			resetting = true;
			for (int pass = 0; pass < 3 && objects.Exists(o => !o.destroyed); pass++)
			{
				List<GameObject> roots = objects.FindAll(o => !o.destroyed && o.transform.parent == null);
				for (int i = roots.Count - 1; i >= 0; i--) DestroyNow(roots[i]);
			}
			Resources.Clear();
			foreach (ScriptableObject so in scriptables) so.destroyed = true;
			objects.Clear();
			components.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			scriptables.Clear();
			startQueue.Clear();
			SceneManager.Clear();
			Input.Clear();
			Time.Clear();
			Random.InitState(0);
			deferring = resetting = false;
			Exceptions.Clear();
		}

		/// <summary>One frame: fixed steps due (FixedUpdate, then Physics2D triggers), Start for new
		/// scripts, Update, coroutines, LateUpdate, end-of-frame coroutines, pending Destroy, and
		/// the keys' Down flags cleared.</summary>
		public static void Frame()
		{
			Time.BeginFrame();
			SceneManager.LoadPending();
			RunStarts();
			while (Time.fixedTimeD + Time.fixedDeltaTime <= Time.timeD + 1e-6)
			{
				Time.fixedTimeD += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				SendAll("FixedUpdate");
				Physics2D.ProcessTriggers();
				Time.inFixedStep = false;
			}
			RunStarts();
			SendAll("Update");
			Coroutine.ResumeAll(false);
			SendAll("LateUpdate");
			Coroutine.ResumeAll(true);
			ApplyDestroys();
			Input.EndFrame();
		}

		/// <summary>Frames until that many unscaled seconds have passed.</summary>
		public static void Run(float seconds)
		{
			for (double t = 0; t < seconds - 1e-6; t += FrameLength) Frame();
		}
		#endregion

		#region Messages
		static readonly Dictionary<Type, Dictionary<string, (MethodInfo method, Type arg)[]>> methods = new Dictionary<Type, Dictionary<string, (MethodInfo, Type)[]>>();

		/// <summary>The most derived methods of that name (any access) taking no or one argument.</summary>
		static (MethodInfo method, Type arg)[] Find(Type type, string name)
		{
			if (!methods.TryGetValue(type, out var byName)) methods[type] = byName = new Dictionary<string, (MethodInfo, Type)[]>();
			if (byName.TryGetValue(name, out var found)) return found;
			var list = new List<(MethodInfo, Type)>();
			for (Type t = type; t != null && list.Count == 0; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					ParameterInfo[] ps = m.GetParameters();
					if (m.Name == name && ps.Length <= 1 && !m.IsGenericMethod) list.Add((m, ps.Length == 1 ? ps[0].ParameterType : null));
				}
			return byName[name] = list.ToArray();
		}

		/// <summary>Calls the message on target: the one taking value if given, else the parameterless
		/// one; nothing when it has none.</summary>
		internal static void Send(object target, string name, object value = null)
		{
			(MethodInfo method, Type arg) pick = default;
			foreach (var f in Find(target.GetType(), name))
				if (f.arg == null ? pick.method == null : f.arg.IsInstanceOfType(value)) pick = f;
			if (pick.method == null) return;
			try
			{
				pick.method.Invoke(target, pick.arg != null ? new[] { value } : null);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
			}
		}

		internal static void Report(Exception e)
		{
			if (resetting) return;
			Exceptions.Add(e);
			Debug.LogException(e);
		}

		// Every live, started component that has the message, in creation order.
		static void SendAll(string name)
		{
			foreach (Component c in components.ToArray())
				if (c.live && c.started && !c.destroyed) Send(c, name);
		}

		static void RunStarts()
		{
			List<Component> queue = startQueue;
			startQueue = new List<Component>();
			foreach (Component c in queue)
			{
				if (c.destroyed || c.started || !c.live) continue;
				c.started = true;
				Send(c, "Start");
			}
		}
		#endregion

		#region Activation
		/// <summary>Awake if it never ran, then OnEnable if enabled and still active.</summary>
		internal static void Wake(Component c)
		{
			if (deferring || c.gameObject.asset) return;
			if (!c.awoken)
			{
				c.awoken = true;
				Send(c, "Awake");
			}
			if (!c.destroyed && !c.live && c.Enabled && c.gameObject.activeInHierarchy)
			{
				c.live = true;
				if (!c.started) startQueue.Add(c);
				Send(c, "OnEnable");
			}
		}

		internal static void Disable(Component c)
		{
			c.live = false;
			Send(c, "OnDisable");
		}

		/// <summary>After a GameObject's activeSelf or parent changed: messages to the part of the
		/// hierarchy that became active or inactive.</summary>
		internal static void HierarchyChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (!wasActive && now) Activate(go);
			else if (wasActive && !now) Deactivate(go);
		}

		static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (go.activeInHierarchy && !c.destroyed) Wake(c);
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb) mb.StopAllCoroutines();
				if (c.live) Disable(c);
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) Deactivate(child.gameObject);
		}

		/// <summary>After a scene builder: Awake/OnEnable for every active object, in creation order.</summary>
		internal static void WakeAll()
		{
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components.ToArray())
					if (!go.destroyed && go.activeInHierarchy && !c.destroyed) Wake(c);
		}
		#endregion

		#region Destruction
		static void ApplyDestroys()
		{
			for (int i = 0; i < pendingDestroy.Count; i++)
			{
				if (pendingDestroy[i].due > Time.timeD + 1e-6) continue;
				Object obj = pendingDestroy[i].obj;
				pendingDestroy.RemoveAt(i--);
				DestroyNow(obj);
			}
			objects.RemoveAll(o => o.destroyed);
			components.RemoveAll(c => c.destroyed);
		}

		/// <summary>Destroys at once: OnDisable, then OnDestroy for what had woken, children too.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) Deactivate(go);
				go.transform.parentTr?.children.Remove(go.transform);
				go.transform.parentTr = null;
				DestroyTree(go);
			}
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb) mb.StopAllCoroutines();
				if (c.live) Disable(c);
				if (c.awoken) Send(c, "OnDestroy");
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c.awoken) Send(c, "OnDestroy");
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in go.components) c.destroyed = true;
			go.destroyed = true;
		}
		#endregion
	}
}
