/*
 * Base class for powers. StartPower and StopPower forward to the subclass hooks, and subclasses
 * keep state between the two, so a stop is meant to follow a start on the same mover. The data
 * fields supply the orb material and VFX names that PowerOrb.SetPrefab copies.
 */
using UnityEngine;

namespace WeldeMex
{
	[System.Serializable]
	public abstract class PowerBehaviour : MonoBehaviour
	{
		[Header("Data")]
		public PowerType powerType;
		public Material material;
		public string vfx;
		public string broken_vfx;
		public PowerOrbConfig PowerOrbConfig;

		[Header("Gameplay")]
		public ToggledFloat maxDuration = 10f;


		[HideInInspector]
		public TintColor tint;

		public void StartPower(ActorMover mover)
		{
			StartPowerInternal(mover);
		}

		public void StopPower(ActorMover mover)
		{
			StopPowerInternal(mover);
		}

		protected abstract void StartPowerInternal(ActorMover mover);

		protected abstract void StopPowerInternal(ActorMover mover);
	}
}
