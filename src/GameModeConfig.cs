/*
 * Asset holding the rules of one game mode: timings for respawn, preparation and match exit, score
 * per event, team size, orb spawn timings, termination conditions, time, lives and score targets,
 * starting damage, team and friendly fire switches, and which HUD elements to show.
 */
using System;
using UnityEngine;

// ReSharper disable ArrangeAccessorOwnerBody

namespace WeldeMex
{
	[CreateAssetMenu]
	public class GameModeConfig : ScriptableObject
	{
		/// <summary>
		/// Wraps one TerminationType so that terminationConditions can list several ways a match
		/// may end.
		/// </summary>
		[Serializable]
		public class TerminationCondition
		{
			public TerminationType condition;
		}

		public enum TerminationType
		{
			Score,
			Time,
			Lives
		}

		[Header("Parameters")]
		public float respawnTime = 1f;
		public int prepareSeconds = 5;
		public int exitMatchSeconds = 3;

		/// <summary>
		/// Score changes per event. With the default values a kill adds 2, and a death or a suicide
		/// each take away 1.
		/// </summary>
		public int scorePerKill = 2;
		public int scorePerDeath = -1;
		public int scorePerSuicide = -1;

		public int maxPlayersPerTeam = 4;

		[Header("Data")]
		public string codeName;

		[Header("Orbs")]
		public bool enableOrbs = true;
		/// <summary>
		/// Orb timing values in seconds by default: the first spawn after 15, then a spawn every
		/// 25.
		/// </summary>
		public int timeForFirstSpawn = 15;
		public int timeForNextSpawn = 25;
		public int countdownAppearTime = 2;

		[Header("Termination")]
		public TerminationCondition[] terminationConditions;

		[Header("Time Limit")]
		public int timeLimit;
		
		[Header("Lives")]
		public bool limitedLives;
		public int startLives;

		[Header("Score / Victory Point")]
		public int scoreTarget;
		public int initialScore;
		
		[Header("Damage")]
		public float startDamage;

		[Header("Teams")]
		public bool teamsEnabled;
		public bool friendlyFireEnabled;

		[Header("UI")]
		public bool showCountdown;
		public bool showTime;
		public bool showLives;
		public bool showScore;
		public bool showKillers;

		[Header("Test")]
		public Attack testAttack;
	}
}
