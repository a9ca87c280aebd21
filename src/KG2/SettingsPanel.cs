/*
 * Drives an options panel for screen resolution, fullscreen, music volume and sound-effect volume,
 * and nothing reaches the screen or PlayerPrefs until ApplyChanges runs. Start builds the list of
 * display modes and their labels once, in scenes whose name contains "Title". OnStartOpen then
 * matches the label, check mark and selected index to the current screen and loads the saved
 * volumes. NextRes and PrevRes move one shared index over that list, and holding Interact keeps
 * stepping it through RunRes. CallBack restores the volumes captured on open, ApplyChanges commits
 * everything, and both close toward the main menu panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Rewired;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace KG2
{
    public class SettingsPanel : PanelBehavior
    {
        public bool titleScreen;
        public AudioMixer mixer;
        /// <summary>
        /// Display modes copied from Screen.resolutions, filled only in title scenes by Start;
        /// mResStrings holds one label per entry at the same index.
        /// </summary>
        private Resolution[] mResolutions;
        public Text resolutionSettingText;
        public Image checkMark;
        /// <summary>
        /// Index into mResolutions of the mode shown; NextRes and PrevRes keep it inside
        /// 0..Length-1.
        /// </summary>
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
        /// <summary>
        /// Slider values captured when the panel opens, so CallBack can put them back.
        /// </summary>
        private float initialSFX;
        private float initialMusic;
        private List<string> mResStrings = new List<string>();
        public TitleScreenCamera tsc;
        /// <summary>
        /// True while a RunRes coroutine is active, so later presses step without starting a second
        /// repeat loop.
        /// </summary>
        private bool runningRes;
        public override void OnStartOpen()
        {
            base.OnStartOpen();
            if (SceneManager.GetActiveScene().name.Contains("TitleScreen"))
            {
                resolutionSettingText.text = Screen.currentResolution.width.ToString() + "x" + Screen.currentResolution.height.ToString() + ", " + Screen.currentResolution.refreshRate.ToString() + "HZ";
                mFullScreen = Screen.fullScreen;
                checkMark.enabled = mFullScreen;
                // If several modes match the current screen, the last one wins; if none match,
                // mCurrentRes keeps its earlier value. The null check covers scenes where Start
                // did not fill the list.
                for (int i = 0; mResolutions != null && i < mResolutions.Length; i++)
                {
                    if (ResolutionEqual(Screen.currentResolution, mResolutions[i]))
                        mCurrentRes = i;
                }
            }
            // Volumes default to 0.5 when nothing has been saved yet.
            musicSlider.value = PlayerPrefs.GetFloat("MusicVolume", .5f);
            sfxSlider.value = PlayerPrefs.GetFloat("SFXVolume", .5f);
            initialMusic = musicSlider.value;
            initialSFX = sfxSlider.value;
        }

        private void Start()
        {
            if (SceneManager.GetActiveScene().name.Contains("Title"))
                {
                    mResolutions = Screen.resolutions.ToArray();
                    for (int i = 0; i < mResolutions.Length; i++)
                    {
                        if (ResolutionEqual(Screen.currentResolution, mResolutions[i]))
                        {
                            mCurrentRes = i;
                        }
                        // Labels read like 1920x1080, 60HZ, built from width, height and refresh
                        // rate.
                        mResStrings.Add(mResolutions[i].width.ToString() + "x" + mResolutions[i].height.ToString() + ", " + mResolutions[i].refreshRate.ToString() + "HZ");
                    }
                }
        }

        /// <summary>
        /// Modes match only when width, height and refresh rate are all equal.
        /// </summary>
        private bool ResolutionEqual(Resolution a, Resolution b)
        {
            return (a.width == b.width)
            && (a.height == b.height)
            && (a.refreshRate == b.refreshRate);
        }

        /// <summary>
        /// Each call steps one entry, and the first press also starts an auto-repeat loop. The
        /// index is clamped at the last entry, not wrapped.
        /// </summary>
        public void NextRes()
        {
            if (!runningRes)
                StartCoroutine(RunRes(true));
            mCurrentRes++;
            if (mCurrentRes == mResolutions.Length)
            {
                mCurrentRes -= 1;
            }
            AudioController.instance.PlaySound("DialoguePop");
            resolutionSettingText.text = mResStrings[mCurrentRes];
        }

        public void PrevRes()
        {
            if (!runningRes)
                StartCoroutine(RunRes(false));
            mCurrentRes--;
            if (mCurrentRes == -1)
            {
                mCurrentRes += 1;
            }
            AudioController.instance.PlaySound("DialoguePop");
            resolutionSettingText.text = mResStrings[mCurrentRes];
        }

        /// <summary>
        /// Waits 0.15 s before polling, so a short press steps only once. Then it steps every
        /// 0.15 s while Interact is held, which is about 6-7 entries per second.
        /// </summary>
        private IEnumerator RunRes(bool right)
        {
            runningRes = true;
            yield return new WaitForSeconds(.15f);
            while (InteractHeld())
            {
                yield return new WaitForSeconds(.15f);
                // runningRes is still true here, so NextRes and PrevRes only step and don't launch
                // another coroutine.
                if (right)
                    NextRes();
                else
                    PrevRes();
            }
            runningRes = false;
        }

        public void ToggleFullScreen()
        {
            AudioController.instance.PlaySound("Confirm");
            mFullScreen = !mFullScreen;
            checkMark.enabled = mFullScreen;
        }

        public void CallBack()
        {
            // Discards unapplied volume edits; this path writes nothing to PlayerPrefs.
            musicSlider.value = initialMusic;
            sfxSlider.value = initialSFX;

            CallClose(mainMenuPanel);
        }

        public void ApplyChanges()
        {
            if (SceneManager.GetActiveScene().name.Contains("Title"))
            {
                // The resolution changes only in title scenes, where mResolutions was filled; tsc,
                // when assigned, rechecks its aspect after the change.
                Screen.SetResolution(mResolutions[mCurrentRes].width, mResolutions[mCurrentRes].height, mFullScreen);
                if (tsc)
                    tsc.CheckAspect();
            }
            PlayerPrefs.SetFloat("MusicVolume", musicSlider.value);
            PlayerPrefs.SetFloat("SFXVolume", sfxSlider.value);
            CallClose(mainMenuPanel);
        }

        private IEnumerator WaitRefreshCamera()
        {
            yield return null;
            FindObjectOfType<CameraController>().RefreshScreen(EnvironmentController.Instance.GetCurrentRoomEventManager().transform);
        }

        public void UpdateMusicValue()
        {
            // Shows the slider as a whole percent, so 0.5 becomes 50%, and converts the linear
            // value to decibels: 20*log10(0.5) is about -6 dB and 1 gives 0 dB.
            musicValue.text = string.Format("{0:0%}", musicSlider.value);
            mixer.SetFloat("MusicVolume", Mathf.Log10(musicSlider.value) * 20);
        }

        public void UpdateSFXValue()
        {
            sfxValue.text = string.Format("{0:0%}", sfxSlider.value);
            mixer.SetFloat("SFXVolume", Mathf.Log10(sfxSlider.value) * 20);
            // Plays a tick on each change so the player hears the new effects level.
            AudioController.instance.PlaySound("DialoguePop");
        }

        public void SelectMusicBar()
        {
            SelectPanel(musicBorder, musicPanel);
        }

        public void DeselectMusicBar()
        {
            DeselectPanel(musicBorder, musicPanel);
        }

        public void SelectSFXBar()
        {
            SelectPanel(sfxBorder, sfxPanel);
        }

        public void DeselectSFXBar()
        {
            DeselectPanel(sfxBorder, sfxPanel);
        }

        private void SelectPanel(Image border, RectTransform rect)
        {
            // Running tweens are killed first, so a quick select then deselect doesn't leave two
            // color or scale tweens fighting.
            border.DOKill();
            rect.DOKill();
            // Highlights by tinting the border yellow and growing the panel 2% over 0.2 s;
            // DeselectPanel returns it to black and scale 1.
            border.DOColor(Color.yellow, .2f);
            rect.DOScale(1.02f, .2f);
        }

        private void DeselectPanel(Image border, RectTransform rect)
        {
            border.DOKill();
            rect.DOKill();
            border.DOColor(Color.black, .2f);
            rect.DOScale(1, .2f);
        }

        private bool InteractHeld()
        {
            // Read on each RunRes loop; releasing Interact ends the repeat.
            return mInput.GetButton("Interact");
        }
    }
}
