using System.Linq;
using KG2;
using UnityEngine;
using Xunit;

/// <summary>Nugget's mission (src/KG2/Nugget.cs, src/Resources/XML/Nugget) typed from the title screen.</summary>
public class NuggetMissionTests {

	const string Action = "press Interact; wait 3; click Option{0}; wait 3; press Interact; wait {1}; ";
	const string Take = "press Interact; wait 3; click Option1; wait {0}; ";

	// Nugget's mission typed as a player would into `start -- TitleScreenKG2`, on slot 1 saved with the tool belt and
	// the pin (SaveData.NuggetUnlocked), one step per entry, each ending in the period named: the slot played, the
	// mission map's Nugget chosen, the tool belt brought from the chest; Bob opens the grate with it, Nugget is met by
	// the grate in the school yard and the yard's last actions are spent with Felix until the bell; in class Nugget agrees to lunch;
	// at lunch he takes his burger and eats with the player, who then takes the shovel and the nugget box by the wall; at
	// recess he digs a hole with the shovel, the nuggets go in, the player jumps after them into his cave, takes the leg
	// lying there and eats with him until the bell. In the gym the teacher is asked for dodgeball: the leg blocks the
	// three balls thrown at once (Carla is out), Nugget takes the low ball and the player the top one and stands up top,
	// Nugget hits Felix (the twins leave), the player hits Jerome, Nugget takes the middle, the player gets behind him to
	// catch Buggs's ball off Nugget's head and pushes Nugget back in; the bell. At the end of the day Nugget gives the
	// plushie and the end-of-day panel names it; the next day's bedroom follows on the saved slot.
	public static readonly (TimeOfDay t, string commands)[] NuggetsMission = {
		(TimeOfDay.BedroomTime, "wait 1.5; submit; wait 0.5; submit; wait 0.3; submit; wait 1.2; wait 5; " +
			"axis Horizontal 1 0.95; axis Vertical 1 0.4; press Interact; wait 2; press Interact; wait 0.5; " +
			"click MissionMapPanel/Missions/Mission5; wait 0.3; press Pause; wait 0.5; " +
			"axis Horizontal -1 0.3; press Interact; wait 2; press Interact; wait 0.5; submit; click UnlockableItemsPanel/Back; wait 0.5"),
		(TimeOfDay.SchoolYardTime, "axis Vertical -1 0.3; axis Horizontal -1 0.66; axis Vertical 1 0.75; press Interact; wait 3; press Interact; wait 8"),
		(TimeOfDay.SchoolYardTime, "axis Vertical -1 0.66; axis Horizontal 1 2; press Interact; wait 3; click Option2; wait 3; " +
			"press Interact; wait 3; press Interact; wait 4; press Interact; wait 6; press Interact; wait 3; " +
			"axis Vertical 1 0.5; axis Horizontal -1 0.1; " + string.Format(Action, 1, 2) + string.Format(Action, 2, 2) +
			"axis Horizontal -1 0.5; axis Vertical 1 0.15; axis Horizontal -1 0.5; " +
			string.Format(Action, 3, 4) + string.Format(Action, 3, 8)),
		(TimeOfDay.MorningTime, "press Interact; wait 8; press Interact; wait 2; axis Vertical -1 0.52; axis Horizontal 1 0.5; " +
			string.Format(Action, 1, 4) + string.Concat(Enumerable.Repeat(string.Format(Action, 2, 4), 3)) + string.Format(Action, 2, 8)),
		(TimeOfDay.LunchTime, "press Interact; wait 8; press Interact; wait 3; press Interact; wait 4; " +
			"axis Vertical -1 0.73; axis Horizontal -1 0.6; " + string.Format(Action, 1, 4) + string.Format(Action, 2, 4) +
			string.Format(Action, 2, 4) + "axis Vertical 1 0.7; axis Horizontal -1 0.7; " + string.Format(Take, 3) +
			"axis Horizontal 1 0.19; " + string.Format(Take, 8)),
		(TimeOfDay.RecessTime, "press Interact; wait 8; axis Vertical -1 0.9; axis Horizontal -1 1.15; " + string.Format(Action, 1, 3) +
			"press Interact; wait 6; axis Horizontal 1 0.4; axis Vertical 1 0.48; " + string.Format(Action, 1, 3) +
			"press Interact; wait 5; press Interact; wait 3; press Interact; wait 3; click Option1; wait 6; " +
			"click Option1; wait 3; press Interact; wait 3; axis Horizontal 1 0.94; " + string.Format(Take, 3) +
			"axis Horizontal 1 0.75; axis Vertical 1 0.9; " +
			string.Format(Action, 1, 3) + string.Format(Action, 1, 8)),
		(TimeOfDay.SupportTime, "press Interact; wait 8"),
		(TimeOfDay.SupportTime, "click UI/DialogueOptionsPanel/Option2; wait 1; axis Vertical -1 0.75; axis Horizontal -1 0.94; axis Vertical -1 0.3; press Interact; wait 3; " +
			"click Option3; wait 3; press Interact; wait 5; click Option1; wait 3; press Interact; wait 4; press Interact; wait 4; " +
			"press Interact; wait 3; click Option2; wait 3; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; " +
			"press Interact; wait 4; press Interact; wait 2; press Interact; wait 4; click Option1; wait 4; click Option1; wait 4; " +
			"press Interact; wait 4; click Option1; wait 3; press Interact; wait 4"),
		(TimeOfDay.EndTime, "press Interact; wait 20; press Interact; wait 3; press Interact; wait 5; press Interact; wait 8"),
		(TimeOfDay.BedroomTime, "submit; wait 3; submit; wait 3; submit; wait 5"),
	};

	[Fact]
	public void NuggetsMissionRunsFromTheTitleOnTypedInputToThePlushie() {
		Harness.FreshData();
		Host.Reset();
		SaveLoadFile.SaveKG2(new SaveData(0) { newFile = false, itemTutorial = true, toldAboutDeck = true, Day = 2,
			UnlockedToolBelt = true, UnlockedPin = true }, 0);
		Harness.Begin("TitleScreenKG2", true);
		string screen = "";
		for (int i = 0; i < NuggetsMission.Length; i++) {
			var step = NuggetsMission[i];
			if (i > 0 && step.t == TimeOfDay.BedroomTime) {
				// The end-day panel: the mission's flags set, the plushie named and its achievement.
				Assert.Contains("EndDayPanel/UnlockedItem/Text: \"Unlocked: Plushie\"", screen);
				foreach (Flag f in new[] { Flag.NuggetRescuedFromGrate, Flag.NuggetCompletedSchoolYard, Flag.NuggetCompletedMorningTime,
						Flag.Burger1Taken, Flag.NuggetCompletedLunchTime, Flag.NuggetDroppedNuggets, Flag.NuggetAddedCaveEvents,
						Flag.NuggetReadyToCatch, Flag.CompletedNugget })
					Assert.True(Harness.Env.ContainsFlag(f), f.ToString());
				Assert.Equal(Item.MonstermonPlushie, Harness.Env.unlockedItem);
				Assert.Contains("NuggetMission", Steamworks.SteamUserStats.Achievements);
			}
			screen = Harness.Type(step.commands);
			Assert.True(step.t == Harness.Time, step.commands + "\n" + screen);
		}
		Assert.True(SaveLoadFile.LoadKG2(0).UnlockedPlushie);
		Assert.True(Harness.Errors.Length == 0, string.Join("\n", Harness.Errors));
	}
}
