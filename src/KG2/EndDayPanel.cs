/*
 * Runs the end-of-day results screen in up to three stages: an unlocked mission item, newly
 * unlocked outfits, and newly unlocked monstermon. Start fades the panel in, loads the screen text
 * from XML, plays the title animation, and then either shows the item stage or falls straight
 * through to RunOutfits. The field mEndState records the current stage, and PressContinue reads it
 * to pick the next step. RunOutfits and RunMonstermon each advance mEndState and pass on to the
 * next stage when they have nothing to show. The day counter is incremented and saved only once
 * the final stage is dismissed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Xml.Serialization;
using System.IO;
using DG.Tweening;
using TMPro;
using TextFx;

namespace KG2
{
	public class EndDayPanel : MonoBehaviour
	{
		public TextAsset endDayXML;

		public TextAsset clothingXML;

		public class EndDayPanelData
		{
			public string DayCompleteText;
			public string NewItemUnlockedText;

			public string NewItemName;

			public string NewClothingUnlockedText;
			public string NewMonstermonUnlockedText;

			public string ToolBeltName;
			public string LaserName;
			public string ChemicalName;
			public string APlusName;
			public string PinName;
			public string PlushieName;
			public string BombName;
			public string RemoteName;
			public string DeckName;

			/// <summary>
			/// Works as a factory: it ignores the instance it is called on and returns a new object
			/// deserialized from the asset's XML text, so callers must use the return value.
			/// </summary>
			public EndDayPanelData LoadPanelData(TextAsset ta)
			{
				XmlSerializer serializer = new XmlSerializer(typeof(EndDayPanelData));
				StringReader reader = new StringReader(ta.text);
				EndDayPanelData panel = (EndDayPanelData)serializer.Deserialize(reader);
				reader.Close();

				return panel;
			}
		}

		private ClothingInfoList unlockableList = new ClothingInfoList();

		private Item mUnlockedItem;
		private bool mOutfitsUnlocked;
		private bool mMonstermonUnlocked;

		public Sprite[] HairSprites;
		public Sprite[] BodySprites;
		public Sprite[] ArmSprites;

		public Sprite[] MonstermonSprites;

		public Selectable continueButton;
		/// <summary>
		/// RunOutfits and RunMonstermon both increment this, so once RunMonstermon has run it holds
		/// 2 whether or not the earlier stages had anything to show.
		/// </summary>
		private int mEndState; //0 - item, 1 - outfits, 2 - monstermon
		/// <summary>
		/// Lets RunMonstermon tell whether the player has pressed continue at least once; if they
		/// have not, it cannot end the day silently.
		/// </summary>
		private bool mPressedContinue;

		public TextFxUGUI dayComplete;

		public RectTransform unlockedItemPanel;
		public Image unlockedItemSprite;
		public Text unlockedItemText;

		public RectTransform unlockedClothingPanel;
		public RectTransform unlockedMonstermonPanel;

		IEnumerator Start()
		{
			GetComponent<CanvasGroup>().DOFade(1, 0.5f);

			yield return new WaitForSeconds(0.5f);

			var data = new EndDayPanelData();

			// Both loads replace the placeholder objects with the returned deserialized instances;
			// the clothing list is needed later for outfit descriptions and monstermon names.
			unlockableList = unlockableList.LoadClothingData(clothingXML);
			data = data.LoadPanelData(endDayXML);

			dayComplete.text = data.DayCompleteText;
			dayComplete.AnimationManager.PlayAnimation(0, 0);

			yield return new WaitForSeconds(1f);
			AudioController.instance.PlaySound("Yay");

			// Item.None means no mission item was earned today, so the item stage is skipped and
			// the outfit stage starts straight away.
			mUnlockedItem = EnvironmentController.Instance.unlockedItem;

			if (mUnlockedItem != Item.None)
			{
				// This generic text stays for any item the switch does not list; every listed case
				// overwrites it with that item's own name.
				unlockedItemText.text = data.NewItemUnlockedText;
				unlockedItemSprite.sprite = EnvironmentController.Instance.GetItemSprite(EnvironmentController.Instance.unlockedItem);

				switch (mUnlockedItem)
				{
				// Each case shows the item's name, sets the matching save-file flag, and unlocks
				// an achievement; the flags are the same ones MissionButton.CheckItemUnlock reads.
				case Item.APlus:
					unlockedItemText.text = data.APlusName;
					EnvironmentController.Instance.saveFile.UnlockedAPlus = true;
                    SteamScript.UnlockAchievement("DannerMission");
                    break;
				case Item.ToolBelt:
					unlockedItemText.text = data.ToolBeltName;
					EnvironmentController.Instance.saveFile.UnlockedToolBelt = true;
					SteamScript.UnlockAchievement("JanitorMission");
					break;
				case Item.ApplesoftPin:
					unlockedItemText.text = data.PinName;
					EnvironmentController.Instance.saveFile.UnlockedPin = true;
					SteamScript.UnlockAchievement("TedMission");
					break;
				case Item.MonstermonPlushie:
					unlockedItemText.text = data.PlushieName;
					EnvironmentController.Instance.saveFile.UnlockedPlushie = true;
					SteamScript.UnlockAchievement("NuggetMission");
					break;
				case Item.LaserCutter:
					unlockedItemText.text = data.LaserName;
					EnvironmentController.Instance.saveFile.UnlockedLaser = true;
					SteamScript.UnlockAchievement("BuggsMission");
					break;
				case Item.Chemical:
					unlockedItemText.text = data.ChemicalName;
					EnvironmentController.Instance.saveFile.UnlockedChemical = true;
					// The chemical has two achievement outcomes, and the TedInOnIt flag chooses
					// which one is unlocked.
					if (EnvironmentController.Instance.ContainsFlag(Flag.TedInOnIt))
					{
						SteamScript.UnlockAchievement("TedMission2");
					}
					else
					{
						SteamScript.UnlockAchievement("FelixMission");
					}
					break;
				case Item.UltraBomb:
					unlockedItemText.text = data.BombName;
					EnvironmentController.Instance.saveFile.UnlockedBomb = true;
					SteamScript.UnlockAchievement("CarlaMission");
					break;
				case Item.PennyController:
					unlockedItemText.text = data.RemoteName;
					EnvironmentController.Instance.saveFile.UnlockedRemote = true;
					SteamScript.UnlockAchievement("TeacherMission");
					break;
				case Item.Deck:
					unlockedItemText.text = data.DeckName;
					// The deck sets BeatTheGame rather than an item-unlock flag.
					EnvironmentController.Instance.saveFile.BeatTheGame = true;
					SteamScript.UnlockAchievement("BillyMission");
					break;
				}

				yield return new WaitForSeconds(0.5f);

				unlockedItemPanel.DOScale(1, 0.2f).SetEase(Ease.OutBack);
				AudioController.instance.PlaySound("GetItem");

				yield return new WaitForSeconds(0.5f);

				// The button becomes interactable and selected only after its scale-in finishes,
				// so it cannot be pressed while still animating. Selecting it lets keyboard or
				// gamepad input reach it.
				continueButton.GetComponent<RectTransform>().DOScale(1, 0.2f).SetEase(Ease.OutBack)
							  .OnComplete(() =>
									  {
										  continueButton.GetComponent<Selectable>().interactable = true;
										  EventSystem.current.SetSelectedGameObject(continueButton.gameObject);
									  });
			}
			else
			{
				RunOutfits();
			}
		}

		public void RunOutfits()
		{
			unlockedItemPanel.DOScale(0, 0.2f);
			mEndState++;

			// Copied into a new list so the loop works on a snapshot of the unlock list.
			List<int> outfitsList = new List<int>(EnvironmentController.Instance.GetOutfitUnlocks());
			int j = 0; //offsets the slide-in

			if (outfitsList.Count > 0)
			{
				// The true argument includes inactive children; every slot may start hidden and is
				// activated below.
				UnlockedItem[] unlocks = unlockedClothingPanel.GetComponentsInChildren<UnlockedItem>(true);

				foreach (int k in outfitsList)
				{
					// At most 12 slots are filled and any further unlocks are skipped. For
					// example, 5 outfits use slots 0 to 4 with slide-in delays of 0 to 0.4 s.
					if (j < 12)
					{
						unlocks[j].gameObject.SetActive(true);
						// k indexes the three sprite arrays, so every unlocked outfit id must be a
						// valid index into all of them.
						unlocks[j].SetAsOutfit(HairSprites[k], BodySprites[k], ArmSprites[k], unlockableList.GetOutfitDescription(k), j * 0.1f);

						j++;
					}
				}

				unlockedClothingPanel.DOScale(1, 0.2f).SetEase(Ease.OutBack);

				// The delay waits for the last slot: with j = 5 the button appears after 0.5 + 0.5
				// = 1.0 s.
				continueButton.GetComponent<RectTransform>().DOScale(1, 0.2f).SetEase(Ease.OutBack).SetDelay(0.5f + (j * 0.1f))
							  .OnComplete(() =>
									  {
										  continueButton.GetComponent<Selectable>().interactable = true;
										  EventSystem.current.SetSelectedGameObject(continueButton.gameObject);
									  });
			}
			else
			{
				RunMonstermon();
			}
		}

		void RunMonstermon()
		{
			unlockedClothingPanel.DOScale(0, 0.2f);
			mEndState++;

			int k = 0;
			List<int> monstermonList = new List<int>(EnvironmentController.Instance.GetMonstermonUnlocks());

			if (monstermonList.Count > 0)
			{
				// Same slot scheme as the outfits: inactive children included, at most 12 filled,
				// each delayed 0.1 s after the one before.
				UnlockedItem[] unlocks = unlockedMonstermonPanel.GetComponentsInChildren<UnlockedItem>(true);

				foreach (int j in monstermonList)
				{
					if (k < 12)
					{
						unlocks[k].gameObject.SetActive(true);
						unlocks[k].SetData(MonstermonSprites[j], unlockableList.GetMonstermonName(j), k * 0.1f);

						k++;
					}
				}

				unlockedMonstermonPanel.DOScale(1, 0.2f).SetEase(Ease.OutBack);
				continueButton.GetComponent<RectTransform>().DOScale(1, 0.2f).SetEase(Ease.OutBack).SetDelay(0.5f + (k * 0.1f))
							  .OnComplete(() =>
									  {
										  continueButton.GetComponent<Selectable>().interactable = true;
										  EventSystem.current.SetSelectedGameObject(continueButton.gameObject);
									  });
			}
			else
			{
				// Reached when there are no monstermon to show. If continue was already pressed
				// for an earlier stage, the day ends here without another press.
				if (mPressedContinue)
				{
					GetComponent<CanvasGroup>().DOFade(0, 1);
					EnvironmentController.Instance.saveFile.Day++;
					EnvironmentController.Instance.saveFile.SaveGame();

					FindObjectOfType<UIController>().FadeOutWorld();
				}
				else
				{
					// When nothing at all was shown, the player still gets one continue button.
					// Pressing it arrives with mEndState at 2, and the last branch of
					// PressContinue ends the day.
					continueButton.GetComponent<RectTransform>().DOScale(1, 0.2f).SetEase(Ease.OutBack)
								  .OnComplete(() =>
										  {
											  continueButton.GetComponent<Selectable>().interactable = true;
											  EventSystem.current.SetSelectedGameObject(continueButton.gameObject);
										  });
				}
			}
		}

		public void PressContinue()
		{
			// Disabled first so a second press cannot advance two stages while the button shrinks.
			continueButton.GetComponent<Selectable>().interactable = false;
			AudioController.instance.PlaySound("Confirm");

			continueButton.GetComponent<RectTransform>().DOScale(0, 0.2f);

			mPressedContinue = true;

			if (mEndState == 0)
			{
				RunOutfits();
			}
			else if (mEndState == 1)
			{
				RunMonstermon();
			}
			else if (mEndState == 2)
			{
				// Final stage: closes the panel, advances and saves the day, then hands off to the
				// world fade. The FirstDay achievement is unlocked only on this path.
				unlockedMonstermonPanel.DOScale(0, 0.2f).SetEase(Ease.OutBack);
				EnvironmentController.Instance.saveFile.Day++;
				EnvironmentController.Instance.saveFile.SaveGame();

				FindObjectOfType<UIController>().FadeOutWorld();
				GetComponent<CanvasGroup>().DOFade(0, 0.5f);
				GetComponent<CanvasGroup>().interactable = false;

                SteamScript.UnlockAchievement("FirstDay");
            }
        }

		// Update is called once per frame
		void Update()
		{
		}

		public void CallNext()
		{
		}
	}
}
