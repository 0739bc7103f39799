using System;
using UnityEngine;

namespace WeldeMex
{
    /// <summary>
    /// A colour blended over a fighter while some state lasts. The applyTo values are the blend
    /// amounts (0 keeps the base colour, 1 gives the tint); a material, when set, replaces the
    /// fighter's materials. Kept by reference in ActorColorer's set of active tints.
    /// </summary>
    [Serializable]
    public class TintColor
    {
        public bool On;
        public Color color = Color.white;
        public float applyToActor = 1f;
        public float applyToTrail = 1f;
        public float applyToParticles = 1f;
        public Material material;
    }
}
