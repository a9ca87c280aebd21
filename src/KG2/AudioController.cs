/*
 * Plays all sounds through a static instance set in Awake. Sound effects are the child
 * AudioSources, keyed by their clip's name; each play method looks a name up and either plays the
 * source or layers a one-shot of its clip. Music is a single currentMusic source that is swapped,
 * faded by per-frame coroutines, or muted. Volume settings go to an AudioMixer in decibels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace KG2
{
    public class AudioController : MonoBehaviour
    {
        /// <summary>
        /// Filled once in Awake. Sound names passed to every method are clip names.
        /// </summary>
        Dictionary<string, AudioSource> mAudio = new Dictionary<string, AudioSource>();
        /// <summary>
        /// Set by Awake; other classes call through it.
        /// </summary>
        public static AudioController instance;

        public AudioSource bedroomTheme;
        public AudioSource endDayTheme;
        public AudioSource mainTheme;
        public AudioSource earlyLairTheme;
        public AudioSource lairTheme;
        public AudioSource endWorldTheme;
        public AudioSource currentMusic;
        public AudioMixer mixer;
       

        private void Awake()
        {
            instance = this;
            // Dictionary.Add throws on a repeated key, so each child clip name must be unique.
            // Inactive children are not returned by this call and get no entry.
            foreach (AudioSource a in GetComponentsInChildren<AudioSource>())
            {
                mAudio.Add(a.clip.name, a);
            }
        }

        public void PlaySoundLoop(string s)
        {
            if (mAudio.ContainsKey(s))
            {
                // Plays the source itself, so the source's own loop setting applies and a second
                // call restarts it.
                mAudio[s].Play();
            }
            else
            {
                Debug.Log("Failed to find audio " + s);
            }
        }
        public void PlaySound(string s)
        {
            if (mAudio.ContainsKey(s))
            {
                // PlayOneShot layers the clip, so quick repeat calls overlap instead of cutting
                // each other off. Unknown names are only logged.
                mAudio[s].PlayOneShot(mAudio[s].clip);
            }
            else
            {
                Debug.Log("Failed to find audio " + s);
            }
        }
        public void PlaySoundAtTime(string s, float x)
        {
            if (mAudio.ContainsKey(s))
            {
                mAudio[s].time = x;
                mAudio[s].PlayOneShot(mAudio[s].clip);
            }
        }
        public void PlaySoundOnDelay(string s, float x)
        {
            StartCoroutine(WaitPlaySound(s, x));
        }
        IEnumerator WaitPlaySound(string s, float x)
        {

            yield return new WaitForSeconds(x);
            PlaySound(s);
        }

        public void PlaySoundInterrupt(string s)
        {
            if (mAudio.ContainsKey(s))
            {
                // Stops anything on the source, then starts a fresh one-shot.
                if (mAudio[s].isPlaying)
                {
                    mAudio[s].Stop();
                }
                mAudio[s].PlayOneShot(mAudio[s].clip);
            }
        }
        public void PlaySoundNoInterrupt(string s)
        {
            if (mAudio.ContainsKey(s))
            {
                // Skips the call while the source reports that it is playing.
                if (!mAudio[s].isPlaying)
                {
                    mAudio[s].PlayOneShot(mAudio[s].clip);
                }
            }
        }
        public void PlaySound(string s, float f)
        {
            if (mAudio.ContainsKey(s))
            {
                // The pitch is set on the shared source and stays for later plays of that sound.
                mAudio[s].pitch = f;
                mAudio[s].PlayOneShot(mAudio[s].clip);
            }
            else
            {
                Debug.Log("Failed to find audio " + s);
            }
        }



        public void StopSound(string s)
        {
            // There is no key check here, so an unknown name throws KeyNotFoundException, as it
            // does in SoundIsPlaying.
            mAudio[s].Stop();
        }


        public bool SoundIsPlaying(string s)
        {
            return mAudio[s].isPlaying;
        }


        // Music
        #region MUSIC
        public void FadeOutMusic()
        {
            StartCoroutine(FadeOutMusicCoroutine());
        }
        public void StopMusic()
        {
            currentMusic.volume = 0f;
        }
        public void FadeInMusic()
        {

            // No fade-in in the Lair room or at end-of-world time. The music source is found on
            // the MusicManager object the first time it is needed.
            if (EnvironmentController.currentRoom != Room.Lair && FindObjectOfType<WorldEventManager>().time != TimeOfDay.EndOfWorldTime)
            {
                if(!currentMusic)
                {
                    currentMusic = GameObject.Find("MusicManager").GetComponent<AudioSource>();
                }
                // Only a near-silent track is faded in, so an audible track is not dropped to zero
                // and brought up again.
                if (currentMusic.volume <= 0.1f)
                {
                    StartCoroutine(FadeInMusicCoroutine());
                }
                
            }

        }
        public void FadeInMusicTitleScreen()
        {
            if (!currentMusic)
            {
                currentMusic = GameObject.Find("MusicManager").GetComponent<AudioSource>();
            }

            // The title screen skips the room and time checks and fades only from exactly zero.
            if (currentMusic.volume <= 0f)
            {
                StartCoroutine(FadeInMusicCoroutine());
            }

        }


        /// <summary>
        /// currentMusic must already be set. The new theme starts at full volume with no fade, as
        /// in the other Start methods.
        /// </summary>
        public void StartEarlyLairTheme()
        {
            currentMusic.Stop();
            currentMusic = earlyLairTheme;
            currentMusic.volume = 1f;
            currentMusic.Play();

        }
        public void StartLairTheme()
        {
            currentMusic.Stop();
            currentMusic = lairTheme;
            currentMusic.volume = 1f;
            currentMusic.Play();

        }

        public void StartBedroom()
        {
            currentMusic.Stop();
            currentMusic = bedroomTheme;
            currentMusic.volume = 1f;
            currentMusic.Play();
        }

        public void StartEndWorld()
        {
            currentMusic.Stop();
            currentMusic = endWorldTheme;
            currentMusic.volume = 1f;
            currentMusic.Play();
        }

        public void ChangeMusic(AudioSource m, bool instant)
        {
            if (instant)
            {
                // The instant switch keeps whatever volume the new source already has.
                currentMusic.Stop();
                currentMusic = m;
                currentMusic.Play();
            }
            else
            {
                StartCoroutine(FadeChangeMusic(m));
            }

        }

        IEnumerator FadeChangeMusic(AudioSource m)
        {
            // Fades are counted in frames, not seconds. 50 steps of 0.02 take about 0.83 s at 60
            // fps, and the new track then rises from 0 the same way.
            for (int i = 0; i < 50; i++)
            {
                yield return null;
                currentMusic.volume -= 0.02f;
            }
            currentMusic.Stop();
            currentMusic = m;
            currentMusic.volume = 0f;
            currentMusic.Play();

            for (int i = 0; i < 50; i++)
            {
                yield return null;
                currentMusic.volume += 0.02f;
            }
        }

        IEnumerator FadeInMusicCoroutine()
        {

            // Volume rises by 0.01 per frame for 100 frames, then is set to exactly 1 so float
            // drift is removed.
            currentMusic.volume = 0f;
            for (int i = 0; i < 100; i++)
            {
                yield return null;
                currentMusic.volume += 0.01f;
            }
            currentMusic.volume = 1f;
        }

        IEnumerator FadeOutMusicCoroutine()
        {

            for (int i = 0; i < 100; i++)
            {
                yield return null;
                currentMusic.volume -= 0.01f;
            }
        }
        #endregion MUSIC

        /// <summary>
        /// Examples: 0.5 gives about -6 dB, 1 gives 0 dB, and 0 gives negative infinity.
        /// </summary>
        public void SetMusicVolume(float x)
        {
            // Linear 0..1 to decibels, as the title's settings panel sets the mixer.
            mixer.SetFloat("MusicVolume", Mathf.Log10(x) * 20);
        }
        public void SetSFXVolume(float x)
        {
            mixer.SetFloat("SFXVolume", Mathf.Log10(x) * 20);
        }

        /// <summary>
        /// Reads saved preferences, returning 0.5 when no value is stored.
        /// </summary>
        public float GetMusicVolume()
        {
            return PlayerPrefs.GetFloat("MusicVolume", .5f);
        }
        public float GetSFXVolume()
        {
            return PlayerPrefs.GetFloat("SFXVolume", .5f);
        }

    }
}
