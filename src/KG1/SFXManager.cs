using System.Collections.Generic;
using UnityEngine;

namespace KG1 {
	/// <summary>
	/// Plays the scene's sounds and music; each child AudioSource is looked up by its object's name.
	/// </summary>
	public class SFXManager : MonoBehaviour {
		public static SFXManager Instance;
		private AudioSource mMusic;
		private Dictionary<string, AudioSource> mAudio = new Dictionary<string, AudioSource>();

		private void Awake() {
			Instance = this;
			foreach (AudioSource a in GetComponentsInChildren<AudioSource>(true))
				mAudio[a.gameObject.name] = a;
		}

		public void PlaySound(string s) {
			if (mAudio.ContainsKey(s))
				mAudio[s].PlayOneShot(mAudio[s].clip);
			else
				Debug.Log("Failed to find audio " + s);
		}

		public void PlayMusic(string s) {
			StopMusic();
			if (mAudio.ContainsKey(s)) {
				mMusic = mAudio[s];
				mMusic.Play();
			} else {
				Debug.Log("Failed to find audio " + s);
			}
		}

		public void StopMusic() {
			if (mMusic)
				mMusic.Stop();
		}
	}
}
