/*
 * Drives the monstermon collection and deck screen. On first open it loads the card and label data
 * from XML. Each time it opens, it shows every one of the 50 collection buttons as owned or
 * locked. The player can move owned cards in and out of a 10-slot deck. The deck lives in the save
 * file as an int array of card indices where -1 marks an empty slot, and every add, remove and
 * check scans that array directly, then updates the deck buttons and collection checkmarks to
 * match. Selecting a card fills the large preview and description, while submitting it toggles
 * deck membership, and closing writes the save and returns either to the pause panel or to
 * gameplay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using KG2;
using KG2.MonstermonManagement;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using UnityEngine.EventSystems;
using System.IO;
using System.Xml.Serialization;
using System;

namespace KG2
{
    /// <summary>
    /// Inherits the Animator-driven open and close flow from PanelBehavior; LoadData runs on the
    /// first open only, so all the setup below happens once per panel instance.
    /// </summary>
    public class MonstermonPanel : PanelBehavior
    {
        /*
            Responsible for keeping data for UI as well as YOU
         */
        public TextAsset monstermonPanelDataXML;
        /// <summary>
        /// Its MonstermonButton children, in hierarchy order, become the collection array, so child
        /// i must match card i in the XML, the sprite arrays and the save arrays.
        /// </summary>
        public Transform monstermonCollectionPanel;
        /// <summary>
        /// Its MonstermonButton children, in hierarchy order, become the ten deck slots, matching
        /// the ten entries of the save's deck array.
        /// </summary>
        public Transform deckPanel;

        public TextAsset monstermonXML;

        /// <summary>
        /// Set only by CallOpen(bool) and read in ClosePanel to choose between returning to
        /// gameplay and returning to the pause panel.
        /// </summary>
        bool mOpenedFromBookshelf;
        
        MonstermonList mMonstermonData;      //the list that stores data for each card

        /// <summary>
        /// Both sprite arrays are indexed by card number, so each needs an entry for every card the
        /// loops below touch.
        /// </summary>
        public Sprite[] SmallCards;
        public Sprite[] BigCards;
        public Sprite monstermonBack;

        public Text backText;               //Back Button string
        public Text deckText;                //Text labeling the deck
        public Text descriptionText;      //Text description of selected monstermon

        public TextMeshProUGUI monstermonName;

        public TextMeshProUGUI monstermonType;       
        public TextMeshProUGUI monstermonActionCost;
        public TextMeshProUGUI monstermonReactionCost;
        public TextMeshProUGUI monstermonActionText;
        public TextMeshProUGUI monstermonReactionText;

        public Image mainCardPanel;

        SaveData mSaveFile;               //reference to current save file data
        /// <summary>
        /// Keys must match the color strings in the card XML; a card whose color is any other
        /// string throws KeyNotFoundException when it is shown or added to the deck.
        /// </summary>
        Dictionary<string, Color> colors = new Dictionary<string, Color>();      //colors for different monstermon
        MonstermonButton[] monstermon;  //individual monstermon in the collection
        MonstermonButton[] deck;             //Array of MonstermonButton Deck slots

        MonstermonPanelData mMonstermonPanelData;

        public PanelBehavior pausePanel;

        public override void LoadData()
        {
            // Order matters: the card XML must be parsed, and LoadExternalVariables must fill the
            // save reference, colors and collection array, before InitializeDeck and
            // AssignButtonFunctions read them.
            SerializeXML();
            LoadExternalVariables();
            InitializeDeck();
            AssignButtonFunctions();

            ClearMonstermonData();
        }

        /// <summary>
        /// Used for the bookshelf route; the bool's value is not read, and choosing this overload
        /// is what sets the flag, which ClosePanel reads later.
        /// </summary>
        public void CallOpen(bool x)
        {
            CallOpen();
            mOpenedFromBookshelf = true;
        }

        public override void OnStartOpen()
        {
            // The base call runs LoadData on the first open, so the arrays and save reference
            // exist before the coroutine reads them.
            base.OnStartOpen();

            StartCoroutine(StaggerMonstermonLoading());

            
        }

        IEnumerator StaggerMonstermonLoading()
        {
            // Waits one frame, so the button refresh runs after the open call has returned.
            yield return null;

            // Refreshes every collection button on each open, so ownership, checkmarks and new
            // markers follow the current save.
            for (int mon = 0; mon < 50; mon++)
            {
                if (mSaveFile.Monstermon[mon])
                {
                    EnableMonstermonSelection(mon);
                }
                else
                {
                    DisableMonstermonSelection(mon);
                }
            }
        }

        //adds event listeners of selection of each monstermon card
        void AssignButtonFunctions()
        {
            for (int i = 0; i < 50; i++)
            {
                // Copies the loop variable because the lambdas capture a variable; without the
                // copy every callback would read i after the loop ends, 50, and index past the
                // arrays.
                int button = i;

                EventTrigger.Entry selectEntry = new EventTrigger.Entry();
                selectEntry.eventID = EventTriggerType.Select;
                selectEntry.callback.AddListener((eventData) => { SelectCard(button); });
                monstermon[i].AddTrigger(selectEntry);

                EventTrigger.Entry submitEntry = new EventTrigger.Entry();
                submitEntry.eventID = EventTriggerType.Submit;
                submitEntry.callback.AddListener((eventData) => { SubmitCard(button); });
                monstermon[i].AddTrigger(submitEntry);
                
            }
        }

        void DisableMonstermonSelection(int i)
        {
            monstermon[i].DisableSelection();
        }

        void EnableMonstermonSelection(int i)
        {
            // Tints the button with the card's XML color, takes the checkmark state from a scan of
            // the deck, and passes the save's new flag last.
            monstermon[i].EnableSelection(SmallCards[i], colors[mMonstermonData.MonstermonCards[i].color], CardInDeck(i), mSaveFile.newMonstermon[i]);
        }

        void LoadExternalVariables()
        {
            // Hierarchy order fixes the index mapping used everywhere else in this panel.
            monstermon = monstermonCollectionPanel.GetComponentsInChildren<MonstermonButton>();         //containers of deck holding monstermon

            mSaveFile = EnvironmentController.Instance.saveFile;                //reference to current save data

            // Dictionary.Add throws on a duplicate key, so this must run once, which the load-once
            // guard in PanelBehavior.OnStartOpen provides; every color is at half alpha, and Grey
            // is the tint for empty deck slots.
            colors.Add("Blue", new Color(0f, 1f, 1f, 0.5f));
            colors.Add("Green", new Color(0f, 1f, 0f, 0.5f));
            colors.Add("Red", new Color(1f, 0f, 0f, 0.5f));
            colors.Add("Yellow", new Color(1f, 1f, 0f, 0.5f));
            colors.Add("Purple", new Color(1f, 0f, 1f, 0.5f));
            colors.Add("Grey", new Color(0f, 0f, 0f, 0.5f));
        }

        //Clears Monstermon Data text
        void ClearMonstermonData()
        {       //Reset text for description
            monstermonName.text = "";
            monstermonType.text = "";
            monstermonActionCost.text = "";
            monstermonReactionCost.text = "";
            monstermonActionText.text = "";
            monstermonReactionText.text = "";
        }

        /*
            Serialize XML data
         */
        void SerializeXML()
        {
            // The first instance only gives access to the loader, which returns a separately
            // deserialized object that replaces it.
            mMonstermonPanelData = new MonstermonPanelData();
            mMonstermonPanelData = mMonstermonPanelData.LoadMonstermonPanelData(monstermonPanelDataXML);

            deckText.text = mMonstermonPanelData.DeckText;
            backText.text = mMonstermonPanelData.BackText;


            // Card data is parsed from the XML text into a MonstermonList whose MonstermonCards
            // list is indexed by card number below.
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(MonstermonList));
            StringReader reader = new StringReader(monstermonXML.text);
            
            mMonstermonData = (MonstermonList)xmlSerializer.Deserialize(reader);
            reader.Close();
        }

        /*
            Show the selected monstermon on the panel
         */
        public void SelectCard(int x)
        {
            if (mSaveFile.Monstermon[x])
            {
                // DescriptionList is indexed by list position, so its entries must be in card
                // order; the Description.Index field is not consulted.
                descriptionText.text = mMonstermonPanelData.DescriptionList[x].Text;
                mainCardPanel.sprite = BigCards[x];
                // The new flag is cleared in the save on first view; the marker text is found by a
                // child path under the button, so renaming those children breaks this lookup.
                if (mSaveFile.newMonstermon[x])
                {
                    mSaveFile.newMonstermon[x] = false;
                    monstermon[x].transform.Find("ButtonColor/ButtonBorder/Text").GetComponent<Text>().text = "";
                }
                
            }
            else
            {
                // A locked card shows its location hint only once the game is beaten, otherwise a
                // placeholder, and always the card back.
                if (mSaveFile.BeatTheGame == true)
                {
                    descriptionText.text = mMonstermonPanelData.DescriptionList[x].Location;
                }
                else
                {
                    descriptionText.text = "???";
                }

                mainCardPanel.sprite = monstermonBack;
            }

            // Kills any running tween first, so rapid selection restarts the pop from scale 0
            // instead of stacking; the card then grows to full size over 0.1 s.
            mainCardPanel.DOKill();
            mainCardPanel.rectTransform.localScale = new Vector3(0.0f, 0.0f, 1.0f);          //no zoom
            mainCardPanel.rectTransform.DOScale(1.0f, 0.1f);
        }

        public void SubmitCard(int x)
        {
            // The x > -1 check lets SubmitCardInDeck pass an empty slot's -1 with no effect, and
            // locked cards are ignored.
            if (x > -1 && mSaveFile.Monstermon[x])
            {
                if (CardInDeck(x) == true)
                {
                    RemoveCardFromDeck(x);
                }
                else
                {
                    AddCardToDeck(x);
                }
            }
        }

        /*
            Add selected monstermon to deck from collection if it exists
         */
        public void AddCardToDeck(int x)
        {
            // Fills the first empty slot. Example: deck {4, -1, 9, -1, ...} with x = 12 puts 12 in
            // slot 1 and returns. If all ten slots are taken, the loop ends and the failure sound
            // plays instead.
            for (int i = 0; i < 10; i++)             //10 cards in a deck
            {
                if (mSaveFile.deck[i] == -1)                              //clear slot found
                {
                    AudioController.instance.PlaySound("GetItem");
                    mSaveFile.deck[i] = x;                                      //assign monstermon into deck
                    deck[i].selectable.interactable = true;
                    deck[i].smallCard.sprite = SmallCards[x];
                    deck[i].smallCard.DOColor(new Color(1, 1, 1, 1), 0.2f);
                    deck[i].buttonColor.DOColor(colors[mMonstermonData.MonstermonCards[x].color], 0.2f);
                    monstermon[x].SetCheckMark(true);

                    // Checked after each successful add, so the achievement unlocks on the add
                    // that fills the tenth slot.
                    if (mSaveFile.HasFullDeck())
                    {
                        SteamScript.UnlockAchievement("TenthMonstermon");
                    }

                    return;
                }
            }

            AudioController.instance.PlaySound("Failed");
        }

        /*
            Remove monstermon from current input deck
         */
        public void RemoveCardFromDeck(int x)
        {
            // Clears every slot holding x, not just the first match.
            for (int i = 0; i < 10; i++)             //10 cards in a deck
            {
                if (mSaveFile.deck[i] == x)                              //card found in slot
                {
                    ClearCardInDeckIndex(i);
                }
            }
        }

        /// <summary>
        /// Precondition: slot i must hold a card, because its value indexes the collection array to
        /// clear the checkmark; that read must come before the slot is overwritten with -1.
        /// </summary>
        public void ClearCardInDeckIndex(int i)
        {
            AudioController.instance.PlaySound("UseItem");
            monstermon[mSaveFile.deck[i]].SetCheckMark(false);
            mSaveFile.deck[i] = -1;
            deck[i].selectable.interactable = false;
            deck[i].smallCard.DOColor(new Color(0, 0, 0, 1), 0.2f);
            deck[i].buttonColor.DOColor(colors["Grey"], 0.2f);
        }


        /// <summary>
        /// Linear scan of the ten slots; -1 would match any empty slot, so callers pass real card
        /// indices.
        /// </summary>
        public bool CardInDeck(int x)
        {
            for (int i = 0; i < 10; i++)             //10 cards in a deck
            {
                if (mSaveFile.deck[i] == x)                              //card found in slot
                {
                    return true;
                }
            }

            return false;
        }

        public void InitializeDeck()
        {
            //should only be called after all monstermon data are set in save file
            deck = deckPanel.GetComponentsInChildren<MonstermonButton>();

            // Registers select and submit triggers on each slot and paints it from the save: empty
            // slots become non-interactable with a black card and the Grey tint, and filled slots
            // get the card sprite and its XML color.
            for (int i = 0; i < 10; i++)
            {
                // Per-iteration copy so each lambda keeps its own slot index, for the same reason
                // as in AssignButtonFunctions.
                int j = i;

                EventTrigger.Entry selectEntry = new EventTrigger.Entry();
                selectEntry.eventID = EventTriggerType.Select;
                selectEntry.callback.AddListener((eventData) => { SelectCardInDeck(j); });
                // Unlike the collection buttons, these triggers are added straight to each slot's
                // EventTrigger component.
                deck[i].GetComponent<EventTrigger>().triggers.Add(selectEntry);

                EventTrigger.Entry submitEntry = new EventTrigger.Entry();
                submitEntry.eventID = EventTriggerType.Submit;
                submitEntry.callback.AddListener((eventData) => { SubmitCardInDeck(j); });
                deck[i].GetComponent<EventTrigger>().triggers.Add(submitEntry);

                if (mSaveFile.deck[i] == -1)                           //no monstermon card in deck currently
                {
                    deck[i].selectable.interactable = false;
                    deck[i].smallCard.color = new Color(0, 0, 0, 1);
                    deck[i].buttonColor.color = colors["Grey"];
                }
                else
                {
                    deck[i].selectable.interactable = true;
                    deck[i].smallCard.sprite = SmallCards[mSaveFile.deck[i]];
                    deck[i].buttonColor.color = colors[mMonstermonData.MonstermonCards[mSaveFile.deck[i]].color];
                    
                }
            }

            

        }

        /// <summary>
        /// Selecting an empty slot leaves the preview and description unchanged.
        /// </summary>
        void SelectCardInDeck(int x)
        {
            if(mSaveFile.deck[x] != -1)             //-1 is empty deck spot
            {
                SelectCard(mSaveFile.deck[x]);
            }
        }

        void SubmitCardInDeck(int x)            //same procedure as remove card from deck
        {
            // Passes the slot's card index: an empty slot's -1 is rejected by SubmitCard, and a
            // filled slot's card is in the deck by definition, so submitting it removes it.
            SubmitCard(mSaveFile.deck[x]);
        }



        /*
            Close the panel
         */
        public void ClosePanel()
        {
            

            // The bookshelf route hides the background and closes with no next panel, so
            // OnCompleteClose restores player state; the flag is reset so a later open from the
            // pause menu returns there.
            if (mOpenedFromBookshelf)
            {
                mOpenedFromBookshelf = false;   
                FindObjectOfType<UIController>().HideBackgroundPanel();
                CallClose();
            }
            else
            {
                // Queues the pause panel to open once this panel's close completes.
                CallClose(pausePanel); 
            }

            // Writes the save on every close, including deck changes and cleared new flags.
            mSaveFile.SaveGame();
        }

        /// <summary>
        /// XML-bound label and description data; XmlSerializer maps each public field to an element
        /// of the same name and needs the parameterless constructor.
        /// </summary>
        public class MonstermonPanelData
        {
            public string MonstermonTitle;
            public string DeckText;
            public string BackText;
            public string NewText;

            /// <summary>
            /// Deserializes a fresh instance from the asset's text and returns it; the instance it
            /// is called on is left unchanged.
            /// </summary>
            public MonstermonPanelData LoadMonstermonPanelData(TextAsset ta)
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(MonstermonPanelData));
                StringReader reader = new StringReader(ta.text);
                MonstermonPanelData list = (MonstermonPanelData)xmlSerializer.Deserialize(reader);
                reader.Close();
                return list;
            }

            public List<Description> DescriptionList = new List<Description>();
        }


        /// <summary>
        /// One DescriptionList entry: Text is shown for an owned card, and Location for a locked
        /// card once the game is beaten.
        /// </summary>
        public class Description
        {
            public int Index;
            public string Text;
            public string Location;
        }        
    }
}
