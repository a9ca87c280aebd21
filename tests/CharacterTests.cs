using System.Linq;
using KG2;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>Every character of the second game in its periods (start/Scenes/Characters.cs); Felix's mission.</summary>
public class CharacterTests {
	static NPCBehavior Npc(string name) => NPCManager.instance.GetNPC(name);
	static string Said => GameObject.Find("DialogueText").GetComponent<TextMeshProUGUI>().text;

	// Lets the node's text finish and continues past it.
	static void Continue() {
		Harness.Do("wait 2");
		Harness.Do("press Interact");
		Harness.Do("wait 0.5");
	}

	[Fact]
	public void EveryPeriodSetsUpItsCharactersWithoutAnError() {
		Harness.Begin("MasterScene");
		Harness.Do("wait 5");
		foreach (TimeOfDay t in new[] { TimeOfDay.SchoolYardTime, TimeOfDay.MorningTime, TimeOfDay.LunchTime, TimeOfDay.RecessTime,
				TimeOfDay.SupportTime, TimeOfDay.EndTime, TimeOfDay.LairTime, TimeOfDay.Lair2Time, TimeOfDay.EndOfWorldTime }) {
			Harness.Env.ChangeScene(t.ToString());
			Harness.Do("wait 1");
			Assert.Equal(t, Harness.Time);
			NPCBehavior[] npcs = Object.FindObjectsOfType<NPCBehavior>();
			Assert.True(npcs.Length > 0, t.ToString());
			foreach (NPCBehavior n in npcs)
				Assert.True(n.dialogue != null && n.dialogue.Nodes.ContainsKey(n.dialogue.currentConversation), t + ": " + n.name);
			Assert.True(Harness.Errors.Length == 0, t + ": " + string.Join("\n", Harness.Errors));
		}
	}

	// Felix's mission typed as a player would from a first start (start -- MasterScene), one step per entry,
	// each ending in the period named: the bedroom's tutorial and door; Felix's orders taken to Ozzy; five
	// actions spent hanging out with Felix until the principal's bell; in class Ozzy joins and four more actions
	// with Felix until Stevie's bell; at lunch Felix's deal, the spider jar and the last action spent in the
	// underground on Billy's box (by the recess yard and the tunnel from Nugget's cave, the janitor's closet locked), which
	// rings the bell; at recess the spiders dumped; the closing talk and the
	// end-day panel; back to the bedroom.
	public static readonly (TimeOfDay t, string commands)[] FelixsMission = {
		(TimeOfDay.SchoolYardTime, "wait 5; press Interact; wait 3; press Interact; wait 3; press Interact; wait 1; click Back; wait 3; " +
			"press Interact; wait 2; axis Vertical 1 0.75; press Interact; wait 3; press Interact; wait 8"),
		(TimeOfDay.SchoolYardTime, "axis Horizontal 1 0.55; press Interact; wait 3; down; press Interact; wait 3; press Interact; wait 2; " +
			"axis Vertical -1 0.9; axis Horizontal -1 0.2; press Interact; wait 3; press Interact; wait 3; press Interact; wait 2"),
		(TimeOfDay.MorningTime, "axis Vertical 1 0.9; axis Horizontal 1 0.2; " + string.Concat(Enumerable.Repeat("press Interact; wait 3; down; press Interact; wait 3; press Interact; wait 5; ", 5)) +
			"press Interact; wait 8"),
		(TimeOfDay.LunchTime, "press Interact; wait 2; axis Horizontal 1 0.25; axis Vertical -1 0.9; press Interact; wait 3; " +
			"press Interact; wait 3; press Interact; wait 3; press Interact; wait 3; axis Vertical 1 0.9; axis Horizontal 1 0.29; " +
			string.Concat(Enumerable.Repeat("press Interact; wait 3; press Interact; wait 4; ", 4)) + "press Interact; wait 8"),
		(TimeOfDay.LunchTime, "axis Horizontal -1 1.755; axis Vertical -1 0.9; press Interact; wait 6; press Interact; wait 3; " +
			"press Interact; wait 4; " + string.Concat(Enumerable.Repeat("press Interact; wait 3; press Interact; wait 4; ", 2)) +
			"axis Vertical 1 0.9; axis Horizontal 1 0.08; press Interact; wait 3; press Interact; wait 3"),
		(TimeOfDay.RecessTime, "axis Horizontal 1 0.45; axis Vertical 1 0.9; wait 3; axis Horizontal 1 1.24; axis Vertical 1 0.6; wait 3; " +
			"axis Horizontal 1 3.9; axis Vertical -1 1.3; press Interact; wait 3; axis Horizontal -1 2.57; axis Vertical -1 0.5; press Interact; wait 3; " +
			"press Interact; wait 5; press Interact; wait 8"),
		(TimeOfDay.EndTime, "axis Horizontal -1 1.755; axis Vertical -1 0.9; press Interact; wait 3; press Interact; wait 7; " +
			"press Interact; wait 3; press Interact; wait 8; press Interact; wait 20; press Interact; wait 3; press Interact; wait 3; " +
			"press Interact; wait 8"),
		(TimeOfDay.BedroomTime, "submit; wait 3; submit; wait 5"),
	};

	[Fact]
	public void FelixsMissionRunsFromTheStartOnTypedInput() {
		Harness.Begin("MasterScene");
		string screen = "";
		foreach (var step in FelixsMission) {
			if (step.t == TimeOfDay.BedroomTime) {
				// The end-day panel: every flag of the mission set, the reward named.
				Assert.Contains("EndDayPanel/UnlockedItem/Text: \"Unlocked: Chemical\"", screen);
				foreach (Flag f in new[] { Flag.FelixStarted, Flag.FelixCompletedSchoolYard, Flag.FelixStartedMorningTime,
						Flag.FelixStartedLunch, Flag.FelixDumpedSpiders, Flag.CompletedFelix })
					Assert.True(Harness.Env.ContainsFlag(f), f.ToString());
				Assert.Equal(Item.Chemical, Harness.Env.unlockedItem);
			}
			screen = Harness.Type(step.commands);
			Assert.True(step.t == Harness.Time, step.commands + "\n" + screen);
		}
		Assert.True(SaveLoadFile.LoadKG2(0).UnlockedChemical);
		Assert.True(Harness.Errors.Length == 0, string.Join("\n", Harness.Errors));
	}

	// A fresh day moved on to period t once the bedroom's caption is gone, with the given flags.
	static void Period(TimeOfDay t, params Flag[] flags) {
		Harness.Begin("MasterScene");
		Harness.Do("wait 5");
		foreach (Flag f in flags) Harness.Env.AddFlag(f);
		Harness.Env.ChangeScene(t.ToString());
		Harness.Do("wait 1");
	}

	// Walked into, a guard's trigger (start/Scenes/HallwayStaff.cs) opens his talk: in the morning Stevie's before the door out
	// to the yard walks the player back and, shown a hall pass, lets him out; at lunch the hall monitor's on the stairs takes
	// the bathroom pass, whose block stops the way up again until he is given the bag.
	[Fact]
	public void GuardsTriggersStopThePlayerUntilShownWhatTheyAsk() {
		Period(TimeOfDay.MorningTime);
		Harness.Env.ChangeRoom(Room.Downstairs);
		Transform player = Object.FindObjectOfType<PlayerController>().transform;
		Vector3 door = Harness.Env.GetRoomEventManager(Room.Downstairs).transform.position + new Vector3(-2.4f, 0.65f);
		player.position = door;
		Harness.Type("wait 1; axis Vertical 1 0.3; wait 3");
		Assert.Equal("Hallway patrol. No running, and nobody goes outside.", Said);
		Harness.Type("click UI/DialogueOptionsPanel/Option4; wait 3; press Interact; wait 2");
		Assert.Equal(door.x + 3.05f, player.position.x, 2);
		Harness.Env.GetItem(Item.HallPass);
		player.position = door;
		Harness.Type("wait 1; axis Vertical 1 0.3; wait 3; click UI/DialogueOptionsPanel/Option1; wait 3; press Interact; wait 2; " +
			"axis Vertical 1 0.5; wait 3");
		Assert.Equal(Room.SchoolYard, EnvironmentController.currentRoom);
		Period(TimeOfDay.LunchTime);
		Harness.Env.GetItem(Item.PassBookBathroom);
		Harness.Env.GetItem(Item.BagOfWeed);
		Harness.Env.ChangeRoom(Room.Downstairs);
		Object.FindObjectOfType<PlayerController>().transform.position = door + new Vector3(0.8f, 0f);
		Harness.Type("wait 1; axis Vertical 1 0.1; wait 3; click UI/DialogueOptionsPanel/Option1; wait 3; press Interact; wait 2; " +
			"axis Vertical 1 0.3; wait 3");
		Assert.Equal("Lunch is in the cafeteria. Nobody wanders the halls.", Said);
		Harness.Type("click UI/DialogueOptionsPanel/Option6; wait 3; click UI/DialogueOptionsPanel/Option1; wait 3; press Interact; wait 2; " +
			"axis Vertical 1 0.5; wait 3");
		Assert.Equal(Room.Upstairs, EnvironmentController.currentRoom);
		Assert.True(Harness.Errors.Length == 0, string.Join("\n", Harness.Errors));
	}

	[Fact]
	public void FelixsNodeFollowsTheDaysFlagsWithTheLaterChecksWinning() {
		Period(TimeOfDay.LunchTime, Flag.FelixStartedMorningTime, Flag.TedInOnIt);
		Assert.Equal(60, Npc("Felix").dialogue.currentConversation);
		Harness.Env.AddFlag(Flag.FelixTalkAboutVegan);
		Harness.Env.ChangeScene("RecessTime");
		Harness.Do("wait 1");
		Assert.Equal(1, Npc("Felix").dialogue.currentConversation);
		Harness.Env.AddFlag(Flag.FelixStartedLunch);
		Npc("Felix").CheckStatus(TimeOfDay.RecessTime);
		Assert.Equal(40, Npc("Felix").dialogue.currentConversation);
	}

	[Fact]
	public void RecessBellCompletesFelixOnlyWhenTheSpidersWereDumped() {
		Period(TimeOfDay.RecessTime, Flag.FelixPushedTedInHole);
		Felix felix = (Felix)Npc("Felix");
		felix.FelixEndKillTedScene();
		Harness.Do("wait 1.5");
		Assert.Equal("The bell. Ted is gone, and so are we.", Said);
		Assert.False(Harness.Env.ContainsFlag(Flag.CompletedFelix));
		Period(TimeOfDay.RecessTime, Flag.FelixDumpedSpiders);
		((Felix)Npc("Felix")).FelixEndKillTedScene();
		Harness.Do("wait 1.5");
		Assert.Equal("There's the bell. Nice work, partner.", Said);
		Assert.True(Harness.Env.ContainsFlag(Flag.CompletedFelix));
	}

	[Fact]
	public void ClosingTalkOfFelixsMissionGoesToTedWhenHeWasInOnIt() {
		Period(TimeOfDay.EndTime, Flag.CompletedFelix, Flag.TedInOnIt);
		Harness.Do("wait 15");
		Assert.Equal("Felix and I did it. Take this chemical.", Said);
		Continue();
		Continue();
		Assert.Equal(Item.Chemical, Harness.Env.unlockedItem);
		Assert.Contains("EndDayPanel/UnlockedItem/Text: \"Unlocked: ", Harness.Do("wait 5"));
	}
}
