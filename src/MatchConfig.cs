/*
 * Serializable match setup: game mode, arena, player list and teams. Each PlayerConfig takes its
 * identity either from debugPlIndex or from the AirConsole sync player, depending on
 * isDebugPlayer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace WeldeMex
{
	[Serializable]
	public class MatchConfig
	{
		[Header("Game Mode")]
		public GameModeConfig gmConfig;

		[Header("Arena")]
		public ArenaConfig arenaConfig;

		/// <summary>
		/// Keeps data that was saved under the field name "playerConfigs" loading into this field.
		/// </summary>
		[FormerlySerializedAs("playerConfigs")]
		public List<PlayerConfig> debugPlayerConfigs;
		public List<TeamConfig> teamConfigs;

		[Header("Debug")]
		public bool autoRestartMatch = true;
	}

	[Serializable]
	public class PlayerConfig
	{
		public TeamNumber teamNumber;
		public CharacterConfig chosenCharacter;

		[HideInInspector]
		public Air.AirConsoleMessagesManager.SynchPlayer syncPlayer;

		[HideInInspector]
		public int debugPlIndex;

		[HideInInspector]
		public bool isDebugPlayer;

		/// <summary>
		/// A debug player uses debugPlIndex for its device id, player index and connection index
		/// alike.
		/// </summary>
		public int DeviceID
		{
			get
			{
				return isDebugPlayer ? debugPlIndex : syncPlayer.device_id;
			}
		}

		public int PlayerIndex
		{
			get
			{
				return isDebugPlayer ? debugPlIndex : syncPlayer.originalConnectionIndex;
			}
		}

		public int ConnectionIndex
		{
			get
			{
				// For a debug player this resolves through PlayerIndex, so it also equals
				// debugPlIndex.
				return isDebugPlayer ? PlayerIndex : syncPlayer.currentConnectionIndex;
			}
		}

		public PlayerNumber PlayerNumber
		{
			get
			{
				return PlayersManager.IndexToPlayerNumber(PlayerIndex);
			}
		}

		/// <summary>
		/// Debug players always count as connected and never as waiting.
		/// </summary>
		public bool IsConnected
		{
			get
			{
				return isDebugPlayer || syncPlayer.isConnected;
			}
		}

		public bool IsWaiting
		{
			get
			{
				return !isDebugPlayer && syncPlayer.isWaiting;
			}
		}

		/// <summary>
		/// The player at connection index 0 is the main one. For a debug player that means
		/// debugPlIndex 0.
		/// </summary>
		public bool IsMainPlayer
		{
			get
			{
				return ConnectionIndex == 0;
			}
		}

		public string PlayerName
		{
			get
			{
				return GameController.I.PlayersManager.GetPlayerName(this.PlayerNumber);
			}
		}
	}
	
	[Serializable]
	public class TeamConfig
	{
		public String teamName;
	}
}
