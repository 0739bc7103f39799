/*
 * Collectible orb. SetPrefab picks the power and sets up the mesh material and VFX handler. Spawn
 * raises onSpawn. Pickup raises onPickUp, hides the orb and destroys it a second later, then
 * cleans up the VFX handler.
 */
using UnityEngine;
using System;

namespace WeldeMex
{
	public class PowerOrb : MonoBehaviour
	{
		private const float cleanupAutoDestroyTime = 1f;

		public PowerBehaviour powerBehaviourPrefab;



		public Action onSpawn;
		public Action<PowerOrb> onPickUp;
		public Action onCleanUp;

	    private OrbVFXHandler vfxHandler;
	
		public void CleanUp()
	    {
			enabled = false;
			this.AutoDestroy();
	    }

	    public void HandlePickUp()
		{	

			onPickUp.Trigger(this);
			DestroyThis();
		}

		private void DestroyThis()
		{
			enabled = false;
			MeshRenderer meshRenderer = GetComponentInChildren<MeshRenderer>();
			meshRenderer.enabled = false;

			// Hiding the mesh and waiting cleanupAutoDestroyTime seconds leaves time for effects
			// to play before the object goes.
			this.InvokeMethod(AutoDestroy, cleanupAutoDestroyTime);
		}
      
		private void AutoDestroy()
		{
			Destroy(gameObject);
	        vfxHandler.Cleanup();
		}


		public void SetPrefab(PowerBehaviour powerBehaviourPrefab)
		{
			this.powerBehaviourPrefab = powerBehaviourPrefab;

			MeshRenderer meshRenderer = GetComponentInChildren<MeshRenderer>();

			// vfxHandler is set only here, and AutoDestroy uses it, so SetPrefab has to run before
			// a pickup.
			vfxHandler = GetComponent<OrbVFXHandler>();

			meshRenderer.material = powerBehaviourPrefab.material;
			// Reading renderer.material returns this renderer's own instance, so the handler's
			// _Frame changes affect only this orb.
			vfxHandler.mat = meshRenderer.material;
	        vfxHandler.broken_vfx = powerBehaviourPrefab.broken_vfx;
	        vfxHandler.vfx = powerBehaviourPrefab.vfx;
	        
			meshRenderer.material = vfxHandler.mat;
		}

		public void Spawn()
		{
			onSpawn.Trigger();
		}
	}
}
