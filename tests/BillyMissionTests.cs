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
	// mission map's Billy chosen, the plushie and the bomb brought from the chest; in the school yard Billy's plan taken
	// and four actions with him, Monty rolling off and the principal's bell; in class the teacher's toy time, where
	// Billy drops from the ceiling with Penny's remote and goes back up; five lessons, Nugget coming in after the first,
	// until the bell; at lunch Billy calls the player over to the condiments (Cindy is not recruited, so he says so) and
	// five actions with him until the lunch lady's bell; recess begins.
	// It stops there: the recruits of the school yard (Buggs, Cindy), Carla's bomb trade, the jackhammer, the reveal
	// underground, recess and the elevator into the lair (LairTime, Lair2Time), the deck and the credits have no data yet.
	public static readonly (TimeOfDay t, string commands)[] BillysMission = {
		(TimeOfDay.SchoolYardTime, "wait 1.5; submit; wait 0.5; submit; wait 0.3; submit; wait 1.2; wait 5; " +
			"axis Horizontal 1 0.95; axis Vertical 1 0.4; press Interact; wait 2; press Interact; wait 0.5; " +
			"click MissionMapPanel/Missions/Mission8; wait 0.3; press Pause; wait 0.5; axis Horizontal -1 0.3; press Interact; wait 2; " +
			"press Interact; wait 0.5; click UnlockableItemsPanel/Items/MonstermonPlushie; click UnlockableItemsPanel/Items/UltraBomb; " +
			"click UnlockableItemsPanel/Back; wait 0.5; axis Vertical -1 0.3; axis Horizontal -1 0.66; axis Vertical 1 0.75; " +
			"press Interact; wait 3; press Interact; wait 8"),
		(TimeOfDay.MorningTime, "axis Vertical -1 0.9; axis Horizontal 1 1.0; " + string.Format(Action, 1) +
			string.Concat(Enumerable.Repeat(string.Format(Action, 2), 3)) + "wait 3; " + string.Format(Action, 2) +
			"wait 3; press Interact; wait 3; wait 3; press Interact; wait 3"),
		(TimeOfDay.MorningTime, "wait 3; axis Vertical -1 0.5; axis Horizontal -1 1.1; axis Vertical -1 0.45; axis Horizontal -1 0.15; " +
			"press Interact; wait 3; click Option4; wait 3; press Interact; wait 5; press Interact; wait 3; press Interact; wait 3; " +
			"click Option1; wait 3"),
		(TimeOfDay.LunchTime, string.Format(Action, 1) + "wait 3; press Interact; wait 3; " +
			string.Concat(Enumerable.Repeat(string.Format(Action, 1), 4)) + "press Interact; wait 8"),
		(TimeOfDay.RecessTime, "wait 3; press Interact; wait 5; click Option1; wait 3; press Interact; wait 3; " +
			"axis Horizontal -1 0.3; axis Vertical 1 0.28; axis Horizontal 1 0.4; " + string.Concat(Enumerable.Repeat(string.Format(Action, 1), 3)) +
			"wait 3; " + string.Format(Action, 1) + "wait 3; " + string.Format(Action, 1) + "wait 2; press Interact; wait 8"),
	};

	[Fact]
	public void BillysMissionRunsFromTheTitleOnTypedInputToRecess() {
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
		// As far as the mission runs today: recess, with the flags and items of the periods before it.
		foreach (Flag f in new[] { Flag.BillyStartedMission, Flag.BillyStartedMorningTime })
			Assert.True(Harness.Env.ContainsFlag(f), f.ToString());
		Assert.True(Harness.Env.HasItem(Item.PennyController) && Harness.Env.HasItem(Item.UltraBomb));
		Assert.True(Harness.Errors.Length == 0, string.Join("\n", Harness.Errors));
	}
}
