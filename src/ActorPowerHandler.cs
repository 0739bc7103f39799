/*
 * Runs at most one power at a time for an actor. Picking up an orb spawns the orb's power prefab
 * under this object and stops any current power. A coroutine then starts the new power. With a max
 * duration it stops the power after that many seconds; otherwise the power runs until
 * StopCurrentPower. onPowerStart and onPowerStop notify listeners such as ActorColorer. Initialise
 * must set the actor before any pickup.
 */
using System;
using System.Collections;
using UnityEngine;

namespace WeldeMex
{
	public class ActorPowerHandler : ActorBehaviour
	{
		ActorMover actor;

		PowerBehaviour activePowerBehaviour;
		public System.Action<PowerBehaviour> onPowerStart;
		public System.Action<PowerBehaviour> onPowerStop;

		public bool HasAnyPowerActive()
		{
			return activePowerBehaviour != null;
		}

		public bool HasPowerActive( PowerType powerType )
		{
			return activePowerBehaviour != null && activePowerBehaviour.powerType == powerType;
		}

		public void Initialise( ActorMover actor )
		{
			this.actor = actor;
		}

		public void HandlePickUpPowerOrb( PowerOrb powerOrb )
		{
			powerOrb.HandlePickUp();

			var powerObject = Instantiate( powerOrb.powerBehaviourPrefab.gameObject );
			powerObject.transform.SetParent( transform );
			powerObject.transform.localPosition = Vector3.zero;
			
			var powerBehaviour = powerObject.GetComponent<PowerBehaviour>();

			// Only one power runs at a time: the previous one is stopped before this one starts.
			StopCurrentPower();
			// StartCoroutine runs up to the first yield at once, so the power is already active
			// and started when onPowerStart fires.
			StartCoroutine( HandlePowerCO( powerBehaviour ) );

			onPowerStart.Trigger( powerBehaviour );
		}

		IEnumerator HandlePowerCO( PowerBehaviour powerBehaviour )
		{
			activePowerBehaviour = powerBehaviour;
			
			activePowerBehaviour.StartPower( actor );

			// Use max duration if set.
			if ( activePowerBehaviour.maxDuration.On ) 
			{
				yield return new WaitForSeconds( activePowerBehaviour.maxDuration.Value );
			} 
			else 
			{
				// With no max duration, this waits forever; only StopCurrentPower ends the power.
				while ( true )
				{
					yield return null;
				}
			}

			StopCurrentPower();
		}

		public void StopCurrentPower()
		{
			// Cancels any pending timed stop, so it cannot end the next power.
			StopAllCoroutines();

			if ( activePowerBehaviour != null )
			{
				activePowerBehaviour.StopPower( actor );
				
				Destroy( activePowerBehaviour.gameObject );

				onPowerStop.Trigger( activePowerBehaviour );
				activePowerBehaviour = null;
			}
		}
	}
}
