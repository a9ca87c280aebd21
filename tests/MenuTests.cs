/*
 * Plays the second game's master scene from a prepared slot 0 save. It checks what follows a
 * death, a restart, the end of a day, unlocks and the bedroom menus. Day writes the save and
 * starts the scene. The other helpers move the player beside an object or NPC by its position and
 * then press keys, so they all need Day to have run first. Assertions read UI text by object path,
 * the selected object's name, one-shot sound counts, and the save reloaded from disk through
 * Saved. A value therefore counts as saved only once the game has written it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KG2;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The second game's deaths, restarts, end of day, unlocks and menus (start/Scenes/KG2Panels.cs) in MasterScene.</summary>
public class MenuTests {
	static PlayerController Player => UnityEngine.Object.FindObjectOfType<PlayerController>();
	static EnvironmentController Env => EnvironmentController.Instance;
	static TimeOfDay Time => UnityEngine.Object.FindObjectOfType<WorldEventManager>().time;
	static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;
	/// <summary>
	/// Counts the one-shots played on the named child of the AudioController. Tests compare the
	/// count before and after an action, so earlier sounds do not matter.
	/// </summary>
	static int Played(string clip) => UnityEngine.Object.FindObjectOfType<AudioController>().transform.Find(clip).GetComponent<AudioSource>().OneShots.Count;
	static string Selected => EventSystem.current.currentSelectedGameObject.name;
	/// <summary>
	/// Reads slot 0 from disk on every use, so it shows only what the game has written.
	/// </summary>
	static SaveData Saved => SaveLoadFile.LoadKG2(0);

	/// <summary>A day of slot 0 (past its tutorials), in the bedroom once the day caption is gone.</summary>
	internal static void Day(Action<SaveData> save = null) {
		Harness.FreshData();
		// newFile false and itemTutorial true skip the new-game start and the item tutorial. The
		// optional callback can change the save before it is written.
		SaveData s = new SaveData(0) { newFile = false, itemTutorial = true };
		save?.Invoke(s);
		SaveLoadFile.SaveKG2(s, 0);
		Harness.Begin("MasterScene", true);
		// Five seconds lets the day caption clear so the player can walk.
		Harness.Do("wait 5");
		Assert.Equal(PlayerState.WalkState, Player.GetPlayerState());
	}

	/// <summary>Stands beside a bedroom object, uses it and takes its first option, which opens the object's menu.</summary>
	static void Use(string obj) {
		// Standing 0.12 to the left of the object puts the player within reach of it.
		Player.transform.position = GameObject.Find(obj).transform.position - new Vector3(0.12f, 0f, 0f);
		Harness.Do("press Interact");
		Harness.Do("wait 2");
		// The second Interact takes the first option, which opens the object's menu and pauses the
		// player.
		Harness.Do("press Interact");
		Harness.Do("wait 0.5");
		Assert.Equal(PlayerState.PauseState, Player.GetPlayerState());
	}

	/// <summary>Stands beside the NPC, talks, takes option n and continues past the node it leads to.</summary>
	internal static void Talk(string npc, int option) {
		Player.transform.position = NPCManager.instance.GetNPC(npc).transform.position - new Vector3(0.1f, 0f, 0f);
		Harness.Do("press Interact");
		Harness.Do("wait 3");
		// Options are clicked by name, so this works whichever option is selected.
		Harness.Do("click Option" + option);
		Harness.Do("wait 3");
		Harness.Do("press Interact");
	}

	/// <summary>In class, past the teacher's opening words, the player presses the button on Jerome's bag (death 24).</summary>
	static void Die() {
		// The first Interact gets past the teacher's opening words.
		Harness.Do("press Interact");
		Harness.Do("wait 1");
		Talk("Jerome", 1);
		Harness.Do("wait 6");
		Assert.Equal(PlayerState.DeadState, Player.GetPlayerState());
	}

	[Fact]
	public void DeathRestartsThePeriodAnotherPeriodOrTheDay() {
		Day();
		Env.FadeOutScene(TimeOfDay.SchoolYardTime);
		Harness.Do("wait 3");
		Env.AddFlag(Flag.AskedCindyAboutFlower);
		Env.GetMoney(2f);
		// Morning begins with the flag and $2 carried from the schoolyard, which is the state a
		// restart of this period returns to.
		Env.FadeOutScene(TimeOfDay.MorningTime);
		Harness.Do("wait 3");
		Env.AddFlag(Flag.PaidLabFee);
		Env.GetItem(Item.Battery);
		Env.GetMoney(1f);
		// The lab fee, the battery and $1 are gained inside the period, so a restart must drop
		// them.
		Die();
		Assert.Equal("You Died!", Text("DeathPanel/Title"));
		Assert.Equal("Death number 24.", Text("DeathPanel/Message"));

		// Submit takes the default button, which restarts the current period.
		Harness.Do("submit");
		Harness.Do("wait 3");
		Assert.Equal(TimeOfDay.MorningTime, Time);
		Assert.Contains(Flag.AskedCindyAboutFlower, Env.flags);
		Assert.DoesNotContain(Flag.PaidLabFee, Env.flags);
		Assert.Empty(Env.inventory);
		Assert.Equal(2f, Env.money);
		Assert.NotEqual(PlayerState.DeadState, Player.GetPlayerState());

		Die();
		Harness.Do("click DeathPanel/Buttons/RestartOther");
		string screen = Harness.Do("wait 0.6");
		// The list offers the bedroom and the periods already reached, schoolyard and morning, but
		// not lunch. MorningTime, the latest, is selected.
		foreach (string b in new[] { "Bedroom", "SchoolYard", "MorningTime" }) Assert.Contains("RestartPanel/Buttons/" + b + "/Text", screen);
		Assert.DoesNotContain("RestartPanel/Buttons/Lunch/", screen);
		Assert.Equal("MorningTime", Selected);
		// Up moves from MorningTime to SchoolYard. Going back there drops the flag and the money
		// gained after it, and removes the morning's save.
		Harness.Do("up");
		Harness.Do("submit");
		Harness.Do("wait 3");
		Assert.Equal(TimeOfDay.SchoolYardTime, Time);
		Assert.DoesNotContain(Flag.AskedCindyAboutFlower, Env.flags);
		Assert.Equal(0f, Env.money);
		Assert.False(Env.saves.ContainsKey(TimeOfDay.MorningTime));

		// Day is set to 7 only in memory. A bedroom restart reads the day back as 1, so the whole
		// day starts over.
		Env.saveFile.Day = 7;
		Env.FadeOutScene(TimeOfDay.MorningTime);
		Harness.Do("wait 3");
		Die();
		Harness.Do("click DeathPanel/Buttons/RestartOther");
		Harness.Do("wait 0.6");
		Harness.Do("click RestartPanel/Buttons/Bedroom");
		Harness.Do("wait 3");
		Assert.Equal(TimeOfDay.BedroomTime, Time);
		Assert.Equal(1, Env.saveFile.Day);
	}

	[Fact]
	public void RestartListNamesStudyHallAndScienceByTheDaysFlags() {
		Day();
		// These two flags change the names the restart list gives its periods.
		Env.AddFlag(Flag.ForceToStudyHall);
		Env.AddFlag(Flag.PaidLabFee);
		// Saves for recess and support time are put in directly, as if those periods had been
		// reached.
		foreach (TimeOfDay t in new[] { TimeOfDay.RecessTime, TimeOfDay.SupportTime })
			Env.saves[t] = new EnvironmentController.SaveState(Env.flags, new List<Item>(), 0f, t);
		Harness.Do("press Pause");
		Harness.Do("wait 0.5");
		Harness.Do("click PausePanel/Buttons/Restart");
		string screen = Harness.Do("wait 0.6");
		// The injected saves show as Study Hall and Science, with no Recess or Gym button. The
		// Study Hall button loads RecessTime.
		Assert.Contains("RestartPanel/Buttons/StudyHall/Text: \"Study Hall\"", screen);
		Assert.Contains("RestartPanel/Buttons/Science/Text: \"Science\"", screen);
		Assert.DoesNotContain("RestartPanel/Buttons/Recess/", screen);
		Assert.DoesNotContain("RestartPanel/Buttons/Gym/", screen);
		Assert.Equal("Science", Selected);
		Harness.Do("click RestartPanel/Buttons/StudyHall");
		Harness.Do("wait 3");
		Assert.Equal(TimeOfDay.RecessTime, Time);
	}

	[Fact]
	public void EndOfDayShowsTheUnlocksAddsADayAndSaves() {
		Steamworks.SteamUserStats.Reset();
		Day();
		// An unlocked item, outfit 4 and card 9 queue three end-of-day pages.
		Env.SetUnlockedItem(Item.ToolBelt);
		Env.UnlockFullOutfit(4);
		Env.UnlockMonstermon(9);
		Env.FadeOutScene(TimeOfDay.EndTime);
		Harness.Do("wait 2");
		// The GetItem count is taken two seconds in, so the later count shows only the sound for
		// the item page.
		int sounds = Played("GetItem");
		string screen = Harness.Do("wait 15");
		Assert.Contains("EndDayPanel/DayComplete: \"Day Complete!\"", screen);
		Assert.Contains("EndDayPanel/UnlockedItem/Text: \"Unlocked: Tool Belt\"", screen);
		Assert.Equal(sounds + 1, Played("GetItem"));
		Assert.Equal("Continue", Selected);
		Harness.Do("submit");
		// Each submit turns to the next unlock page, outfits first and then cards.
		Assert.Contains("UnlockedOutfits/Unlock1/Description: \"Outfit 4\"", Harness.Do("wait 1.5"));
		Harness.Do("submit");
		Assert.Contains("UnlockedMonstermon/Unlock1/Description: \"" + MonstermonPanelBuilder.Cards()[9].name + "\"", Harness.Do("wait 1.5"));
		// The day is still 1 on disk while the pages show. Only the last submit writes day 2 with
		// the tool belt and returns to the bedroom.
		Assert.Equal(1, Saved.Day);
		Harness.Do("submit");
		Harness.Do("wait 2");
		Assert.Equal(2, Saved.Day);
		Assert.True(Saved.UnlockedToolBelt);
		Assert.Equal(TimeOfDay.BedroomTime, Time);
		// Finishing the day also records these two achievements.
		Assert.Contains("JanitorMission", Steamworks.SteamUserStats.Achievements);
		Assert.Contains("FirstDay", Steamworks.SteamUserStats.Achievements);
	}

	[Fact]
	public void OutfitAndCardUnlocksPopUpAndSaveAtOnce() {
		Day();
		Env.FadeOutScene(TimeOfDay.SchoolYardTime);
		Harness.Do("wait 3");
		// Without a deck his match option is hidden: a click on it chooses nothing; then his outfit and his card.
		Player.transform.position = NPCManager.instance.GetNPC("Jerome").transform.position - new Vector3(0.1f, 0f, 0f);
		Harness.Do("press Interact");
		Harness.Do("wait 3");
		Harness.Do("click Option1");
		Harness.Do("wait 3");
		Assert.False(SceneManager.GetSceneByName("Monstermon").isLoaded);
		Assert.Equal(PlayerState.OptionState, Player.GetPlayerState());
		Harness.Do("click Option2");
		Harness.Do("wait 3");
		Harness.Do("press Interact");
		// The outfit is saved as soon as its panel shows, and the panel is gone within three
		// seconds.
		Assert.Contains("OutfitUnlockPanel: \"New outfit unlocked: Outfit11\"", Harness.Do("wait 0.5"));
		Assert.True(Saved.Outfits[11]);
		Assert.DoesNotContain("OutfitUnlockPanel:", Harness.Do("wait 3"));
		// The next Interact brings the card unlock, which is also saved at once.
		Harness.Do("press Interact");
		Harness.Do("wait 0.5");
		Assert.Equal(MonstermonPanelBuilder.Cards()[19].name, UnityEngine.Object.FindObjectOfType<MonstermonUnlockPanel>().monstermonName.text);
		Assert.True(Saved.Monstermon[19]);
	}

	[Fact]
	public void PauseMenuResumesSetsOptionsPagesControlsAndQuits() {
		Day();
		Harness.Do("press Pause");
		Harness.Do("wait 0.5");
		Assert.Equal(PlayerState.PauseState, Player.GetPlayerState());
		// Resume is selected when the menu opens, so submit closes the menu and the player walks
		// again.
		Assert.Equal("Resume", Selected);
		Harness.Do("submit");
		Harness.Do("wait 0.5");
		Assert.Equal(PlayerState.WalkState, Player.GetPlayerState());
		Assert.Null(GameObject.Find("PausePanel"));

		Harness.Do("press Pause");
		Harness.Do("wait 0.5");
		Harness.Do("click PausePanel/Buttons/Options");
		Harness.Do("wait 0.6");
		Harness.Do("click OptionsPanel/Buttons/Video");
		Harness.Do("wait 0.6");
		Resolution before = Screen.currentResolution;
		bool full = Screen.fullScreen;
		// The width changes whichever button is picked: next from 1280, previous otherwise.
		Harness.Do("click VideoPanel/Buttons/" + (before.width == 1280 ? "NextRes" : "PrevRes"));
		Harness.Do("click VideoPanel/Buttons/Fullscreen");
		Harness.Do("click VideoPanel/Buttons/Apply");
		Assert.NotEqual(before.width, Screen.currentResolution.width);
		// The label shows the applied size as width x height.
		Assert.Equal(Text("VideoPanel/ResolutionSetting"), Screen.currentResolution.width + "x" + Screen.currentResolution.height);
		Assert.Equal(!full, Screen.fullScreen);
		Harness.Do("click VideoPanel/Buttons/Back");
		Harness.Do("wait 0.6");
		Harness.Do("click OptionsPanel/Buttons/Audio");
		Harness.Do("wait 0.6");
		Assert.Equal("MusicSlider", Selected);
		// Left lowers music, down moves to the effects slider, and left lowers effects. Back then
		// stores both levels as 0.18 and 0.4.
		Harness.Do("left");
		Harness.Do("down");
		Harness.Do("left");
		Harness.Do("click AudioPanel/Back");
		Assert.Equal(0.18f, PlayerPrefs.GetFloat("MusicVolume"), 3);
		Assert.Equal(0.4f, PlayerPrefs.GetFloat("SFXVolume"), 3);
		Harness.Do("wait 0.6");
		// Reopened, the page shows the stored level, and the mixer holds it.
		Harness.Do("click OptionsPanel/Buttons/Audio");
		Harness.Do("wait 0.6");
		Assert.Equal(0.18f, GameObject.Find("MusicSlider").GetComponent<Slider>().value, 3);
		Assert.True(AudioController.instance.mixer.GetFloat("MusicVolume", out float db));
		// The mixer holds the level in decibels: 20 * log10(0.18) is about -14.9.
		Assert.Equal(Mathf.Log10(0.18f) * 20, db, 3);
		Harness.Do("click AudioPanel/Back");
		Harness.Do("wait 0.6");

		Harness.Do("click OptionsPanel/Buttons/Controls");
		Harness.Do("wait 0.6");
		Assert.Contains("ControlsPanel/Page1", Harness.Do("screen"));
		// Each submit turns a controls page. The submit after page 3 returns to the pause menu.
		Assert.Contains("ControlsPanel/Page2", Harness.Do("submit"));
		Assert.Contains("ControlsPanel/Page3", Harness.Do("submit"));
		Harness.Do("submit");
		Harness.Do("wait 0.6");
		Assert.Equal("Resume", Selected);
		Assert.Equal(PlayerState.PauseState, Player.GetPlayerState());

		// Quit leaves for the second game's title within 1.5 s.
		Harness.Do("click PausePanel/Buttons/Quit");
		Harness.Do("wait 1.5");
		Assert.Equal("TitleScreenKG2", SceneManager.GetActiveScene().name);
		// The next start keeps the applied screen settings.
		Resolution applied = Screen.currentResolution;
		// Starting the master scene again must keep the resolution and fullscreen applied earlier.
		Harness.Begin("MasterScene", true);
		Assert.Equal(applied.width, Screen.currentResolution.width);
		Assert.Equal(!full, Screen.fullScreen);
	}

	[Fact]
	public void MissionMapShowsOpenAndUnlockedMissionsWithRewards() {
		// With the tool belt and A Plus unlocked, missions 1 and 2 show their rewards.
		Day(s => s.UnlockedToolBelt = s.UnlockedAPlus = true);
		Use("MissionMap");
		string screen = Harness.Do("wait 0.3");
		Assert.Equal("Mission1", Selected);
		Assert.Equal("Help Janitor with their mission.", Text("MissionMapPanel/Description"));
		foreach (string m in new[] { "Mission1/Text: \"Janitor\"", "Mission2/Text: \"Science Teacher\"", "Mission3/Text: \"Ted\"",
				"Mission4/Text: \"Buggs\"", "Mission5/Text: \"???\"", "Mission9/Text: \"???\"",
				"Mission1/Reward: \"reward unlocked: ToolBelt\"", "Mission2/Reward: \"reward unlocked: APlus\"" })
			Assert.Contains(m, screen);
		// Mission 3 is open but lists no reward, while missions 5 and 9 read ???.
		Assert.DoesNotContain("Mission3/Reward", screen);
		// Moving right selects Mission2, and the description follows the selection.
		Harness.Do("right");
		Assert.Equal("Help Science Teacher with their mission.", Text("MissionMapPanel/Description"));
		// Pause closes the map, and the player walks again.
		Harness.Do("press Pause");
		Harness.Do("wait 0.5");
		Assert.Equal(PlayerState.WalkState, Player.GetPlayerState());
	}

	[Fact]
	public void WardrobeAppliesOnlyUnlockedLooksAndPauseDiscards() {
		Steamworks.SteamUserStats.Reset();
		// Only outfit 3 is unlocked.
		Day(s => s.Outfits[3] = true);
		Use("Wardrobe");
		Harness.Do("click WardrobePanel/Hair/Hair3");
		Assert.Equal("Hair style 3", Text("WardrobePanel/HairPreview/HairDescription"));
		// Pause leaves without applying, so the saved hair style stays 0.
		Harness.Do("press Pause");
		Harness.Do("wait 0.5");
		Assert.Equal(PlayerState.WalkState, Player.GetPlayerState());
		Assert.Equal(0, Env.saveFile.CurrentHairStyle);

		Use("Wardrobe");
		// Outfit 5 is locked, so the preview stays at Outfit 0.
		Harness.Do("click WardrobePanel/Outfits/Outfit5");
		Assert.Equal("Outfit 0", Text("WardrobePanel/OutfitPreview/OutfitDescription"));
		Harness.Do("click WardrobePanel/Outfits/Outfit3");
		Harness.Do("wait 0.5");
		// The press that applies is not read again by the player beside the wardrobe.
		Harness.Do("click WardrobePanel/Apply");
		Assert.DoesNotContain("DialogueText", Harness.Do("wait 0.5"));
		Assert.Equal(PlayerState.WalkState, Player.GetPlayerState());
		// Apply writes hair and outfit to the save file at once, changes the head and body
		// sprites, and records the FirstOutfit achievement.
		Assert.Equal(3, Saved.CurrentHairStyle);
		Assert.Equal(3, Saved.CurrentOutfit);
		Assert.Equal("Hair3", Player.headSpriteRenderer.sprite.name);
		Assert.Equal("Outfit3", Player.GetComponentsInChildren<SpriteRenderer>().Single(r => r.name == "body").sprite.name);
		Assert.Contains("FirstOutfit", Steamworks.SteamUserStats.Achievements);
	}

	[Fact]
	public void UpToThreeUnlockedItemsAreBrought() {
		// Four items are unlocked but only three can be brought. The laser cutter stays locked and
		// reads ???.
		Day(s => s.UnlockedToolBelt = s.UnlockedPin = s.UnlockedAPlus = s.UnlockedPlushie = true);
		Use("ItemChest");
		string screen = Harness.Do("screen");
		Assert.Contains("ToolBelt/ItemDescription: \"Tool Belt\"", screen);
		Assert.Contains("LaserCutter/ItemDescription: \"???\"", screen);
		Assert.Equal("ToolBelt", Selected);
		// Submit takes the selected tool belt as the first item.
		Harness.Do("submit");
		Harness.Do("click Items/ApplesoftPin");
		Harness.Do("click Items/APlus");
		Assert.Equal("Items remaining: 0", Text("UnlockableItemsPanel/ItemsRemaining"));
		int failed = Played("Failed");
		// With no places left, both an unlocked item and a locked one are refused. One more Failed
		// sound is expected across the two clicks, and the inventory keeps the three picks in
		// order.
		Harness.Do("click Items/MonstermonPlushie");
		Harness.Do("click Items/LaserCutter");
		Assert.Equal(failed + 1, Played("Failed"));
		Assert.Equal(new[] { Item.ToolBelt, Item.ApplesoftPin, Item.APlus }, Env.inventory);
		// Clicking a chosen item again puts it back and frees a place. The plushie then joins at
		// the end of the list.
		Harness.Do("click Items/ToolBelt");
		Harness.Do("click Items/MonstermonPlushie");
		Harness.Do("click UnlockableItemsPanel/Back");
		Harness.Do("wait 0.5");
		Assert.Equal(PlayerState.WalkState, Player.GetPlayerState());
		Assert.Equal(new[] { Item.ApplesoftPin, Item.APlus, Item.MonstermonPlushie }, Env.inventory);
	}
}
