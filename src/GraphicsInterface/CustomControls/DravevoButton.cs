/*
 * A Button that plays the AudioSource on its own object on every click after Initialize has been
 * called. Without Initialize, or without a source, clicks make no sound.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace GraphicsInterface.CustomControls
{
    [RequireComponent(typeof(AudioSource))]
    public class DravevoButton : Button
    {
        private AudioSource audioSource;

        public void Initialize()
        {
            if (!FindAudioSource())
                return;

            this.OnClickAsObservable().Subscribe(_ => audioSource.Play()).AddTo(this);
        }

        private bool FindAudioSource()
        {
            audioSource = GetComponent<AudioSource>();
            if (audioSource == null)
            {
                Debug.LogError("Couln't find an audio source for button");
                return false;
            }
            return true;
        }
    }
}
