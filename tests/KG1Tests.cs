/*
 * Exercises the first game's interface controller and its Kindergarten day scene. The tests reach
 * state through the static UIController, PlayerController and EnvironmentController instances and
 * send input as Harness.Do commands. Most tests start with Day, which waits out the banner so that
 * the player can act. Dialogue, options, inventory, missions, pause, hints, death and day
 * completion are then called directly on the controller. Each is checked against the screen text,
 * the player state, or the saves read back through SaveLoadFile.
 */
using KG1;
using DialogueTreeKG1;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The first game's interface layer (KG1.UIController) and its day scene, Kindergarten.</summary>
public class KG1Tests {
	static UIController UI => UIController.instance;
	static PlayerController Player => PlayerController.instance;
	/// <summary>
	/// This is the save of the running day, used to check the slot and the hint flags that the UI
	/// writes.
	/// </summary>
	static SaveData Save => EnvironmentController.Instance.saveFile;

	/// <summary>Loads the day and waits out the Monday banner.</summary>
	static void Day() {
		Harness.Begin("Kindergarten");
		Harness.Do("wait 4.2");
	}

	/// <summary>
	/// Builds a bare speaker for dialogue and missions, with a face sprite loaded by name from
	/// Resources and a pink dialogue colour.
	/// </summary>
	static NPCBehavior Npc(string name) {
		NPCBehavior n = new GameObject(name).AddComponent<NPCBehavior>();
		n.face = Resources.Load<Sprite>("KG1/Faces/" + name);
		n.defaultTextureBlock.face = n.face;
		n.dialogueColor = new Color(1f, 0.8f, 1f);
		return n;
	}

	static GameObject Find(string name) => UnityEngine.EventSystems.UIInput.Find(name);

	/// <summary>Opens the pause menu, clicks one of its buttons and waits; returns the screen then.</summary>
	static string FromPause(string button, string wait = "0.5") {
		Harness.Do("press Pause");
		Harness.Do("wait 0.3");
		Harness.Do("click " + button);
		return Harness.Do("wait " + wait);
	}

	[Fact]
	public void DialogueIsTypedWithItsMarkupAndSkippedByInteract() {
		Day();
		// An empty option list is set first, so the dialogue ends with no options and the final
		// state is DialogueFinishedNoOptions.
		UI.UpdateOptionsPanel(new DialogueOption[0]);
		// In the raw line, ~ is a pause marker, \h…/h becomes yellow and \b…/b becomes size 100;
		// so "\hthere/h" turns into "<color=yellow>there</color>", and the ~ is dropped from the
		// text.
		UI.StartDialogue("Hi~ \\hthere/h, \\bbig/b news", Npc("Cindy"));
		Assert.Equal(PlayerState.DialogueState, Player.GetPlayerState());
		Assert.Equal("Hi <color=yellow>there</color>, <size=100>big</size> news", UI.mDialogueText.text);
		// Frames run, at most 60, until the first two characters show; a further 0.3 s then proves
		// the typing holds at the marker instead of going on.
		for (int i = 0; i < 60 && UI.mDialogueText.maxVisibleCharacters < 2; i++) Host.Frame();
		Harness.Do("wait 0.3");
		Assert.Equal(2, UI.mDialogueText.maxVisibleCharacters);   // held at the pause marker
		Assert.Contains("Hi", Host.ScreenText());
		Assert.DoesNotContain("news", Host.ScreenText());
		// Interact skips the typing and shows the whole line at once, with no markup in the screen
		// text.
		string screen = Harness.Do("press Interact");
		Assert.Contains("Hi there, big news", screen);
		Harness.Do("wait 0.6");
		Assert.Equal(UIController.UIState.DialogueFinishedNoOptions, UI.GetUIState());
	}

	[Fact]
	public void MoneyLockedOptionShowsItsPrice() {
		Day();
		UI.UpdateOptionsPanel(new[] {
			new DialogueOption { OptionText = "Buy a juice", MoneyLock = 2.5f },
			new DialogueOption { OptionText = "Use the key", ItemToUse = Item.KeyMold },
			new DialogueOption { OptionText = "No thanks" } });
		UI.StartDialogue("Want one?", Npc("Nugget"));
		Harness.Do("wait 0.5");
		Harness.Do("press Interact");
		string screen = Harness.Do("wait 0.8");
		// A MoneyLock of 2.5 is shown after the option text as "(-$2.50)".
		Assert.Contains("Buy a juice (-$2.50)", screen);
		Assert.DoesNotContain("Use the key", screen);   // the player has no key mold
		Assert.Equal(PlayerState.OptionState, Player.GetPlayerState());
		Assert.Equal("Option1", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
	}

	[Fact]
	public void ItemIsAddedToAndRemovedFromTheInventoryBar() {
		Day();
		UI.AddItem(0, Item.KeyMold);
		Harness.Do("wait 0.5");
		Transform slot = UI.inventoryBar.GetChild(0);
		Assert.True(slot.gameObject.activeSelf);
		Assert.Contains("KeyMold", slot.GetChild(0).GetComponent<Image>().sprite.name);
		// While it is shown, the slot keeps a preferred width of 77.
		Assert.Equal(77f, slot.GetComponent<LayoutElement>().preferredWidth, 3);
		UI.RemoveItem(0);
		Harness.Do("wait 0.5");
		Assert.False(slot.gameObject.activeSelf);
		// Removing an item hides its slot and moves it to the last sibling place in the bar.
		Assert.Equal(UI.inventoryBar.childCount - 1, slot.GetSiblingIndex());
	}

	[Fact]
	public void MissionIsAddedCompletedAndFailedWithThePlannersPopup() {
		Day();
		UI.AddMission(Mission.Cindy, Npc("Cindy"), Room.Classroom);
		string screen = Harness.Do("wait 0.6");
		Assert.Contains("Planner Updated", screen);
		// After 0.6 s, the planner popup sits at x = 285 on its anchor.
		Assert.Equal(285f, UI.plannerUpdatedPanel.anchoredPosition.x, 3);
		Text entry = GameObject.Find("MissionScrollRect").transform.GetChild(0).GetComponentInChildren<Text>();
		Assert.Equal("Help Cindy.", entry.text);
		UI.AddMission(Mission.Jerome, Npc("Jerome"), Room.Classroom);
		// The queue order is Jerome's add, then Cindy's completion, then Jerome's failure, which
		// is why the last popup text names Jerome.
		UI.CompleteMission(Mission.Cindy);
		UI.FailMission(Mission.Jerome);
		Harness.Do("wait 2");
		Assert.Equal("Planner Updated", UI.plannerUpdatedTitle.text);   // popups queue, 2 s each
		Harness.Do("wait 2");
		Assert.Equal("Assignment Complete", UI.plannerUpdatedTitle.text);
		Harness.Do("wait 2");
		Assert.Equal("Assignment Failed", UI.plannerUpdatedTitle.text);
		Assert.Equal("Help Jerome.", UI.plannerUpdatedText.text);
		Assert.True(UI.IsMissionComplete(Mission.Cindy));
		Assert.True(UI.IsMissionFailed(Mission.Jerome));
	}

	[Fact]
	public void DayStartShowsTheBannerWithTheSavesAgainCount() {
		// Fresh data and a slot 2 save written before the scene loads, with ActiveFile pointing at
		// 2, make the day read that slot.
		Harness.FreshData();
		Host.Reset();
		SaveData save = new SaveData(2);
		save.Day = 3;
		save.SaveGame();
		PlayerPrefs.SetInt("ActiveFile", 2);
		PlayerPrefs.Save();
		Harness.Begin("Kindergarten", true);
		string screen = Harness.Do("wait 2.5");
		Assert.Contains("Monday", screen);
		// A slot at day 3 shows its banner as Monday "(again x 2)".
		Assert.Contains("(again x 2)", screen);
		Assert.Equal(2, Save.SaveSlot);
		// During the banner the player is in AnimState; by 4.5 s the banner has ended and the
		// player walks again.
		Assert.Equal(PlayerState.AnimState, Player.GetPlayerState());
		screen = Harness.Do("wait 2");
		Assert.DoesNotContain("Monday", screen);
		Assert.Equal(PlayerState.WalkState, Player.GetPlayerState());
	}

	[Fact]
	public void PauseMenuOpensClosesAndRunsItsButtons() {
		Day();
		Harness.Do("press Pause");
		string screen = Harness.Do("wait 0.3");
		Assert.Contains("Restart Room", screen);
		Assert.Equal(PlayerState.PauseState, Player.GetPlayerState());
		Harness.Do("press Pause");
		screen = Harness.Do("wait 0.3");
		Assert.DoesNotContain("Restart Room", screen);
		Assert.Equal(PlayerState.WalkState, Player.GetPlayerState());

		screen = FromPause("PauseSettings");
		// Settings open at 50% music, and Apply stores 0.5 under MusicVolume; the -1 default would
		// show here if nothing were written.
		Assert.Contains("50%", screen);
		Harness.Do("click SettingsApply");
		screen = Harness.Do("wait 0.6");
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicVolume", -1f));
		Assert.Contains("Restart Room", screen);

		EnvironmentController.Instance.furthestRoom = Room.Classroom;   // past the bedroom, only the room restarts
		// Restart Room closes the pause menu and returns the player to walking.
		Harness.Do("click PauseRestartRoom");
		screen = Harness.Do("wait 0.5");
		Assert.DoesNotContain("Restart Room", screen);
		Assert.Equal(PlayerState.WalkState, Player.GetPlayerState());

		screen = FromPause("PauseHelp");
		Assert.Contains("Tutorial page 1", screen);
		// Five Interact presses step through the tutorial pages, after which the pause menu is
		// back.
		for (int i = 0; i < 5; i++) { Harness.Do("press Interact"); Harness.Do("wait 0.3"); }
		screen = Harness.Do("wait 1.5");
		Assert.Contains("Restart Room", screen);

		UIController old = UI;
		Harness.Do("click PauseRestartDay");
		Harness.Do("wait 0.5");
		// Restart Day reloads Kindergarten, so the old controller is destroyed and tests false
		// under Unity's object bool.
		Assert.False(old);
		Assert.Equal("Kindergarten", SceneManager.GetActiveScene().name);

		// The reloaded day's banner has to pass before the pause menu is used again.
		Harness.Do("wait 4.2");
		FromPause("PauseQuit");
		Assert.Equal("TitleScreenKG1", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void HintUnlockedThroughThePauseMenuShowsColourFaceAndNewUntilSelected() {
		Day();
		Image startCindy = Find("Hint7").GetComponent<Image>();   // Cindy's first hint is open from the start
		// An unlocked hint that isn't selected shows at 0.35 alpha.
		Assert.Equal(0.35f, startCindy.color.a, 3);
		// Unlocking Cindy's second hint lights the Hint8 button and sets index 7 in both hint
		// arrays, so button numbers run one above the array index.
		UI.pausePanel.UnlockHint("Cindy", 2);
		HintButtonBehavior hint = Find("Hint8").GetComponent<HintButtonBehavior>();
		Assert.Equal(new Color(1f, 0.8f, 1f, 0.35f), hint.color.color);
		Assert.Contains("Cindy", hint.icon.sprite.name);
		Assert.True(hint.newText.enabled);
		Assert.True(Save.hints[7] && Save.newHints[7]);
		Assert.Contains("Hint Unlocked!", Harness.Do("wait 0.6"));
		// The Hint Unlocked popup is on screen at 0.6 s and gone by 2.1 s.
		Assert.DoesNotContain("Hint Unlocked!", Harness.Do("wait 1.5"));

		FromPause("PauseHints", "0.6");
		// Clicking the hint shows its text and clears its new flag, both in the save and on the
		// button.
		string screen = Harness.Do("click Hint8");
		Assert.Contains("Cindy hint 2.", screen);
		Assert.False(Save.newHints[7]);
		Assert.False(hint.newText.enabled);
	}

	[Fact]
	public void DeathPanelRestartsTheRoomOrTheDayOrQuits() {
		Day();
		// Money and a mission are set before the death; after Restart Room, the money display
		// reads $0.00.
		Player.money = 4f;
		UI.UpdateMoneyText(false);
		UI.AddMission(Mission.Cindy, Npc("Cindy"), Room.Classroom);
		UI.ShowDeath("You fell off the slide.", "Te caiste.");
		string screen = Harness.Do("wait 0.5");
		Assert.Contains("You died.", screen);
		Assert.Contains("You fell off the slide.", screen);
		Assert.Equal(UIController.UIState.Dead, UI.GetUIState());
		// Restart Room hides the death panel, returns the player to walking and puts the UI back
		// in None.
		Harness.Do("click DeathRestartRoom");
		screen = Harness.Do("wait 0.5");
		Assert.DoesNotContain("You died.", screen);
		Assert.Contains("$0.00", screen);
		Assert.Equal(PlayerState.WalkState, Player.GetPlayerState());
		Assert.Equal(UIController.UIState.None, UI.GetUIState());
		// The planner popup cut off by the death leaves the next one free to show.
		UI.AddMission(Mission.Jerome, Npc("Jerome"), Room.Classroom);
		Harness.Do("wait 0.6");
		Assert.Equal("Help Jerome.", UI.plannerUpdatedText.text);

		UI.ShowDeath("You fell off the slide.", "");
		Harness.Do("wait 0.5");
		UIController old = UI;
		// Restart Day reloads the scene and destroys the old controller; 1.2 s passes before the
		// check.
		Harness.Do("click DeathRestartDay");
		Harness.Do("wait 1.2");
		Assert.False(old);
		Assert.Equal("Kindergarten", SceneManager.GetActiveScene().name);

		UI.ShowDeath("You fell off the slide.", "");
		Harness.Do("wait 0.5");
		// Quit leaves for the first game's title.
		Harness.Do("click DeathQuit");
		Harness.Do("wait 1.2");
		Assert.Equal("TitleScreenKG1", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void DayCompleteShowsMoneyOrItemAndCardsSavesTheSlotAndLoadsTheNextScene() {
		Day();
		// Item.None brings up the money panel, fully scaled after 1 s; Interact then saves day 2
		// into slot 0 and reloads the day.
		UI.CompleteDay(Item.None);
		Harness.Do("wait 1");
		Assert.Equal(Vector3.one, Find("MoneyEarnedPanel").transform.localScale);
		Harness.Do("press Interact");
		Harness.Do("wait 1");
		Assert.Equal(2, SaveLoadFile.LoadKG1(0).Day);
		Assert.Equal("Kindergarten", SceneManager.GetActiveScene().name);

		Harness.Do("wait 4.2");
		// A Monstermon card gained during the day appears after the item panel as card 1, marked
		// NEW!, and the save keeps it by its enum name.
		Player.monstermon.Add(Item.BlueEyesGoldDragon);
		// With an item, the panel names it ("Key mold!") and the save records UnlockedKeyMold.
		UI.CompleteDay(Item.KeyMold);
		Assert.Contains("Key mold!", Harness.Do("wait 2.5"));
		Harness.Do("press Interact");
		string screen = Harness.Do("wait 3.5");
		Assert.Contains("Card1/Name: \"Blue Eyes Gold Dragon\"", screen);
		Assert.Contains("Card1/New: \"NEW!\"", screen);
		Harness.Do("press Interact");
		Harness.Do("wait 1");
		SaveData saved = SaveLoadFile.LoadKG1(0);
		Assert.Equal(3, saved.Day);
		Assert.True(saved.UnlockedKeyMold);
		Assert.Contains("BlueEyesGoldDragon", saved.Monstermon);
		// Finishing this third day leads to the first game's credits instead of another day.
		Assert.Equal("CreditsSceneKG1", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void EraseConfirmationNamesAndErasesEachChosenSlot() {
		Harness.FreshData();
		Host.Reset();
		// Slots 1 and 2 hold used saves; the clicks erase File3 first and then File2, so each
		// warning must name the file it was opened for.
		SaveLoadFile.SaveKG1(new SaveData(1) { newFile = false, Day = 2 }, 1);
		SaveLoadFile.SaveKG1(new SaveData(2) { newFile = false, Day = 2 }, 2);
		Harness.Begin("TitleScreenPanelsKG1", true);
		foreach (string c in new[] { "wait 0.3", "click Play", "wait 0.6", "click Erase", "click File3", "wait 0.6", "click Yes", "wait 0.6", "click Erase", "click File2" })
			Harness.Do(c);
		// Files are named one above their slot index, so File2 is slot 1.
		Assert.Contains("Erase the data in file 2?", Harness.Do("wait 0.6"));
		Harness.Do("click Yes");
		Harness.Do("wait 0.6");
		Assert.True(SaveLoadFile.LoadKG1(1).newFile);
		Assert.True(SaveLoadFile.LoadKG1(2).newFile);
	}

	[Fact]
	public void ConvertedViewedHintShowsNoNewMarker() {
		Harness.FreshData();
		Host.Reset();
		// Only PlayerPrefs keys are set, with no save file; after the starts below, Cindy2 with
		// value 2 shows as a hint with no New marker, and Cindy3 with value 1 shows as one with
		// it.
		PlayerPrefs.SetInt("DaysComplete", 3);
		PlayerPrefs.SetInt("Cindy2", 2);
		PlayerPrefs.SetInt("Cindy3", 1);
		PlayerPrefs.Save();
		// Both starts keep the data, so the PlayerPrefs above reach the day scene by way of the
		// title scene.
		Harness.Begin("TitleScreenKG1", true);
		Harness.Begin("Kindergarten", true);
		Harness.Do("wait 4.2");
		string screen = FromPause("PauseHints", "0.6");
		// Cindy3 appears as Hint9 and Cindy2 as Hint8, matching the one-above numbering of the
		// hint buttons.
		Assert.Contains("Hint9/New: \"NEW!\"", screen);
		Assert.DoesNotContain("Hint8/New", screen);
	}

	[Fact]
	public void SettingsNavigationReachesBothSlidersAndTheButtons() {
		Day();
		FromPause("PauseSettings");
		// From Music, three downs visit SFX, Apply and Back, and three ups return through Apply
		// and SFX to Music, so the order is the same both ways.
		string[] path = { "SFX", "SettingsApply", "SettingsBack", "SettingsApply", "SFX", "Music" };
		for (int i = 0; i < path.Length; i++) {
			Harness.Do(i < 3 ? "down" : "up");
			Assert.Equal(path[i], UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
		}
		// One down selects SFX, and one right step leaves it at 0.6 once Apply stores it.
		Harness.Do("down");
		Harness.Do("right");
		Harness.Do("click SettingsApply");
		Assert.Equal(0.6f, PlayerPrefs.GetFloat("SFXVolume", -1f), 3);
	}
}
