/*
 * Initialise collects every SpawnPoint in the scene and splits them into player and orb lists. It
 * renames each point with its index in its list and throws if either list is empty. It must run
 * before the getters, which read these lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace WeldeMex
{
	public class SpawnPointsController : MonoBehaviour
	{
		private List<SpawnPoint> playerSpawnPoints;
		private List<SpawnPoint> orbSpawnPoints;

		public void Initialise(MatchConfig matchConfig)
		{
			var allSpawnPoints = FindObjectsOfType<SpawnPoint>();

			playerSpawnPoints = allSpawnPoints.Where(sp => sp.target == SpawnPoint.SpawnPointTarget.Player).ToList();
			if(playerSpawnPoints.Count == 0)
			{
				throw new Exception("No spawn points found for players");
			}

			for(int i = 0; i < playerSpawnPoints.Count; i++)
			{
				SpawnPoint sp = playerSpawnPoints[i];
				sp.name = "Player SpawnPoint: " + i;
			}

			orbSpawnPoints = allSpawnPoints.Where(sp => sp.target == SpawnPoint.SpawnPointTarget.Orb).ToList();
			if(orbSpawnPoints.Count == 0)
			{
				throw new Exception("No spawn points found for orbs");
			}

			for (int i = 0; i < orbSpawnPoints.Count; i++)
			{
				SpawnPoint sp = orbSpawnPoints[i];
				sp.name = "Orb SpawnPoint: " + i;
			}
		}

		public List<SpawnPoint> GetPlayerSpawnPoints(PlayerNumber plNumber, TeamNumber tmNumber)
		{
			// Returns a new filtered list that may be empty, e.g. when no point matches the given
			// player or team.
			return playerSpawnPoints.Where(sp => sp.Match(plNumber, tmNumber)).ToList();
		}

		public List<SpawnPoint> GetOrbSpawnPoints()
		{
			// Returns the stored list itself, so any change the caller makes also changes this
			// controller's list.
			return orbSpawnPoints;
		}
	}
}
