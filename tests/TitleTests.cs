/*
 * Drives the title screens of both games through the harness. SaveSlot1 writes a save into slot 1
 * of one game, Begin opens a title, and the helpers step through the fade-in, the slot list and
 * the settings page by key presses. The tests then check selection names, save files, preferences
 * and mixer values. Slot cards are numbered from one while slots are indexed from zero, so file #2
 * is slot 1. Some tests start a title a second time to see what a new start reads back.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class TitleTests {
	static SteamTitleScreenBehavior Title => Object.FindObjectOfType<SteamTitleScreenBehavior>();

	static string Selected {
		// Returns null while nothing is selected, as happens before the fade-in ends.
		get { GameObject g = EventSystem.current.currentSelectedGameObject; return g ? g.name : null; }
	}

	static float Mixer(string name) {
		Title.mixer.GetFloat(name, out float v);
		return v;
	}

	static void SaveSlot1(bool kg1) {
		Harness.FreshData();
		Host.Reset();
		if (kg1) {
			var s = new KG1.SaveData(1) { newFile = false, Day = 2, UnlockedPhone = true };
			s.Monstermon.AddRange(new[] { "A", "B", "C" });
			SaveLoadFile.SaveKG1(s, 1);
		} else {
			var s = new KG2.SaveData(1) { newFile = false, Day = 3, UnlockedToolBelt = true };
			// Marks the first five cards and outfits 1 to 3 as owned.
			for (int i = 0; i < 5; i++) s.Monstermon[i] = true;
			for (int i = 1; i < 4; i++) s.Outfits[i] = true;
			SaveLoadFile.SaveKG2(s, 1);
		}
	}

	static string Scene(bool kg1) { return kg1 ? "TitleScreenKG1" : "TitleScreenKG2"; }

	/// <summary>After the fade-in: open the game's slot list.</summary>
	static string OpenSlots() {
		// Input is taken only after the 1.5 s fade-in. Submit on the selected play button then
		// opens the slot list.
		Harness.Do("wait 1.5");
		Harness.Do("submit");
		return Harness.Do("wait 0.5");
	}

	/// <summary>After the fade-in: open the game's slot list and choose slot 2.</summary>
	static string ChooseSlot2() {
		OpenSlots();
		// Down moves from the first card to the second, which is slot 1.
		Harness.Do("down");
		Harness.Do("submit");
		return Harness.Do("wait 0.3");
	}

	[Fact]
	public void MenuTakesInputAfterTheFadeInDimsTheOtherGameAndQuitEndsTheProgram() {
		Harness.Begin("TitleScreenKG2");
		Assert.Null(Selected);
		Harness.Do("wait 1.5");
		// Before the fade-in ends nothing is selected. Afterwards the second game's play button is
		// selected and the other game's art is dimmed.
		Assert.Equal("PlayKG2", Selected);
		Assert.True(Title.KG1Fade.enabled);
		Assert.False(Title.KG2Fade.enabled);
		// Hovering the first game's button moves the dim to the second game and stops the lily
		// animation.
		Harness.Do("hover PlayKG1");
		Assert.True(Title.KG2Fade.enabled);
		Assert.Equal(0f, Title.lily.GetComponent<Animator>().speed);
		Harness.Do("down");
		Harness.Do("down");
		Harness.Do("down");
		Assert.Equal("Quit", Selected);
		Harness.Do("submit");
		// Quit is requested only after a delay, not on the submit itself.
		Assert.False(Host.QuitRequested);
		Harness.Do("wait 1");
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void SlotCardsShowEachGamesSaves() {
		SaveSlot1(false);
		Harness.Begin("TitleScreenKG2", true);
		string screen = OpenSlots();
		// Day 3 shows as Tuesday #3 with the counts 5/50 and 4/30, while slot 0, with no save,
		// shows as file #1: New Game.
		Assert.Contains("Tuesday #3", screen);
		Assert.Contains("5/50", screen);
		Assert.Contains("4/30", screen);
		Assert.Contains("Game 2 file #1: New Game", screen);
		// Owned items show white and others are tinted.
		Assert.Equal(Color.white, Title.kg2File[1].toolbelt.color);
		Assert.NotEqual(Color.white, Title.kg2File[1].pin.color);
		SaveSlot1(true);
		Harness.Begin("TitleScreenKG1", true);
		screen = OpenSlots();
		Assert.Contains("Monday #2", screen);
		Assert.Contains("3/25", screen);
		Assert.Equal(Color.white, Title.kg1File[1].phone.color);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void PlayingASlotWritesActiveFileAndLoadsTheGame(bool kg1) {
		Harness.Begin(Scene(kg1));
		ChooseSlot2();
		// After Planner, card 2 is selected again, and submit reopens its buttons with Play
		// selected.
		Harness.Do("press Planner");
		Harness.Do("wait 0.5");
		Assert.Equal((kg1 ? "KG1" : "KG2") + "File2", Selected);
		Harness.Do("submit");
		Harness.Do("wait 0.3");
		Assert.Equal((kg1 ? "KG1" : "KG2") + "Play", Selected);
		Harness.Do("submit");
		Harness.Do("wait 1.2");
		// Playing card 2 stores ActiveFile 1. For the second game, the bedroom period is loaded as
		// well.
		Assert.Equal(1, PlayerPrefs.GetInt("ActiveFile"));
		Assert.Equal(kg1 ? "Kindergarten" : "MasterScene", SceneManager.GetActiveScene().name);
		if (!kg1) Assert.True(SceneManager.GetSceneByName("BedroomTime").isLoaded);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ErasingASlotAsksFirstThenBlanksItsSaveFile(bool kg1) {
		SaveSlot1(kg1);
		Harness.Begin(Scene(kg1), true);
		ChooseSlot2();
		Harness.Do("down");
		// Down and then submit takes Erase, which asks before erasing.
		Harness.Do("submit");
		string screen = Harness.Do("wait 0.3");
		Assert.Contains("save file #2?", screen);
		// Submit on the default answer keeps the save.
		Harness.Do("submit");
		Harness.Do("wait 0.5");
		Assert.False(kg1 ? SaveLoadFile.LoadKG1(1).newFile : SaveLoadFile.LoadKG2(1).newFile);
		Harness.Do("down");
		Harness.Do("submit");
		Harness.Do("wait 0.3");
		// Right moves to the other answer, and submit blanks slot 1, which then shows as New Game.
		Harness.Do("right");
		Harness.Do("submit");
		screen = Harness.Do("wait 0.5");
		Assert.True(kg1 ? SaveLoadFile.LoadKG1(1).newFile : SaveLoadFile.LoadKG2(1).newFile);
		Assert.Contains("file #2: New Game", screen);
	}

	[Fact]
	public void ErasingAnEmptySlotOnlyPlaysFailed() {
		Harness.Begin("TitleScreenKG2");
		ChooseSlot2();
		Harness.Do("down");
		Harness.Do("submit");
		Harness.Do("wait 0.3");
		// Erasing a slot with no save plays Failed once, opens no question, and stays on the
		// selected slot.
		Assert.Single(GameObject.Find("Failed").GetComponent<AudioSource>().OneShots);
		Assert.False(Title.areYouSure.gameObject.activeSelf);
		Assert.Equal(SteamTitleScreenBehavior.SceneState.kg2FileSelected, Title.currentState);
	}

	static void OpenSettings() {
		Harness.Do("wait 1.5");
		Harness.Do("click Settings");
		Harness.Do("wait 0.5");
		Assert.Equal("Music", Selected);
	}

	[Fact]
	public void SettingsApplyStoresVolumesAndResolutionForTheNextStart() {
		Harness.Begin("TitleScreenKG2");
		OpenSettings();
		string screen = Harness.Do("right");
		// One step right puts music at 60%, and the mixer is set to 10 * log10(0.6), about -2.22.
		Assert.Contains("60%", screen);
		Assert.Equal(Mathf.Log10(0.6f) * 10f, Mixer("MusicVolume"), 3);
		Harness.Do("down");
		screen = Harness.Do("left");
		// One step left puts effects at 40%, and the mixer is set to 20 * log10(0.4), about -7.96.
		Assert.Contains("40%", screen);
		Assert.Equal(Mathf.Log10(0.4f) * 20f, Mixer("SFXVolume"), 3);
		Resolution[] all = Screen.resolutions;
		Resolution before = Screen.currentResolution;
		int at = System.Array.FindIndex(all, r => r.width == before.width && r.height == before.height);
		// Takes the next resolution, or the previous one when the current one is last, so the
		// choice always changes.
		int next = at == all.Length - 1 ? at - 1 : at + 1;
		Harness.Do(at == all.Length - 1 ? "click ResolutionPrev" : "click ResolutionNext");
		screen = Harness.Do("wait 0.2");
		Assert.Contains(all[next].width + "x" + all[next].height, screen);
		bool full = Screen.fullScreen;
		Harness.Do("click Fullscreen");
		// Apply stores both levels in preferences and applies the resolution and fullscreen.
		Harness.Do("click Apply");
		Assert.Equal(0.6f, PlayerPrefs.GetFloat("MusicVolume"), 3);
		Assert.Equal(0.4f, PlayerPrefs.GetFloat("SFXVolume"), 3);
		Assert.Equal(all[next].width, Screen.currentResolution.width);
		Assert.Equal(!full, Screen.fullScreen);
		// A new start reads the stored levels back into the mixer.
		Harness.Begin("TitleScreenKG2", true);
		Assert.Equal(Mathf.Log10(0.6f) * 10f, Mixer("MusicVolume"), 3);
		Assert.Equal(Mathf.Log10(0.4f) * 20f, Mixer("SFXVolume"), 3);
	}

	[Fact]
	public void SettingsBackRestoresTheValuesFromWhenItOpened() {
		Harness.Begin("TitleScreenKG2");
		OpenSettings();
		Harness.Do("right");
		Harness.Do("click SettingsBack");
		Harness.Do("wait 0.5");
		// Back returns music to 0.5, its level when the page opened, writes no preference, and
		// gives the selection back to the Settings button.
		Assert.Equal(Mathf.Log10(0.5f) * 10f, Mixer("MusicVolume"), 3);
		Assert.False(PlayerPrefs.HasKey("MusicVolume"));
		Assert.Equal("Settings", Selected);
	}
}
