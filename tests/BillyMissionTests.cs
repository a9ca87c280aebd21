using System.Linq;
using KG2;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Billy's mission (issue 27, src/KG2/Billy.cs, src/Resources/XML/Billy) typed from the title screen.</summary>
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
	// and drops into it himself; upstairs in the girls' bathroom the player knocks on Lily's stall, tells her Billy sent
	// him (her conversation 2 sets the teacher's scene: Buggs caught, his knife on the floor, Lily following), steps out
	// and back in to the teacher's words, and stabs her with Buggs's knife (BillyKilledApplegate); then up to the lounge
	// (where Nugget's lounge start action calls from the cafeteria: "Never mind"), the device left under the couch (no
	// action) and Billy, come up the hole, told so: he leaves for the underground (BillyLeaveCafeteria); down through
	// the janitor's closet the plushie squeaked at the box (UsePlushie) brings Billy out (RevealBilly), then Lily
	// (RevealLily), the hoods pulled back (PullBackHoods) and the last action spent there on FullReveal (BillyRevealed),
	// so the bell rings underground (EndUndergroundBilly) and Billy's node 50 brings recess, Billy and Lily in Nugget's
	// cave; at recess Penny, told, jumps down Nugget's hole after them (PennyJumpInNuggetHole), the player jumps in after
	// them from Nugget's talk by the hole (his node 40's last option, PlayerJumpInHole: the nuggets dropped on recess's
	// start break the fall), the cave's start brings Nugget's node 20, and Penny's node 10 is answered "Not yet". It stops
	// there, in the cave at recess: her way to the elevator (MoveAllToElevator) needs BillySavedBob, as without it the
	// creature kills the player on entering the underground (CreatureBehavior.KillPlayer); Bob is saved only in his lunch
	// closet chain (EnterClosetLunch, RingBellCloset, BobGetAxe, LeaveCloset), which has no data and is off this lunch's
	// route, and the elevator's doors (ElevatorUndergroundDoorLeft/Right), PennyScanEye and PlayerGetInElevatorLair
	// (LairTime) have neither data nor props.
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
		(TimeOfDay.LunchTime, "axis Vertical 1 0.5; axis Horizontal -1 3.6; axis Vertical 1 0.6; wait 2; axis Horizontal -1 1.23; " +
			"axis Vertical 1 0.6; wait 2; axis Horizontal 1 1.24; axis Vertical 1 0.6; wait 2; axis Horizontal 1 0.12; axis Vertical -1 0.5; " +
			"press Interact; wait 3; click Option1; wait 3; press Interact; wait 2; click Option1; wait 3; press Interact; wait 3; " +
			"axis Horizontal -1 0.13; axis Vertical 1 0.8; wait 2; axis Vertical 1 0.6; wait 4; press Interact; wait 2; " +
			"axis Horizontal 1 0.6; axis Vertical -1 0.27; press Interact; wait 3; click Option1; wait 6; press Interact; wait 3"),
		(TimeOfDay.LunchTime, "axis Vertical 1 1.0; axis Horizontal -1 2.75; axis Vertical 1 0.5; wait 2; axis Horizontal 1 0.62; " +
			"axis Vertical 1 0.6; wait 4.5; click Option2; wait 2; axis Horizontal 1 0.9; axis Vertical -1 0.12; " + string.Format(Action, 1) +
			"axis Horizontal 1 1.05; axis Vertical -1 0.48; wait 0.3; " + string.Format(Action, 1) + "wait 1"),
		(TimeOfDay.LunchTime, "axis Horizontal -1 0.01; axis Vertical 1 0.47; wait 0.3; axis Horizontal -1 1.95; axis Vertical -1 0.02; wait 0.3; " +
			"axis Vertical 1 0.6; wait 2; axis Horizontal -1 1.86; axis Vertical -1 0.04; wait 0.3; axis Vertical 1 0.6; wait 2; " +
			"axis Horizontal 1 3.72; axis Vertical -1 0.04; wait 0.3; axis Vertical 1 0.6; wait 2; axis Horizontal 1 0.62; axis Vertical -1 0.04; wait 0.3; " +
			"axis Vertical 1 0.6; wait 2; axis Horizontal 1 0.23; axis Vertical -1 0.74; wait 0.3; axis Vertical 1 0.3; wait 0.3; " +
			"press Interact; wait 3; click Option4; wait 3; press Interact; wait 5; press Interact; wait 4; click Option1; wait 3; click Option1; wait 3"),
		(TimeOfDay.RecessTime, "press Interact; wait 4; press Interact; wait 8"),
		(TimeOfDay.RecessTime, "axis Horizontal 1 1.72; axis Vertical -1 0.41; wait 0.3; press Interact; wait 3; press Interact; wait 8"),
		(TimeOfDay.RecessTime, "axis Horizontal -1 2.35; press Interact; wait 5; click Option4; wait 6; press Interact; wait 1; " +
			"axis Vertical 1 0.85; axis Horizontal 1 1.08; axis Vertical -1 0.03; press Interact; wait 5; click Option2; wait 2"),
	};

	[Fact]
	public void BillysMissionRunsFromTheTitleOnTypedInputToRecessAfterTheReveal() {
		// The slot a player has after the missions that give the plushie, the bomb and the remote.
		Harness.FreshData();
		Host.Reset();
		SaveLoadFile.SaveKG2(new SaveData(0) { newFile = false, itemTutorial = true, toldAboutDeck = true, Day = 4,
			UnlockedPlushie = true, UnlockedBomb = true, UnlockedRemote = true }, 0);
		Harness.Begin("TitleScreenKG2", true);
		string screen = "";
		foreach (var step in BillysMission) {
			screen = Harness.Type(step.commands);
			Assert.True(SceneManager.GetSceneByName(step.t.ToString()).isLoaded && step.t == Harness.Time, step.commands + "\n" + screen);
		}
		// As far as the mission runs today: recess in Nugget's cave, with the flags and items of the steps before it, Nugget
		// down with the player and the teacher dead in the girls' bathroom.
		foreach (Flag f in new[] { Flag.BillyStartedMission, Flag.BillyRecruitedBuggs, Flag.BillyRecruitedCindy, Flag.BillyStartedMorningTime,
			Flag.BillyGaveCarlaBomb, Flag.BillyGaveNuggetDiggingEquipment, Flag.BillyKilledApplegate, Flag.BillyLeftDevice, Flag.BillyRevealed })
			Assert.True(Harness.Env.ContainsFlag(f), f.ToString());
		foreach (Item i in new[] { Item.UltraBomb, Item.PennyController, Item.JackHammer, Item.JeromeBomb })
			Assert.False(Harness.Env.HasItem(i), i.ToString());
		Nugget nugget = Object.FindObjectOfType<Nugget>();
		Assert.True(nugget.dialogue.currentConversation == 20);
		Assert.True(Object.FindObjectOfType<Teacher>().GetCurrentRoom() == Room.BathroomGirl);
		Assert.True(Object.FindObjectOfType<Billy>().GetCurrentRoom() == Room.NuggetCave && Object.FindObjectOfType<Lily>().GetCurrentRoom() == Room.NuggetCave);
		Penny penny = Object.FindObjectOfType<Penny>();
		Assert.True(penny.GetCurrentRoom() == Room.NuggetCave && penny.dialogue.currentConversation == 10);
		Assert.True(EnvironmentController.currentRoom == Room.NuggetCave && nugget.GetCurrentRoom() == Room.NuggetCave);
		Assert.True(Harness.Env.ContainsFlag(Flag.NuggetDroppedNuggets) && Harness.Env.ContainsFlag(Flag.NuggetAddedCaveEvents));
		Assert.True(Harness.Errors.Length == 0, string.Join("\n", Harness.Errors));
	}
}
