/*
 * Drives a video options panel with resolution and fullscreen choices whose labels come from XML.
 * LoadData sets the static labels, Start lists the display modes by width and height, and
 * OnStartOpen shows the current resolution and fullscreen state. NextRes and PrevRes move an index
 * clamped to the list, and ToggleFullScreen flips a pending flag. ApplyChanges applies both to the
 * screen without closing the panel; CallBack closes toward the options panel.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace KG2
{
    public class VideoPanel : PanelBehavior
    {
        public TextAsset videoPanelXml;
        public Text videoTitleText;
        public Text resolutionText;
        public Text resolutionSettingText;
        public Text fullscreenText;
        public Text applyText;
        public Text backText;

        public PanelBehavior optionsPanel;

        private List<string> mResStrings = new List<string>();
        private VideoPanelData mData;
        private Resolution[] mResolutions;
        public Image checkMark;
        /// <summary>
        /// Index into both mResolutions and mResStrings; Start sets it to the last mode matching
        /// the current screen, or leaves it at 0 if none match.
        /// </summary>
        private int mCurrentRes;
        private bool mFullScreen;

        public override void LoadData()
        {
            mData = new VideoPanelData();
            mData = mData.LoadVideoPanelData(videoPanelXml);
            videoTitleText.text = mData.VideoTitle;
            resolutionText.text = mData.ResolutionText;
            fullscreenText.text = mData.FullscreenText;
            applyText.text = mData.ApplyText;
            backText.text = mData.BackText;
        }

        public override void OnStartOpen()
        {
            base.OnStartOpen();
            resolutionSettingText.text = Screen.currentResolution.width.ToString() + "x" + Screen.currentResolution.height.ToString();
            mFullScreen = Screen.fullScreen;
            checkMark.enabled = mFullScreen;
        }

        private void Start()
        {
            mResolutions = Screen.resolutions;
            for (int i = 0; i < mResolutions.Length; i++)
            {
                if (ResolutionEqual(Screen.currentResolution, mResolutions[i]))
                {
                    mCurrentRes = i;
                }
                // Labels carry only width and height, so modes that differ only in refresh rate
                // get identical labels.
                mResStrings.Add(mResolutions[i].width.ToString() + "x" + mResolutions[i].height.ToString());
            }
        }

        private bool ResolutionEqual(Resolution a, Resolution b)
        {
            // Refresh rate is ignored, so any mode with the same size counts as the current one.
            return (a.width == b.width)
            && (a.height == b.height);
        }

        public void NextRes()
        {
            mCurrentRes++;
            // With 4 modes, stepping from index 3 gives 4, which is set back to 3; PrevRes does
            // the same at 0.
            if (mCurrentRes == mResolutions.Length)
            {
                mCurrentRes -= 1;
            }
            AudioController.instance.PlaySound("DialoguePop");
            resolutionSettingText.text = mResStrings[mCurrentRes];
        }

        public void PrevRes()
        {
            mCurrentRes--;
            if (mCurrentRes == -1)
            {
                mCurrentRes += 1;
            }

            AudioController.instance.PlaySound("DialoguePop");
            resolutionSettingText.text = mResStrings[mCurrentRes];
        }

        public void ToggleFullScreen()
        {
            // Only the pending flag and check mark change; the screen is untouched until
            // ApplyChanges.
            mFullScreen = !mFullScreen;
            checkMark.enabled = mFullScreen;
        }

        public void ApplyChanges()
        {
            Screen.SetResolution(mResolutions[mCurrentRes].width, mResolutions[mCurrentRes].height, mFullScreen);

            // The camera refresh runs only in scenes that have a CameraController.
            if (FindObjectOfType<CameraController>())
                StartCoroutine(WaitRefreshCamera());
        }

        private IEnumerator WaitRefreshCamera()
        {
            // Waits one frame before refreshing the camera against the current room's event
            // manager, giving the resolution change from Screen.SetResolution a frame to take
            // effect.
            yield return null;
            FindObjectOfType<CameraController>().RefreshScreen(EnvironmentController.Instance.GetCurrentRoomEventManager().transform);
        }

        public void CallBack()
        {
            CallClose(optionsPanel);
        }

        public class VideoPanelData
        {
            public string VideoTitle;
            public string ResolutionText;
            public string FullscreenText;
            public string ApplyText;
            public string BackText;

            public VideoPanelData LoadVideoPanelData(TextAsset ta)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(VideoPanelData));
                StringReader reader = new StringReader(ta.text);

                VideoPanelData data = (VideoPanelData)serializer.Deserialize(reader);
                reader.Close();
                return data;
            }
        }
    }
}
