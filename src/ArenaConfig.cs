/*
 * Asset describing one arena: its location type and index, display name, music, which power types
 * its orbs may give, and unlock flags. ArenaPath names its image, scene and prefab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WeldeMex
{
	[CreateAssetMenu]
	public class ArenaConfig : ScriptableObject
	{
		[Header("Data")]
		public LocationType locationType;
		public int arenaIndex;

		[Header("Debug")]
		public bool lockedInBuild;

		[Header("Visuals")]
		public string prettyName;

		[Header("Music")]
		public AudioClip arenaMusic;

		[Header("Orbs")]
		public List<PowerTypeSpawnConfig> availablePowerTypes;

		[Header("Unlock")]
		public bool unlockedInBase = true;

		public Sprite Image
		{
			get
    		{
				return Resources.Load<Sprite>("ArenaImages/arena_image_" + ArenaPath.ToLower());
			}
		}

		/// <summary>
		/// Enum name, an underscore, then the index, e.g. "&lt;locationType&gt;_2" for index 2.
		/// ArenaManager prefixes it with "Map_" for scenes and "Arena_" for prefabs.
		/// </summary>
		public string ArenaPath
		{
			get
			{
				return locationType + "_" + arenaIndex;
			}
		}
	}
}
