using System.Linq;
using KG2;
using UnityEngine;
using Xunit;

/// <summary>Carla's mission typed from the title screen.</summary>
public class CarlaMissionTests {
	static EnvironmentController Env => EnvironmentController.Instance;
	static string[] Errors => Host.Log.Where(l => l.StartsWith("Error") || l.StartsWith("Exception")).ToArray();
	static TimeOfDay Time => Object.FindObjectOfType<WorldEventManager>().time;

	// Carla's mission typed as a player would, one step per entry, each ending in the period named. The mission map
	// opens it only once the A+, the laser cutter and the plushie are unlocked, so the test starts from slot 1 saved
	// with them through SaveLoadFile: the title, slot 1 and its play button; in the bedroom the tutorial and the mission
	// map, Carla's mission open; the door; in the schoolyard Carla takes the player into the smart class and five
	// actions are spent with her until the principal's bell; the morning in the science classroom: the teacher's
	// greeting, Carla's plan, an action that starts the test, her side yard key, an action after which she asks to be
	// walked out, the stairs down where she talks and Stevie's trigger where she runs back up (study hall at recess),
	// back up to her and the last actions until the bell; at lunch Jerome hands over his bomb, then five actions on
	// the box in the underground until the bell; at recess she sits in study hall. The route ends there (see the report
	// of issue 25).
	public static readonly (TimeOfDay t, string commands)[] CarlasMission = {
		(TimeOfDay.BedroomTime, "wait 1.5; submit; wait 0.5; submit; wait 0.3; submit; wait 5; press Interact; wait 3; press Interact; wait 3; press Interact; wait 1; hover Mission7; wait 0.5"),
		(TimeOfDay.SchoolYardTime, "click Back; wait 3; press Interact; wait 2; axis Vertical 1 0.75; press Interact; wait 3; press Interact; wait 8"),
		(TimeOfDay.SchoolYardTime, "axis Horizontal -1 0.86; axis Vertical -1 0.9; press Interact; wait 3; press Interact; wait 3; press Interact; wait 2"),
		(TimeOfDay.MorningTime, string.Concat(Enumerable.Repeat("press Interact; wait 3; press Interact; wait 5; ", 5)) + "press Interact; wait 8"),
		(TimeOfDay.LunchTime, "press Interact; wait 2; axis Horizontal -1 1.83; axis Vertical -1 0.3; press Interact; wait 3; press Interact; wait 3; " +
			"press Interact; wait 2; press Interact; wait 3; press Interact; wait 5; press Interact; wait 3; press Interact; wait 3; " +
			"axis Vertical 1 0.84; axis Horizontal 1 2.61; press Interact; wait 3; down; press Interact; wait 3; press Interact; wait 2; " +
			"press Interact; wait 3; press Interact; wait 5; press Interact; wait 3; " +
			"axis Vertical 1 0.5; axis Horizontal -1 2.7; axis Vertical 1 0.5; wait 3; axis Vertical -1 0.2; axis Horizontal -1 0.62; axis Vertical 1 0.9; wait 3; " +
			"press Interact; wait 2; axis Vertical -1 0.4; wait 3; press Interact; wait 5; press Interact; wait 3; " +
			"axis Vertical 1 0.9; wait 3; axis Vertical -1 0.2; axis Horizontal 1 0.62; axis Vertical 1 0.9; wait 3; wait 3; press Interact; wait 5; " +
			"axis Horizontal 1 0.67; axis Vertical -1 1.42; " + string.Concat(Enumerable.Repeat("press Interact; wait 3; press Interact; wait 5; ", 2)) + "press Interact; wait 8"),
		(TimeOfDay.RecessTime, "press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; " +
			"axis Vertical 1 0.45; axis Horizontal -1 1.88; axis Vertical 1 0.5; wait 3; axis Horizontal 1 2.5; axis Vertical 1 0.5; wait 3; " +
			"axis Vertical -1 0.2; axis Horizontal 1 0.62; axis Vertical 1 0.9; wait 3; axis Horizontal 1 0.13; axis Vertical -1 0.5; " +
			string.Concat(Enumerable.Repeat("press Interact; wait 3; press Interact; wait 4; ", 5)) + "press Interact; wait 8"),
	};

	[Fact]
	public void CarlasMissionRunsFromTheStartOnTypedInput() {
		Harness.FreshData();
		SaveLoadFile.SaveKG2(new SaveData(0) { UnlockedAPlus = true, UnlockedLaser = true, UnlockedPlushie = true }, 0);
		Harness.Begin("TitleScreenKG2", true);
		string screen = "";
		foreach (var step in CarlasMission) {
			foreach (string c in step.commands.Split(';'))
				screen = Harness.Do(c.Trim());
			Assert.True(step.t == Time, step.commands + "\n" + screen);
			if (step.t == TimeOfDay.BedroomTime)
				Assert.Contains("MissionMapPanel/Description: \"Help Carla with their mission.\"", screen);
		}
		Assert.True(Env.ContainsFlag(Flag.CarlaCompletedSchoolyard) && Env.ContainsFlag(Flag.CarlaCompletedMorningTime));
		Assert.True(Env.ContainsFlag(Flag.TookAssessment) && Env.ContainsFlag(Flag.CarlaHasStudyHall) && Env.HasItem(Item.JeromeBomb));
		NPCBehavior carla = NPCManager.instance.GetNPC("Carla");
		Assert.Equal(Room.DumbClassroom, carla.GetCurrentRoom());
		Assert.Equal(15, carla.dialogue.currentConversation);
		Assert.True(Errors.Length == 0, string.Join("\n", Errors));
	}
}
