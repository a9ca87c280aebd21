/*
 * Runs the title-screen main menu: it fills labels from an XML text asset and routes each choice
 * either by closing toward the next panel or by fading out before leaving. Play and Options hand
 * off to the file-select and options panels through CallClose. Quit and Switch fade a foreground
 * image to opaque over one second and only then quit or load the TitleScreenSwitch scene, while
 * the panel starts closing at once.
 */
using System.Xml.Serialization;
using System.IO;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace KG2
{
    public class TitleScreenPanel : PanelBehavior
    {
        public TextAsset titleScreenXml;
        public Text playText;
        public Text optionsText;
        public Text quitText;

        public PanelBehavior fileSelectPanel;
        public PanelBehavior optionsPanel;
        public Image faderPanelFG;
        public Text versionNumber;

        public override void LoadData()
        {
            TitleScreenPanelData data = new TitleScreenPanelData();
            data = data.LoadTitleScreenPanelData(titleScreenXml);

            playText.text = data.PlayText;
            optionsText.text = data.OptionsText;
            versionNumber.text = "v" + Application.version + " Steam";
        }

        public void CallPlay()
        {
            CallClose(fileSelectPanel);
        }

        public void CallOptions()
        {
            CallClose(optionsPanel);
        }

        public void CallQuit()
        {
            faderPanelFG.DOFade(1, 1).OnComplete(() => Application.Quit());
            CallClose();
        }

        public void CallSwitch()
        {
            faderPanelFG.DOFade(1, 1).OnComplete(() => SceneManager.LoadScene("TitleScreenSwitch"));
            CallClose();
        }

        public class TitleScreenPanelData
        {
            public string PlayText;
            public string OptionsText;
            public string QuitText;

            public TitleScreenPanelData LoadTitleScreenPanelData(TextAsset ta)
            {
                // XmlSerializer maps the public fields to child elements of the same names under a
                // TitleScreenPanelData root element.
                XmlSerializer serializer = new XmlSerializer(typeof(TitleScreenPanelData)); 
                StringReader reader = new StringReader(ta.text);

                TitleScreenPanelData data = (TitleScreenPanelData)serializer.Deserialize(reader);
                reader.Close();
                return data;
            }
        }
    }
}
