/*
 * Migrates KG1 progress stored in PlayerPrefs into SaveData files, and only runs when no KG1 save
 * file exists for slots 0, 1 or 2. Start parses the hint list from an XML asset, then ConvertData
 * fills two fresh SaveData objects from the PlayerPrefs keys with suffix "" and "2".
 * FinishConversion writes each filled object to its slot and then asks the title screen to reload
 * KG1 saves, so the new files exist before they are read.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace KG1
{
    public class SaveDataConverter : MonoBehaviour
    {

        /// <summary>
        /// XML text deserialized into HintList; its hint order decides the index each hint gets in
        /// the save's hint arrays.
        /// </summary>
        public TextAsset hintDataXML;
        /// <summary>
        /// Each name is looked up as "Unlock" + name + suffix; the list comes from the inspector as
        /// a serialized public field.
        /// </summary>
        public string[] monstermonNames;
        private HintList mHints;

        /// <summary>
        /// Targets for the two converted sets: suffix "" goes to slot 0 and suffix "2" to slot 1.
        /// </summary>
        private SaveData sd1 = new SaveData(0);
        private SaveData sd2 = new SaveData(1);

        void Start()
        {
            // Conversion happens only if all three slot files are missing, so once any file exists
            // PlayerPrefs are never read again here.
            if (!System.IO.File.Exists(SaveLoadFile.GenerateFilePathKG1(0)) && !System.IO.File.Exists(SaveLoadFile.GenerateFilePathKG1(1)) && !System.IO.File.Exists(SaveLoadFile.GenerateFilePathKG1(2)))
            {
                Debug.Log("Converting Saves");
                // mHints must be loaded before ConvertData, which iterates mHints.Hints.
                XmlSerializer serializer = new XmlSerializer(typeof(HintList));
                System.IO.StringReader reader = new System.IO.StringReader(hintDataXML.text);
                mHints = (HintList)serializer.Deserialize(reader);
                reader.Close();
                ConvertData(sd1, "");
                ConvertData(sd2, "2");
                FinishConversion();
            }
            else
            {
                Debug.Log("not converting, data found in " + SaveLoadFile.GenerateFilePathKG1(1));
            }
        }

        /// <summary>
        /// converts the save data
        /// </summary>
        /// <param name="sd">the save data to fill</param>
        /// <param name="m">the PlayerPrefs keys start with "1/2/3" based on the file, so this is an extra marker</param>
        public void ConvertData(SaveData sd, string m)
        {
            Debug.Log("Checking DaysComplete" + m);
            int DaysComplete = PlayerPrefs.GetInt("DaysComplete" + m, 0);
            Debug.Log("Total days " + DaysComplete.ToString());

            //only do if there's actual data to move over
            if (DaysComplete > 1)
            {
                Debug.Log("Day is higher than 1. Starting conversion.");
                // Only a DaysComplete above 1 counts as progress; at 0 or 1 the object keeps its
                // constructor state and FinishConversion skips writing it.
                sd.Day = DaysComplete;
                sd.newFile = false;
                int playerPrefStatus = 0;

                //Unlocks
                playerPrefStatus = PlayerPrefs.GetInt("UnlockFlower" + m, 0);
                // Each item uses one stored value: 0 locked, 1 unlocked, 2 unlocked and viewed, so
                // 2 sets both flags and 1 sets only the unlock.
                sd.UnlockedFlower = playerPrefStatus > 0;
                sd.viewedFlower = playerPrefStatus == 2;
                playerPrefStatus = PlayerPrefs.GetInt("UnlockPrincipalKey" + m, 0);
                sd.UnlockedKey = playerPrefStatus > 0;
                sd.viewedKey = playerPrefStatus == 2;
                playerPrefStatus = PlayerPrefs.GetInt("UnlockKeyMold" + m, 0);
                sd.UnlockedKeyMold = playerPrefStatus > 0;
                sd.viewedKeyMold = playerPrefStatus == 2;
                playerPrefStatus = PlayerPrefs.GetInt("UnlockBillyNote" + m, 0);
                sd.UnlockedNote = playerPrefStatus > 0;
                sd.viewedNote = playerPrefStatus == 2;
                playerPrefStatus = PlayerPrefs.GetInt("UnlockLunchPass" + m, 0);
                sd.UnlockedLunchPass = playerPrefStatus > 0;
                sd.viewedLunchPass = playerPrefStatus == 2;
                playerPrefStatus = PlayerPrefs.GetInt("UnlockPhone" + m, 0);
                sd.UnlockedPhone = playerPrefStatus > 0;
                sd.viewedPhone = playerPrefStatus == 2;

                //Hints
                /*
                 Hint status must be stored, so it knows if a previously unlocked hint is new
                 */
                int arrayPlace = 0;
                foreach (Hint h in mHints.Hints)
                {
                    // The key is the hint's NPC, its number and the suffix, and position in the
                    // XML list gives the array index, so the XML may hold at most 75 hints. A
                    // status of 1 keeps the hint new and any higher value clears newHints. A
                    // status of 0 leaves the constructor defaults, so the nine preset hints stay
                    // unlocked.
                    int playerPrefStatus2 = PlayerPrefs.GetInt(h.NPC + h.Number.ToString() + m, 0);
                    if (playerPrefStatus2 > 0)
                    {
                        sd.hints[arrayPlace] = true;
                        sd.newHints[arrayPlace] = playerPrefStatus2 == 1;
                    }
                    arrayPlace++;
                }

                //Monstermon
                foreach (string s in monstermonNames)
                {
                    // A status above 0 adds the name to Monstermon; exactly 1 also adds it to
                    // newMonstermon.
                    int playerPrefStatus3 = PlayerPrefs.GetInt("Unlock" + s + m, 0);
                    if (playerPrefStatus3 > 0)
                    {
                        sd.Monstermon.Add(s);
                    }
                    if (playerPrefStatus3 == 1)
                    {
                        sd.newMonstermon.Add(s);
                    }
                }

                Debug.Log("Converted monstermon. Total unlocked is " + sd.TotalMonstermon() + " and " + sd.newMonstermon.Count + " are new.");

                //Tuesday
                if (sd.Monstermon.Contains("BlueEyesGoldDragon"))
                {
                    // Owning this Monstermon is taken as having beaten the game.
                    sd.BeatTheGame = true;
                }
                // Tuesday and, below, EndedTheWorld are set only when their key holds exactly 1.
                if (PlayerPrefs.GetInt("SetTuesday" + m, 0) == 1)
                {
                    Debug.Log("It's tuesday.");
                    sd.Tuesday = true;
                }

                //World Ender
                if (PlayerPrefs.GetInt("WorldEnder" + m, 0) == 1)
                {
                    Debug.Log("Ended the world");
                    sd.EndedTheWorld = true;
                }
            }
            else
            {
                Debug.Log("No save data");
            }
        }

        /// <summary>
        /// saves newly converted data
        /// </summary>
        private void FinishConversion()
        {
            Debug.Log("Finished converting saves");
            // Uses the same Day above 1 test as ConvertData, so only slots that received data are
            // written.
            if (sd1.Day > 1)
            {
                Debug.Log("writing save 1");
                sd1.SaveGame();
            }
            if (sd2.Day > 1)
            {
                Debug.Log("writing save 2");
                sd2.SaveGame();
            }

            // Needs a SteamTitleScreenBehavior in the scene; the call comes after both writes so
            // the reload sees the new files.
            FindObjectOfType<SteamTitleScreenBehavior>().LoadKG1SaveData();
        }

        // Update is called once per frame
        void Update()
        {

        }
    }

}
