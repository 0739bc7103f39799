/*
 * Creatable ScriptableObject asset holding two boolean switches, jumps and attacks.
 */
using UnityEngine;

namespace WeldeMex
{
    [CreateAssetMenu]
    public class AIConfig : ScriptableObject
    {
        public bool jumps;
        public bool attacks;
    }
}
