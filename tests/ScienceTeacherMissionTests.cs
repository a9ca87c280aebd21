using System.Linq;
using KG2;
using UnityEngine;
using Xunit;

/// <summary>The science teacher's mission (ScienceTeacher.cs) typed from the start.</summary>
public class ScienceTeacherMissionTests {

	// The mission typed as a player would from a first start (start -- MasterScene), one step per entry, each
	// ending in the period named: the bedroom's tutorial and door; in the school yard Felix's five bucks, Cindy
	// asked for a flower, the blue and red flowers picked in the side yard (out through downstairs' side door, Bob
	// guarding the yard's way, and back by the yard's way), Ted's plan, Cindy's gum and the gum in Carla's hair, and
	// the last action spent with Felix until the principal's bell; in class Cindy's purple flower, Ted's plan and
	// Cindy's spat with Ted, out of class while the teacher is busy with it, the girls' bathroom's low vent pried off
	// into the science room and the teacher met there (the mission and the flower book, then thrown out), and two
	// actions with Felix (the spat ends on the first, Ted asks for the inhaler) until Stevie's bell; at lunch, Cindy's
	// bag taken, out by the cafeteria's exit while Carla distracts the lunch lady, the bag given to the hall monitor on
	// the stairs, the yellow flower taken from the lounge's vase (in by its door's "Go in", thrown out
	// again), three actions with
	// Cindy while the teacher walks off, the last on Billy's box underground (by the recess yard and the tunnel from
	// Nugget's cave, the janitor's closet locked); at recess the green flower dug from the dumpster and the last
	// action with Felix until the teacher's bell, where the lab fee is paid; in support, started in the science
	// room, the plant fetched and fed the five flowers in the book's order, the A+; the end-day panel; back to the
	// bedroom.
	public static readonly (TimeOfDay t, string commands)[] ScienceTeachersMission = {
		(TimeOfDay.SchoolYardTime, "wait 5; press Interact; wait 3; press Interact; wait 3; press Interact; wait 1; click Back; wait 3; " +
			"press Interact; wait 2; axis Vertical 1 0.75; press Interact; wait 3; press Interact; wait 8"),
		(TimeOfDay.SchoolYardTime, "axis Horizontal 1 0.55; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; " +
			"press Interact; wait 2; axis Horizontal -1 1.15; axis Vertical -1 0.9; press Interact; wait 3; " +
			"press Interact; wait 3; press Interact; wait 2; axis Vertical 1 0.5; axis Horizontal -1 1.27; axis Vertical 1 1.9; wait 3; " +
			"axis Vertical -1 1.29; axis Horizontal 1 4; press Interact; wait 3; click Option1; wait 3"),
		(TimeOfDay.SchoolYardTime, "axis Horizontal -1 2.58; axis Vertical -1 0.5; press Interact; wait 3; press Interact; wait 4; " +
			"axis Horizontal 1 0.2; press Interact; wait 3; press Interact; wait 4; axis Vertical -1 0.7; " +
			"axis Horizontal -1 1; wait 3; axis Vertical 1 0.7; axis Horizontal -1 3.75; axis Vertical -1 1.15; press Interact; wait 3; " +
			"press Interact; wait 3; press Interact; wait 4; axis Vertical 1 0.42; axis Horizontal 1 2.4; press Interact; wait 3; " +
			"press Interact; wait 3; axis Horizontal -1 2.4; axis Vertical -1 0.42; press Interact; wait 3; press Interact; wait 3; " +
			"press Interact; wait 6; press Interact; wait 5; press Interact; wait 6; press Interact; wait 3"),
		(TimeOfDay.MorningTime, "axis Vertical 1 1.14; axis Horizontal 1 2.55; axis Vertical -1 0.5; press Interact; wait 3; down; down; press Interact; " +
			"wait 3; press Interact; wait 5; press Interact; wait 8"),
		(TimeOfDay.MorningTime, "press Interact; wait 2; axis Horizontal -1 0.63; axis Vertical -1 0.94; press Interact; wait 3; " +
			"press Interact; wait 4; press Interact; wait 2; axis Vertical 1 0.5; axis Horizontal -1 1.26; axis Vertical -1 0.5; " +
			"press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; axis Vertical 1 0.5; axis Horizontal 1 1.26; " +
			"axis Vertical -1 0.5; press Interact; wait 3; press Interact; wait 4; press Interact; wait 3; press Interact; wait 3; " +
			"press Interact; wait 3; press Interact; wait 3; axis Vertical 1 1.4; axis Horizontal -1 1.26; axis Vertical 1 0.6; wait 3; " +
			"axis Horizontal -1 0.63; axis Vertical 1 0.6; wait 3; axis Horizontal 1 1.26; axis Vertical 1 0.6; wait 3; " +
			"axis Vertical -1 1.3; axis Horizontal 1 4.2; press Interact; wait 3; press Interact; wait 3; press Interact; wait 4"),
		(TimeOfDay.MorningTime, "axis Horizontal -1 2.52; axis Vertical -1 1.4; press Interact; wait 3; press Interact; wait 3; press Interact; " +
			"wait 3; press Interact; wait 4; axis Horizontal -1 0.63; axis Vertical 1 0.6; wait 3; axis Horizontal 1 0.63; " +
			"axis Vertical 1 0.6; wait 3; axis Horizontal 1 2.44; axis Vertical -1 0.5; press Interact; wait 3; " +
			"press Interact; wait 4"),
		(TimeOfDay.LunchTime, "press Interact; wait 3; press Interact; wait 5; press Interact; wait 4; press Interact; wait 3; " +
			"press Interact; wait 5; press Interact; wait 8"),
		(TimeOfDay.LunchTime, "axis Horizontal 1 0.32; axis Vertical -1 0.92; press Interact; wait 3; click Option3; wait 3; press Interact; wait 2; " +
			"axis Horizontal -1 0.32; press Interact; wait 3; click Option3; wait 3; press Interact; wait 4; press Interact; wait 2; " +
			"axis Vertical 1 1.23; axis Horizontal -1 1.88; axis Vertical 1 0.55; wait 3; click Option1; wait 3; " +
			"axis Horizontal -1 1.26; axis Vertical 1 0.6; wait 4; click Option6; wait 3; click Option1; wait 4; press Interact; wait 2; " +
			"axis Vertical 1 0.3; wait 2; " +
			"axis Horizontal 1 1.89; axis Vertical 1 0.6; wait 3; press Interact; wait 5; press Interact; wait 2; axis Horizontal 1 0.24; " +
			"axis Vertical -1 0.5; press Interact; wait 3; press Interact; wait 4; press Interact; wait 4"),
		(TimeOfDay.LunchTime, "axis Horizontal 1 0.32; axis Vertical -1 0.92; press Interact; wait 3; press Interact; wait 4; " +
			"press Interact; wait 3; press Interact; wait 8; press Interact; wait 3; press Interact; wait 8; " +
			"axis Vertical 1 1.0; axis Horizontal -1 1.58; axis Vertical 1 0.9; wait 3; axis Horizontal 1 1.24; axis Vertical 1 0.6; wait 3"),
		(TimeOfDay.RecessTime, "axis Horizontal 1 3.9; axis Vertical -1 1.3; press Interact; wait 3; axis Horizontal -1 2.57; axis Vertical -1 0.5; " +
			"press Interact; wait 3; press Interact; wait 5; press Interact; wait 8"),
		(TimeOfDay.SupportTime, "axis Horizontal -1 1.26; axis Vertical 1 0.9; wait 3; axis Horizontal 1 0.24; axis Vertical -1 0.5; " +
			"press Interact; wait 3; down; press Interact; wait 4; press Interact; wait 3; down; press Interact; wait 4; " +
			"press Interact; wait 3; down; press Interact; wait 4; press Interact; wait 3; press Interact; wait 4; " +
			"axis Horizontal -1 0.25; axis Vertical 1 0.9; wait 3; axis Horizontal -1 0.63; axis Vertical -1 1.45; " +
			"press Interact; wait 3; press Interact; wait 5; down; press Interact; wait 8"),
		(TimeOfDay.SupportTime, "wait 3; press Interact; wait 3; press Interact; wait 8"),
		(TimeOfDay.SupportTime, "press Interact; wait 4; axis Vertical 1 0.5; axis Horizontal 1 1.28; press Interact; wait 3; press Interact; wait 4; press Interact; " +
			"wait 3; press Interact; wait 3; press Interact; wait 4; press Interact; wait 3; press Interact; wait 3; " +
			"press Interact; wait 4; press Interact; wait 3; press Interact; wait 3; press Interact; wait 4; " +
			"press Interact; wait 3; press Interact; wait 3; press Interact; wait 6"),
		(TimeOfDay.EndTime, "press Interact; wait 3; press Interact; wait 3; press Interact; wait 8; wait 25"),
		(TimeOfDay.BedroomTime, "submit; wait 3; submit; wait 5"),
	};

	[Fact]
	public void ScienceTeachersMissionRunsFromTheStartOnTypedInput() {
		Harness.Begin("MasterScene");
		string screen = "";
		foreach (var step in ScienceTeachersMission) {
			if (step.t == TimeOfDay.BedroomTime) {
				// The end-day panel names the reward and the achievement is given.
				Assert.Contains("EndDayPanel/UnlockedItem/Text: \"Unlocked: A+\"", screen);
				foreach (Flag f in new[] { Flag.DannerStartedMission, Flag.DannerCollectedAllFlowers, Flag.PaidLabFee, Flag.FedGreenFlower })
					Assert.True(Harness.Env.ContainsFlag(f), f.ToString());
				Assert.False(Harness.Env.ContainsFlag(Flag.FailedFlower));
				Assert.Equal(Item.APlus, Harness.Env.unlockedItem);
				Assert.Contains("Achievement unlocked: DannerMission", Host.Log);
			}
			screen = Harness.Type(step.commands);
			Assert.True(step.t == Harness.Time, step.commands + "\n" + screen);
		}
		Assert.True(SaveLoadFile.LoadKG2(0).UnlockedAPlus);
		Assert.True(Harness.Errors.Length == 0, string.Join("\n", Harness.Errors));
	}
}
