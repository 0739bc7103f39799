/*
 * Finds sound clips through the ResourceManager base by walking fallback chains of resource paths,
 * from a character or damage type down to shared Standard or Dummy sets. It returns one clip
 * picked at random from the first non-empty set, or null when every set is empty. It also holds
 * two mute flags that PlaySFX checks before playing a source.
 */
using UnityEngine;

namespace WeldeMex
{
    public class SFXManager : ResourceManager<AudioClip>
    {
        public bool verbose;

        private bool actualMute;

        private bool temporalMute;

        public SFXManager()
        {
        }

        public AudioClip GetCustomSFX(string sfxName)
        {
            AudioClip custom = LoadClip(this.GetPath("Custom", sfxName));
            if (custom == null && verbose)
            {
                Debug.LogWarning("No Custom SFX for " + sfxName);
            }
            return custom;
        }

        public AudioClip GetCharacterSFX(CharacterConfig cCfg, FeedbackType type)
        {
            // Tries the character's own folder first, then the Dummy folder for the same feedback
            // type.
            AudioClip[] clips = LoadClips(this.GetPath(cCfg.codeName, type.ToString()));
            if (clips.Length == 0)
            {
                clips = LoadClips(this.GetPath("Dummy", type.ToString()));
            }
            if (clips.Length == 0)
            {
                if (verbose)
                {
                    Debug.LogWarning("No Character SFX for " + this.GetPath(cCfg.codeName, type.ToString()));
                }
                return null;
            }
            // With several matching clips, each call may return a different one.
            return clips.ChooseOneRandomly();
        }

        public AudioClip GetHurtSFX(AttackDamageType damageType, AttackStrength strength)
        {
            // Paths look like <DamageType>/<DamageType>-<Strength>-Hurt; when none match, the
            // Standard damage type's set is tried.
            AudioClip[] clips = LoadClips(this.GetPath(damageType.ToString(), strength + "-Hurt"));
            if (clips.Length == 0)
            {
                clips = LoadClips(this.GetPath(AttackDamageType.Standard.ToString(), strength + "-Hurt"));
            }
            if (clips.Length == 0)
            {
                if (verbose)
                {
                    Debug.LogWarning("No Hurt SFX for " + damageType + " and " + strength);
                }
                return null;
            }
            return clips.ChooseOneRandomly();
        }

        public AudioClip GetAttackSFX(CharacterConfig cCfg, AttackPart attackPart)
        {
            // Fallback order: the attack part's name for this character, then the part's nature
            // for this character, then the part's nature under its damage type, then the Dummy set
            // for that nature.
            AudioClip[] clips = LoadClips(this.GetPath(cCfg.codeName, attackPart.name));
            if (clips.Length == 0)
            {
                clips = LoadClips(this.GetPath(cCfg.codeName, attackPart.nature.ToString()));
            }
            if (clips.Length == 0)
            {
                clips = LoadClips(this.GetPath(attackPart.GetDamageType(cCfg).ToString(), attackPart.nature.ToString()));
            }
            if (clips.Length == 0)
            {
                clips = LoadClips(this.GetPath("Dummy", attackPart.nature.ToString()));
            }
            if (clips.Length == 0)
            {
                if (verbose)
                {
                    Debug.LogWarning("No SFX for " + this.GetPath(cCfg.codeName, attackPart.name));
                }
                return null;
            }
            return clips.ChooseOneRandomly();
        }

        private string GetPath(string groupName, string specificName)
        {
            return groupName + "/" + groupName + "-" + specificName;
        }

        /// <summary>
        /// Plays only when neither flag is set; changing the flags does not stop sources that are
        /// already playing.
        /// </summary>
        public void PlaySFX(AudioSource source)
        {
            if (!actualMute && !temporalMute)
            {
                source.Play();
            }
        }

        public void SetSFXsOn()
        {
            actualMute = false;
        }

        public void SetSFXsOff()
        {
            actualMute = true;
        }

        public void SetTemporarlyMuted(bool choice)
        {
            temporalMute = choice;
        }
    }
}
