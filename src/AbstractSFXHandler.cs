using System.Collections.Generic;
using UnityEngine;

namespace WeldeMex
{
    /// <summary>
    /// Base of the sound handlers. Every clip starts through SFXManager.PlaySFX, so the mutes
    /// apply. A plain PlaySFX uses this object's one AudioSource, so a new clip cuts the previous
    /// one; a separate clip gets its own source that plays to its end, on a child of this object
    /// (reparent) or on an object left where this one stands (so it outlives moves and hiding).
    /// Null clips (missing sounds) play nothing.
    /// </summary>
    public abstract class AbstractSFXHandler : MonoBehaviour
    {
        private AudioSource mainSource;

        private Dictionary<AudioClip, AudioSource> loopSources = new Dictionary<AudioClip, AudioSource>();

        private SFXManager Manager
        {
            get { return GameController.I.SFXManager; }
        }

        protected void PlaySFX(AudioClip clip, bool playSeparately = false, bool reparent = true)
        {
            if (clip == null)
            {
                return;
            }

            if (!playSeparately)
            {
                if (mainSource == null)
                {
                    // A loop's source is not the main one, or a plain clip would take over the loop.
                    mainSource = GetComponent<AudioSource>();
                    if (mainSource == null || loopSources.ContainsValue(mainSource))
                    {
                        mainSource = gameObject.AddComponent<AudioSource>();
                    }
                }
                mainSource.clip = clip;
                Manager.PlaySFX(mainSource);
                return;
            }

            var sourceGO = new GameObject("SFX " + clip.name);
            sourceGO.transform.position = transform.position;
            if (reparent)
            {
                sourceGO.transform.SetParent(transform, true);
            }
            AudioSource source = sourceGO.AddComponent<AudioSource>();
            source.clip = clip;
            Manager.PlaySFX(source);
            Destroy(sourceGO, clip.length);
        }

        /// <summary>
        /// Plays the clip that SFXManager.GetCustomSFX finds for this name.
        /// </summary>
        protected void PlaySFX(string sfxName, bool playSeparately = false, bool reparent = true)
        {
            PlaySFX(Manager.GetCustomSFX(sfxName), playSeparately, reparent);
        }

        /// <summary>
        /// Loops the clip on a source of its own until StopLoopSFX is given the same clip.
        /// </summary>
        protected void StartLoopSFX(AudioClip clip)
        {
            if (clip == null || loopSources.ContainsKey(clip))
            {
                return;
            }
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.clip = clip;
            source.loop = true;
            loopSources[clip] = source;
            Manager.PlaySFX(source);
        }

        protected void StopLoopSFX(AudioClip clip)
        {
            AudioSource source;
            if (clip == null || !loopSources.TryGetValue(clip, out source))
            {
                return;
            }
            loopSources.Remove(clip);
            source.Stop();
            Destroy(source);
        }
    }
}
