/*
 * Serializable entries for keyed mapping lists: each entry implements IKeyable. The two concrete
 * list classes bind MappingList to animation overrides and to per-prefab damage types.
 */
using UnityEngine;

namespace WeldeMex
{
    [System.Serializable]
    public class AnimationMapping : IKeyable
    {
#pragma warning disable 0649
        public AnimationClip dummyAnim;
        public AnimationClip[] customAnims;
        public float speedOverride;
#pragma warning restore 0649

        /// <summary>
        /// The key is the clip's name, so an unassigned dummyAnim makes this throw, and two
        /// mappings whose dummy clips share a name share a key.
        /// </summary>
        public string GetKey()
        {
            return dummyAnim.name;
        }
    }

    [System.Serializable]
    public class AnimationMappingList : MappingList<AnimationMapping>
    {
    }

    [System.Serializable]
    public class CharacterDamageTypeMapping : IKeyable
    {
#pragma warning disable 0649
        public GameObject attackPartPrefab;
        public AttackDamageType damageType;
#pragma warning restore 0649

        /// <summary>
        /// Keyed by prefab name, so an unassigned attackPartPrefab makes this throw.
        /// </summary>
        public string GetKey()
        {
            return attackPartPrefab.name;
        }
    }

    [System.Serializable]
    public class DamageTypeMappingList : MappingList<CharacterDamageTypeMapping>
    {   
    }
}
