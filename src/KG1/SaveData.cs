/*
 * Holds one KG1 save slot's progress and moves it to and from disk through SaveLoadFile. That
 * progress is the day, collected and newly collected Monstermon, six item unlock and viewed flag
 * pairs, ending flags and two 75-entry hint arrays. Both constructors build the same fresh state
 * and differ only in the slot number, so a new object is a clean new-file save until its fields
 * are changed. ItemCheck folds each item's unlock and viewed pair into one 0/1/2 code, and
 * UpdateViewedStatus sets the viewed half; both take the same item strings.
 */
using UnityEngine;
using System.Collections.Generic;

namespace KG1
{
    [System.Serializable]
    [SerializeField]
    public class SaveData
    {
        /// <summary>
        /// Day starts at 1; the converter treats a Day above 1 as a save worth writing.
        /// </summary>
        public int Day = 1;
        /// <summary>
        /// Monstermon lists unlocked names, and newMonstermon the ones still flagged as new; the
        /// converter adds a name to both lists when its status is 1 and only to Monstermon when the
        /// status is higher.
        /// </summary>
        public List<string> Monstermon = new List<string>();
        public List<string> newMonstermon = new List<string>();
        /// <summary>
        /// Slot index passed to SaveLoadFile.SaveKG1 when saving.
        /// </summary>
        public int SaveSlot;
        public bool newFile;

        public bool UnlockedKeyMold = false;
        public bool UnlockedFlower = false;
        public bool UnlockedLunchPass = false;
        public bool UnlockedPhone = false;
        public bool UnlockedKey = false;
        public bool UnlockedNote = false;

        public bool viewedKeyMold = false;
        public bool viewedFlower = false;
        public bool viewedLunchPass = false;
        public bool viewedPhone = false;
        public bool viewedKey = false;
        public bool viewedNote = false;

        public bool TellAboutGuides = false;

        public bool BeatTheGame = false;
        public bool EndedTheWorld = false;

        public bool Tuesday;

        /// <summary>
        /// Parallel arrays indexed by hint position: hints says whether a hint is unlocked,
        /// newHints whether it still counts as new. The length of 75 is fixed here and assumed by
        /// both constructors' loops.
        /// </summary>
        public bool[] hints = new bool[75];
        public bool[] newHints = new bool[75];

        /// <summary>
        /// Writes through SaveLoadFile.SaveKG1 into the file for SaveSlot, so SaveSlot must be set
        /// before calling.
        /// </summary>
        public void SaveGame()
        {
            string json = JsonUtility.ToJson (this);
            SaveLoadFile.SaveKG1 (this, SaveSlot);
        }

        /// <summary>
        /// Leaves this object unchanged and returns a separate instance read from slot i by
        /// SaveLoadFile.LoadKG1.
        /// </summary>
        public SaveData LoadSave(int i)
        {
            return SaveLoadFile.LoadKG1 (i);
        }

        /// <summary>
        /// Resets to a new-file state for slot 0, first locking every hint and marking it new, then
        /// unlocking nine fixed indexes. The viewed flags and Tuesday keep their field defaults of
        /// false.
        /// </summary>
        public SaveData()
        {
            Day = 1;
            newFile = true;
            SaveSlot = 0;
            UnlockedKeyMold = false;
            UnlockedFlower = false;
            UnlockedLunchPass = false;
            UnlockedPhone = false;
            UnlockedKey = false;
            UnlockedNote = false;
            BeatTheGame = false;
            EndedTheWorld = false;
            for (int i = 0; i < 75; i++)
            {
                hints[i] = false;
                newHints[i] = true;
            }
            // These nine hints start unlocked, and their newHints entries stay true, so they still
            // count as new.
            hints[0] = true;
            hints[1] = true;
            hints[6] = true;
            hints[12] = true;
            hints[18] = true;
            hints[25] = true;
            hints[30] = true;
            hints[36] = true;
            hints[41] = true;
        }


        /// <summary>
        /// Same fresh state as the parameterless constructor, but bound to slot x; the converter
        /// uses 0 and 1.
        /// </summary>
        public SaveData(int x)
        {
            Day = 1;
            newFile = true;
            SaveSlot = x;
            UnlockedKeyMold = false;
            UnlockedFlower = false;
            UnlockedLunchPass = false;
            UnlockedPhone = false;
            UnlockedKey = false;
            UnlockedNote = false;
            BeatTheGame = false;
            EndedTheWorld = false;
            for (int i = 0; i < 75; i++)
            {
                hints[i] = false;
                newHints[i] = true;
            }
            hints[0] = true;
            hints[1] = true;
            hints[6] = true;
            hints[12] = true;
            hints[18] = true;
            hints[25] = true;
            hints[30] = true;
            hints[36] = true;
            hints[41] = true;
        }

        /// <summary>
        /// Count of unlocked Monstermon, duplicates included, since Monstermon is a plain list.
        /// </summary>
        public int TotalMonstermon()
        {
            return Monstermon.Count;
        }

        /// <summary>
        /// Returns 0 when the item is locked, 1 when it is unlocked but not viewed, and 2 when it
        /// is unlocked and viewed. For example, UnlockedFlower true and viewedFlower false gives 1.
        /// A viewed flag without its unlock still yields 0, as does any unrecognised string. The
        /// codes match the PlayerPrefs values the converter reads.
        /// </summary>
        public int ItemCheck (string x)
        {
            switch (x)
            {
                case "KeyMold":
                    if (UnlockedKeyMold)
                    {
                        if (viewedKeyMold)
                        {
                            return 2;
                        }
                        else
                        {
                            return 1;
                        }
                    }
                    else
                    {
                        return 0;
                    }
                case "Flower":
                    if (UnlockedFlower)
                    {
                        if (viewedFlower)
                        {
                            return 2;
                        }
                        else
                        {
                            return 1;
                        }
                    }
                    else
                    {
                        return 0;
                    }
                case "LunchPass":
                    if (UnlockedLunchPass)
                    {
                        if (viewedLunchPass)
                        {
                            return 2;
                        }
                        else
                        {
                            return 1;
                        }
                    }
                    else
                    {
                        return 0;
                    }
                case "Phone":
                    if (UnlockedPhone)
                    {
                        if (viewedPhone)
                        {
                            return 2;
                        }
                        else
                        {
                            return 1;
                        }
                    }
                    else
                    {
                        return 0;
                    }
                // "PrincipalKey" and "BillyNote" map to the UnlockedKey/viewedKey and
                // UnlockedNote/viewedNote fields.
                case "PrincipalKey":
                    if (UnlockedKey)
                    {
                        if (viewedKey)
                        {
                            return 2;
                        }
                        else
                        {
                            return 1;
                        }
                    }
                    else
                    {
                        return 0;
                    }
                case "BillyNote":
                    if (UnlockedNote)
                    {
                        if (viewedNote)
                        {
                            return 2;
                        }
                        else
                        {
                            return 1;
                        }
                    }
                    else
                    {
                        return 0;
                    }
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Marks the named item as viewed without checking that it is unlocked, and unknown names
        /// change nothing. It takes the same strings as ItemCheck, so after this call an unlocked
        /// item reports 2.
        /// </summary>
        public void UpdateViewedStatus(string x)
        {
            switch (x)
            {
                case "KeyMold":
                    viewedKeyMold = true;
                    break;
                case "Flower":
                    viewedFlower = true;
                    break;
                case "LunchPass":
                    viewedLunchPass = true;
                    break;
                case "Phone":
                    viewedPhone = true;
                    break;
                case "PrincipalKey":
                    viewedKey = true;
                    break;
                case "BillyNote":
                    viewedNote = true;
                    break;
                default:
                    break;
            }
        }
    }

}
