/*
 * Plain data for blows. BlowOverrideParams holds hit and hurt lock times that an AttackPart
 * carries as overrideParams. BlowParams bundles damage, push direction and impulse with the
 * attacking part and actor.
 */
using System;
using UnityEngine;

namespace WeldeMex
{
    [Serializable]
    public class BlowOverrideParams
    {
        [SerializeField]
        public ToggledFloat hitLockTime;
        [SerializeField]
        public ToggledFloat hurtLockTime;
    }

    public struct BlowParams
    {
        public int damage;

        public Vector2 pushDirection;

        public float impulse;

        public BlowOverrideParams overrideParams;

        public AttackPart attackPart;

        public ActorMover attacker;

        // added while applying damage
        public float actualDamageReceived;

        /// <summary>
        /// Prints only damage, impulse and push direction, in braces.
        /// </summary>
        public override string ToString()
        {
            return "{" + damage + " " + impulse + " " + pushDirection + "}";
        }
    }
}
