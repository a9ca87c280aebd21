/*
 * Holds one player's progress for a save slot: day, collection flags for 50 Monstermon and 30
 * outfits, a 10-card deck, item unlocks, tutorial and ending flags, cosmetics and unlocked hint
 * keys. Three constructors build a blank save, a fully unlocked save, or a blank save for a given
 * slot. Each mutating helper (unlocks, cosmetics, hints, tutorial flag) ends by calling SaveGame,
 * so every change is written at once to the slot file through SaveLoadFile and as JSON in
 * PlayerPrefs. Query helpers derive counts and character or completion checks from the stored
 * flags.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;


namespace KG2 {
    [Serializable]
    [SerializeField]
    public class SaveData {
        #region "Variables"

        //progression variables
        public int Day;
        public int SaveSlot;
        public bool newFile;

        /// <summary>
        /// Indexed by Monstermon number 0 to 49; the counting, unlock and battle or cat checks
        /// index it directly, so an index outside that range throws.
        /// </summary>
        public bool[] Monstermon = new bool[50];
        public bool[] newMonstermon = new bool[50];
        /// <summary>
        /// Each constructor sets index 0 true, so TotalOutfits is at least 1 on any freshly built
        /// save.
        /// </summary>
        public bool[] Outfits = new bool[30];
        /// <summary>
        /// Each slot holds a Monstermon index, or -1 for an empty slot; HasFullDeck treats any -1
        /// as incomplete.
        /// </summary>
        public int[] deck = new int[10];

        //item variables
        public bool UnlockedToolBelt, UnlockedPin, UnlockedAPlus, UnlockedPlushie,
                  UnlockedLaser, UnlockedChemical, UnlockedRemote, UnlockedBomb;

        //tutorial conditions
        public bool itemTutorial, TellAboutGuides, toldAboutDeck;

        //credits stuff
        public bool BeatTheGame;
        public bool EndedTheWorld;

        //Cosmetics, only hair styles
        public int CurrentHairStyle, CurrentOutfit;

        //hints!
        public List<string> unlockedHints;

        //Monstermon tutorial
        public bool playedMonstermonTutorial;

        #endregion

        #region SaveLoadFunctions
        //saves to file and to player prefs
        public void SaveGame() {
            // JsonUtility serializes the public fields, hints included, for the PlayerPrefs copy
            // kept under "SaveFile" plus the slot number, which SaveDataConverterKG2 reads back.
            string json = JsonUtility.ToJson(this);
            SaveLoadFile.SaveKG2(this, SaveSlot);
            PlayerPrefs.SetString("SaveFile" + SaveSlot, json);
        }

        //loads the save at a slot
        public SaveData LoadSave(int i) {
            // Returns a new instance from SaveLoadFile rather than filling this one, so callers
            // must keep the returned object.
            return SaveLoadFile.LoadKG2(i);
        }

        public void LoadCompleteSave() {
        }

        public void SaveGameSwitch() {
        }

        public SaveData LoadSaveSwitch(int i) {
            return new SaveData();
        }
        #endregion

        //blank save
        public SaveData() {
            Day = 1;
            newFile = true;
            SaveSlot = 0;

            // Clears all eight item flags plus the deck tutorial and both ending flags;
            // itemTutorial, TellAboutGuides and playedMonstermonTutorial keep the default false.
            UnlockedAPlus = UnlockedBomb = UnlockedChemical = UnlockedLaser =
                UnlockedPin = UnlockedPlushie = UnlockedRemote = UnlockedToolBelt =
                toldAboutDeck = BeatTheGame = EndedTheWorld = false;

            // One loop over 50 covers all three arrays; the Length checks stop deck at 10 and
            // Outfits at 30 entries.
            for (int i = 0; i < 50; ++i) {
                Monstermon[i] = false;
                newMonstermon[i] = true;
                if (i < deck.Length) {
                    deck[i] = -1;
                }
                if (i < Outfits.Length) {
                    Outfits[i] = false;
                }
            }
            CurrentHairStyle = 0;
            CurrentOutfit = 0;
            //hair is always available
            Outfits[0] = true;
            unlockedHints = new List<string>();
        }

        //completed save
        public SaveData(bool x) {
            // The bool argument is not read; every item, ending, Monstermon and outfit flag
            // becomes true, and the deck is filled with Monstermon 0 to 9.
            Day = 1;
            newFile = false;
            SaveSlot = 1;

            UnlockedAPlus = UnlockedBomb = UnlockedChemical = UnlockedLaser =
                UnlockedPin = UnlockedPlushie = UnlockedRemote = UnlockedToolBelt =
            BeatTheGame = EndedTheWorld = true;

            toldAboutDeck = false;

            for (int i = 0; i < 50; ++i) {
                Monstermon[i] = true;
                newMonstermon[i] = true;
                if (i < deck.Length) {
                    deck[i] = i;
                }
                if (i < Outfits.Length) {
                    Outfits[i] = true;
                }
            }
            CurrentHairStyle = 0;
            CurrentOutfit = 0;
            //hair is always available
            Outfits[0] = true;
            unlockedHints = new List<string>();

        }

        //save at certain slot
        public SaveData(int x) {
            // Same blank state as the parameterless constructor, but stored under slot x, so
            // SaveGame writes to that slot.
            Day = 1;
            newFile = true;
            SaveSlot = x;

            UnlockedAPlus = UnlockedBomb = UnlockedChemical = UnlockedLaser =
                UnlockedPin = UnlockedPlushie = UnlockedRemote = UnlockedToolBelt =
                toldAboutDeck = BeatTheGame = EndedTheWorld = false;

            for (int i = 0; i < 50; ++i) {
                Monstermon[i] = false;
                newMonstermon[i] = true;
                if (i < deck.Length) {
                    deck[i] = -1;
                }
                if (i < Outfits.Length) {
                    Outfits[i] = false;
                }
            }
            CurrentHairStyle = 0;
            CurrentOutfit = 0;
            //hair is always available
            Outfits[0] = true;
            unlockedHints = new List<string>();
        }

        //Core Functions
        public bool HasFullDeck() {
            // Returns on the first empty slot; a deck of 4, 7, -1, ... returns false at index 2.
            for (int i = 0; i < 10; ++i) {
                if (deck[i] == -1) {
                    return false;
                }
            }
            return true;
        }
        public int TotalMonstermon() {
            int x = 0;
            for (int i = 0; i < 50; ++i) {
                if (Monstermon[i]) {
                    ++x;
                }
            }
            return x;
        }

        public int TotalOutfits() {
            int x = 0;
            for (int i = 0; i < 30; ++i) {
                if (Outfits[i]) {
                    ++x;
                }
            }
            return x;
        }

        //Unlock Functions
        public void UnlockOutfit(int x) {
            // An index outside 0 to 29 throws before SaveGame runs, so nothing is written.
            Outfits[x] = true;
            SaveGame();
        }
        public void UnlockMonstermon(int x) {
            Monstermon[x] = true;
            SaveGame();
        }
        public void SetCurrentHairAndOutfit(int hair, int outfit) {
            CurrentHairStyle = hair;
            CurrentOutfit = outfit;
            SaveGame();
        }

        //returns the unlocked item array
        public bool[] GetUnlockedItemsArray() {
            // The order is ToolBelt, Pin, APlus, Plushie, Chemical, Laser, Bomb, Remote, not the
            // field declaration order, and callers indexing the result rely on it.
            bool[] ary = { UnlockedToolBelt, UnlockedPin, UnlockedAPlus, UnlockedPlushie,
                         UnlockedChemical,  UnlockedLaser, UnlockedBomb, UnlockedRemote
        }   ;

            return ary;
        }

        #region HintFunctions
        //function for unlocking a hint
        public void UnlockHint(string x) {
            // List.Add does not check for duplicates, so unlocking a hint twice stores it twice;
            // IsHintUnlocked only tests presence.
            unlockedHints.Add(x);
            SaveGame();
        }

        //function for unlocking MULTIPLE hints
        public void UnlockHint(string[] x) {
            // All hints are added before a single SaveGame call; a null array throws before
            // anything is saved.
            for (int i = 0; i < x.Length; ++i) {
                unlockedHints.Add(x[i]);
            }
            SaveGame();
        }

        //check if a hint is unlocked
        public bool IsHintUnlocked(string x) {
            return unlockedHints.Contains(x);
        }
        #endregion

        #region UtilityFunctions
        //sets the bool to true
        public void SetPlayedMonstermonTutorial() {
            playedMonstermonTutorial = true;
            SaveGame();
        }
        //Utility functions for checking character availability with certain sets
        public bool BuggsUnlocked() {
            // Each character check needs every listed item flag; for example ToolBelt alone leaves
            // Buggs locked until APlus is also set.
            return UnlockedToolBelt && UnlockedAPlus;
        }

        public bool NuggetUnlocked() {
            return UnlockedToolBelt && UnlockedPin;
        }

        public bool FelixUnlocked() {
            return UnlockedAPlus && UnlockedPin;
        }

        public bool CarlaUnlocked() {
            return UnlockedAPlus && UnlockedLaser && UnlockedPlushie;
        }

        public bool BillyUnlocked() {
            return UnlockedPlushie && UnlockedBomb && UnlockedRemote;
        }

        public bool TeacherUnlocked() {
            return UnlockedChemical && UnlockedPlushie;
        }

        public bool BeatAllBattles() {
            return Monstermon[7] && Monstermon[16] && Monstermon[18] && Monstermon[28]
               && Monstermon[30] && Monstermon[33] && Monstermon[39] && Monstermon[43]
               && Monstermon[46];
        }

        public bool GotAllCats() {
            return Monstermon[3] && Monstermon[17] && Monstermon[34];
        }
        #endregion
    }
}
