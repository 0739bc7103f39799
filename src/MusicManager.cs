/*
 * Plays menu music after a match exits and the arena's music when a match starts. Initialise must
 * run before any other call, since it fetches the AudioSource and subscribes to the game events.
 * Two separate mute flags govern the source, which stays enabled only while both are false.
 */
using UnityEngine;

namespace WeldeMex
{
    public class MusicManager : MonoBehaviour
    {
        public AudioClip menuMusic;

        private AudioSource musicAudioSource;

        private bool actualMute;

        private bool temporalMute;

        public MusicManager()
        {
        }

        public void Initialise()
        {
            musicAudioSource = GetComponent<AudioSource>();
            MonoSingleton<GameController>.I.onMatchExitingEnd += PlayMenuMusic;
            MonoSingleton<GameController>.I.onMatchStarting += PlayArenaMusic;
        }

        private void OnDestroy()
        {
            MonoSingleton<GameController>.I.onMatchExitingEnd -= PlayMenuMusic;
            MonoSingleton<GameController>.I.onMatchStarting -= PlayArenaMusic;
        }

        public void PlayArenaMusic()
        {
            // The clip comes from the arena in the GameController's current MatchConfig.
            musicAudioSource.clip = MonoSingleton<GameController>.I.MatchConfig.arenaConfig.arenaMusic;
            CheckPlaying();
        }

        public void PlayMenuMusic()
        {
            musicAudioSource.clip = menuMusic;
            CheckPlaying();
        }

        public void SetMusicOn()
        {
            actualMute = false;
            CheckEnabling();
        }

        public void SetMusicOff()
        {
            actualMute = true;
            CheckEnabling();
        }

        private void CheckPlaying()
        {
            // Starts playback only on an enabled source that is idle, so a clip swapped in while
            // music is playing is not started again here.
            if (!musicAudioSource.isPlaying && musicAudioSource.enabled)
            {
                musicAudioSource.Play();
            }
        }

        public void SetTemporarlyMuted(bool choice)
        {
            temporalMute = choice;
            CheckEnabling();
        }

        private void CheckEnabling()
        {
            // Disabling the AudioSource stops its sound; enabling it again passes through
            // CheckPlaying, which starts the current clip.
            musicAudioSource.enabled = !temporalMute && !actualMute;
            CheckPlaying();
        }
    }
}
