// Stand-in for UnityEngine.GameObject (the engine cannot be had here): a named node with a
// Transform and components. Activation raises Awake (once) and OnEnable, deactivation OnDisable
// and stops the coroutines of its scripts; component searches as in Unity.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool kept;     // in the DontDestroyOnLoad scene
		internal bool asset;    // a prefab registered in Resources: no messages, never found

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
			Engine.objects.Add(this);
			foreach (Type t in components)
				if (t != typeof(RectTransform)) AddComponent(t);
		}

		public Transform transform { get; private set; }
		public GameObject gameObject => this;
		public int layer { get; set; }

		#region Activation
		public bool activeSelf => activeFlag;
		public bool activeInHierarchy => activeFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (activeFlag == value) return;
			bool was = activeInHierarchy;
			activeFlag = value;
			Engine.HierarchyChanged(this, was);
		}

		internal void SetKept(bool value)
		{
			kept = value;
			foreach (Transform child in transform.children) child.gameObject.SetKept(value);
		}
		#endregion

		#region Components
		/// <summary>Adds without messages (Cloner, constructor).</summary>
		internal void Attach(Component c)
		{
			c.gameObject = this;
			if (c is Transform t)
			{
				transform = t;
				components.Insert(0, t);
			}
			else
			{
				components.Add(c);
				if (!asset) Engine.components.Add(c);
			}
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) || type == typeof(Transform))
				return transform is RectTransform || type == typeof(Transform) ? transform : ReplaceTransform();
			foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (activeInHierarchy) Engine.Wake(c);
			return c;
		}

		// A UI object's Transform becomes a RectTransform, as in Unity.
		RectTransform ReplaceTransform()
		{
			Transform old = transform;
			var rt = new RectTransform();
			rt.CopyFrom(old);
			rt.parentTr = old.parentTr;
			if (old.parentTr != null) old.parentTr.children[old.parentTr.children.IndexOf(old)] = rt;
			rt.children.AddRange(old.children);
			foreach (Transform child in rt.children) child.parentTr = rt;
			components.RemoveAt(0);
			old.destroyed = true;
			Attach(rt);
			return rt;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t) return t;
			return default;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components)
				if (c is T t) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default;
		}

		/// <summary>This object and its descendants, depth first; inactive ones only when asked.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.components)
				if (c is T t) list.Add(t);
			foreach (Transform child in go.transform.children)
				Collect(child.gameObject, includeInactive, list);
		}

		/// <summary>This object or the nearest ancestor with one, among active GameObjects.</summary>
		public T GetComponentInParent<T>()
		{
			for (Transform tr = transform; tr != null; tr = tr.parent)
			{
				if (!tr.gameObject.activeInHierarchy) continue;
				foreach (Component c in tr.gameObject.components)
					if (c is T t) return t;
			}
			return default;
		}
		#endregion

		#region Find and messages
		/// <summary>The first active scene GameObject with that name, or null.</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.objects)
				if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		/// <summary>Calls that method (private too, parameterless or taking value) on every script here.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) Engine.Send(c, methodName, value);
		}
		#endregion
	}
}
