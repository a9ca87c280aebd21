using System.Linq;
using KG2;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Billy's mission in the lair (src/KG2/Billy.cs, Lily.cs, madison.cs, Nugget.cs, ClawAnimationEvents.cs,
/// BeastBehavior.cs; start/Scenes/LairScene.cs) and its two endings, the deck and the end of the world, to the credits.
/// </summary>
public class LairTests {

	// The lair typed from the moment LairTime is loaded (the elevator's FadeOutScene, Bob.cs:643, or `start -- LairTime`): Madison's call, the
	// principal blowing up Penny and turning the kids into creatures; then one apple each for the green claw onto the
	// first creature, Penny's remote zapping the one on Lily, the blue claw onto the one on Billy (he opens the pit) and
	// the red claw onto the principal, who drops into the acid; the beast rises and inhales the creatures.
	static readonly (TimeOfDay t, string commands) ToTheBeast =
		(TimeOfDay.LairTime, "wait 3; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; " +
			"press Interact; wait 3; press Interact; wait 9; press Interact; wait 3; press Interact; wait 4; " +
			"press Interact; wait 3; axis Vertical 1 0.27; axis Horizontal 1 0.62; press Interact; wait 3; click Option1; " +
			"wait 3; press Interact; wait 3; click Option2; wait 6; press Interact; wait 3; axis Horizontal -1 0.94; " +
			"press Interact; wait 3; click Option1; wait 5; press Interact; wait 3; axis Horizontal 1 1.23; " +
			"press Interact; wait 3; click Option2; wait 3; press Interact; wait 3; click Option2; wait 6; press Interact; " +
			"wait 5; press Interact; wait 3; axis Horizontal -1 0.62; press Interact; wait 3; click Option1; wait 3; " +
			"press Interact; wait 3; click Option1; wait 6; press Interact; wait 3; wait 3; press Interact; wait 4; " +
			"wait 2; press Interact; wait 9; press Interact; wait 6");

	// The deck: the showdown (the first inhale turns the period into Lair2Time), the green claw shutting the beast's mouth,
	// the red claw's final grab, three breaths with Billy until Nugget drills through and lands on the beast, the kids
	// out of the pool and Lily's way home (EndLair); the last day's end in the school yard (everyone walks out, Madison
	// goes with Ozzy), Lily's kiss and her guide: the end-of-day panel shows the deck.
	public static readonly (TimeOfDay t, string commands)[] LairToDeck = {
		ToTheBeast,
		(TimeOfDay.Lair2Time, "press Interact; wait 5; press Interact; wait 3; press Interact; wait 2; axis Horizontal 1 0.31; " +
			"press Interact; wait 3; click Option1; wait 3; press Interact; wait 3; click Option2; wait 4; press Interact; " +
			"wait 3; press Interact; wait 3; axis Horizontal -1 0.31; press Interact; wait 3; click Option1; wait 3; " +
			"press Interact; wait 3; click Option1; wait 3; press Interact; wait 3; click Option1; wait 4; " +
			"axis Vertical -1 0.85; press Interact; wait 3; click Option1; wait 3; press Interact; wait 3; click Option1; " +
			"wait 3; press Interact; wait 3; click Option1; wait 3; wait 3; press Interact; wait 8; press Interact; " +
			"wait 3; press Interact; wait 6; press Interact; wait 3; press Interact; wait 5; press Interact; wait 3; " +
			"press Interact; wait 6; press Interact; wait 3"),
		(TimeOfDay.EndTime, "press Interact; wait 14; press Interact; wait 6; press Interact; wait 12; press Interact; wait 3; " +
			"press Interact; wait 3; press Interact; wait 6; press Interact; wait 4; press Interact; wait 3; " +
			"press Interact; wait 3; press Interact; wait 5"),
	};

	// The end of the world: the mouth shut but no final grab, four breaths with Billy, Nugget falls into the pool and
	// steps out; he takes the player to the sanctum (EndedTheWorld saved there), summons the cards and snaps. In the red
	// school yard Nugget dissolves Cindy, the lunch lady (called out by the principal), Ted, Monty, Bob, Jerome, the science
	// teacher and Penny; the monitors upstairs show Stevie the hall monitor vanish, underground Lily goes, at the dumpster
	// Agnes; back in the yard the player talks to the principal, who is struck, Nugget snaps, the teacher comes over and
	// is struck, then the janitor, Buggs, Carla, Felix, Ozzy and Stevie; the player walks off with Nugget.
	public static readonly (TimeOfDay t, string commands)[] LairToEndOfWorld = {
		ToTheBeast,
		(TimeOfDay.Lair2Time, "press Interact; wait 5; press Interact; wait 3; press Interact; wait 2; axis Horizontal 1 0.31; " +
			"press Interact; wait 3; click Option1; wait 3; press Interact; wait 3; click Option2; wait 4; press Interact; " +
			"wait 3; press Interact; wait 3; axis Horizontal -1 0.36; axis Vertical -1 0.85; press Interact; wait 3; " +
			"click Option1; wait 3; press Interact; wait 3; click Option1; wait 3; press Interact; wait 3; click Option1; " +
			"wait 3; press Interact; wait 3; click Option1; wait 3; wait 3; press Interact; wait 8; press Interact; " +
			"wait 3; press Interact; wait 3; axis Vertical 1 0.3; axis Horizontal -1 1.2; axis Vertical -1 0.3; " +
			"press Interact; wait 3; click Option1; wait 3; wait 2; press Interact; wait 8; press Interact; wait 4"),
		(TimeOfDay.EndOfWorldTime, "press Interact; wait 5; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; " +
			"press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; " +
			"press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; " +
			"press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; " +
			"press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; " +
			"press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; " +
			"press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; " +
			"press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; " +
			"press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; press Interact; wait 2; " +
			"press Interact; wait 3; press Interact; wait 3; axis Vertical 1 0.9; press Interact; wait 3; " +
			"press Interact; wait 3; press Interact; wait 6; press Interact; wait 3; press Interact; wait 4; " +
			"press Interact; wait 4; press Interact; wait 4; press Interact; wait 4; press Interact; wait 4; " +
			"press Interact; wait 4; press Interact; wait 4; press Interact; wait 4; press Interact; wait 4; " +
			"press Interact; wait 4; press Interact; wait 4; press Interact; wait 4; press Interact; wait 4; " +
			"axis Horizontal 1 0.19; axis Vertical -1 1.6; press Interact; wait 3; click Option1; wait 4"),
	};

	// The showdown restarted after a death: two grabs of the green claw over the floor miss, the beast's inhale takes the
	// kids (death 31), and the death panel's Restart loads Lair2Time alone, the lair as the first inhale left it; there the
	// green claw shuts the mouth, the red claw's final grab, Nugget through the roof and Lily's way home win it as before.
	public static readonly (TimeOfDay t, string commands)[] ShowdownRestarted = {
		ToTheBeast,
		(TimeOfDay.Lair2Time, "press Interact; wait 5; press Interact; wait 3; press Interact; wait 2; axis Horizontal 1 0.31; " +
			"press Interact; wait 3; click Option2; wait 3; press Interact; wait 3; click Option2; wait 3; press Interact; wait 6"),
		(TimeOfDay.EndTime, "click RestartCurrent; wait 6; press Interact; wait 3; axis Vertical 1 0.27; axis Horizontal 1 0.62; " +
			"press Interact; wait 3; click Option1; wait 3; press Interact; wait 3; click Option2; wait 4; press Interact; " +
			"wait 3; press Interact; wait 3; axis Horizontal -1 0.31; press Interact; wait 3; click Option1; wait 3; " +
			"press Interact; wait 3; click Option1; wait 3; press Interact; wait 3; click Option1; wait 4; " +
			"axis Vertical -1 0.85; press Interact; wait 3; click Option1; wait 3; press Interact; wait 3; click Option1; " +
			"wait 3; press Interact; wait 3; click Option1; wait 3; wait 3; press Interact; wait 8; press Interact; " +
			"wait 3; press Interact; wait 6; press Interact; wait 3; press Interact; wait 5; press Interact; wait 3; " +
			"press Interact; wait 6; press Interact; wait 3; press Interact; wait 3"),
	};

	// The slot a player has after the missions that give the plushie, the bomb and the remote, started in the scene named:
	// the lair (`start -- LairTime`) here, the title in BillyMissionTests, which types the day's way there and the deck.
	internal static void BillysDay(string scene) {
		Harness.FreshData();
		Host.Reset();
		SaveLoadFile.SaveKG2(new SaveData(0) { newFile = false, itemTutorial = true, toldAboutDeck = true, Day = 4,
			UnlockedPlushie = true, UnlockedBomb = true, UnlockedRemote = true }, 0);
		Harness.Begin(scene, true);
	}

	// Types a route step by step, each ending in the period named (Lair2Time plays in LairTime's scene, or in its own once restarted).
	public static string Lair((TimeOfDay t, string commands)[] route) {
		string screen = "";
		foreach (var step in route) {
			screen = Harness.Type(step.commands);
			Assert.True((SceneManager.GetSceneByName(step.t.ToString()).isLoaded || step.t == TimeOfDay.Lair2Time && SceneManager.GetSceneByName("LairTime").isLoaded) && step.t == Harness.Time,
				step.commands + "\n" + screen);
		}
		return screen;
	}

	[Fact]
	public void TheShowdownRestartedAfterADeathIsWon() {
		BillysDay("LairTime");
		Assert.Contains("Death number 31.", Lair(ShowdownRestarted.Take(2).ToArray()));
		Lair(ShowdownRestarted.Skip(2).ToArray());
		Assert.True(Harness.Env.ContainsFlag(Flag.BeatTheGame));
		Assert.True(Harness.Errors.Length == 0, string.Join("\n", Harness.Errors));
	}

	[Fact]
	public void BillysMissionEndsWithNuggetsEndOfTheWorldAndTheCredits() {
		BillysDay("LairTime");
		string screen = Lair(LairToEndOfWorld);
		foreach (string n in new[] { "Cindy", "LunchLady", "Ted", "Monty", "Bob", "Jerome", "ScienceTeacher", "Penny", "HallMonitor", "Lily", "Agnes" })
			Assert.True(NPCManager.instance.GetNPC(n).transform.Find(n + "Root/headBone/head").GetComponent<SpriteRenderer>().color.a == 0f, n + " dissolved\n" + screen);
		foreach (string n in new[] { "Principal", "Teacher", "Janitor", "Buggs", "Carla", "Felix", "Ozzy", "Stevie" })
			Assert.True(NPCManager.instance.GetNPC(n).transform.Find("ScorchMark").GetComponent<SpriteRenderer>().sortingOrder == -5, n + " struck\n" + screen);
		Assert.True(SaveLoadFile.LoadKG2(0).EndedTheWorld);
		Harness.Type("press Interact; wait 8");
		Assert.Equal("CreditsSceneKG2", SceneManager.GetActiveScene().name);
		Assert.True(SteamUserStats.Achievements.Contains("EndWorld"));
		Assert.True(Harness.Errors.Length == 0, string.Join("\n", Harness.Errors));
		// Back at the title the slot's card shows Nugget; the hooded Nugget needs a slot that also beat the game.
		Harness.Type("wait 30");
		SteamTitleScreenBehavior title = Object.FindObjectOfType<SteamTitleScreenBehavior>();
		Assert.Same(title.kg2File[0].nuggetFace, title.kg2File[0].monstermonSprite.sprite);
		Assert.False(title.kg2File[0].lilyFace.enabled);
		Assert.Equal(0f, title.NuggetHood.transform.position.z);
	}
}
