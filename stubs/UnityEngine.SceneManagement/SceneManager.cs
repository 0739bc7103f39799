// Stand-in for UnityEngine.SceneManagement (the engine cannot be had here): scenes are builders
// the host registers, in build order. Loading destroys every scene object not kept with
// DontDestroyOnLoad, runs the builder (Awake/OnEnable wait until it is done, then run in creation
// order), and raises sceneLoaded. LoadSceneAsync loads at the start of the next frame, and the
// coroutines waiting for it go on then, before the new objects' Start.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single }

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		static readonly List<(int index, AsyncOperation operation)> pending = new List<(int, AsyncOperation)>();
		static Scene active;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static int sceneCountInBuildSettings => scenes.Count;

		public static Scene GetActiveScene() => active;

		internal static string NameOf(int buildIndex) => scenes[buildIndex].name;

		/// <summary>Host API: adds a scene to the build list; build creates its objects.</summary>
		public static void RegisterScene(string name, Action build)
		{
			scenes.Add((name, build));
		}

		public static void LoadScene(string sceneName)
		{
			int index = IndexOf(sceneName);
			if (index >= 0) Load(index);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			int index = IndexOf(sceneName);
			if (index < 0) return null;
			var operation = new AsyncOperation();
			pending.Add((index, operation));
			return operation;
		}

		static int IndexOf(string sceneName)
		{
			int index = scenes.FindIndex(s => s.name == sceneName);
			if (index < 0)
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
			return index;
		}

		static void Load(int index)
		{
			GameObject[] loaded = Engine.objects.ToArray();
			for (int i = loaded.Length - 1; i >= 0; i--)   // newest first, so what was made last goes first
				if (!loaded[i].destroyed && !loaded[i].kept && loaded[i].transform.parent == null) Engine.DestroyNow(loaded[i]);
			active = new Scene { name = scenes[index].name };
			Engine.deferring = true;
			try
			{
				scenes[index].build();
			}
			finally
			{
				Engine.deferring = false;
			}
			Engine.WakeAll();
			foreach (Action<Scene, LoadSceneMode> handler in sceneLoaded?.GetInvocationList() ?? Array.Empty<Delegate>())
			{
				try
				{
					handler(active, LoadSceneMode.Single);
				}
				catch (Exception e)
				{
					Engine.Report(e);
				}
			}
		}

		/// <summary>Async loads asked for before this frame.</summary>
		internal static void LoadPending()
		{
			while (pending.Count > 0)
			{
				var (index, operation) = pending[0];
				pending.RemoveAt(0);
				Load(index);
				operation.Complete();
			}
		}

		internal static void Clear()
		{
			scenes.Clear();
			pending.Clear();
			active = default;
			sceneLoaded = null;
		}
	}

	public static class SceneUtility
	{
		public static string GetScenePathByBuildIndex(int buildIndex)
		{
			return buildIndex >= 0 && buildIndex < SceneManager.sceneCountInBuildSettings
				? "Assets/Scenes/" + SceneManager.NameOf(buildIndex) + ".unity" : "";
		}
	}
}
