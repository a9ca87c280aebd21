using System.Linq;
using KG2;
using UnityEngine;
using Xunit;

/// <summary>The teacher's mission (src/KG2/KG2.Penny.Teacher.cs, XML/Teacher, Monty, LunchLady, ScienceTeacher, Objects/Recess), typed from the title.</summary>
public class TeacherMissionTests {

	// The mission typed as a player would, one step per entry, each ending in the period named. The slot is saved
	// beforehand through SaveLoadFile with the chemical and the plushie unlocked (SaveData.TeacherUnlocked), as
	// earlier days would leave it: title, slot, the chest (the chemical taken), the mission map (the teacher's
	// mission), the door, Felix's five dollars; the teacher's pills asked for, Monty given the chemical and signed up for chemistry,
	// the rest of the actions spent by the teacher; in class a hair from the teacher and the lesson until the bell;
	// at lunch Monty's pill, Nugget sent out with the teacher's scissors, the actions spent with Monty until the
	// lunch lady's bell; at recess the scissors handed over for Nugget's haircut and Billy's hair taken from the hole,
	// the actions spent by the teacher until his bell, the lab fee paid to him there; support starting in the chemistry
	// lab, the three hairs to Monty, the lab until the bell; the teacher's pill at the gate, Penny's remote and the end-day panel.

	public static readonly (TimeOfDay t, string commands)[] TeachersMission = {
		(TimeOfDay.SchoolYardTime, "wait 4; submit; wait 0.6; submit; wait 6; axis Horizontal 1 0.47; axis Vertical 1 0.45; press Interact; wait 2; " +
			"press Interact; wait 1; click Chemical; click UnlockableItemsPanel/Back; wait 1; axis Horizontal 1 0.55; press Interact; wait 2; " +
			"press Interact; wait 2; click Mission9; wait 0.5; click MissionMapPanel/Back; wait 1; click Resume; wait 1; " +
			"axis Horizontal -1 1.07; axis Vertical 1 0.4; press Interact; wait 3; press Interact; wait 8; " +
			"axis Vertical -1 0.2; axis Horizontal 1 0.64; axis Vertical 1 0.3; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; " +
			"press Interact; wait 3; axis Vertical -1 0.2; axis Horizontal -1 0.64; axis Vertical 1 0.23"),
		(TimeOfDay.MorningTime, "axis Horizontal -1 1.6; axis Vertical -1 0.9; press Interact; wait 3; down; press Interact; wait 3; press Interact; wait 3; " +
			"axis Horizontal 1 0.32; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; " +
			"axis Horizontal -1 0.3; " + string.Concat(Enumerable.Repeat("press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; ", 5)) +
			"press Interact; wait 3; press Interact; wait 3"),
		(TimeOfDay.LunchTime, "wait 3; press Interact; wait 3; axis Horizontal -1 1.28; axis Vertical -1 0.9; press Interact; wait 3; down; press Interact; wait 3; " +
			"press Interact; wait 3; " +
			"press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; " +
			string.Concat(Enumerable.Repeat("press Interact; wait 3; press Interact; wait 3; press Interact; wait 6; ", 4)) + "press Interact; wait 5"),
		(TimeOfDay.RecessTime, "wait 3; press Interact; wait 5; press Interact; wait 3; axis Horizontal -1 0.96; axis Vertical -1 0.9; press Interact; wait 3; " +
			"press Interact; wait 8; press Interact; wait 3; press Interact; wait 3; axis Vertical 1 0.3; axis Horizontal 1 1.6; axis Vertical -1 0.15; " +
			string.Concat(Enumerable.Repeat("press Interact; wait 3; press Interact; wait 3; press Interact; wait 6; ", 5)) + "press Interact; wait 3; press Interact; wait 8"),
		(TimeOfDay.RecessTime, "wait 3; press Interact; wait 3; press Interact; wait 5; press Interact; wait 8; press Interact; wait 4; " +
			"axis Horizontal -1 1.6; press Interact; wait 4; press Interact; wait 3"),
		(TimeOfDay.SupportTime, "axis Horizontal 1 0.69; axis Vertical -1 0.52; axis Horizontal -1 0.4; " +
			string.Concat(Enumerable.Repeat("press Interact; wait 3; ", 15)) + "press Interact; wait 6; click UI/DialogueOptionsPanel/Option2; wait 8"),
		(TimeOfDay.SupportTime, "wait 3; press Interact; wait 3; axis Horizontal 1 0.78; axis Vertical -1 0.7"),
		(TimeOfDay.EndTime, "axis Vertical 1 0.23; axis Horizontal -1 0.8; axis Vertical -1 0.26; axis Horizontal -1 0.3; press Interact; wait 3; " +
			"press Interact; wait 3; press Interact; wait 3; axis Vertical 1 0.26; axis Horizontal 1 1.05; axis Vertical -1 0.26; axis Horizontal 1 0.3; " +
			string.Concat(Enumerable.Repeat("press Interact; wait 3; ", 10)) + "wait 3; press Interact; wait 8"),
		(TimeOfDay.EndTime, "wait 12; press Interact; wait 4; press Interact; wait 4; press Interact; wait 3; press Interact; wait 3; " +
			"press Interact; wait 3"),
		(TimeOfDay.BedroomTime, "submit; wait 5"),
	};

	[Fact]
	public void TeachersMissionRunsFromTheTitleOnTypedInput() {
		Harness.Begin("TitleScreenPanelsKG2");
		SaveLoadFile.SaveKG2(new SaveData(0) { newFile = false, toldAboutDeck = true, Day = 2, UnlockedChemical = true, UnlockedPlushie = true }, 0);
		Harness.Begin("TitleScreenPanelsKG2", true);
		string screen = "";
		foreach (var step in TeachersMission) {
			if (step.t == TimeOfDay.BedroomTime) {
				// The end-day panel names the reward and the achievement is given.
				Assert.Contains("EndDayPanel/UnlockedItem/Text: \"Unlocked: Remote\"", screen);
				foreach (Flag f in new[] { Flag.TeacherGoTalkToMonty, Flag.TeacherTalkedToMonty, Flag.TeacherGaveMontyChemical, Flag.ChangeToChemistry,
						Flag.TeacherChasedNuggetOut, Flag.TeacherCutNuggetHair, Flag.PaidLabFee, Flag.TeacherHasAllIngredients })
					Assert.True(Harness.Env.ContainsFlag(f), f.ToString());
				Assert.Equal(Item.PennyController, Harness.Env.unlockedItem);
				Assert.Contains("Achievement unlocked: TeacherMission", Host.Log);
			}
			screen = Harness.Type(step.commands);
			Assert.True(step.t == Harness.Time, step.commands + "\n" + screen);
		}
		Assert.True(SaveLoadFile.LoadKG2(0).UnlockedRemote);
		Assert.True(Harness.Errors.Length == 0, string.Join("\n", Harness.Errors));
	}
}
