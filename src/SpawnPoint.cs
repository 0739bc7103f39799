/*
 * Marks a spot where a player or an orb can spawn, along with its facing. Match decides whether a
 * given player and team may use it.
 */
using UnityEngine;

namespace WeldeMex
{
	public class SpawnPoint : MonoBehaviour
	{
		public enum SpawnPointTarget
		{
			Player,
			Orb
		}

		public enum SpawnPointType
		{
			PerPlayer,
			PerTeam,
			FreeForAll
		}

		public SpawnPointTarget target;
		public SpawnPointType type;
		public PlayerNumber player;
		public TeamNumber team;
		public Facing facing;

		/// <summary>
		/// A per-player point matches only its own player and a per-team point only its own team. A
		/// free-for-all point matches anyone.
		/// </summary>
		public bool Match(PlayerNumber _player, TeamNumber _team)
		{
			switch (type)
			{
				case SpawnPointType.PerPlayer:
					return _player == player;
				case SpawnPointType.PerTeam:
					return _team == team;
				case SpawnPointType.FreeForAll:
					return true;
				default:
					// Any value outside the three types throws.
					throw new System.ArgumentOutOfRangeException();
			}
		}
	}
}
