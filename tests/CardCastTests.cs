using KG2;
using UnityEngine;
using Xunit;

/// <summary>The card game across the cast: a match against an opponent other than Jerome.</summary>
public class CardCastTests {
	// From the bedroom of a day with a full deck: the door to school, then beside Buggs in the school yard, facing him.
	const string ToBuggs = "axis Vertical 1 0.75; press Interact; wait 3; press Interact; wait 8; " +
		"axis Horizontal 1 0.15; axis Vertical -1 0.92; axis Horizontal -1 0.05; press Interact; wait 3";

	[Fact]
	public void MatchWithBuggsTypedFromTheBedroomEndsOnHisWordsAndHisCard() {
		MenuTests.Day(s => {
			for (int i = 0; i < 10; i++) s.deck[i] = i;
			s.playedMonstermonTutorial = true;
		});
		string screen = "";
		foreach (string c in ToBuggs.Split(';'))
			screen = Harness.Do(c.Trim());
		Assert.Contains("Option1/Text: \"Play Monstermon\"", screen);
		Random.InitState(2); // a seed the match below wins
		Harness.Do("press Interact");
		Assert.Contains("Cards at dawn. Let's go.", Harness.Do("wait 3"));
		Harness.Do("press Interact");
		Harness.Do("wait 6");
		Monstermon_GameManager gm = Object.FindObjectOfType<Monstermon_GameManager>();
		for (int i = 0; i < 400 && !gm.menuResult.activeSelf; i++) {
			foreach (string b in new[] { "PlayerCard1", "PlayerCard2", "PlayerCard3", "Pass" })
				if (GameObject.Find(b) != null) Harness.Do("click " + b);
			Harness.Do("wait 0.5");
		}
		Assert.Equal("VICTORY", gm.txtResult.text);
		Harness.Do("wait 1");
		Harness.Do("click Done");
		screen = Harness.Do("wait 2");
		Assert.Equal("[scenes] MasterScene, SchoolYardTime", screen.Split('\n')[0]);
		Assert.Contains("You squashed me. Here.", screen);
		Assert.False(EnvironmentController.Instance.saveFile.Monstermon[43]);
		Harness.Do("press Interact");
		Assert.Contains("UI/MonstermonUnlockPanel: \"New Monstermon! Spiky Flim Flam\"", Harness.Do("wait 1"));
		Assert.True(SaveLoadFile.LoadKG2(0).Monstermon[43]);
	}
}
