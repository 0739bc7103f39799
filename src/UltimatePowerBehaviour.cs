/*
 * Power whose start and stop hooks do nothing, so using it leaves the mover unchanged.
 */
using UnityEngine;

namespace WeldeMex
{
	public class UltimatePowerBehaviour : PowerBehaviour
	{
		protected override void StartPowerInternal(ActorMover mover)
		{
		
		}

		protected override void StopPowerInternal(ActorMover mover)
		{

		}

	}
}
