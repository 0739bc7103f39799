/*
 * Plays orb sounds for spawn, hurt and break. OnEnable subscribes to the parent PowerOrb and
 * OrbLife events.
 */
namespace WeldeMex
{
	public class OrbSFXHandler : AbstractSFXHandler
	{
		private OrbLife orbLife;


		public void OnEnable ()
	{
		PowerOrb powerOrb = gameObject.GetComponentInParent <PowerOrb>();
		powerOrb.onSpawn += HandleSpawn;

		orbLife = gameObject.GetComponentInParent <OrbLife>();
		orbLife.onHurt += HandleHurt;
		orbLife.onDeath += HandleDeath;

	}

		void HandleSpawn ()
		{
			PlaySFX ("PowerOrb-Spawn");
		}

		void HandleHurt ()
		{
			// The sound name comes from the hit count minus one, e.g. HitsReceived 1 gives
			// "PowerOrb-Hurt-0".
			PlaySFX ("PowerOrb-Hurt-" + (orbLife.HitsReceived - 1));
		}
		
		void HandleDeath ()
		{
			PlaySFX ("PowerOrb-Broken");
		}
	}
}
