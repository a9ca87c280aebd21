using System.Linq;
using KG2;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Billy's mission (src/KG2/Billy.cs, src/Resources/XML/Billy) typed from the title screen.</summary>
public class BillyMissionTests {

	// One action spent on the option named: the talk opened, the option clicked, the reply closed.
	const string Action = "press Interact; wait 3; click Option{0}; wait 3; press Interact; wait 3; ";

	// Billy's mission typed as a player would into `start -- TitleScreenKG2`, on slot 1 saved with the plushie, the bomb
	// and the remote (SaveData.BillyUnlocked), one step per entry, each ending in the period named: the slot played, the
	// mission map's Billy chosen, the plushie and the bomb brought from the chest; in the school yard Billy's plan taken,
	// two actions with him, then Buggs and Cindy recruited for him, Monty rolling off and the principal's bell; in class
	// the teacher's toy time, where Billy drops from the ceiling with Penny's remote and goes back up; five lessons, Nugget
	// coming in after the first, until the bell; at lunch Billy calls the player over to the condiments (both recruited),
	// Carla comes over and swaps her bomb for the ultra bomb, Billy swaps his jackhammer for the remote and hides while
	// Carla walks back, and Nugget, given the jackhammer, digs a hole in the cafeteria floor and comes up in the lounge;
	// the player tells Billy so (an action), Nugget comes back down, Billy steps out to say the hole ends in the lounge
	// and drops into it himself; with the last action left the cafeteria's way out refuses, so the player climbs in after
	// him to the lounge (Nugget's lounge start action calls from the cafeteria: "Never mind"), and in the girls' bathroom
	// knocks on Lily's stall, tells her Billy sent
	// him (her conversation 2 sets the teacher's scene: Buggs caught, his knife on the floor, Lily following), steps out
	// and back in to the teacher's words, and stabs her with Buggs's knife (BillyKilledApplegate); she falls (TeacherDie) and Buggs, come over, is told bye; then back to the lounge
	// (its door's "Go in"), the device left under the couch (no
	// action) and Billy, come up the hole, told so: he leaves for the underground (BillyLeaveCafeteria); the closet locked without the janitor's key, down
	// by the cafeteria, the recess yard and the tunnel from Nugget's cave, where the plushie squeaked at the box (UsePlushie) brings Billy out (RevealBilly), then Lily
	// (RevealLily), the hoods pulled back (PullBackHoods) and FullReveal (BillyRevealed); back up in the closet the last
	// action is spent waiting by Bob's weapons shelf, so Bob comes in (EnterClosetLunch, WalkToPlayerCloset), is told of
	// the monster, takes his axe (BobGetAxe) and goes down to fight it (LeaveCloset, BillySavedBob), and down there sends
	// the player off to recess; at recess Penny, told, jumps down Nugget's hole after Billy and Lily
	// (PennyJumpInNuggetHole), the player jumps in after them from Nugget's talk by the hole (his node 40's last option,
	// PlayerJumpInHole: the nuggets dropped on recess's start break the fall), the cave's start brings Nugget's node 20,
	// and Penny, told Bob fought the creature off, takes everyone to the underground elevator (MoveAllToElevator), where
	// Bob is snapped out of the gas (SnapBobOutOfIt), Penny's eye opens it (PennyScanEye) and the party rides down
	// (PlayerGetInElevatorLair) into the lair.
	public static readonly (TimeOfDay t, string commands)[] BillysMission = {
		(TimeOfDay.SchoolYardTime, "wait 1.5; submit; wait 0.5; submit; wait 0.3; submit; wait 1.2; wait 5; " +
			"axis Horizontal 1 0.95; axis Vertical 1 0.4; press Interact; wait 2; press Interact; wait 0.5; " +
			"click MissionMapPanel/Missions/Mission8; wait 0.3; press Pause; wait 0.5; axis Horizontal -1 0.3; press Interact; wait 2; " +
			"press Interact; wait 0.5; click UnlockableItemsPanel/Items/MonstermonPlushie; click UnlockableItemsPanel/Items/UltraBomb; " +
			"click UnlockableItemsPanel/Back; wait 0.5; axis Vertical -1 0.3; axis Horizontal -1 0.66; axis Vertical 1 0.75; " +
			"press Interact; wait 3; press Interact; wait 8"),
		(TimeOfDay.MorningTime, "axis Vertical -1 0.9; axis Horizontal 1 1.0; " + string.Format(Action, 1) +
			string.Format(Action, 2) + string.Format(Action, 2) + "axis Horizontal -1 0.95; " + string.Format(Action, 6) +
			"axis Horizontal -1 0.95; " + string.Format(Action, 5) + "wait 3; press Interact; wait 3; wait 3; press Interact; wait 3"),
		(TimeOfDay.MorningTime, "wait 3; axis Vertical -1 0.5; axis Horizontal -1 1.1; axis Vertical -1 0.45; axis Horizontal -1 0.15; " +
			"press Interact; wait 3; click Option4; wait 3; press Interact; wait 5; press Interact; wait 3; press Interact; wait 3; " +
			"click Option1; wait 3"),
		(TimeOfDay.LunchTime, string.Format(Action, 1) + "wait 3; press Interact; wait 3; " +
			string.Concat(Enumerable.Repeat(string.Format(Action, 1), 4)) + "press Interact; wait 8"),
		(TimeOfDay.LunchTime, "press Interact; wait 4; press Interact; wait 3; click Option1; wait 3; press Interact; wait 2; " +
			"click Option1; wait 3; press Interact; wait 2; press Interact; wait 5; press Interact; wait 5; axis Horizontal -1 2.95; axis Vertical -1 0.75; " +
			string.Format(Action, 1) + "wait 12"),
		(TimeOfDay.LunchTime, "axis Vertical 1 0.8; axis Horizontal 1 2.95; press Interact; wait 3; click Option1; wait 3; press Interact; wait 3; " +
			"press Interact; wait 10; press Interact; wait 3; press Interact; wait 8; press Interact; wait 3; press Interact; wait 6"),
		(TimeOfDay.LunchTime, "axis Horizontal -1 2.29; axis Vertical -1 0.69; wait 0.3; press Interact; wait 3; click Option1; wait 5; " +
			"click Option2; wait 2; axis Horizontal 1 0.5; axis Vertical 1 1.2; axis Horizontal -1 2.4; axis Vertical 1 0.6; wait 2; " +
			"axis Horizontal -1 0.63; axis Vertical 1 0.6; wait 2; axis Horizontal 1 0.12; axis Vertical -1 0.5; " +
			"press Interact; wait 3; click Option1; wait 3; press Interact; wait 2; click Option1; wait 3; press Interact; wait 3; " +
			"axis Horizontal -1 0.13; axis Vertical 1 0.8; wait 2; axis Vertical 1 0.6; wait 4; press Interact; wait 2; " +
			"axis Horizontal 1 0.6; axis Vertical -1 0.27; press Interact; wait 3; click Option1; wait 6; press Interact; wait 3; wait 3; click Option3; wait 2"),
		(TimeOfDay.LunchTime, "axis Vertical 1 1.0; axis Horizontal -1 2.75; axis Vertical 1 0.5; wait 2; axis Horizontal 1 0.62; " +
			"axis Vertical 1 0.6; wait 3; click Option1; wait 6.5; axis Horizontal 1 0.9; axis Vertical -1 0.12; " + string.Format(Action, 1) +
			"axis Horizontal 1 1.05; axis Vertical -1 0.48; wait 0.3; " + string.Format(Action, 1) + "wait 1"),
		(TimeOfDay.LunchTime, "axis Horizontal -1 0.01; axis Vertical 1 0.47; wait 0.3; axis Horizontal -1 1.95; axis Vertical -1 0.02; wait 0.3; " +
			"axis Vertical 1 0.6; wait 2; axis Horizontal -1 1.86; axis Vertical -1 0.04; wait 0.3; axis Vertical 1 0.6; wait 2; " +
			"axis Horizontal 1 1.24; axis Vertical 1 0.6; wait 3; click Option1; wait 3; axis Horizontal 1 0.62; axis Vertical 1 0.6; wait 3; " +
			"axis Horizontal 1 1.24; axis Vertical 1 0.6; wait 3; axis Horizontal 1 3.9; axis Vertical -1 1.3; press Interact; wait 3; " +
			"axis Horizontal -1 2.57; axis Vertical -1 0.74; wait 0.3; axis Vertical 1 0.3; wait 0.3; " +
			"press Interact; wait 3; click Option4; wait 3; press Interact; wait 5; press Interact; wait 4; click Option1; wait 3; click Option1; wait 3"),
		(TimeOfDay.RecessTime, "press Interact; wait 2; axis Horizontal -1 2.84; axis Vertical 1 1.2; wait 2; axis Horizontal 1 1.19; " +
			"axis Vertical -1 0.5; wait 0.3; press Interact; wait 3; click Option2; wait 4; press Interact; wait 5; click Option2; wait 3; " +
			"click Option1; wait 5; click Option1; wait 5; axis Horizontal -1 1.2; axis Vertical 1 1.0; wait 2; axis Horizontal 1 1.34; " +
			"axis Vertical -1 0.86; wait 0.3; press Interact; wait 3; press Interact; wait 8"),
		(TimeOfDay.RecessTime, "axis Horizontal 1 1.72; axis Vertical -1 0.41; wait 0.3; press Interact; wait 3; press Interact; wait 8"),
		(TimeOfDay.LairTime, "axis Horizontal -1 2.35; press Interact; wait 5; click Option4; wait 6; press Interact; wait 1; " +
			"axis Vertical 1 0.85; axis Horizontal 1 1.08; axis Vertical -1 0.03; press Interact; wait 5; click Option1; wait 5; " +
			"click Option1; wait 3; click Option1; wait 7; click Option1; wait 7; press Interact; wait 10"),
	};

	// Billy's mission typed from the title to its reward: his day to the lair, then the lair's way to the deck
	// (LairTests.LairToDeck), the end-of-day panel's deck, the achievement, the saved slot and the credits.
	[Fact]
	public void BillysMissionRunsFromTheTitleOnTypedInputToTheDeckAndTheCredits() {
		LairTests.BillysDay("TitleScreenKG2");
		LairTests.Lair(BillysMission);
		// The steps of the day behind the lair: their flags, the items they used up, the teacher dead in the girls' bathroom.
		foreach (Flag f in new[] { Flag.BillyStartedMission, Flag.BillyRecruitedBuggs, Flag.BillyRecruitedCindy, Flag.BillyStartedMorningTime,
			Flag.BillyGaveCarlaBomb, Flag.BillyGaveNuggetDiggingEquipment, Flag.BillyKilledApplegate, Flag.BillyLeftDevice, Flag.BillyRevealed,
			Flag.BillySavedBob, Flag.NuggetDroppedNuggets })
			Assert.True(Harness.Env.ContainsFlag(f), f.ToString());
		foreach (Item i in new[] { Item.UltraBomb, Item.JackHammer, Item.JeromeBomb })
			Assert.False(Harness.Env.HasItem(i), i.ToString());
		Assert.Contains("EndDayPanel/UnlockedItem/Text: \"Unlocked: Deck\"", LairTests.Lair(LairTests.LairToDeck));
		Assert.True(Harness.Env.ContainsFlag(Flag.BeatTheGame) && Harness.Env.unlockedItem == Item.Deck);
		Harness.Type("submit; wait 3; submit; wait 3; submit; wait 3");
		Assert.True(SteamUserStats.Achievements.Contains("BillyMission"));
		Assert.True(SaveLoadFile.LoadKG2(0).BeatTheGame);
		Assert.Equal("CreditsSceneKG2", SceneManager.GetActiveScene().name);
		Assert.True(Harness.Errors.Length == 0, string.Join("\n", Harness.Errors));
		// The credits roll back to the title, which shows Lily and the hooded Billy for the beaten slot.
		Harness.Type("wait 30");
		SteamTitleScreenBehavior title = Object.FindObjectOfType<SteamTitleScreenBehavior>();
		Assert.True(title.kg2File[0].lilyFace.enabled && title.kg2File[0].billyFace.enabled);
		Assert.Equal(10f, title.lily.transform.position.z);
		Assert.Equal(10f, title.billyHood.transform.position.z);
		Assert.Equal(0f, title.NuggetHood.transform.position.z);
	}
}
