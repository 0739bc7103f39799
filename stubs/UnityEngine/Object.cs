// Stand-in for UnityEngine.Object (the engine cannot be had here): the base of everything the
// engine owns. `==` and `if (obj)` treat a destroyed object as null; Destroy takes effect at the
// end of the frame; Instantiate clones as Unity does (see Cloner.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public string name
		{
			get { return this is Component c ? c.gameObject.name : objectName; }
			set { if (this is Component c) c.gameObject.name = value; else objectName = value; }
		}

		#region Null semantics
		static bool Same(Object a, Object b)
		{
			if (a is null) return b is null || b.destroyed;
			if (b is null) return a.destroyed;
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object a, Object b) => Same(a, b);
		public static bool operator !=(Object a, Object b) => !Same(a, b);
		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
		public override bool Equals(object other) => (other is null || other is Object) && Same(this, (Object)other);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";
		#endregion

		#region Instantiate
		public static T Instantiate<T>(T original) where T : Object
		{
			return Cloner.Clone(original, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return Cloner.Clone(original, parent);
		}
		#endregion

		#region Destroy
		/// <summary>Destroyed at the end of the current frame (after LateUpdate).</summary>
		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		/// <summary>Destroyed at the end of the first frame at least t seconds (scaled) from now.</summary>
		public static void Destroy(Object obj, float t)
		{
			if (obj) Engine.pendingDestroy.Add((obj, Time.timeD + t));
		}

		/// <summary>Only a root GameObject (or a component on one) can be kept across scene loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.SetKept(true);
		}
		#endregion

		#region Find
		/// <summary>Objects on active GameObjects of the loaded scenes (not prefabs/assets), in creation order.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			foreach (GameObject go in Engine.objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (go is T g) found.Add(g);
				foreach (Component c in go.components)
					if (c is T t) found.Add(t);
			}
			return found.ToArray();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}
		#endregion
	}
}
