/*
 * Restart menu listing the checkpoints the player can restart from, built from the save states the
 * environment controller keeps per TimeOfDay. Each open hides every checkpoint button, then shows
 * one per saved time of day. For paired rooms it chooses by story flag: recess or study hall, and
 * gym or science. It sets the default focus to the latest checkpoint shown. Restart buttons close
 * the UI and reset the environment to that time, while Back returns to the death panel or the
 * pause panel depending on the player's state.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using KG2;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Xml.Serialization;
using System.IO;

namespace KG2
{
    public class RestartFromOtherPanel : PanelBehavior
    {
        public GameObject showdownButton;

        public GameObject labButton;
        public GameObject gymButton;
        public GameObject scienceButton;
        public GameObject recessButton;
        public GameObject studyHallButton;
        public GameObject lunchButton;
        public GameObject morningTimeButton;
        public GameObject schoolYardButton;
        public GameObject bedroomButton;

        public Text restartTitleText;

        public Text fromShowdownText;
        public Text fromLabText;
        public Text fromGymText;
        public Text fromScienceText;
        public Text fromRecessText;
        public Text fromStudyHallText;
        public Text fromLunchText;
        public Text fromMorningTimeText;
        public Text fromSchoolYardText;
        public Text fromBedroom;
        public Text backText;

        public TextAsset restartPanelData;

        public DeathPanel deathPanel;

        public override void LoadData()
        {
            // The first instance only reaches the loader, which returns a freshly deserialized
            // object that replaces it.
            RestartData panelData = new RestartData();
            panelData = panelData.LoadRestartPanelData(restartPanelData);

            restartTitleText.text = panelData.RestartTitle;

            fromShowdownText.text = panelData.FromShowdown;
            fromLabText.text = panelData.FromLab;
            fromGymText.text = panelData.FromGym;
            fromScienceText.text = panelData.FromScience;
            fromRecessText.text = panelData.FromRecess;
            fromStudyHallText.text = panelData.FromStudyHall;
            fromLunchText.text = panelData.FromLunch;
            fromMorningTimeText.text = panelData.FromMorningTime;
            fromSchoolYardText.text = panelData.FromSchoolYard;
            fromBedroom.text = panelData.FromBedroom;
            backText.text = panelData.BackText;
        }

        public override void OnStartOpen()
        {
            // The base call loads the labels on the first open before the buttons are rebuilt.
            base.OnStartOpen();

            // Hides the buttons on every open, so only checkpoints present in the current saves
            // appear; the bedroom button is not changed here.
            schoolYardButton.SetActive(false);       //Hide and disable all early buttons by default
            morningTimeButton.SetActive(false);
            lunchButton.SetActive(false);
            recessButton.SetActive(false);
            studyHallButton.SetActive(false);       //Force to StudyHall
            scienceButton.SetActive(false);
            gymButton.SetActive(false);             //Early Game 
            labButton.SetActive(false);
            showdownButton.SetActive(false);        //Late Story Game 

            Dictionary<TimeOfDay, EnvironmentController.SaveState> s;
            s = EnvironmentController.Instance.saves;


            // Checks run from earliest to latest and each match overwrites firstSelected, so focus
            // lands on the latest checkpoint. Example: saves for only MorningTime and LunchTime
            // show those two buttons and select lunch. If no key matches, firstSelected keeps its
            // previous value.
            if(s.ContainsKey(TimeOfDay.SchoolYardTime))
            {
                schoolYardButton.SetActive(true);
                firstSelected = schoolYardButton;
            }

            if (s.ContainsKey(TimeOfDay.MorningTime))
            {
                morningTimeButton.SetActive(true);
                firstSelected = morningTimeButton;
            }

            if (s.ContainsKey(TimeOfDay.LunchTime))
            {
                lunchButton.SetActive(true);
                firstSelected = lunchButton;
            }

            if (s.ContainsKey(TimeOfDay.RecessTime))
            {
                // The RecessTime save appears as study hall when ForceToStudyHall is set,
                // otherwise as recess, so only one of the two buttons is shown.
                if (EnvironmentController.Instance.ContainsFlag(Flag.ForceToStudyHall))
                {
                    studyHallButton.SetActive(true);
                    firstSelected = studyHallButton;
                }
                else
                {
                    recessButton.SetActive(true);
                    firstSelected = recessButton;
                }
            }

            if (s.ContainsKey(TimeOfDay.SupportTime))
            {
                // The SupportTime save appears as science when PaidLabFee is set, otherwise as
                // gym.
                if (EnvironmentController.Instance.ContainsFlag(Flag.PaidLabFee))
                {
                    scienceButton.SetActive(true);
                    firstSelected = scienceButton;
                }
                else
                {
                    gymButton.SetActive(true);
                    firstSelected = gymButton;
                }
            }

            if (s.ContainsKey(TimeOfDay.LairTime))
            {
                labButton.SetActive(true);
                firstSelected = labButton;
            }

            if (s.ContainsKey(TimeOfDay.Lair2Time))
            {
                showdownButton.SetActive(true);
                firstSelected = showdownButton;
            }
        }

        public void CallBack()
        {
            // When the player is dead, Back returns to the death panel; otherwise it goes to the
            // UI controller's pause panel.
            if(FindObjectOfType<PlayerController>().GetPlayerState() == PlayerState.DeadState)
            {
                CallClose(deathPanel);
                return;
            }
            CallClose(FindObjectOfType<UIController>().pausePanel);
        }


        public void CallRestartToShowdown()
        {
            CallResetToRoom(TimeOfDay.Lair2Time);
        }

        public void CallRestartToLab()
        {
            CallResetToRoom(TimeOfDay.LairTime);
        }

        public void CallRestartToSupport()
        {
            // Gym and science both restart to SupportTime; which room it is depends on the flag,
            // as in OnStartOpen.
            CallResetToRoom(TimeOfDay.SupportTime);
        }

        public void CallRestartToRecess()
        {
            CallResetToRoom(TimeOfDay.RecessTime);
        }

        public void CallRestartToLunch()
        {
            CallResetToRoom(TimeOfDay.LunchTime);
        }

        public void CallRestartToMorningTime()
        {
            CallResetToRoom(TimeOfDay.MorningTime);
        }

        public void CallRestartToSchoolYard()
        {
            CallResetToRoom(TimeOfDay.SchoolYardTime);
        }

        public void CallRestartBedroom()
        {
            // The bedroom option does not call ResetRoom; it closes all UI and fades out the world
            // instead.
            FindObjectOfType<UIController>().CloseAllForReset();
            FindObjectOfType<UIController>().FadeOutWorld();

            CallClose();
        }

        void CallResetToRoom(TimeOfDay t)
        {
            // Moves the exclamation marker to x = 1000, closes open UI and resets the room to time
            // t; the final close has no next panel, so OnCompleteClose restores player state.
            FindObjectOfType<ExclamationController>().transform.position = new Vector3(1000, 0);
            FindObjectOfType<UIController>().CloseAllForReset();
            EnvironmentController.Instance.ResetRoom(t);
            CallClose();
        }

        /// <summary>
        /// XML-bound label text; XmlSerializer maps each public field to an element of the same
        /// name.
        /// </summary>
        public class RestartData
        {
            public string RestartTitle;
            public string FromLab;
            public string FromShowdown;
            public string FromGym;
            public string FromScience;
            public string FromRecess;
            public string FromStudyHall;
            public string FromLunch;
            public string FromMorningTime;
            public string FromSchoolYard;
            public string FromBedroom;
            public string BackText;
            public RestartData LoadRestartPanelData(TextAsset ta)
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(RestartData));
                StringReader reader = new StringReader(ta.text);
                RestartData list = (RestartData)xmlSerializer.Deserialize(reader);
                reader.Close();
                return list;
            }
        }
    }
}
