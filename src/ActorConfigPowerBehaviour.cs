/*
 * Power that saves the mover's current actor config and swaps in modifiedActorConfig on start,
 * then puts the saved config back on stop.
 */
using UnityEngine;

namespace WeldeMex
{
	public class ActorConfigPowerBehaviour : PowerBehaviour
	{
		public ActorConfig modifiedActorConfig;

		private ActorConfig previousActorConfig ;

		protected override void StartPowerInternal(ActorMover mover)
		{
			previousActorConfig = mover.aCfg;
			mover.aCfg = modifiedActorConfig;
		}

		protected override void StopPowerInternal(ActorMover mover)
		{
			// Restores whatever StartPowerInternal saved, so calling this without a prior start
			// writes back the default (null) value.
			mover.aCfg = previousActorConfig;
		}

	}
}
