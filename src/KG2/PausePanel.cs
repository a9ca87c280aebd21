/*
 * Pause menu panel. Its labels come from XML on the first open. Each button either closes back to
 * the game, chains to a sub-panel through CallClose with a target, or starts the quit fade.
 */
using UnityEngine;
using DG.Tweening;
using KG2;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Xml.Serialization;
using System.IO;

namespace KG2
{
    public class PausePanel : PanelBehavior
    {
        public Text pauseTitleText;

        public Text resumeText;
        public Text restartText;
        public Text monstermonText;
        public Text missionMapText;
        public Text controlsText;
        public Text optionsText;
        public Text quitText;


        public TextAsset pausePanelXml;

        public PanelBehavior restartPanel;
        public PanelBehavior optionsPanel;
        public PanelBehavior monstermonPanel;
        public PanelBehavior missionmapPanel;
        public PanelBehavior controlsPanel;
        public PanelBehavior switchControlsPanel;

        public override void LoadData()
        {
            PausePanelData panelData = new PausePanelData();
            // The first instance only reaches the loader, which returns a freshly deserialized
            // object that replaces it.
            panelData = panelData.LoadPausePanelData(pausePanelXml);

            pauseTitleText.text = panelData.PausedTitle;


            resumeText.text = panelData.ResumeText;
            restartText.text = panelData.RestartText;
            monstermonText.text = panelData.MonstermonText;
            missionMapText.text = panelData.MissionMapText;
            controlsText.text = panelData.ControlsText;
            optionsText.text = panelData.OptionsText;
            quitText.text = panelData.QuitText;
        }

        /// <summary>
        /// XML-bound label text; XmlSerializer maps each public field to an element of the same
        /// name.
        /// </summary>
        public class PausePanelData
        {
            public string PausedTitle;
            public string ResumeText;
            public string RestartText;
            public string MissionMapText;
            public string ControlsText;
            public string MonstermonText;
            public string OptionsText;
            public string QuitText;
            public PausePanelData LoadPausePanelData(TextAsset ta)
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(PausePanelData));
                StringReader reader = new StringReader(ta.text);
                PausePanelData list = (PausePanelData)xmlSerializer.Deserialize(reader);
                reader.Close();
                return list;
            }
        }
        /*
            Resume Game
        */
        public void CallResume()
        {
            // Hiding the background and closing with no next panel makes OnCompleteClose restore
            // the player's state.
            FindObjectOfType<UIController>().HideBackgroundPanel();
            CallClose();
        }

        /// <summary>
        /// Each of these chains to a sub-panel that opens only after the pause panel's close
        /// completes.
        /// </summary>
        public void CallMissionMap()
        {
            CallClose(missionmapPanel);
        }

        public void CallControls()
        {
            CallClose(controlsPanel);
        }

        public void CallRestart()
        {
            CallClose(restartPanel);
        }

        public void CallOptions()
        {
            CallClose(optionsPanel);
        }

        public void CallMonstermon()
        {
            CallClose(monstermonPanel);
        }
        /*
            Quit to Title
        */
        public void CallQuit()
        {
            // Starts the quit fade through the UI controller, then closes with no next panel.
            FindObjectOfType<UIController>().FadeOutWorldQuit();
            CallClose();
        }

    }
}
