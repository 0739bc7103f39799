/*
 * Counts hits on a power orb; the hit that uses up maxHits hands the orb to its attacker and
 * raises onDeath, and later hits are ignored.
 */
using UnityEngine;
using System;

namespace WeldeMex
{
    /**
     * Life used by PowerOrbs. It saves number of hits received, hands the
     * power orb to the attacker landing the last hit, and knows when 
     * is depleted. 
     */
    public class OrbLife : MonoBehaviour, IHurtable
    {
        public int maxHits = 3;
        private int nHitsLeft;
        private PowerOrb powerOrb;

        public System.Action onHurt;
        public System.Action onDeath;

        public void OnEnable()
        {
            // Refills the counter on every enable, so a reused orb takes maxHits again.
            ResetState();
            powerOrb = GetComponent<PowerOrb>();
        }

        public void ResetState()
        {
            nHitsLeft = maxHits;
        }

        public void HandleHurt(BlowParams blowParams)
        {
            if  (this.nHitsLeft == 0) return;

            this.nHitsLeft--;

            // With maxHits 3, the third hit drops the count to 0 and triggers the pickup before
            // onHurt is raised.
            if (nHitsLeft == 0) HandlePickup(blowParams.attacker);
            
            onHurt.Trigger();
        }

        private void HandlePickup(ActorMover attacker)
        {
            attacker.PowerHandler.HandlePickUpPowerOrb(powerOrb);
            HandleDeath();
        }

        public void HandleDeath()
        {
            onDeath.Trigger();
        }

        /// <summary>
        /// After two of three hits, this returns 2.
        /// </summary>
        public float HitsReceived { get { return maxHits - nHitsLeft; } }
        public float HitsLeft { get { return nHitsLeft; } }
        public float CurrentDamage { get { return 0; } }
        public Vector3 position { get { return transform.position; } } 
    }
}
