using System.Linq;
using KG2;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>The janitor's mission (src/KG2/Janitor.cs and the characters its steps name), typed from the start.</summary>
public class JanitorMissionTests {

	// The janitor's mission typed as a player would from a first start (start -- MasterScene), one step per entry,
	// each ending in the period named: the bedroom's tutorial and door; before school upstairs Stevie told "Make me",
	// the soda machine's coupon turned into a pass book and the hall monitor's "I'll go back out" to the yard, Ted's
	// plan, Cindy's gum and the gum in Carla's hair, Felix's five bucks and three actions hanging out with him until
	// the bell; in class Ted's plan and Cindy's spat with Ted, out while the teacher is busy with it, the janitor's
	// contract (boys' room) signed by Bob (girls' room; telling the janitor costs no action), the walk down to Stevie,
	// the hall monitor sent off and Bob radioed, the last action spent downstairs where Stevie's bell rings; at lunch
	// the janitor's call, Cindy's bag, out by the yard and Nugget's cave down the tunnel and up into the closet for his
	// chainsaw, the bag given to the hall monitor on the stairs, his key lent in the girls' room (the closet locked) and
	// the chainsaw given him there, Bob's head, the closet unlocked on the way down to the last actions in Billy's box
	// underground; at recess the teacher's bathroom
	// pass out of the yard, shown to Stevie in the cafeteria, the janitor's job in the closet (Penny must fall), the toy
	// car from the classroom left on
	// the stairs, two actions with the hall monitor upstairs while Penny comes up them, the head dropped in the hole
	// and the lab fee paid at the teacher's bell; at support, started in the science room, down past the gym, Stevie's
	// body dragged to the janitor at the dumpster and his bell; the closing talk, the tool belt and the end-day panel;
	// back to the bedroom.
	public static readonly (TimeOfDay t, string commands)[] JanitorsMission = {
		(TimeOfDay.SchoolYardTime, "wait 5; press Interact; wait 3; press Interact; wait 3; press Interact; wait 1; click Back; wait 3; press Interact; " +
			"wait 2; axis Vertical 1 0.75; press Interact; wait 3; press Interact; wait 8"),
		(TimeOfDay.MorningTime, "axis Horizontal -1 1.86; axis Vertical 1 0.9; wait 3; axis Horizontal 1 0.62; axis Vertical 1 0.6; wait 3; " +
			"wait 2; click UI/DialogueOptionsPanel/Option2; wait 3; press Interact; wait 5; wait 2; press Interact; wait 3; " +
			"axis Vertical -1 0.2; axis Horizontal 1 4; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; " +
			"axis Horizontal -1 0.5; axis Vertical 1 0.32; axis Horizontal 1 0.3; press Interact; wait 3; click UI/DialogueOptionsPanel/Option4; wait 3; " +
			"click UI/DialogueOptionsPanel/Option2; wait 3; press Interact; wait 3; " +
			"axis Vertical -1 1.2; axis Horizontal -1 1.5; press Interact; wait 3; click UI/DialogueOptionsPanel/Option4; wait 3; wait 1; " +
			"axis Vertical -1 1.6; press Interact; wait 3; press Interact; wait 3; press Interact; wait 4; " +
			"axis Vertical 1 0.42; axis Horizontal 1 2.4; press Interact; wait 3; press Interact; wait 3; axis Horizontal -1 2.4; " +
			"axis Vertical -1 0.42; press Interact; wait 3; press Interact; wait 3; press Interact; wait 6; press Interact; wait 5; " +
			"press Interact; wait 6; press Interact; wait 3; axis Vertical 1 1.14; axis Horizontal 1 2.55; axis Vertical -1 0.5; " +
			"press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; press Interact; wait 2; " +
			string.Concat(Enumerable.Repeat("press Interact; wait 3; down; down; press Interact; wait 3; press Interact; wait 5; ", 3)) + "press Interact; wait 8"),
		(TimeOfDay.LunchTime, "press Interact; wait 2; axis Horizontal -1 1.89; axis Vertical -1 0.94; press Interact; wait 3; " +
			"press Interact; wait 3; press Interact; wait 3; axis Vertical 1 0.5; axis Horizontal 1 1.26; axis Vertical -1 0.5; " +
			"press Interact; wait 3; press Interact; wait 4; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; " +
			"press Interact; wait 3; press Interact; wait 3; axis Vertical 1 1.4; axis Horizontal -1 1.26; axis Vertical 1 0.6; wait 3; axis Horizontal 1 1.24; " +
			"axis Vertical 1 0.6; wait 2; press Interact; wait 2; axis Horizontal 1 0.4; axis Vertical -1 1.43; axis Horizontal -1 0.33; press Interact; " +
			"wait 3; press Interact; wait 3; press Interact; wait 3; axis Horizontal -1 0.07; axis Vertical 1 2.0; wait 2; " +
			"axis Horizontal -1 1.86; axis Vertical 1 0.6; wait 2; axis Horizontal 1 1.24; axis Vertical 1 0.6; wait 2; " +
			"axis Horizontal 1 0.4; axis Vertical -1 1.43; axis Horizontal -1 0.33; press Interact; wait 3; press Interact; " +
			"wait 3; press Interact; wait 10; press Interact; wait 3; axis Horizontal -1 0.07; axis Vertical 1 2.0; wait 2; " +
			"axis Horizontal -1 1.24; axis Vertical 1 0.6; wait 2; axis Horizontal 1 1.86; axis Vertical 1 0.6; wait 2; press Interact; wait 2; " +
			"axis Horizontal 1 0.4; axis Vertical -1 1.43; axis Horizontal -1 0.33; press Interact; wait 3; press Interact; " +
			"wait 3; press Interact; wait 8; press Interact; wait 6; press Interact; wait 3; press Interact; wait 3; " +
			"press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; press Interact; wait 6; press Interact; " +
			"wait 8"),
		(TimeOfDay.RecessTime, "wait 2; press Interact; wait 1; axis Horizontal 1 0.32; axis Vertical -1 0.94; press Interact; wait 3; " +
			"click UI/DialogueOptionsPanel/Option3; wait 3; press Interact; wait 2; axis Vertical 1 1.0; axis Horizontal -1 1.6; " +
			"axis Vertical 1 0.9; wait 2; axis Horizontal 1 1.26; axis Vertical 1 0.6; wait 2; axis Horizontal 1 4.1; axis Vertical -1 1.35; " +
			"press Interact; wait 3; axis Horizontal -1 2.8; axis Vertical 1 0.6; wait 2; axis Horizontal -1 0.38; axis Vertical -1 0.45; " +
			"press Interact; wait 3; press Interact; wait 2; axis Horizontal -1 0.23; axis Vertical 1 1.0; wait 2; press Interact; wait 3; " +
			"axis Horizontal -1 3.7; axis Vertical 1 0.3; wait 3; click UI/DialogueOptionsPanel/Option6; wait 3; press Interact; wait 3; " +
			"press Interact; wait 2; axis Vertical 1 0.3; wait 2; " +
			"axis Horizontal 1 1.24; axis Vertical 1 0.6; wait 2; axis Vertical -1 1.16; axis Horizontal 1 2.2; " +
			"press Interact; wait 3; click UI/DialogueOptionsPanel/Option4; wait 3; press Interact; wait 3; " +
			"press Interact; wait 3; press Interact; wait 3; press Interact; wait 12; press Interact; wait 3; axis Vertical 1 1.0; " +
			"axis Horizontal -1 2.22; axis Vertical 1 0.6; wait 2; axis Horizontal -1 1.24; axis Vertical 1 0.6; wait 2; " +
			"axis Horizontal 1 3.3; axis Vertical -1 0.3; press Interact; wait 3; press Interact; wait 3; " +
			"axis Horizontal 1 0.62; axis Vertical 1 0.6; wait 2; " +
			"axis Horizontal 1 0.23; axis Vertical -1 0.45; press Interact; wait 3; press Interact; wait 4; press Interact; " +
			"wait 3; press Interact; wait 4; press Interact; wait 3; press Interact; wait 4; press Interact; wait 3; " +
			"press Interact; wait 4; press Interact; wait 8"),
		(TimeOfDay.SupportTime, "axis Vertical 1 0.5; axis Horizontal -1 1.86; axis Vertical 1 0.5; wait 2; click UI/DialogueOptionsPanel/Option2; " +
			"wait 3; press Interact; wait 3; press Interact; wait 2; axis Horizontal -1 0.62; " +
			"axis Vertical 1 0.6; wait 3; click UI/DialogueOptionsPanel/Option2; wait 3; press Interact; wait 2; axis Vertical 1 0.5; wait 2; " +
			"axis Horizontal 1 2.08; axis Vertical -1 0.3; press Interact; wait 2; axis Horizontal 1 0.4; " +
			"axis Vertical -1 1.43; axis Horizontal -1 0.33; press Interact; wait 5; press Interact; wait 5; press Interact; " +
			"wait 4; press Interact; wait 2; axis Horizontal -1 0.07; axis Vertical 1 2.0; wait 2; press Interact; wait 2; axis Horizontal -1 3.1; " +
			"axis Vertical 1 0.6; wait 2; axis Horizontal 1 0.43; axis Vertical -1 0.5; press Interact; wait 3; press Interact; " +
			"wait 2; axis Horizontal -1 0.43; axis Vertical 1 1.0; wait 2; axis Horizontal -1 0.62; axis Vertical -1 0.5; " +
			"press Interact; wait 3; press Interact; wait 3; axis Vertical 1 1.0; wait 2; axis Horizontal 1 0.4; " +
			"axis Vertical -1 1.43; axis Horizontal -1 0.33; press Interact; wait 3; press Interact; wait 4; press Interact; " +
			"wait 3; press Interact; wait 8; press Interact; wait 2; axis Horizontal -1 0.07; axis Vertical 1 2.0; wait 2; " +
			"axis Horizontal 1 1.24; axis Vertical 1 0.6; wait 3; press Interact; wait 3; axis Horizontal 1 0.62; axis Vertical 1 0.6; wait 2; " +
			"axis Horizontal 1 0.23; axis Vertical -1 0.45; press Interact; wait 3; press Interact; wait 6; down; press Interact; " +
			"wait 8"),
		(TimeOfDay.EndTime, "wait 3; press Interact; wait 3; press Interact; wait 8; axis Vertical 1 1.5; wait 3; axis Horizontal -1 0.62; " +
			"axis Vertical 1 0.6; wait 3; axis Horizontal 1 1.24; axis Vertical 1 0.6; wait 3; press Interact; wait 3; axis Horizontal 1 0.62; " +
			"axis Vertical 1 0.6; wait 2; axis Horizontal 1 0.62; " +
			"axis Vertical 1 0.6; wait 3; press Interact; wait 5; press Interact; wait 2; axis Horizontal 1 0.81; " +
			"axis Vertical -1 0.45; press Interact; wait 3; press Interact; wait 2; axis Vertical -1 0.25; axis Horizontal 1 1.48; " +
			"press Interact; wait 3; press Interact; wait 5; press Interact; wait 3; press Interact; wait 4; press Interact; " +
			"wait 8; wait 20; press Interact; wait 6; press Interact; wait 3; press Interact; wait 3; press Interact; wait 8"),
		(TimeOfDay.BedroomTime, "submit; wait 3; submit; wait 5"),
	};

	[Fact]
	public void JanitorsMissionRunsFromTheStartOnTypedInput() {
		Harness.Begin("MasterScene");
		string screen = "";
		foreach (var step in JanitorsMission) {
			if (step.t == TimeOfDay.BedroomTime) {
				// The end-day panel: the mission's flags set, Penny fallen (the janitor alive), the tool belt and its achievement.
				Assert.Contains("EndDayPanel/UnlockedItem/Text: \"Unlocked: Tool Belt\"", screen);
				foreach (Flag f in new[] { Flag.JanitorToldGaveContract, Flag.JanitorKilledStevie, Flag.JanitorCompletedMorningTime,
						Flag.JanitorKilledBob, Flag.JanitorGaveChainsaw, Flag.PutCarOnStairs, Flag.JanitorPennyFellDownStairs, Flag.CompletedJanitor })
					Assert.True(Harness.Env.ContainsFlag(f), f.ToString());
				Assert.False(Harness.Env.ContainsFlag(Flag.JanitorDead));
				Assert.Equal(Item.ToolBelt, Harness.Env.unlockedItem);
				Assert.Contains("JanitorMission", Steamworks.SteamUserStats.Achievements);
			}
			screen = Harness.Type(step.commands);
			Assert.True(step.t == Harness.Time, step.commands + "\n" + screen);
		}
		Assert.True(SaveLoadFile.LoadKG2(0).UnlockedToolBelt);
		Assert.True(Harness.Errors.Length == 0, string.Join("\n", Harness.Errors));
	}
}
