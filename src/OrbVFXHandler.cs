/*
 * Drives orb visuals. OnEnable applies mat to the orb mesh and subscribes to spawn, clean-up, hurt
 * and death events. Spawn plays a spawn effect and a looping power effect. Each hurt advances a
 * _Frame value on the material. Death or clean-up plays the break effects and stops the loop.
 */
using UnityEngine;

namespace WeldeMex
{
	public class OrbVFXHandler : AbstractVFXHandler
	{
		[HideInInspector]
		public Material mat;
		[HideInInspector]
		public string vfx;
		[HideInInspector]
		public string broken_vfx;

		private int frame = 0;
		VfxClip vfx_clip;

		public void OnEnable()
		{
			PowerOrb powerOrb = gameObject.GetComponentInParent<PowerOrb>();
			MeshRenderer meshRender = powerOrb.GetComponentInChildren<MeshRenderer>();
			meshRender.material = mat;
			powerOrb.onSpawn += HandleSpawn;
			powerOrb.onCleanUp += HandleDeath;
			
			OrbLife orbLife = gameObject.GetComponentInParent<OrbLife>();
			orbLife.onHurt += HandleHurt;
			orbLife.onDeath += HandleDeath;
		}

		void HandleSpawn()
		{
			SpawnVFX("PowerOrb-Spawn");
			vfx_clip = SpawnVFX(vfx);
			vfx_clip.SetLooping(true);
		}

		void HandleHurt()
		{
			// Counts hurts, so the first hit sets _Frame to 1, the second to 2, and so on.
			frame++;
			mat.SetFloat("_Frame", frame);
		}

		public void HandleDeath()
		{
			SpawnVFX("PowerOrb-Broken");
			SpawnVFX(broken_vfx);
			// vfx_clip is the clip created in HandleSpawn. This method runs on both onCleanUp and
			// onDeath.
			vfx_clip.SetLooping(false);
		}

        public void Cleanup()
        {
			vfx_clip.AutoDestroy();
        }
	}
}
