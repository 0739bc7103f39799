using System.Collections.Generic;
using UnityEngine;

namespace WeldeMex
{
    /// <summary>
    /// Base of the effect handlers: takes clips from VFXManager's pools and places them at this
    /// object. A missing effect (null prefab) spawns nothing.
    /// </summary>
    public abstract class AbstractVFXHandler : MonoBehaviour
    {
        // Running loops, by the prefab they were started from.
        private Dictionary<VfxClip, VfxClip> loops = new Dictionary<VfxClip, VfxClip>();

        /// <summary>
        /// A pooled copy of the prefab, active at this object's position and set to go back to the
        /// pool after its duration; null for a null prefab.
        /// </summary>
        protected virtual VfxClip SpawnVFX(VfxClip vfxPrefab)
        {
            if (vfxPrefab == null)
            {
                return null;
            }
            GameObject pooledObject = GameController.I.VFXManager.TakeFromPool(vfxPrefab);
            VfxClip vfxClip = pooledObject.GetComponent<VfxClip>();
            vfxClip.SetPosition(transform.position);
            pooledObject.SetActive(true);
            vfxClip.AutoDestroy();
            return vfxClip;
        }

        /// <summary>
        /// Spawns the effect that VFXManager.GetCustom finds for this name.
        /// </summary>
        protected VfxClip SpawnVFX(string vfxName)
        {
            return SpawnVFX(GameController.I.VFXManager.GetCustom(vfxName));
        }

        /// <summary>
        /// Spawns the prefab looping, until StopLoop is given the same prefab.
        /// </summary>
        protected VfxClip StartLoop(VfxClip vfxPrefab)
        {
            VfxClip vfxClip = SpawnVFX(vfxPrefab);
            if (vfxClip == null)
            {
                return null;
            }
            vfxClip.SetLooping(true);
            loops[vfxPrefab] = vfxClip;
            return vfxClip;
        }

        /// <summary>
        /// Ends the loop started from this prefab: it stops looping and plays out its duration.
        /// </summary>
        protected void StopLoop(VfxClip vfxPrefab)
        {
            VfxClip vfxClip;
            if (vfxPrefab == null || !loops.TryGetValue(vfxPrefab, out vfxClip))
            {
                return;
            }
            loops.Remove(vfxPrefab);
            vfxClip.SetLooping(false);
            vfxClip.AutoDestroy();
        }
    }
}
