using System.Linq;
using KG2;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Buggs's mission, typed from the title screen to the laser cutter.</summary>
public class BuggsMissionTests {

	// Buggs's mission typed as a player would (TitleScreenKG2, slot 1 saved with the tool belt and the A+, which open the
	// mission on the map), one step per entry, each ending in the period named: the title, the slot, the bedroom's
	// mission map on Buggs and the door; in the school yard Felix's five dollars, then Buggs's plan and four actions
	// with him until the principal's bell; in class Buggs calls Penny over, hides his knife and lighter with the player
	// through her check and wants her file, three more actions until Stevie's bell; at lunch Buggs's food fight, the
	// magnet lab signed up on the way out by the cafeteria doors (the lunch lady gone to the office), the office door
	// pushed open in the fight, the principal and the lunch lady called out of the office, Penny's disk printed on his
	// computer, out by the bolted door up to the hall, the girls' room vent upstairs pried off, back in by the hall's
	// cafeteria door (the lunch lady, back, keeps the doors out shut) and her file given to Buggs for his walkie-talkie,
	// the last action with him, which rings the bell; at recess Monty's magnet heard over the walkie, four
	// actions with Buggs until the bell and the lab fee paid to the teacher, which opens support; at support the magnet
	// lab in the science room, where the paid fee starts the player (Teacher.CheckPaidLab): the teacher's lab work sends Buggs and Carla to her locker upstairs, Penny asks after
	// him and is kept busy with her magnet, the locker's trigger gives the gear, back into the lab by the girls' room
	// vent (the science door stays locked), the gear put in the magnet pulls
	// Penny's head off, the teacher leaves on his jetpack and Buggs takes her parts; at the end of the day his laser
	// cutter on the end-day panel, then the panel's continue, which saves the slot.
	public static readonly (TimeOfDay t, string commands)[] BuggsMission = {
		(TimeOfDay.SchoolYardTime, "wait 1.5; submit; wait 0.5; submit; wait 0.3; submit; wait 1.2; wait 5; " +
			"axis Horizontal 1 1.05; axis Vertical 1 0.45; press Interact; wait 2; press Interact; wait 0.5; down; wait 0.3; " +
			"press Pause; wait 0.5; axis Horizontal -1 1.05; axis Vertical 1 0.5; press Interact; wait 3; press Interact; wait 8"),
		(TimeOfDay.MorningTime, "axis Horizontal 1 0.57; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; " +
			"press Interact; wait 2; axis Horizontal -1 0.55; axis Vertical -1 0.88; " +
			string.Concat(Enumerable.Repeat("press Interact; wait 4; press Interact; wait 3; press Interact; wait 3; ", 4)) +
			"wait 3; press Interact; wait 4; press Interact; wait 3; press Interact; wait 4; press Interact; wait 4; press Interact; wait 8"),
		(TimeOfDay.LunchTime, "axis Vertical -1 0.88; press Interact; wait 4; press Interact; wait 4; press Interact; wait 6; " +
			"press Interact; wait 3; press Interact; wait 3; press Interact; wait 4; press Interact; wait 3; press Interact; wait 8; " +
			"press Interact; wait 4; press Interact; wait 4; " +
			string.Concat(Enumerable.Repeat("press Interact; wait 4; press Interact; wait 3; press Interact; wait 3; ", 3)) +
			"press Interact; wait 8"),
		(TimeOfDay.LunchTime, "press Interact; wait 8; press Interact; wait 6; press Interact; wait 4; press Interact; wait 4; " +
			"press Interact; wait 4; press Interact; wait 4; press Interact; wait 6; press Interact; wait 8; " +
			"axis Vertical 1 0.88; axis Horizontal -1 1.9; press Interact; wait 4; down; press Interact; wait 3; " +
			"axis Vertical 1 0.5; axis Horizontal -1 1.6; axis Vertical 1 0.5; wait 3; press Interact; wait 3; axis Horizontal 1 1.3; axis Vertical 1 0.5; " +
			"wait 7; press Interact; wait 4; press Interact; wait 4; press Interact; wait 4; press Interact; wait 8; press Interact; wait 6; " +
			"axis Horizontal 1 1.38; axis Vertical -1 0.76; press Interact; wait 5; press Interact; wait 6; press Interact; wait 3; " +
			"axis Vertical 1 0.28; axis Horizontal -1 1.1; press Interact; wait 4; press Interact; wait 4; " +
			"axis Horizontal 1 0.43; press Interact; wait 4; press Interact; wait 3; " +
			"axis Horizontal 1 3.0; axis Vertical 1 0.6; axis Horizontal 1 0.05; press Interact; wait 3; press Interact; wait 4; " +
			"axis Horizontal -1 1.57; axis Vertical 1 0.5; wait 3; axis Vertical -1 1.3; axis Horizontal 1 3.98; press Interact; wait 3; press Interact; wait 8; " +
			"axis Horizontal -1 3.98; axis Vertical 1 1.6; wait 3; axis Horizontal -1 1.26; axis Vertical 1 0.5; wait 3; " +
			"axis Horizontal 1 1.26; axis Vertical 1 0.5; wait 3; press Interact; wait 4; " +
			"axis Horizontal 1 0.65; axis Vertical -1 0.94; press Interact; wait 4; press Interact; wait 6; press Interact; wait 3; " +
			"wait 5"),
		(TimeOfDay.RecessTime, "press Interact; wait 4; press Interact; wait 4; press Interact; wait 8; press Interact; wait 8"),
		(TimeOfDay.SupportTime, "axis Vertical -1 1.0; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; " +
			"press Interact; wait 3; press Interact; wait 2; axis Horizontal 1 0.6; press Interact; wait 3; " +
			"press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; " +
			"press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; " +
			"press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; " +
			"click UI/DialogueOptionsPanel/Option2; wait 5"),
		(TimeOfDay.EndTime, "press Interact; wait 4; press Interact; wait 4; press Interact; wait 1; " +
			"press Interact; wait 4; press Interact; wait 4; axis Horizontal 1 1.075; axis Vertical -1 0.383; press Interact; wait 3; " +
			"press Interact; wait 2; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; press Interact; wait 2; " +
			"press Interact; wait 5; press Interact; wait 3; press Interact; wait 3; " +
			"axis Vertical 1 0.3; axis Horizontal -1 1.25; axis Vertical 1 1.6; wait 3; axis Horizontal 1 1.28; axis Vertical -1 0.15; " +
			"wait 3; press Interact; wait 3; axis Horizontal -1 0.69; axis Vertical 1 0.5; wait 3; " +
			"axis Vertical -1 1.3; axis Horizontal 1 3.98; press Interact; wait 4; axis Horizontal -1 1.66; axis Horizontal 1 0.02; " +
			"axis Vertical -1 1.39; wait 1; press Interact; wait 3; press Interact; wait 2; press Interact; wait 4; press Interact; wait 4; " +
			"press Interact; wait 3; press Interact; wait 3; press Interact; wait 10; press Interact; wait 3; press Interact; wait 3; " +
			"press Interact; wait 3; press Interact; wait 3; press Interact; wait 3"),
		(TimeOfDay.EndTime, "wait 13; press Interact; wait 3; press Interact; wait 3; press Interact; wait 8"),
		(TimeOfDay.BedroomTime, "submit; wait 3; submit; wait 3; submit; wait 5"),
	};

	[Fact]
	public void BuggsMissionRunsFromTheTitleToTheLaserCutterOnTypedInput() {
		// The slot a player has after the janitor's and the science teacher's missions.
		Harness.FreshData();
		Host.Reset();
		SaveLoadFile.SaveKG2(new SaveData(0) { newFile = false, itemTutorial = true, Day = 3, UnlockedToolBelt = true, UnlockedAPlus = true }, 0);
		Harness.Begin("TitleScreenKG2", true);
		string screen = "";
		foreach (var step in BuggsMission) {
			if (step.t == TimeOfDay.BedroomTime) {
				// The end-day panel: the mission's flags set, the laser cutter named and its achievement.
				Assert.Contains("EndDayPanel/UnlockedItem/Text: \"Unlocked: Laser Cutter\"", screen);
				foreach (Flag f in new[] { Flag.BuggsCompletedSchoolYardTime, Flag.BuggsCompletedMorningTime, Flag.BuggsReconPenny,
						Flag.BuggsFoodFight, Flag.ChangeToMagnets, Flag.BuggsCompletedLunchTime, Flag.BuggsCompletedRecessTime,
						Flag.PaidLabFee, Flag.BuggsStopPennyFromKilling, Flag.CompletedBuggs })
					Assert.True(Harness.Env.ContainsFlag(f), f.ToString());
				Assert.True(Harness.Env.HasItem(Item.LaserCutter));
				Assert.Equal(Item.LaserCutter, Harness.Env.unlockedItem);
				Assert.Contains("BuggsMission", Steamworks.SteamUserStats.Achievements);
			}
			screen = Harness.Type(step.commands);
			Assert.True(SceneManager.GetSceneByName(step.t.ToString()).isLoaded && step.t == Harness.Time, step.commands + "\n" + screen);
		}
		Assert.True(SaveLoadFile.LoadKG2(0).UnlockedLaser);
		Assert.True(Harness.Errors.Length == 0, string.Join("\n", Harness.Errors));
	}
}
