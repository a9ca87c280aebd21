using System.Linq;
using KG2;
using UnityEngine;
using Xunit;

/// <summary>Carla's mission typed from the title screen.</summary>
public class CarlaMissionTests {

	// Carla's mission typed as a player would, one step per entry, each ending in the period named. The mission map
	// opens it only once the A+, the laser cutter and the plushie are unlocked, so the test starts from slot 1 saved
	// with them through SaveLoadFile: the title, slot 1 and its play button; in the bedroom the tutorial and the mission
	// map, Carla's mission open; the door; in the schoolyard Felix's five bucks, then Carla takes the player into the
	// smart class; upstairs Stevie told "Make me", the soda machine's coin return's coupon made a pass book at the
	// machine and the hall monitor's "I'll go back out" (no action spent), then five actions are spent with Carla
	// until the principal's bell; the morning in the science classroom:
	// the teacher's greeting, Carla's plan, an action that starts the test, her side yard key, an action after which she
	// asks to be walked out, the teacher letting them out, the hall monitor upstairs, the stairs down where she talks
	// and Stevie's trigger where she runs back up (study hall at recess), back to her by the girls' bathroom's low vent (its
	// cover pried off with an action; the science door stays locked) and the last action until the bell; at lunch Jerome
	// hands over his bomb, robotics is signed up on the sheet (so the press is in the lab at support), then five actions
	// on the box in the underground (by the recess yard and the tunnel from Nugget's cave, the closet locked) until the bell; at recess the teacher at the recess yard's door, asked
	// "Can I go to the bathroom?", takes the pass book for a bathroom pass and lets the player out to the cafeteria, Stevie
	// shown it there, the
	// science teacher finds the player not on his study hall list (just passing through), she follows the player out of study hall to the
	// janitor's closet, takes his toilet paper downstairs, meets the player upstairs after an action with the hall
	// monitor and goes back to her seat, actions with the hall monitor and the last with Felix in the recess yard, where the
	// teacher's bell takes the lab fee; support in the science room: the bomb handed to Carla, which Cindy grabs and plugs in (the lights go out for two actions), taken back from Cindy's body, its
	// fuse pulled by Carla and crushed in the press, then actions with Carla until the bell; after school her ultra
	// bomb and the end-day panel; back to the bedroom.
	public static readonly (TimeOfDay t, string commands)[] CarlasMission = {
		(TimeOfDay.BedroomTime, "wait 1.5; submit; wait 0.5; submit; wait 0.3; submit; wait 5; press Interact; wait 3; press Interact; wait 3; press Interact; wait 1; hover Mission7; wait 0.5"),
		(TimeOfDay.SchoolYardTime, "click Back; wait 3; press Interact; wait 2; axis Vertical 1 0.75; press Interact; wait 3; press Interact; wait 8"),
		(TimeOfDay.SchoolYardTime, "axis Horizontal 1 0.55; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; press Interact; wait 2; " +
			"axis Horizontal -1 1.41; axis Vertical -1 0.9; press Interact; wait 3; press Interact; wait 3; press Interact; wait 2"),
		(TimeOfDay.MorningTime, "axis Horizontal -1 0.97; axis Vertical 1 1.8; wait 3; axis Horizontal 1 0.62; axis Vertical 1 0.6; wait 3; " +
			"wait 2; click UI/DialogueOptionsPanel/Option2; wait 3; press Interact; wait 5; wait 2; press Interact; wait 3; " +
			"axis Vertical -1 0.2; axis Horizontal 1 4; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; " +
			"axis Horizontal -1 0.5; axis Vertical 1 0.32; axis Horizontal 1 0.3; press Interact; wait 3; click UI/DialogueOptionsPanel/Option4; wait 3; " +
			"click UI/DialogueOptionsPanel/Option2; wait 3; press Interact; wait 3; " +
			"axis Vertical -1 1.2; axis Horizontal -1 1.5; press Interact; wait 3; click UI/DialogueOptionsPanel/Option4; wait 3; wait 1; " +
			"axis Horizontal 1 0.99; axis Vertical -1 1.45; " +
			string.Concat(Enumerable.Repeat("press Interact; wait 3; press Interact; wait 5; ", 5)) + "press Interact; wait 8"),
		(TimeOfDay.LunchTime, "press Interact; wait 2; axis Horizontal -1 1.83; axis Vertical -1 0.3; press Interact; wait 3; press Interact; wait 3; " +
			"press Interact; wait 2; press Interact; wait 3; press Interact; wait 5; press Interact; wait 3; press Interact; wait 3; " +
			"axis Vertical 1 0.84; axis Horizontal 1 2.61; press Interact; wait 3; down; press Interact; wait 3; press Interact; wait 2; " +
			"press Interact; wait 3; press Interact; wait 5; press Interact; wait 3; " +
			"axis Vertical 1 0.5; axis Horizontal -1 2.7; axis Vertical 1 0.5; wait 3; press Interact; wait 3; " +
			"axis Vertical -1 0.2; wait 3; press Interact; wait 3; axis Horizontal -1 0.62; axis Vertical 1 0.9; wait 3; " +
			"press Interact; wait 2; axis Vertical -1 0.4; wait 3; press Interact; wait 5; press Interact; wait 3; " +
			"axis Vertical 1 0.9; wait 3; axis Vertical -1 0.2; axis Horizontal 1 1.26; axis Vertical 1 0.6; wait 3; axis Vertical -1 1.4; " +
			"axis Horizontal 1 4; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; wait 3; press Interact; wait 5; " +
			"axis Vertical -1 1.42; axis Horizontal -1 1.97; press Interact; wait 3; press Interact; wait 5; press Interact; wait 8"),
		(TimeOfDay.RecessTime, "press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; " +
			"axis Horizontal -1 0.38; press Interact; wait 3; click UI/DialogueOptionsPanel/Option3; wait 3; axis Horizontal 1 0.4; " +
			"axis Vertical 1 0.45; axis Horizontal -1 1.26; axis Vertical 1 0.5; wait 3; axis Horizontal 1 1.24; axis Vertical 1 0.6; wait 3; " +
			"axis Horizontal 1 3.9; axis Vertical -1 1.3; press Interact; wait 3; axis Horizontal -1 2.57; axis Vertical -1 0.5; " +
			string.Concat(Enumerable.Repeat("press Interact; wait 3; press Interact; wait 4; ", 5)) + "press Interact; wait 8"),
		(TimeOfDay.SupportTime, "axis Vertical 1 0.45; axis Horizontal -1 1.88; axis Vertical 1 0.5; wait 3; click UI/DialogueOptionsPanel/Option2; wait 3; " +
			"press Interact; wait 3; press Interact; wait 3; axis Horizontal -1 0.62; " +
			"axis Vertical 1 0.5; wait 3; click UI/DialogueOptionsPanel/Option2; wait 3; press Interact; wait 2; axis Vertical 1 0.5; wait 3; " +
			"axis Horizontal -1 0.62; axis Vertical 1 0.5; wait 3; press Interact; wait 3; press Interact; wait 3; " +
			"axis Horizontal 1 2.6; axis Vertical -1 1.2; press Interact; wait 3; press Interact; wait 4; axis Vertical 1 1.2; axis Horizontal -1 2.5; " +
			"axis Vertical 1 0.5; wait 3; axis Horizontal 1 3.1; axis Vertical 1 0.5; wait 3; wait 3; press Interact; wait 4; " +
			"axis Vertical 1 0.5; wait 3; press Interact; wait 3; axis Horizontal -1 3.7; axis Vertical 1 0.5; wait 3; axis Vertical -1 1.4; " +
			"press Interact; wait 3; press Interact; wait 4; press Interact; wait 6; press Interact; wait 4; press Interact; " +
			"wait 3; press Interact; wait 4; press Interact; wait 3; press Interact; wait 4; press Interact; wait 3; " +
			"press Interact; wait 4; axis Vertical 1 1.9; wait 3; axis Vertical -1 0.2; axis Horizontal 1 1.26; axis Vertical 1 0.5; wait 3; " +
			"press Interact; wait 3; axis Vertical -1 0.2; axis Horizontal 1 0.63; axis Vertical 1 0.5; wait 3; axis Vertical -1 1.5; " +
			"press Interact; wait 3; press Interact; wait 5; click UI/DialogueOptionsPanel/Option2; wait 8"),
		(TimeOfDay.EndTime, "press Interact; wait 3; axis Horizontal 1 0.5; press Interact; " +
			"wait 3; press Interact; wait 8; press Interact; wait 6; press Interact; wait 3; wait 3; press Interact; wait 3; " +
			"axis Vertical 1 0.4; axis Horizontal 1 1.08; press Interact; wait 3; press Interact; wait 3; " +
			"axis Horizontal -1 1.08; axis Vertical -1 0.4; press Interact; wait 3; press Interact; wait 3; press Interact; " +
			"wait 3; axis Horizontal -1 0.2; press Interact; wait 3; press Interact; wait 3; " +
			"press Interact; wait 5; press Interact; wait 3; press Interact; wait 4; press Interact; wait 3; press Interact; " +
			"wait 3; axis Horizontal 1 0.24; axis Vertical 1 0.03; press Interact; wait 3; press Interact; wait 4; " +
			"press Interact; wait 3; press Interact; wait 4; press Interact; wait 3; press Interact; wait 4; press Interact; " +
			"wait 3; press Interact; wait 4; press Interact; wait 8; press Interact; wait 8"),
		(TimeOfDay.EndTime, "wait 10; press Interact; wait 3; press Interact; wait 3; press Interact; wait 8"),
		(TimeOfDay.BedroomTime, "submit; wait 3; submit; wait 3; submit; wait 5"),
	};

	[Fact]
	public void CarlasMissionRunsFromTheStartOnTypedInput() {
		Harness.FreshData();
		SaveLoadFile.SaveKG2(new SaveData(0) { UnlockedAPlus = true, UnlockedLaser = true, UnlockedPlushie = true }, 0);
		Harness.Begin("TitleScreenKG2", true);
		string screen = "";
		for (int i = 0; i < CarlasMission.Length; i++) {
			var step = CarlasMission[i];
			if (i > 0 && step.t == TimeOfDay.BedroomTime) {
				// The end-day panel: the mission's flags set, the ultra bomb named and its achievement.
				Assert.Contains("EndDayPanel/UnlockedItem/Text: \"Unlocked: Bomb\"", screen);
				foreach (Flag f in new[] { Flag.CarlaCompletedSchoolyard, Flag.CarlaCompletedMorningTime, Flag.TookAssessment, Flag.CarlaHasStudyHall,
						Flag.CarlaSetToiletPaper, Flag.CarlaCompletedStudyHall, Flag.PaidLabFee, Flag.CindyDead, Flag.CarlaDeactivatedBomb,
						Flag.CarlaBombPlacedInCrusher, Flag.CarlaCompletedScience })
					Assert.True(Harness.Env.ContainsFlag(f), f.ToString());
				Assert.Equal(Item.UltraBomb, Harness.Env.unlockedItem);
				Assert.Contains("CarlaMission", Steamworks.SteamUserStats.Achievements);
			}
			screen = Harness.Type(step.commands);
			Assert.True(step.t == Harness.Time, step.commands + "\n" + screen);
			if (i == 0)
				Assert.Contains("MissionMapPanel/Description: \"Help Carla with their mission.\"", screen);
		}
		Assert.True(SaveLoadFile.LoadKG2(0).UnlockedBomb);
		Assert.True(Harness.Errors.Length == 0, string.Join("\n", Harness.Errors));
	}
}
