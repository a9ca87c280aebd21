using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using DG.Tweening;
using KG2;

namespace KG1 {
    /// <summary>
    /// Music and SFX volume are kept in PlayerPrefs under "MusicVolume" and "SFXVolume", the same
    /// names as the mixer parameters; missing keys read as 0.5.
    /// </summary>
    public class SettingsPanel : PanelBehavior {
        public bool titleScreen;

        public AudioMixer mixer;

        List<string> mResStrings = new List<string>();

        private Resolution[] mResolutions;

        public Text resolutionSettingText;
        public Image checkMark;

        private int mCurrentRes;

        private bool mFullScreen;

        public Slider musicSlider;
        public Slider sfxSlider;

        public Text musicValue;
        public Text sfxValue;

        public Image musicBorder;
        public RectTransform musicPanel;

        public Image sfxBorder;
        public RectTransform sfxPanel;

        public PanelBehavior mainMenuPanel;

        private float initialSFX;
        private float initialMusic;

        public SteamTitleScreenBehavior titlescreen;

        public override void OnStartOpen() {
            base.OnStartOpen();

            if (titleScreen) {
                // SHOWS CURRENT RESOLUTION AS READABLE SETTINGS TEXT
                resolutionSettingText.text = Screen.currentResolution.width + "x" + Screen.currentResolution.height + ", " + Screen.currentResolution.refreshRate + "HZ";
                mFullScreen = Screen.fullScreen;
                // DE/ACTIVATES CHECKMARK WHEN ENTERING PARAMETER BASED ON FULLSCREENMODE
                checkMark.enabled = mFullScreen;
            }

            // SETS VALUE OF SLIDERS BASED ON SAVED PLAYERPREFS VALUE
            musicSlider.value = PlayerPrefs.GetFloat("MusicVolume", 0.5f);
            // Overwriting the sliders here likely fires their change handlers, which also update
            // the mixer and the percent labels.
            sfxSlider.value = PlayerPrefs.GetFloat("SFXVolume", 0.5f);

            // Snapshot taken on every open, so CallBack restores the values shown when the panel
            // opened, not the ones saved at startup.
            initialMusic = musicSlider.value;
            initialSFX = sfxSlider.value;
        }

        private void Start() {
            if (titleScreen) {
                mResolutions = Screen.resolutions.ToArray();
                for (int i = 0; i < mResolutions.Length; i++) {
                    // If the current resolution is not in the list, mCurrentRes stays 0; if it
                    // appears more than once, the last match wins.
                    if (ResolutionEqual(Screen.currentResolution, mResolutions[i])) {
                        mCurrentRes = i;
                    }
                    mResStrings.Add(mResolutions[i].width + "x" + mResolutions[i].height + ", " + mResolutions[i].refreshRate + "HZ");
                }
            }


            // SETS BASELINE OF SLIDER AT WHICHEVER VALUE THE PLAYER HAS SAVED AS
            musicSlider.value = PlayerPrefs.GetFloat("MusicVolume", 0.5f);
            // Saved values above 1 fall back to 0.5 before reaching the mixer.
            if (musicSlider.value > 1) {
                musicSlider.value = 0.5f;
            }
            // The slider's linear 0-1 value becomes decibels: 0.5 gives Log10(0.5) * 10 = -3.01 dB
            // here, and * 20 = -6.02 dB for SFX. A value of 0 makes Log10 return negative
            // infinity.
            mixer.SetFloat("MusicVolume", Mathf.Log10(musicSlider.value) * 10);

            sfxSlider.value = PlayerPrefs.GetFloat("SFXVolume", 0.5f);
            if (sfxSlider.value > 1) {
                sfxSlider.value = 0.5f;
            }
            mixer.SetFloat("SFXVolume", Mathf.Log10(sfxSlider.value) * 20);
        }

        // Just checks if resolution is same
        private bool ResolutionEqual(Resolution a, Resolution b) {
            return a.width == b.width && a.height == b.height && a.refreshRate == b.refreshRate;
        }

        public void NextRes() {
            // Each call steps once. The first press also starts the coroutine, which steps again
            // every 0.15 s while the interact input is held.
            if (!runningRes) {
                // RUNS COROUTINE TO START MASH SCROLLING
                StartCoroutine(RunRes(true));
            }
            mCurrentRes++;
            // IF MAXIMUM RIGHT SCROLL LIMIT IS REACHED, DECREASES INTEGER VAR TO PREVENT STEPPING OUT OF IT
            if (mCurrentRes == mResolutions.Length) {
                mCurrentRes--;
            }
            // MINOR SFX PLAYED ON SCROLLING
            AudioController.instance.PlaySound("DialoguePop");
            // Alters text
            resolutionSettingText.text = mResStrings[mCurrentRes];
           
        }


        public void PrevRes() {
            if (!runningRes) {
                // RUNS COROUTINE TO START MASH SCROLLING
                StartCoroutine(RunRes(false));
            }
            mCurrentRes--;
            // IF MAXIMUM LEFT SCROLL LIMIT IS REACHED, INCREASES INTEGER VAR TO PREVENT STEPPING OUT OF IT
            if (mCurrentRes == -1) {
                mCurrentRes++;
            }
            // MINOR SFX PLAYED ON SCROLLING
            AudioController.instance.PlaySound("DialoguePop");
            // Alters text
            resolutionSettingText.text = mResStrings[mCurrentRes];
        }

        /// <summary>
        /// True while RunRes is active, so NextRes and PrevRes start it only once.
        /// </summary>
        private bool runningRes;

        // Mash scroll function, runs until player lets of interaction key
        IEnumerator RunRes(bool right) {
            runningRes = true;
            // Waits 0.15 s before reading the held input, so a short press steps only once.
            yield return new WaitForSeconds(0.15f);
            while (titlescreen.InteractHeld()) {
                yield return new WaitForSeconds(0.15f);
                if (right) {
                    NextRes();
                } else {
                    PrevRes();
                }
            }
            runningRes = false;
        }

        public void ToggleFullScreen() {
            AudioController.instance.PlaySound("Confirm");
            // Only the stored flag and the checkmark change; the screen mode is applied in
            // ApplyChanges.
            mFullScreen = !mFullScreen;
            checkMark.enabled = mFullScreen;
        }

        /// <summary>
        /// ACTIONS BEING CALLED UPON PANEL CLOSE
        /// </summary>

        public void CallBack() {
            // Resets slider on exit
            musicSlider.value = initialMusic;
            sfxSlider.value = initialSFX;
        }
        // CHANGES EXECUTED LOCALLY ON EXIT BY PLAYER (RETURN TO TITLE SCREEN)

        public void ApplyChanges() {
            // TITLE SCREEN SPECIFIC FEATURES, HANDLES FULLSCREEN/WINDOWED RESOLUTION CHANGES
            if (titleScreen) {
                Screen.SetResolution(mResolutions[mCurrentRes].width, mResolutions[mCurrentRes].height, mFullScreen);
            }

            // SAVES MUSIC AND SFX VOLUME SLIDERS LOCALLY
            PlayerPrefs.SetFloat("MusicVolume", musicSlider.value);
            PlayerPrefs.SetFloat("SFXVolume", sfxSlider.value);
        }

        private IEnumerator WaitRefreshCamera() {
            yield return null;
        }

        // APPLIES SET VALUE ON SLIDERS TO AUDIOMIXER GROUP VOLUMES
        public void UpdateMusicValue() {
            // For example, 0.5 shows as "50%".
            musicValue.text = string.Format("{0:0%}", musicSlider.value);
            mixer.SetFloat("MusicVolume", Mathf.Log10(musicSlider.value) * 10);
        }

        public void UpdateSFXValue() {
            sfxValue.text = string.Format("{0:0%}", sfxSlider.value);
            mixer.SetFloat("SFXVolume", Mathf.Log10(sfxSlider.value) * 20);
            SFXManager.Instance.PlaySound("DialoguePop");
        }


        public void SelectMusicBar() {
            SelectPanel(musicBorder, musicPanel);
        }
        public void DeselectMusicBar() {
            DeselectPanel(musicBorder, musicPanel);
        }

        public void SelectSFXBar() {
            SelectPanel(sfxBorder, sfxPanel);
        }
        public void DeselectSFXBar() {
            DeselectPanel(sfxBorder, sfxPanel);
        }

        private void SelectPanel(Image border, RectTransform rect) {
            // Stops any running tween on the same targets, so a quick select and deselect do not
            // animate against each other.
            border.DOKill();
            rect.DOKill();
            // Yellow border + scaling when selecting parameter
            border.DOColor(Color.yellow, 0.2f);
            rect.DOScale(1.02f, 0.2f);
        }

        private void DeselectPanel(Image border, RectTransform rect) {
            border.DOKill();
            rect.DOKill();
            // Black border + down scaling when deselecting parameter
            border.DOColor(Color.black, 0.2f);
            rect.DOScale(1f, 0.2f);
        }
    }
}
