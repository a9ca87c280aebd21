/*
 * Death screen that fills its labels from an XML asset of titles, button texts and indexed
 * messages. Each Set method reloads the XML, picks a title (general, Lily or Billy), sets the
 * restart and quit labels and looks up the message by death index. Only the general version plays
 * the death tone. The restart options either reset the current room for the current time of day or
 * close into the panel for choosing another area.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace KG2
{
    public class DeathPanel : PanelBehavior
    {
        public Text youDiedText;
        public Text deathMessage;
        public Text restartCurrentText;
        public Text restartOtherText;
        public Text restartBedroomText;
        public Text quitToMenuText;

        public TextAsset deathXML;

        public RestartFromOtherPanel restartPanel;

        void Start()
        {
        }

        public void ShowDeath()
        {
        }

        public void SetLilyDeath(int x)
        {
            // The asset is parsed again on every call, with nothing cached between deaths.
            DeathMessages deathmessage = DeathMessages.LoadDeathMessage(deathXML);

            youDiedText.text = deathmessage.LilyText;

            restartCurrentText.text = deathmessage.RestartCurrentText;
            quitToMenuText.text = deathmessage.QuitText;

            // If several messages share the index, the last one wins. If none matches, the message
            // label keeps its previous text.
            foreach (DeathMessage m in deathmessage.Messages)
            {
                if (m.DeathIndex == x)
                {
                    deathMessage.text = m.Message;
                }
            }
        }

        public void SetBillyDeath(int x)
        {
            DeathMessages deathmessage = DeathMessages.LoadDeathMessage(deathXML);

            youDiedText.text = deathmessage.BillyText;

            restartCurrentText.text = deathmessage.RestartCurrentText;
            quitToMenuText.text = deathmessage.QuitText;

            foreach (DeathMessage m in deathmessage.Messages)
            {
                if (m.DeathIndex == x)
                {
                    deathMessage.text = m.Message;
                }
            }
        }


        public void SetDeathMessage(int x)
        {
            DeathMessages deathmessage = DeathMessages.LoadDeathMessage(deathXML);
            youDiedText.text = deathmessage.TitleText;
            
            restartCurrentText.text = deathmessage.RestartCurrentText;
            quitToMenuText.text = deathmessage.QuitText;

            foreach(DeathMessage m in deathmessage.Messages)
            {
                if(m.DeathIndex == x)
                {
                    deathMessage.text = m.Message;
                }
            }

            AudioController.instance.PlaySound("DeathTone");

        }

        public void RestartCurrentArea()
        {
            // Outside EndTime, the current room is reset at the current time and this panel stops
            // taking input before it closes.
            if (FindObjectOfType<WorldEventManager>().time != TimeOfDay.EndTime)
            {
                EnvironmentController.Instance.ResetRoom(FindObjectOfType<WorldEventManager>().time);
                mCanvasGroup.interactable = false;
            }
            else
            {
                // At EndTime, the room is reset for SupportTime instead, and the canvas stays
                // interactable.
                EnvironmentController.Instance.ResetRoom(TimeOfDay.SupportTime);
            }

            CallClose();
        }

        public void OpenRestartOtherArea()
        {
            CallClose(restartPanel);
        }

        public void RestartFromBedroom()
        {

        }

        public class DeathMessage
        {
            public int DeathIndex;
            public string Message;
        }

        [System.Serializable]
        public class DeathMessages
        {
            public string TitleText;
            public string LilyText;
            public string BillyText;
            public string RestartCurrentText;
            public string RestartOtherText;
            public string RestartFromBedroomText;
            public string QuitText;
            public List<DeathMessage> Messages;

            /// <summary>
            /// Starting with an empty list means a death XML without messages still yields an
            /// object whose Messages can be looped over.
            /// </summary>
            public DeathMessages()
            {
                Messages = new List<DeathMessage>();
            }

            /// <summary>
            /// This loader is static, unlike the panels' other loaders, so no throwaway instance is
            /// needed to call it.
            /// </summary>
            public static DeathMessages LoadDeathMessage(TextAsset ta)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(DeathMessages));
                StringReader streamReader = new StringReader(ta.text); // <-- Receives a string, not a TextAsset
                DeathMessages deathMessages = (DeathMessages)serializer.Deserialize(streamReader);
                streamReader.Close();

                return deathMessages;
            }
        }
    }
}
