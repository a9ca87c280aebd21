/*
 * Options menu panel: it fills its labels from XML on the first open and routes each button to a
 * sub-panel by closing itself with that panel queued to open next.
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
    public class OptionsMenuPanel : PanelBehavior
    {
        public Text optionsTitleText;

        public Text videoText;
        public Text audioText;
        public Text controlsText;
        public Text backText;

        public TextAsset optionsPanelXml;

        public PanelBehavior videoPanel;
        public PanelBehavior audioPanel;

        public PanelBehavior controlsPanel;

        public PanelBehavior pausePanel;

        public override void LoadData()
        {
            // The first instance only reaches the loader, which returns a freshly deserialized
            // object that replaces it.
            OptionsPanelData panelData = new OptionsPanelData();
            panelData = panelData.LoadOptionsPanelData(optionsPanelXml);

            optionsTitleText.text = panelData.OptionsTitle;
            videoText.text = panelData.VideoText;
            audioText.text = panelData.AudioText;
            controlsText.text = panelData.ControlsText;
            backText.text = panelData.BackText;
        }

        /// <summary>
        /// XML-bound label text; XmlSerializer maps each public field to an element of the same
        /// name.
        /// </summary>
        public class OptionsPanelData
        {
            public string OptionsTitle;
            public string VideoText;
            public string AudioText;
            public string ControlsText;
            public string BackText;
            public OptionsPanelData LoadOptionsPanelData(TextAsset ta)
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(OptionsPanelData));
                StringReader reader = new StringReader(ta.text);
                OptionsPanelData list = (OptionsPanelData)xmlSerializer.Deserialize(reader);
                reader.Close();
                return list;
            }
        }

        /// <summary>
        /// Each Call method passes a target to CallClose, so the target opens only after this
        /// panel's close completes; CallBack returns to the pause panel.
        /// </summary>
        public void CallVideo()
        {
            CallClose(videoPanel);
        }

        public void CallAudio()
        {
            CallClose(audioPanel);
        }

        public void CallControls()
        {
            CallClose(controlsPanel);
        }

        public void CallBack()
        {
            CallClose(pausePanel);
        }
    }
}
