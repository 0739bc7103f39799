// Stand-in for UnityEngine.Resources (the engine cannot be had here): the assets the host
// registered under Resources paths. A registered GameObject becomes a prefab asset: out of the
// scene (no messages, never found, kept across loads), its root active so that Instantiate gives
// active instances.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly List<(string path, Object asset)> assets = new List<(string, Object)>();

		/// <summary>Host API: makes asset loadable at path (no extension, '/' separated).</summary>
		public static void Register(string path, Object asset)
		{
			if (asset is GameObject go)
			{
				foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) t.gameObject.asset = true;
				Engine.objects.RemoveAll(o => o.asset);
				Engine.components.RemoveAll(c => c.gameObject.asset);
				go.activeFlag = true;
			}
			assets.Add((path, asset));
		}

		/// <summary>The asset at path as T (a prefab also as a component of its root), or null.</summary>
		public static T Load<T>(string path) where T : Object
		{
			foreach (var (p, asset) in assets)
				if (p == path && As<T>(asset) is T found) return found;
			return null;
		}

		/// <summary>Every asset of type T at or under the folder path; empty when none.</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string folder = path.TrimEnd('/');
			var found = new List<T>();
			foreach (var (p, asset) in assets)
				if ((folder.Length == 0 || p == folder || p.StartsWith(folder + "/")) && As<T>(asset) is T t) found.Add(t);
			return found.ToArray();
		}

		static T As<T>(Object asset) where T : Object
		{
			if (asset is T t) return t;
			return asset is GameObject go && typeof(Component).IsAssignableFrom(typeof(T)) ? go.GetComponent<T>() : null;
		}

		internal static void Clear()
		{
			foreach (var (_, asset) in assets) Engine.DestroyNow(asset);
			assets.Clear();
		}
	}

	public class ScriptableObject : Object
	{
		/// <summary>An asset: kept across scene loads, destroyed only by Destroy or Engine.Reset.</summary>
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			var so = (T)System.Activator.CreateInstance(typeof(T), true);
			Engine.scriptables.Add(so);
			return so;
		}
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}
}
