/*
 * Builds the mission map from XML text and the save file, then keeps the arrows and description in
 * step with the selected button. Start loads the names and descriptions, always enables the first
 * three buttons, and enables each later one only if its save-file check passes.
 * SelectMissionButton uses the selected object's position among its siblings as the button index,
 * clears every arrow, and shows that button's arrows and description. Back normally closes to the
 * help panel. During one tutorial step it instead closes the map fully and returns control to the
 * tutorial object through OnCompleteClose.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System.IO;
using System.Xml.Serialization;

namespace KG2
{
    public class MissionMapPanel : PanelBehavior
    {
        public TextAsset MissionMapXML;

        public class MissionMapData
        {
            public string Title;
            public string JanitorName;
            public string JanitorDescription;
            public string ScienceTeacherName;
            public string ScienceTeacherDescription;
            public string TedName;
            public string TedDescription;
            public string BuggsName;
            public string BuggsDescription;
            public string NuggetName;
            public string NuggetDescription;
            public string FelixName;
            public string FelixDescription;
            public string CarlaName;
            public string CarlaDescription;
            public string BillyName;
            public string BillyDescription;
            public string TeacherName;
            public string TeacherDescription;

            /// <summary>
            /// Factory-style like EndDayPanelData: returns a new deserialized instance, and the
            /// object it is called on is discarded.
            /// </summary>
            public MissionMapData LoadData(TextAsset ta)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(MissionMapData));
                StringReader reader = new StringReader(ta.text);
                MissionMapData data = (MissionMapData)serializer.Deserialize(reader);
                reader.Close();

                return data;
            }
        }

        public Transform arrowParent;

        private Image[] mArrows;

        public Text missionDescription;

        private MissionButton[] mButtons;

        private MissionMapData mData;

        public PanelBehavior helpPanel;

        bool mTutorial;

        // Use this for initialization
        void Start()
        {
            // Buttons come back in hierarchy order, so indices 0 to 8 below depend on the order of
            // the child objects.
            mButtons = GetComponentsInChildren<MissionButton>();
            // Collects every Image under arrowParent, including one on arrowParent itself, so
            // ClearArrows hides all of them.
            mArrows = arrowParent.GetComponentsInChildren<Image>();

            SaveData save = EnvironmentController.Instance.saveFile;

            mData = new MissionMapData();
            mData = mData.LoadData(MissionMapXML);

            mButtons[0].SetButtonEnabled(mData.JanitorName, mData.JanitorDescription);
            mButtons[1].SetButtonEnabled(mData.ScienceTeacherName, mData.ScienceTeacherDescription);
            mButtons[2].SetButtonEnabled(mData.TedName, mData.TedDescription);

            // Buttons whose check fails stay dimmed and keep a null description, so selecting one
            // blanks the description text.
            if (save.BuggsUnlocked())
            {
                mButtons[3].SetButtonEnabled(mData.BuggsName, mData.BuggsDescription);
            }
            if (save.NuggetUnlocked())
            {
                mButtons[4].SetButtonEnabled(mData.NuggetName, mData.NuggetDescription);
            }
            if (save.FelixUnlocked())
            {
                mButtons[5].SetButtonEnabled(mData.FelixName, mData.FelixDescription);
            }
            if (save.CarlaUnlocked())
            {
                mButtons[6].SetButtonEnabled(mData.CarlaName, mData.CarlaDescription);
            }
            if (save.BillyUnlocked())
            {
                mButtons[7].SetButtonEnabled(mData.BillyName, mData.BillyDescription);
            }
            if (save.TeacherUnlocked())
            {
                mButtons[8].SetButtonEnabled(mData.TeacherName, mData.TeacherDescription);
            }
        }

        public void SelectMissionButton()
        {
            // Assumes the selected object is a MissionButton whose sibling index matches its slot
            // in mButtons; this holds only if the buttons are siblings in the same order.
            int selectedButtonIndex = EventSystem.current.currentSelectedGameObject.transform.GetSiblingIndex();
            ClearArrows();
            EnableArrows(selectedButtonIndex);
            SetDescription(selectedButtonIndex);
        }

        public void ClearArrows()
        {
            foreach (Image arrow in mArrows)
            {
                arrow.enabled = false;
            }
        }

        public void EnableArrows(int x)
        {
            foreach (Image arrow in mButtons[x].arrows)
            {
                arrow.enabled = true;
            }
        }

        public void SetDescription(int x)
        {
            missionDescription.text = mButtons[x].GetDescription();

            // Kills any running scale tween before resetting to zero, so fast selection changes
            // restart the pop-in instead of leaving two tweens fighting over the scale.
            missionDescription.DOKill();
            missionDescription.rectTransform.localScale = Vector3.zero;
            missionDescription.rectTransform.DOScale(1, 0.2f);
        }

        public void CallBack()
        {
            GameObject tutorialObject = GameObject.Find("TutorialObject");

            if (tutorialObject)
            {
                // Only at conversation node 11 does back close the whole map for the tutorial; at
                // any other node, or with no tutorial object, it returns to the help panel.
                if(tutorialObject.GetComponent<ObjectInteractable>().GetCurrentConversation().NodeID == 11)
                {
                    mTutorial = true;
                    CallClose();
                }
                else
                {
                    CallClose(helpPanel);
                }
            }
            else
            {
                CallClose(helpPanel);
            }
        }

        public override void OnCompleteClose()
        {
            // The flag is cleared first so the next close takes the normal path. The background
            // panel and player state are then restored, the tutorial object is armed to resume,
            // and the panel is simply deactivated without the base close behaviour.
            if(mTutorial)
            {
                mTutorial = false;
				FindObjectOfType<UIController>().HideBackgroundPanel();
				FindObjectOfType<PlayerController>().RestorePlayerState();
                FindObjectOfType<PlayerController>().SetPlayerState(PlayerState.AnimState);
                GameObject.Find("TutorialObject").GetComponent<ObjectInteractable>().StartWaitToInteract(0.5f, 12);
                gameObject.SetActive(false);
            }
            else
            {
                base.OnCompleteClose();
            }

        }
    }
}
