/*
 * Power that performs a custom attack through the mover's attack handler on start, keeps the
 * spawned attack, and cancels it on stop.
 */
using UnityEngine;

namespace WeldeMex
{
	public class SpawnAttackPowerBehaviour : PowerBehaviour
	{
		public Attack attackPrefab;

		private Attack spawnedAttack;

		protected override void StartPowerInternal(ActorMover mover)
		{
			spawnedAttack = mover.AttackHandler.PerformCustomAttack(attackPrefab);
		}

		protected override void StopPowerInternal(ActorMover mover)
		{
			spawnedAttack.Cancel();
		}
		
	}
}
