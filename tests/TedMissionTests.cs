using System.Linq;
using KG2;
using UnityEngine;
using Xunit;

/// <summary>Ted's mission typed from the start, to the pin on the end-day panel.</summary>
public class TedMissionTests {

	// Ted's mission typed as a player would from a first start (start -- MasterScene), one step per entry, each
	// ending in the period named: the bedroom's tutorial and door; five dollars from Felix, Ted's plan, Cindy's gum
	// and the gum in Carla's hair; hanging out with Ted until the principal's bell; in class Ted's plan, Cindy's spat
	// with Ted, Ozzy's inhaler from his cubby while the teacher is busy and Ted's report, until Stevie's bell; at lunch
	// Ted's wait for Ozzy, the bathroom door jammed, chemistry on the lab sheet and the last action on Billy's box (by
	// the recess yard and the tunnel from Nugget's cave, the janitor's closet locked); at recess Ozzy's search, Ted following to
	// Carla on the trampoline for her screwdriver, Ted keeping Monty busy while his wheelchair is unscrewed, Carla's locker and the spare inhaler, Ted until the teacher's bell and the lab fee paid to him, which
	// starts support in the chemistry lab (Teacher.CheckPaidLab), where Ozzy's asthma finds no inhaler, the lab until the bell; the closing talk with Ted's pin and
	// the end-day panel; its pages to the bedroom.
	public static readonly (TimeOfDay t, string commands)[] TedsMission = {
		(TimeOfDay.SchoolYardTime, "wait 5; press Interact; wait 3; press Interact; wait 3; press Interact; wait 1; click Back; wait 3; " +
			"press Interact; wait 2; axis Vertical 1 0.75; press Interact; wait 3; press Interact; wait 8"),
		(TimeOfDay.SchoolYardTime, "axis Horizontal 1 0.55; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; " +
			"press Interact; wait 2; axis Horizontal -1 0.55; axis Horizontal -1 1.85; axis Vertical -1 0.9; " +
			"press Interact; wait 3; press Interact; wait 3; press Interact; wait 4; axis Vertical 1 0.42; " +
			"axis Horizontal 1 2.4; press Interact; wait 3; press Interact; wait 3; axis Horizontal -1 2.4; " +
			"axis Vertical -1 0.42; press Interact; wait 3; press Interact; wait 3; press Interact; wait 6; " +
			"press Interact; wait 5; press Interact; wait 6; press Interact; wait 3"),
		(TimeOfDay.MorningTime, "press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; " +
			"press Interact; wait 6; press Interact; wait 3; press Interact; wait 8; press Interact; wait 8"),
		(TimeOfDay.MorningTime, "press Interact; wait 2; axis Horizontal -1 1.85; axis Vertical -1 0.9; press Interact; wait 5; " +
			"press Interact; wait 2; axis Horizontal 1 1.25; press Interact; wait 3; press Interact; wait 4; " +
			"press Interact; wait 3; press Interact; wait 3; press Interact; wait 4; press Interact; wait 4; " +
			"press Interact; wait 2; axis Vertical 1 0.9; axis Horizontal 1 0.53; press Interact; wait 3; " +
			"press Interact; wait 3; axis Horizontal -1 1.58; axis Vertical -1 0.2; press Interact; wait 3; " +
			"press Interact; wait 6; press Interact; wait 8; press Interact; wait 3"),
		(TimeOfDay.LunchTime, "axis Vertical -1 0.12; press Interact; wait 3; press Interact; wait 4; press Interact; wait 3; " +
			"press Interact; wait 6; press Interact; wait 8"),
		(TimeOfDay.LunchTime, "wait 3; press Interact; wait 2; axis Vertical -1 0.8; axis Horizontal -1 0.17; press Interact; wait 3; " +
			"press Interact; wait 4; press Interact; wait 3; press Interact; wait 4; press Interact; wait 3; " +
			"press Interact; wait 4; press Interact; wait 3; press Interact; wait 8; press Interact; wait 3; " +
			"press Interact; wait 3; press Interact; wait 2; axis Vertical 1 0.82; axis Horizontal -1 0.28; " +
			"press Interact; wait 3; press Interact; wait 2; axis Horizontal -1 1.25"),
		(TimeOfDay.RecessTime, "axis Horizontal 1 0.45; axis Vertical 1 0.9; wait 3; axis Horizontal 1 1.24; axis Vertical 1 0.6; " +
			"wait 3; axis Horizontal 1 3.9; axis Vertical -1 1.3; press Interact; wait 3; " +
			"axis Horizontal -1 2.57; axis Vertical -1 0.5; press Interact; wait 3; press Interact; wait 5; press Interact; wait 8; " +
			"press Interact; wait 3"),
		(TimeOfDay.RecessTime, "axis Horizontal -1 1.56; axis Vertical -1 0.9; press Interact; wait 6; press Interact; wait 2; " +
			"axis Vertical 1 0.3; axis Horizontal 1 0.35; axis Vertical 1 0.78; axis Horizontal -1 0.25; press Interact; wait 3; " +
			"press Interact; wait 3; axis Horizontal 1 0.05; press Interact; wait 4; press Interact; wait 5; " +
			"axis Vertical -1 0.6; axis Horizontal 1 2.6; axis Vertical 1 0.4; axis Horizontal 1 0.05; press Interact; wait 3; press Interact; wait 4; " +
			"press Interact; wait 2; axis Vertical 1 0.4; axis Horizontal -1 2.68; axis Vertical -1 0.2; axis Horizontal -1 0.05; press Interact; wait 4; " +
			"press Interact; wait 3; axis Horizontal 1 0.3; axis Vertical -1 0.6; axis Horizontal 1 2.7; axis Vertical 1 0.4; axis Horizontal 1 0.1; press Interact; wait 3; " +
			"press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; axis Horizontal -1 1.53; " +
			"axis Vertical -1 0.7; press Interact; wait 3; press Interact; wait 3"),
		(TimeOfDay.SupportTime, "press Interact; wait 3; press Interact; wait 4; press Interact; wait 3; press Interact; wait 4; " +
			"press Interact; wait 3; press Interact; wait 6; click UI/DialogueOptionsPanel/Option2; wait 8"),
		(TimeOfDay.SupportTime, "wait 3; press Interact; wait 2; axis Vertical -1 0.48; axis Horizontal 1 0.8; press Interact; wait 3; " +
			"press Interact; wait 4; press Interact; wait 3; press Interact; wait 4; press Interact; wait 3; press Interact; wait 3; " +
			"press Interact; wait 3; axis Vertical 1 0.25; axis Horizontal -1 0.05; " +
			string.Concat(Enumerable.Repeat("press Interact; wait 3; press Interact; wait 3; ", 3)) + "press Interact; wait 3; press Interact; wait 3"),
		(TimeOfDay.EndTime, "axis Horizontal -1 0.117; axis Vertical 1 0.4; press Interact; wait 3; " +
			"press Interact; wait 4; press Interact; wait 3; press Interact; wait 4; press Interact; wait 3; " +
			"press Interact; wait 4; press Interact; wait 3; press Interact; wait 6; press Interact; wait 8; wait 12"),
		(TimeOfDay.EndTime, "press Interact; wait 3; press Interact; wait 5; press Interact; wait 3; press Interact; wait 8"),
		(TimeOfDay.BedroomTime, "submit; wait 3; submit; wait 3; submit; wait 5"),
	};

	[Fact]
	public void TedsMissionRunsFromTheStartOnTypedInput() {
		Harness.Begin("MasterScene");
		string screen = "";
		foreach (var step in TedsMission) {
			if (step.t == TimeOfDay.BedroomTime) {
				// The end-day panel: every flag of the mission set, the reward named and its achievement.
				Assert.Contains("EndDayPanel/UnlockedItem/Text: \"Unlocked: Pin\"", screen);
				foreach (Flag f in new[] { Flag.TedStartedMission, Flag.TedStuckGum, Flag.TedCompletedSchoolYard, Flag.TedStartedMorningTime,
						Flag.TookInhaler, Flag.TedCompletedMorningTime, Flag.TedStartedLunch, Flag.BlockedOzzyFromBathroom, Flag.TedCompletedLunch,
						Flag.ChangeToChemistry, Flag.UnscrewedMontyWheelchair, Flag.TookSecondInhaler, Flag.TedCompletedRecess, Flag.PaidLabFee,
						Flag.OzzyDead, Flag.CompletedTed })
					Assert.True(Harness.Env.ContainsFlag(f), f.ToString());
				Assert.Equal(Item.ApplesoftPin, Harness.Env.unlockedItem);
				Assert.Contains("TedMission", Steamworks.SteamUserStats.Achievements);
			}
			screen = Harness.Type(step.commands);
			Assert.True(step.t == Harness.Time, step.commands + "\n" + screen);
		}
		Assert.True(SaveLoadFile.LoadKG2(0).UnlockedPin);
		Assert.True(Harness.Errors.Length == 0, string.Join("\n", Harness.Errors));
	}
}
