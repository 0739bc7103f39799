// Stand-in for Unity's Instantiate (the engine cannot be had here), done as Unity's serializer
// does it: the hierarchy is cloned inactive, each component is a new instance (field initialisers
// run) whose serialized fields are copied from the original: [Serializable] values, arrays and
// List<T> deep, references to objects inside the cloned hierarchy pointed at the clones, others
// kept. Delegates, interfaces, dictionaries and non-serialized fields are not copied. Then the
// clone is activated (Awake/OnEnable) if the original was active.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static T Clone<T>(T original, Transform parent) where T : Object
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>();
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				var copy = (Object)New(original.GetType());
				CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				if (copy is ScriptableObject so) Engine.scriptables.Add(so);
				return (T)copy;
			}

			GameObject root = CloneTree(source, map);
			root.name = source.name + "(Clone)";
			if (parent != null) root.transform.SetParent(parent, false);
			foreach (var pair in map)
			{
				if (pair.Key is Transform || !(pair.Key is Component src)) continue;
				CopyFields(src, pair.Value, map);
				if (src is Behaviour b) ((Behaviour)pair.Value).enabledFlag = b.enabledFlag;
			}
			root.SetActive(source.activeSelf);
			return (T)map[original];
		}

		// GameObjects and fresh components, no messages: the root stays inactive for now.
		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
			go.activeFlag = false;
			go.layer = src.layer;
			go.transform.CopyFrom(src.transform);
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				var clone = (Component)New(c.GetType());
				go.Attach(clone);
				map[c] = clone;
			}
			foreach (Transform child in src.transform.children)
			{
				GameObject childClone = CloneTree(child.gameObject, map);
				childClone.transform.SetParent(go.transform, false);
				childClone.activeFlag = child.gameObject.activeFlag;
			}
			return go;
		}

		static object New(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
				? Activator.CreateInstance(t, true)
				: RuntimeHelpers.GetUninitializedObject(t);
		}

		#region Serialized fields
		enum Kind { None, Value, Reference, Deep, Array, List }

		static readonly Dictionary<Type, Kind> kinds = new Dictionary<Type, Kind>();

		/// <summary>How Unity's serializer treats a field of this type.</summary>
		static Kind KindOf(Type t)
		{
			if (kinds.TryGetValue(t, out Kind k)) return k;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) k = Kind.Value;
			else if (typeof(Object).IsAssignableFrom(t)) k = Kind.Reference;
			else if (t.IsArray) k = t.GetArrayRank() == 1 && Single(t.GetElementType()) ? Kind.Array : Kind.None;
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) k = Single(t.GetGenericArguments()[0]) ? Kind.List : Kind.None;
			else if (t.Assembly == typeof(object).Assembly || typeof(Delegate).IsAssignableFrom(t) || typeof(YieldInstruction).IsAssignableFrom(t)
				|| t.IsAbstract || t.IsInterface) k = Kind.None;
			else if (t.Assembly == typeof(Object).Assembly) k = t.IsValueType ? Kind.Value : Kind.Deep;   // engine types
			else if (t.IsDefined(typeof(SerializableAttribute), false)) k = Kind.Deep;
			return kinds[t] = k;
		}

		// An element type of a serialized array or list (no nested collections).
		static bool Single(Type t)
		{
			Kind k = KindOf(t);
			return k != Kind.None && k != Kind.Array && k != Kind.List;
		}

		static readonly Dictionary<Type, List<FieldInfo>> fields = new Dictionary<Type, List<FieldInfo>>();

		/// <summary>Serialized fields: public or [SerializeField], not [NonSerialized], static or readonly,
		/// of a serializable type. The stand-ins' own (engine) types have all such fields serialized.</summary>
		static List<FieldInfo> Fields(Type type)
		{
			if (fields.TryGetValue(type, out var list)) return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
				&& t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || KindOf(f.FieldType) == Kind.None) continue;
					if (f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Object).Assembly) list.Add(f);
				}
			return fields[type] = list;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
		{
			foreach (FieldInfo f in Fields(from.GetType()))
				f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map, depth));
		}

		static object Copy(object value, Type type, Dictionary<Object, Object> map, int depth)
		{
			switch (KindOf(type))
			{
				case Kind.Reference:
					return value is Object o && map.TryGetValue(o, out Object clone) ? clone : value;
				case Kind.Deep:
					// Unity keeps no null for the game's own types, and stops at 10 levels.
					if (depth >= 10 || value == null && type.Assembly == typeof(Object).Assembly) return null;
					object copy = New(type);
					if (value != null) CopyFields(value, copy, map, depth + 1);
					return copy;
				case Kind.Array:
					Type element = type.GetElementType();
					var source = (Array)value ?? Array.CreateInstance(element, 0);
					Array array = Array.CreateInstance(element, source.Length);
					for (int i = 0; i < source.Length; i++) array.SetValue(Copy(source.GetValue(i), element, map, depth), i);
					return array;
				case Kind.List:
					Type item = type.GetGenericArguments()[0];
					var list = (IList)Activator.CreateInstance(type);
					if (value != null)
						foreach (object v in (IList)value) list.Add(Copy(v, item, map, depth));
					return list;
				default:
					return value;
			}
		}
		#endregion
	}
}
