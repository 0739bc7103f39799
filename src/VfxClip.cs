using UnityEngine;

namespace WeldeMex
{
    /// <summary>
    /// A visual effect prefab (loaded from Resources and pooled by VFXManager). A spawned clip plays
    /// for its duration and then deactivates, which hands it back to its pool; a looping clip plays
    /// until AutoDestroy is asked for again.
    /// </summary>
    public class VfxClip : MonoBehaviour
    {
        [Tooltip("Follows the fighter that spawned it.")]
        public bool localSpace;

        [Tooltip("Spawns at the attack part instead of at the fighter.")]
        public bool spawnOnAttackPart;

        [Tooltip("Seconds the clip plays once AutoDestroy is asked for.")]
        public float duration = 1f;

        private Coroutine autoDestroyCO;

        public void AssignTeamColor(Color color)
        {
            foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>(true))
            {
                ParticleSystem.MainModule main = particles.main;
                main.startColor = color;
            }
        }

        public void SetPosition(Vector3 position)
        {
            transform.position = position;
        }

        /// <summary>
        /// Turning looping on also drops a pending AutoDestroy, so the loop lasts until the next
        /// AutoDestroy; turning it off lets the particles play out.
        /// </summary>
        public void SetLooping(bool looping)
        {
            foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>(true))
            {
                ParticleSystem.MainModule main = particles.main;
                main.loop = looping;
            }
            if (looping && autoDestroyCO != null)
            {
                StopCoroutine(autoDestroyCO);
                autoDestroyCO = null;
            }
        }

        /// <summary>
        /// Deactivates the clip after its duration (counted from this call); a clip already out of
        /// sight (inactive in the hierarchy) is deactivated at once.
        /// </summary>
        public void AutoDestroy()
        {
            if (!gameObject.activeInHierarchy)
            {
                gameObject.SetActive(false);
                return;
            }
            if (autoDestroyCO != null)
            {
                StopCoroutine(autoDestroyCO);
            }
            autoDestroyCO = StartCoroutine(AutoDestroyCO());
        }

        private System.Collections.IEnumerator AutoDestroyCO()
        {
            yield return new WaitForSeconds(duration);
            autoDestroyCO = null;
            gameObject.SetActive(false);
        }
    }
}
