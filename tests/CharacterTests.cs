using System.Linq;
using KG2;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>Every character of the second game in its periods (start/Scenes/Characters.cs); Felix's mission.</summary>
public class CharacterTests {
	static EnvironmentController Env => EnvironmentController.Instance;
	static string[] Errors => Host.Log.Where(l => l.StartsWith("Error") || l.StartsWith("Exception")).ToArray();
	static PlayerController Player => Object.FindObjectOfType<PlayerController>();
	static NPCBehavior Npc(string name) => NPCManager.instance.GetNPC(name);
	static string Said => GameObject.Find("DialogueText").GetComponent<TextMeshProUGUI>().text;
	static TimeOfDay Time => Object.FindObjectOfType<WorldEventManager>().time;

	// Stands the player beside a character or object, talks and waits for the node's options.
	static void TalkTo(Transform t) {
		Player.transform.position = t.position - new Vector3(0.1f, 0f);
		Harness.Do("press Interact");
		Harness.Do("wait 5");
		Assert.True(PlayerState.OptionState == Player.GetPlayerState(), t.name + ": " + Said + " " + Player.GetInteractable());
	}

	static void Choose(int n) {
		EventSystem.current.SetSelectedGameObject(GameObject.Find("Option" + n));
		Harness.Do("press Interact");
	}

	// Lets the node's text finish and continues past it.
	static void Continue() {
		Harness.Do("wait 2");
		Harness.Do("press Interact");
		Harness.Do("wait 0.5");
	}

	// The period's bell, as spending its last action rings it.
	static void Bell(TimeOfDay t) {
		Env.FadeOutScene(t);
		Harness.Do("wait 3");
		Assert.Equal(t, Time);
	}

	[Fact]
	public void EveryPeriodSetsUpItsCharactersWithoutAnError() {
		Harness.Begin("MasterScene");
		Harness.Do("wait 5");
		foreach (TimeOfDay t in new[] { TimeOfDay.SchoolYardTime, TimeOfDay.MorningTime, TimeOfDay.LunchTime, TimeOfDay.RecessTime,
				TimeOfDay.SupportTime, TimeOfDay.EndTime, TimeOfDay.LairTime, TimeOfDay.Lair2Time, TimeOfDay.EndOfWorldTime }) {
			Env.ChangeScene(t.ToString());
			Harness.Do("wait 1");
			Assert.Equal(t, Time);
			NPCBehavior[] npcs = Object.FindObjectsOfType<NPCBehavior>();
			Assert.True(npcs.Length > 0, t.ToString());
			foreach (NPCBehavior n in npcs)
				Assert.True(n.dialogue != null && n.dialogue.Nodes.ContainsKey(n.dialogue.currentConversation), t + ": " + n.name);
			Assert.True(Errors.Length == 0, t + ": " + string.Join("\n", Errors));
		}
	}

	[Fact]
	public void FelixsMissionRunsFromTheOrdersToTheEndOfDayReward() {
		Harness.FreshData();
		Host.Reset();
		SaveLoadFile.SaveKG2(new SaveData(1) { newFile = false, toldAboutDeck = true }, 1);
		PlayerPrefs.SetInt("ActiveFile", 1);
		PlayerPrefs.Save();
		Harness.Begin("MasterScene", true);
		Harness.Do("wait 5");
		Bell(TimeOfDay.SchoolYardTime);

		// The school yard: Felix hands out orders for Ozzy, who takes them.
		TalkTo(Npc("Felix").transform);
		Choose(2);
		Assert.True(Env.ContainsFlag(Flag.FelixStarted) && Env.HasItem(Item.OzzyOrders));
		Continue();
		TalkTo(Npc("Ozzy").transform);
		Choose(1);
		Assert.True(Env.ContainsFlag(Flag.FelixCompletedSchoolYard));
		Assert.False(Env.HasItem(Item.OzzyOrders));
		Continue();

		// Morning: after the teacher's opening talk, Ozzy (node 15 now) joins the plan.
		Bell(TimeOfDay.MorningTime);
		Continue();
		Assert.Equal(15, Npc("Ozzy").dialogue.currentConversation);
		TalkTo(Npc("Ozzy").transform);
		Choose(1);
		Assert.True(Env.ContainsFlag(Flag.FelixStartedMorningTime));
		Continue();

		// Lunch: Felix (node 30) asks for the spider jar, which sits on the cafeteria shelf.
		Bell(TimeOfDay.LunchTime);
		Assert.Equal(30, Npc("Felix").dialogue.currentConversation);
		TalkTo(Npc("Felix").transform);
		Choose(1);
		Assert.True(Env.ContainsFlag(Flag.FelixStartedLunch));
		Continue();
		TalkTo(GameObject.Find("SpiderJar").transform);
		Choose(1);
		Harness.Do("wait 0.5");
		Assert.True(Env.HasItem(Item.SpiderJar));

		// Recess: the spiders go on Ted; the bell completes the mission and the day ends.
		Bell(TimeOfDay.RecessTime);
		Assert.Equal(40, Npc("Felix").dialogue.currentConversation);
		TalkTo(Npc("Felix").transform);
		Choose(1);
		Assert.True(Env.ContainsFlag(Flag.FelixDumpedSpiders));
		Assert.False(Env.HasItem(Item.SpiderJar));
		Assert.True(Env.saveFile.Outfits[3]);
		Harness.Do("wait 7");
		Assert.Equal("Ha! Look at him squirm!", Said);
		Continue();
		Assert.True(Env.ContainsFlag(Flag.CompletedFelix));
		Harness.Do("wait 1.5");
		Assert.Equal("There's the bell. Nice work, partner.", Said);
		Continue();
		Harness.Do("wait 3");
		Assert.Equal(TimeOfDay.EndTime, Time);

		// The end of the day: Felix's closing talk gives the chemical, which the end-day panel saves.
		Harness.Do("wait 15");
		Assert.Equal("We did it! Ted will never sit by that hole again.", Said);
		Continue();
		Continue();
		Assert.Equal(Item.Chemical, Env.unlockedItem);
		string screen = Harness.Do("wait 8");
		Assert.Contains("EndDayPanel/UnlockedItem/Text: \"Unlocked: ", screen);
		for (int i = 0; i < 3 && Time != TimeOfDay.BedroomTime; i++) {
			Harness.Do("submit");
			Harness.Do("wait 2");
		}
		Assert.Equal(TimeOfDay.BedroomTime, Time);
		Assert.True(SaveLoadFile.LoadKG2(1).UnlockedChemical);
		Assert.True(Errors.Length == 0, string.Join("\n", Errors));
	}

	// A fresh day moved on to period t once the bedroom's caption is gone, with the given flags.
	static void Period(TimeOfDay t, params Flag[] flags) {
		Harness.Begin("MasterScene");
		Harness.Do("wait 5");
		foreach (Flag f in flags) Env.AddFlag(f);
		Env.ChangeScene(t.ToString());
		Harness.Do("wait 1");
	}

	[Fact]
	public void FelixsNodeFollowsTheDaysFlagsWithTheLaterChecksWinning() {
		Period(TimeOfDay.LunchTime, Flag.FelixStartedMorningTime, Flag.TedInOnIt);
		Assert.Equal(60, Npc("Felix").dialogue.currentConversation);
		Env.AddFlag(Flag.FelixTalkAboutVegan);
		Env.ChangeScene("RecessTime");
		Harness.Do("wait 1");
		Assert.Equal(1, Npc("Felix").dialogue.currentConversation);
		Env.AddFlag(Flag.FelixStartedLunch);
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
		Assert.False(Env.ContainsFlag(Flag.CompletedFelix));
		Continue();
		Env.AddFlag(Flag.FelixDumpedSpiders);
		felix.FelixEndKillTedScene();
		Harness.Do("wait 1.5");
		Assert.Equal("There's the bell. Nice work, partner.", Said);
		Assert.True(Env.ContainsFlag(Flag.CompletedFelix));
	}

	[Fact]
	public void ClosingTalkOfFelixsMissionGoesToTedWhenHeWasInOnIt() {
		Period(TimeOfDay.EndTime, Flag.CompletedFelix, Flag.TedInOnIt);
		Harness.Do("wait 15");
		Assert.Equal("Felix and I did it. Take this chemical.", Said);
		Continue();
		Assert.Equal(Item.Chemical, Env.unlockedItem);
		Assert.Contains("EndDayPanel/UnlockedItem/Text: \"Unlocked: ", Harness.Do("wait 5"));
	}
}
