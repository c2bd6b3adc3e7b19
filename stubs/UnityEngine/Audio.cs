// Stand-in for the Unity engine (UnityEngine, UnityEngine.Audio): AudioSource, AudioMixerGroup; a sound played writes "sound: <clip name>" to Engine.Log.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        AudioClip clipValue;
        bool muteValue, loopValue;

        public AudioClip clip { get => clipValue; set => clipValue = value; }
        public bool mute { get => muteValue; set => muteValue = value; }
        public bool loop { get => loopValue; set => loopValue = value; }

        public void Play()
        {
            if (!CanPlay()) return;
            Sound(clipValue);
        }

        /// <summary>
        /// Does nothing in this stub, while Unity's Stop halts the clip that is playing.
        /// </summary>
        public void Stop() { }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null) { Debug.LogWarning("PlayOneShot was called with a null AudioClip."); return; }
            if (!CanPlay()) return;
            Sound(clip);
        }

        bool CanPlay()
        {
            if (isActiveAndEnabled) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        void Sound(AudioClip c)
        {
            if (c != null && !muteValue) Engine.Log.WriteLine("sound: " + c.name);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}
