/*
 * Wraps the AudioSource on the same object as a scene singleton for play, pause, stop and pitch.
 * The source is fetched in Awake, so every call depends on Awake having run.
 */
using UnityEngine;

namespace GameManager
{
    [RequireComponent(typeof(AudioSource))]
    public class MusicManager : Singleton<MusicManager>
    {
        private AudioSource music;

        void Awake()
        {
            music = GetComponent<AudioSource>();
        }

        public void Play()
        {
            music.Play();
        }

        public void Pause()
        {
            music.Pause();
        }

        public void Stop()
        {
            music.Stop();
        }

        public void SetPitch(float amount)
        {
            music.pitch = amount;
        }
    }
}
