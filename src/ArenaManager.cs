/*
 * Loads arena scenes and arena prefabs. Initialise must run first because it fills the list of
 * scene names in the build, and LoadLocationScene checks that list to fall back to the test
 * location. Scene loading runs as a coroutine and raises onLocationSceneLoaded only after the
 * async load completes. LoadArena instantiates the arena prefab from Resources unless an Arena is
 * already in the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace WeldeMex
{
	public class ArenaManager : MonoBehaviour
	{
		private const string TEST_LOCATION = "Map_Loc1_Test";

		private List<string> scenesInBuild;
		public Action onLocationSceneLoaded;

		private Arena currentLoadedArena;

		public void Initialise()
		{
			scenesInBuild = new List<string>();
			// Starts at build index 1, so the first scene in the build is never listed and cannot
			// be found by name here.
			for (var sceneIndex = 1; sceneIndex < SceneManager.sceneCountInBuildSettings; sceneIndex++)
			{
				var scenePath = SceneUtility.GetScenePathByBuildIndex(sceneIndex);

				// Find last "/" and "."
				// add +- 1 to avoid including signs
				// in the string
				// This is faster than doing replace on
				// the whole path and then Substring again
				int lastSlashIndex = scenePath.LastIndexOf("/");
				// For "Assets/Scenes/Map_X_1.unity" this cuts between the last "/" and the last
				// ".", giving "Map_X_1".
				scenesInBuild.Add(scenePath.Substring(lastSlashIndex + 1, scenePath.LastIndexOf(".") - lastSlashIndex - 1));
			}
		}
		

		/// <summary>
		/// True for the test location or for any scene whose name contains "Map_".
		/// </summary>
		public bool IsInLocationScene()
		{
			string sceneName = SceneManager.GetActiveScene().name;
			if(sceneName.Equals(TEST_LOCATION))
			{
				return true;
			}

			return SceneManager.GetActiveScene().name.Contains("Map_");
		}

		public void LoadLocationScene(ArenaConfig arenaConfig)
		{
			StartCoroutine(LoadLocationSceneCO(arenaConfig));
		}

		private IEnumerator LoadLocationSceneCO(ArenaConfig arenaConfig)
		{
			string sceneName = "Map_" + arenaConfig.ArenaPath;
			if (!scenesInBuild.Contains(sceneName))
			{
				Debug.LogWarning("Could not find scene named " + sceneName + ". Loading default arena");
				sceneName = TEST_LOCATION;
			}

			yield return StartCoroutine(LoadNamedSceneCO(sceneName));
			onLocationSceneLoaded.Trigger();
		}

		public IEnumerator LoadNamedSceneCO(string sceneName)
		{
			AsyncOperation async = SceneManager.LoadSceneAsync(sceneName);				
			yield return async;
		}

		public void LoadArena(ArenaConfig arenaConfig)
		{
			currentLoadedArena = FindObjectOfType<Arena>();
			// An existing arena is kept and no new one is created.
			if (currentLoadedArena != null)
			{
				Debug.LogWarning("We already have an arena: " + currentLoadedArena.name);
				return;
			}
			
			var arenaPrefab = Resources.Load<GameObject>("Prefabs/Arenas/Arena_" + arenaConfig.ArenaPath);	
			if (arenaPrefab == null)
			{
				// A missing prefab throws instead of returning, so the caller gets an exception
				// rather than a null arena.
				throw new Exception("Could not find arena named " + arenaConfig.ArenaPath);
			}

			GameObject go = Instantiate(arenaPrefab);
			go.transform.position = Vector3.zero;
			go.transform.localScale = Vector3.one;
			currentLoadedArena = go.GetComponent<Arena>();
		}
	}
}
