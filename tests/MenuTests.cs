using KG2;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The second game's deaths, restarts, end of day, unlocks and menus (start/Scenes/KG2Panels.cs).</summary>
public class MenuTests {
	static PlayerController Player => Object.FindObjectOfType<PlayerController>();
	static EnvironmentController Env => EnvironmentController.Instance;
	static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;
	static int Played(string clip) => Object.FindObjectOfType<AudioController>().transform.Find(clip).GetComponent<AudioSource>().OneShots.Count;
	static string Selected => EventSystem.current.currentSelectedGameObject.name;

	// Starts the test period and walks up to one of the objects that open the bedroom's menus.
	static void OpenFrom(string obj, System.Action<SaveData> save) {
		Harness.Begin("KG2PanelsTest");
		Harness.Do("wait 1");
		save(Env.saveFile);
		Player.transform.position = GameObject.Find(obj).transform.position - new Vector3(0.12f, 0f, 0f);
		Harness.Do("press Interact");
		Harness.Do("wait 0.5");
		Assert.Equal(PlayerState.PauseState, Player.GetPlayerState());
	}

	[Fact]
	public void PauseMenuResumesSetsOptionsPagesControlsAndQuits() {
		Harness.Begin("KG2PanelsTest");
		Harness.Do("wait 1");
		Harness.Do("press Pause");
		Harness.Do("wait 0.5");
		Assert.Equal(PlayerState.PauseState, Player.GetPlayerState());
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
		Harness.Do("click VideoPanel/Buttons/" + (before.width == 1280 ? "NextRes" : "PrevRes"));
		Harness.Do("click VideoPanel/Buttons/Fullscreen");
		Harness.Do("click VideoPanel/Buttons/Apply");
		Assert.NotEqual(before.width, Screen.currentResolution.width);
		Assert.Equal(Text("VideoPanel/ResolutionSetting"), Screen.currentResolution.width + "x" + Screen.currentResolution.height);
		Assert.Equal(!full, Screen.fullScreen);
		Harness.Do("click VideoPanel/Buttons/Back");
		Harness.Do("wait 0.6");
		Harness.Do("click OptionsPanel/Buttons/Audio");
		Harness.Do("wait 0.6");
		Assert.Equal("MusicSlider", Selected);
		Harness.Do("left");
		Harness.Do("down");
		Harness.Do("left");
		Harness.Do("click AudioPanel/Back");
		Assert.Equal(0.18f, PlayerPrefs.GetFloat("MusicVolume"), 3);
		Assert.Equal(0.9f, PlayerPrefs.GetFloat("SFXVolume"), 3);
		Harness.Do("wait 0.6");

		Harness.Do("click OptionsPanel/Buttons/Controls");
		Harness.Do("wait 0.6");
		Assert.Contains("ControlsPanel/Page1", Harness.Do("screen"));
		Assert.Contains("ControlsPanel/Page2", Harness.Do("submit"));
		Assert.Contains("ControlsPanel/Page3", Harness.Do("submit"));
		Harness.Do("submit");
		Harness.Do("wait 0.6");
		Assert.Equal("Resume", Selected);
		Assert.Equal(PlayerState.PauseState, Player.GetPlayerState());

		Harness.Do("click PausePanel/Buttons/Quit");
		Harness.Do("wait 1.5");
		Assert.Equal("TitleScreenKG2", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void MissionMapShowsOpenAndUnlockedMissionsWithRewards() {
		Harness.Begin("KG2PanelsTest");
		Harness.Do("wait 1");
		Env.saveFile.UnlockedToolBelt = Env.saveFile.UnlockedAPlus = true;
		Harness.Do("press Pause");
		Harness.Do("wait 0.5");
		Harness.Do("click PausePanel/Buttons/MissionMap");
		string screen = Harness.Do("wait 0.6");
		Assert.Equal("Mission1", Selected);
		Assert.Equal("Help Janitor with their mission.", Text("MissionMapPanel/Description"));
		foreach (string m in new[] { "Mission1/Text: \"Janitor\"", "Mission2/Text: \"Science Teacher\"", "Mission3/Text: \"Ted\"",
				"Mission4/Text: \"Buggs\"", "Mission5/Text: \"???\"", "Mission9/Text: \"???\"",
				"Mission1/Reward: \"reward unlocked: ToolBelt\"", "Mission2/Reward: \"reward unlocked: APlus\"" })
			Assert.Contains(m, screen);
		Assert.DoesNotContain("Mission3/Reward", screen);
		Harness.Do("right");
		Assert.Equal("Help Science Teacher with their mission.", Text("MissionMapPanel/Description"));
		Harness.Do("click MissionMapPanel/Back");
		Harness.Do("wait 0.6");
		Assert.Equal("Resume", Selected);
	}

	[Fact]
	public void WardrobeAppliesOnlyUnlockedLooksAndPauseDiscards() {
		Steamworks.SteamUserStats.Reset();
		OpenFrom("Wardrobe", s => s.Outfits[3] = true);
		Harness.Do("click WardrobePanel/Hair/Hair3");
		Assert.Equal("Hair style 3", Text("WardrobePanel/HairPreview/HairDescription"));
		Harness.Do("press Pause");
		Harness.Do("wait 0.5");
		Assert.Equal(PlayerState.WalkState, Player.GetPlayerState());
		Assert.Equal(0, Env.saveFile.CurrentHairStyle);

		Harness.Do("press Interact");
		Harness.Do("wait 0.5");
		Harness.Do("click WardrobePanel/Outfits/Outfit5");
		Assert.Equal("Outfit 0", Text("WardrobePanel/OutfitPreview/OutfitDescription"));
		Harness.Do("click WardrobePanel/Outfits/Outfit3");
		Harness.Do("click WardrobePanel/Apply");
		Harness.Do("wait 0.5");
		Assert.Equal(PlayerState.WalkState, Player.GetPlayerState());
		SaveData saved = SaveLoadFile.LoadKG2(Env.saveFile.SaveSlot);
		Assert.Equal(3, saved.CurrentHairStyle);
		Assert.Equal(3, saved.CurrentOutfit);
		Assert.Equal("Hair3", Player.headSpriteRenderer.sprite.name);
		Assert.Equal("Outfit3", Player.transform.Find("body").GetComponent<SpriteRenderer>().sprite.name);
		Assert.Contains("FirstOutfit", Steamworks.SteamUserStats.Achievements);
	}

	[Fact]
	public void UpToThreeUnlockedItemsAreBrought() {
		OpenFrom("ItemShelf", s => s.UnlockedToolBelt = s.UnlockedPin = s.UnlockedAPlus = s.UnlockedPlushie = true);
		string screen = Harness.Do("screen");
		Assert.Contains("ToolBelt/ItemDescription: \"Tool Belt\"", screen);
		Assert.Contains("LaserCutter/ItemDescription: \"???\"", screen);
		Assert.Equal("ToolBelt", Selected);
		Harness.Do("submit");
		Harness.Do("click Items/ApplesoftPin");
		Harness.Do("click Items/APlus");
		Assert.Equal("Items remaining: 0", Text("UnlockableItemsPanel/ItemsRemaining"));
		int failed = Played("Failed");
		Harness.Do("click Items/MonstermonPlushie");
		Harness.Do("click Items/LaserCutter");
		Assert.Equal(failed + 1, Played("Failed"));
		Assert.Equal(new[] { Item.ToolBelt, Item.ApplesoftPin, Item.APlus }, Env.inventory);
		Harness.Do("click Items/ToolBelt");
		Harness.Do("click Items/MonstermonPlushie");
		Harness.Do("click UnlockableItemsPanel/Back");
		Harness.Do("wait 0.5");
		Assert.Equal(PlayerState.WalkState, Player.GetPlayerState());
		Assert.Equal(new[] { Item.ApplesoftPin, Item.APlus, Item.MonstermonPlushie }, Env.inventory);
	}
}
