using System.Linq;
using KG2;
using UnityEngine;
using Xunit;

/// <summary>The teacher's mission (src/KG2/KG2.Penny.Teacher.cs, XML/Teacher, Monty, LunchLady, Objects/Recess), typed from the title.</summary>
public class TeacherMissionTests {
	static EnvironmentController Env => EnvironmentController.Instance;
	static string[] Errors => Host.Log.Where(l => l.StartsWith("Error") || l.StartsWith("Exception")).ToArray();
	static TimeOfDay Time => Object.FindObjectOfType<WorldEventManager>().time;

	// The mission typed as a player would, one step per entry, each ending in the period named. The slot is saved
	// beforehand through SaveLoadFile with the chemical and the plushie unlocked (SaveData.TeacherUnlocked), as
	// earlier days would leave it: title, slot, the chest (the chemical taken), the mission map (the teacher's
	// mission), the door; the teacher's pills asked for, Monty given the chemical and signed up for chemistry,
	// the rest of the actions spent by the teacher; in class a hair from the teacher and the lesson until the bell;
	// at lunch Monty's pill, Nugget sent out with the teacher's scissors, the actions spent with Monty until the
	// lunch lady's bell; at recess the scissors handed over for Nugget's haircut and Billy's hair taken from the hole.

	public static readonly (TimeOfDay t, string commands)[] TeachersMission = {
		(TimeOfDay.SchoolYardTime, "wait 4; submit; wait 0.6; submit; wait 6; axis Horizontal 1 0.47; axis Vertical 1 0.45; press Interact; wait 2; " +
			"press Interact; wait 1; click Chemical; click UnlockableItemsPanel/Back; wait 1; axis Horizontal 1 0.55; press Interact; wait 2; " +
			"press Interact; wait 2; click Mission9; wait 0.5; click MissionMapPanel/Back; wait 1; click Resume; wait 1; " +
			"axis Horizontal -1 1.07; axis Vertical 1 0.4; press Interact; wait 3; press Interact; wait 8"),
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
	};

	[Fact]
	public void TeachersMissionRunsFromTheTitleOnTypedInputAsFarAsRecess() {
		Harness.Begin("TitleScreenPanelsKG2");
		SaveLoadFile.SaveKG2(new SaveData(0) { newFile = false, toldAboutDeck = true, Day = 2, UnlockedChemical = true, UnlockedPlushie = true }, 0);
		Harness.Begin("TitleScreenPanelsKG2", true);
		string screen = "";
		foreach (var step in TeachersMission) {
			foreach (string c in step.commands.Split(';'))
				screen = Harness.Do(c.Trim());
			Assert.True(step.t == Time, step.commands + "\n" + screen);
		}
		foreach (Flag f in new[] { Flag.TeacherGoTalkToMonty, Flag.TeacherTalkedToMonty, Flag.TeacherGaveMontyChemical, Flag.ChangeToChemistry,
				Flag.TeacherChasedNuggetOut, Flag.TeacherCutNuggetHair })
			Assert.True(Env.ContainsFlag(f), f.ToString());
		foreach (Item i in new[] { Item.TeacherHair, Item.BillyHair, Item.NuggetHair, Item.Pill })
			Assert.True(Env.HasItem(i), i.ToString());
		Assert.True(Errors.Length == 0, string.Join("\n", Errors));
	}
}
