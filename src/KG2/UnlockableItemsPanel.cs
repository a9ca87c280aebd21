/*
 * Lets the player choose up to a set number of unlocked items to carry, toggling each one between
 * held and not held. Start loads labels from XML and collects the item buttons. Using the save
 * file's unlock flags, it either enables each button with its description or greys it out. Each
 * Select method passes its button index and item to SelectItem, which gives back or takes the item
 * through EnvironmentController and keeps the remaining count and label in step. Closing holds the
 * player in AnimState until OnCompleteClose restores WalkState.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Rewired;

namespace KG2
{
    public class UnlockableItemsPanel : PanelBehavior
    {
        public TextAsset unlockedItemsXML;
        public Text titleText;
        public Text itemsRemainingText;
        public Text backText;
        public Transform selectableButtons;
        /// <summary>
        /// Found in hierarchy order under selectableButtons; index i must match the index used by
        /// the Select methods and ItemDescription.
        /// </summary>
        private Selectable[] mUnlockButtons;
        /// <summary>
        /// How many more items may be taken; taking one lowers it and giving one back raises it.
        /// </summary>
        private int mItemsRemaining = 3;
        private string mItemsRemainingString;

        private void Start()
        {
            var data = new UnlockableItemsData();
            data = data.LoadPanelData(unlockedItemsXML);

            titleText.text = data.WhatShouldIBringText;
            itemsRemainingText.text = data.ItemsRemainingText;
            backText.text = data.BackText;

            mUnlockButtons = selectableButtons.GetComponentsInChildren<Selectable>();

            mItemsRemainingString = data.ItemsRemainingText;

            bool[] tempUnlocked = EnvironmentController.Instance.saveFile.GetUnlockedItemsArray();

            UpdateItemsRemainingText();

            // Exactly eight buttons and eight unlock flags are read, so both arrays need at least
            // eight entries.
            for (int i = 0; i < 8; i++)
            {
                if (tempUnlocked[i])
                {
                    mUnlockButtons[i].interactable = true;
                    mUnlockButtons[i].transform.Find("ItemDescription").GetComponent<Text>().text = data.ItemDescription(i);
                }
                else
                    DeactivateButton(i);
            }
        }

        private void Update()
        {
            // Pause on Rewired player 0 closes the panel as well as the back button.
            if (ReInput.players.GetPlayer(0).GetButtonDown("Pause"))
            {
                ClosePanel();
            }
        }

        private void DeactivateButton(int i)
        {
            mUnlockButtons[i].interactable = false;
            // Locked items show a half-transparent black backing, a black silhouette and ??? in
            // place of a name.
            mUnlockButtons[i].transform.Find("ButtonColor").GetComponent<Image>().color = new Color(0, 0, 0, .5f);
            mUnlockButtons[i].transform.Find("ButtonColor/ButtonBorder/UnlockItemImage").GetComponent<Image>().color = Color.black;
            mUnlockButtons[i].transform.Find("ItemDescription").GetComponent<Text>().text = "???";
        }

        public void SelectItem(int x, Item y)
        {
            // Locked buttons ignore selection. Starting from 3 remaining, taking three items
            // leaves 0, a fourth attempt plays Failed, and giving one back makes it 1.
            if (mUnlockButtons[x].interactable)
            {
                if (EnvironmentController.Instance.HasItem(y))
                {
                    EnvironmentController.Instance.UseItem(y);
                    mItemsRemaining++;

                    UpdateItemsRemainingText();

                    // Fading the backing to clear marks the item as not carried; the take branch
                    // fades it to 0.5 alpha instead.
                    mUnlockButtons[x].transform.Find("ButtonColor").GetComponent<Image>().DOFade(0, .2f);
                }
                else
                {
                    if (mItemsRemaining > 0)
                    {
                        EnvironmentController.Instance.GetItem(y);
                        mItemsRemaining--;

                        UpdateItemsRemainingText();

                        mUnlockButtons[x].transform.Find("ButtonColor").GetComponent<Image>().DOFade(.5f, .2f);
                    }
                    else
                        AudioController.instance.PlaySound("Failed");
                }
            }
        }

        public void SelectToolbelt()
        {
            SelectItem(0, Item.ToolBelt);
        }

        public void SelectPin()
        {
            SelectItem(1, Item.ApplesoftPin);
        }

        public void SelectAPlus()
        {
            SelectItem(2, Item.APlus);
        }

        public void SelectPlush()
        {
            SelectItem(3, Item.MonstermonPlushie);
        }

        public void SelectChemical()
        {
            SelectItem(4, Item.Chemical);
        }

        public void SelectLaser()
        {
            SelectItem(5, Item.LaserCutter);
        }

        public void SelectBomb()
        {
            SelectItem(6, Item.UltraBomb);
        }

        public void SelectRemote()
        {
            SelectItem(7, Item.PennyController);
        }

        private void UpdateItemsRemainingText()
        {
            itemsRemainingText.text = mItemsRemainingString + ": " + mItemsRemaining.ToString();
        }

        public void ClosePanel()
        {
            FindObjectOfType<UIController>().HideBackgroundPanel();
            // The player stays in AnimState during the closing animation; OnCompleteClose returns
            // WalkState once it finishes.
            FindObjectOfType<PlayerController>().OverridePlayerState(PlayerState.AnimState);
            CallClose();
        }

        public override void OnCompleteClose()
        {
            base.OnCompleteClose();
            FindObjectOfType<PlayerController>().OverridePlayerState(PlayerState.WalkState);
        }

        public class UnlockableItemsData
        {
            public string WhatShouldIBringText;
            public string ItemsRemainingText;
            public string BackText;

            public string ToolBeltName;
            public string LaserName;
            public string ChemicalName;
            public string APlusName;
            public string PinName;
            public string PlushieName;
            public string BombName;
            public string RemoteName;

            public UnlockableItemsData LoadPanelData(TextAsset ta)
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(UnlockableItemsData));
                StringReader textReader = new StringReader(ta.text);

                UnlockableItemsData data = (UnlockableItemsData)xmlSerializer.Deserialize(textReader);
                textReader.Close();
                return data;
            }

            public string ItemDescription(int y)
            {
                // This array's order defines which index maps to which item and matches the Select
                // methods, not the field declaration order; an index outside 0..7 throws.
                string[] arrayDescriptions = { ToolBeltName, PinName, APlusName, PlushieName, ChemicalName, LaserName, BombName, RemoteName };

                return arrayDescriptions[y];
            }
        }
    }
}
