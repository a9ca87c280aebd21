/*
 * Confirmation panel for erasing one save slot. LoadData fills its three labels from an XML asset
 * and reads the slot number from PlayerPrefs. UpdateWarningText can later replace both the slot
 * and the warning. CallErase erases whichever slot mActiveFile holds at that moment, then returns
 * to the file select panel.
 */
using System.Xml.Serialization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace KG2
{
    public class AreYouSurePanel : PanelBehavior
    {
        public TextAsset areYouSureXML;

        public FileSelectPanel fileSelectPanel;

        public Text noText;
        public Text yesText;
        public Text warningText;

        /// <summary>
        /// Zero-based save slot index, shown to the player as one higher.
        /// </summary>
        int mActiveFile;

        public override void LoadData()
        {
            AreYouSureData areYouSureData = new AreYouSureData();
            // The instance created above only serves to call the loader, which returns a separate
            // deserialized object.
            areYouSureData = areYouSureData.LoadAreYouSureData(areYouSureXML);

            // GetInt yields 0 when the key is missing, so slot 0 is the default. For ActiveFile 2,
            // the "#" in the warning becomes "3".
            mActiveFile = PlayerPrefs.GetInt("ActiveFile");
            areYouSureData.WarningText = areYouSureData.WarningText.Replace("#", (mActiveFile + 1).ToString());
            warningText.text = areYouSureData.WarningText;

            noText.text = areYouSureData.NoText;
            yesText.text = areYouSureData.YesText;
        }

        public void CallBack()
        {
            base.CallClose(fileSelectPanel);
        }

        public void CallErase()
        {
            SaveLoadFile.EraseKG2Data(mActiveFile);
            CallBack();
        }

        public override void OnStartOpen()
        {
            base.OnStartOpen();
        }

        public void UpdateWarningText(int x)
        {
            // Storing the slot here decides which file CallErase wipes, even if LoadData ran
            // earlier with another value.
            mActiveFile = x;
            warningText.text = "Are you sure you want to erase the data in file " + (x+1) + "? You will lose all unlocked items and Monstermon Cards.";


        }

        public class AreYouSureData
        {
            public string WarningText;
            public string NoText;
            public string YesText;

            public AreYouSureData LoadAreYouSureData(TextAsset ta)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(AreYouSureData));
                StringReader streamReader = new StringReader(ta.text); // <-- Receives a string, not a TextAsset
                AreYouSureData areYouSureData = (AreYouSureData)serializer.Deserialize(streamReader);
                streamReader.Close();

                return areYouSureData;
            }
        }
    }
}
