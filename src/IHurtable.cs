using UnityEngine;

namespace WeldeMex
{
    /// <summary>
    /// Anything hitboxes can hurt and limits can kill (fighters and orbs). CollisionHandler finds
    /// it on its parents.
    /// </summary>
    public interface IHurtable
    {
        void HandleHurt(BlowParams blowParams);
        void HandleDeath();
        float CurrentDamage { get; }
        Vector3 position { get; }
    }
}
