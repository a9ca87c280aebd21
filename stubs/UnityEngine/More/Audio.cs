// Stand-in for the engine's audio (UnityEngine AudioSource, UnityEngine.Audio mixer); keeps values, plays no sound.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, spatialBlend, panStereo;
        // Builders switch playOnAwake on for sources the scene starts playing.
        public bool loop, mute, playOnAwake;
        public AudioMixerGroup outputAudioMixerGroup;
        bool playing, paused, looped; float started, end, pausedAt;
        /// <summary>Clips played with PlayOneShot, newest last (for tests).</summary>
        public readonly List<AudioClip> OneShots = new List<AudioClip>();

        static float Now => Time.unscaledTime;
        float Len(AudioClip c) { float l = c ? c.length : 0f; return (l > 0f ? l : 1f) / System.Math.Max(System.Math.Abs(pitch), 0.01f); }
        public bool isPlaying => playing && !paused && (looped && loop || Now < end);
        public float time
        {
            get { if (!playing) return 0f; float t = ((paused ? pausedAt : Now) - started) * System.Math.Abs(pitch), l = clip && clip.length > 0f ? clip.length : 1f; return looped && loop ? t % l : System.Math.Min(t, l); }
            set { float d = (paused ? pausedAt : Now) - value / System.Math.Max(System.Math.Abs(pitch), 0.01f) - started; started += d; end += d; }
        }
        void Awake() { if (playOnAwake && clip) Play(); }
        public void Play() { playing = true; paused = false; looped = true; started = Now; end = Now + Len(clip); }
        public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1f);
        public void PlayOneShot(AudioClip c, float volumeScale)
        {
            OneShots.Add(c);
            if (!isPlaying) { playing = true; paused = false; looped = false; started = Now; end = Now; }
            end = System.Math.Max(end, Now + Len(c));
        }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { if (playing && !paused) { paused = true; pausedAt = Now; } }
        public void UnPause() { if (paused) { started += Now - pausedAt; end += Now - pausedAt; paused = false; } }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public readonly Dictionary<string, float> Floats = new Dictionary<string, float>();
        /// <summary>
        /// SetFloat accepts any name and always returns true, and GetFloat finds only values set
        /// earlier through SetFloat, whereas Unity returns false for a name that is not an exposed
        /// mixer parameter.
        /// </summary>
        public bool SetFloat(string name, float value) { Floats[name] = value; return true; }
        public bool GetFloat(string name, out float value) => Floats.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object { public AudioMixer audioMixer; }
}
