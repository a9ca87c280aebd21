using System.Collections.Generic;
using System.Reflection;
using KG2;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The card game: a match loaded over a host as the code loads it, and the deck panel.</summary>
public class CardTests {
	const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

	/// <summary>
	/// The host holds what the match reads from the day (save, NPC manager, sounds). The decks are set as the
	/// code sets them (the save's deck, the opponent's name), the Monstermon scene is loaded additively, and
	/// the opponent's deck may then be swapped for ten copies of one card before the deal.
	/// </summary>
	static Monstermon_GameManager Match(int playerCard, int opponentCard = 0, bool tutorialDone = true, string opponent = "Jerome", int seed = 1) {
		Harness.Begin("MonstermonTestHost");
		SaveData s = EnvironmentController.Instance.saveFile;
		for (int i = 0; i < 10; i++) s.deck[i] = playerCard - 1;
		s.playedMonstermonTutorial = tutorialDone;
		NPCManager.instance.monstermonOpponent = opponent;
		Random.InitState(seed);
		SceneManager.LoadSceneAsync("Monstermon", LoadSceneMode.Additive);
		Monstermon_GameManager gm = null;
		for (int f = 0; f < 10 && gm == null; f++) { Host.Frame(); gm = Object.FindObjectOfType<Monstermon_GameManager>(); }
		if (opponentCard > 0) {
			MethodInfo get = typeof(Monstermon_GameManager).GetMethod("GetMonstermon", Private);
			List<Monstermon> deck = new List<Monstermon>();
			for (int i = 0; i < 10; i++) deck.Add((Monstermon)get.Invoke(gm, new object[] { opponentCard }));
			typeof(Monstermon_GameManager).GetField("opponentDeck", Private).SetValue(gm, deck);
		}
		if (tutorialDone) Harness.Do("wait 3");
		return gm;
	}

	/// <summary>Input only: each card in turn (an action on the player's turn, a reaction in the window), else Pass.</summary>
	static void PlayToTheEnd(Monstermon_GameManager gm) {
		for (int i = 0; i < 400 && !gm.menuResult.activeSelf; i++) {
			foreach (string b in new[] { "PlayerCard1", "PlayerCard2", "PlayerCard3", "Pass" })
				if (GameObject.Find(b) != null) Harness.Do("click " + b);
			Harness.Do("wait 0.5");
		}
		Harness.Do("wait 1");
	}

	/// <summary>A day with a full deck, in the school yard: the player asks Jerome for a match, and his node's
	/// FunctionCall runs StartMonstermonBattle when it is continued.</summary>
	static NPCBehavior Battle(bool tutorialDone) {
		MenuTests.Day(s => {
			for (int i = 0; i < 10; i++) s.deck[i] = i;
			s.playedMonstermonTutorial = tutorialDone;
		});
		EnvironmentController.Instance.FadeOutScene(TimeOfDay.SchoolYardTime);
		Harness.Do("wait 3");
		Random.InitState(3); // a seed the first match below wins
		MenuTests.Talk("Jerome", 1);
		return NPCManager.instance.GetNPC("Jerome");
	}

	[Fact]
	public void MatchFromAnNpcsBattleNodeToItsClosingWords() {
		NPCBehavior kid = Battle(false);
		string screen = Harness.Do("wait 2");
		Assert.Contains("Monstermon is a simple and fast paced card game!", screen);
		Assert.True(SaveLoadFile.LoadKG2(EnvironmentController.Instance.saveFile.SaveSlot).playedMonstermonTutorial);
		for (int i = 0; i < 8; i++) { Harness.Do("submit"); Harness.Do("wait 0.5"); }
		Monstermon_GameManager gm = Object.FindObjectOfType<Monstermon_GameManager>();
		Assert.False(gm.menuTutorial.activeSelf);
		PlayToTheEnd(gm);
		Assert.Equal("VICTORY", gm.txtResult.text);
		Assert.Equal(450, kid.dialogue.currentConversation);
		Assert.Contains("FirstBattle", Steamworks.SteamUserStats.Achievements);
		Harness.Do("click Done");
		screen = Harness.Do("wait 2");
		Assert.Equal("[scenes] MasterScene, SchoolYardTime", screen.Split('\n')[0]);
		Assert.Contains("Good game!", screen);
	}

	[Fact]
	public void ForfeitFromThePauseMenuCountsAsALoss() {
		NPCBehavior kid = Battle(true);
		Harness.Do("wait 4");
		Harness.Do("press Pause");
		Harness.Do("click Forfeit");
		Assert.Equal(445, kid.dialogue.currentConversation);
		string screen = Harness.Do("wait 2");
		Assert.Equal("[scenes] MasterScene, SchoolYardTime", screen.Split('\n')[0]);
		Assert.Contains("Better luck next time.", screen);
	}

	/// <summary>A day in the bedroom with twelve cards owned (the last three new) and nine in the deck; the shelf's first
	/// option opens the deck panel.</summary>
	[Fact]
	public void DeckPanelFromTheShelfAddsRemovesShowsAndSaves() {
		Steamworks.SteamUserStats.Reset();
		Harness.FreshData();
		SaveData s = new SaveData(0) { newFile = false, itemTutorial = true, toldAboutDeck = true };
		for (int i = 0; i < 50; i++) {
			s.Monstermon[i] = i < 12;
			s.newMonstermon[i] = i >= 9;
			if (i < 10) s.deck[i] = i < 9 ? i : -1;
		}
		SaveLoadFile.SaveKG2(s, 0);
		Harness.Begin("MasterScene", true);
		Harness.Do("wait 5");
		PlayerController player = Object.FindObjectOfType<PlayerController>();
		player.transform.position = GameObject.Find("Bookshelf").transform.position - new Vector3(0.12f, 0f, 0f);
		Harness.Do("press Interact");
		Harness.Do("wait 2");
		Harness.Do("press Interact");
		Assert.Contains("Description: \"Celestial Slug, a Blue Magical Monstermon.\"", Harness.Do("wait 1"));
		s = EnvironmentController.Instance.saveFile;
		string screen = Harness.Do("click Card10");
		Assert.Equal(9, s.deck[9]);
		Assert.False(s.newMonstermon[9]);
		Assert.DoesNotContain("Card10/ButtonColor/ButtonBorder/Text", screen);
		Assert.Contains("TenthMonstermon", Steamworks.SteamUserStats.Achievements);
		AudioSource failed = GameObject.Find("AudioController/Failed").GetComponent<AudioSource>();
		int n = failed.OneShots.Count;
		Harness.Do("click Card11");
		Assert.Equal(n + 1, failed.OneShots.Count);
		Harness.Do("click Slot02");
		Assert.Equal(-1, s.deck[1]);
		Harness.Do("click Card11");
		Assert.Equal(10, s.deck[1]);
		Assert.Contains("Description: \"???\"", Harness.Do("click Card13"));
		s.BeatTheGame = true;
		Assert.Contains("Description: \"Dune Worm is found somewhere in the school.\"", Harness.Do("right"));
		Harness.Do("click Back");
		Harness.Do("wait 1");
		Assert.Equal(PlayerState.WalkState, player.GetPlayerState());
		SaveData saved = SaveLoadFile.LoadKG2(0);
		Assert.Equal(new[] { 0, 10, 2, 3, 4, 5, 6, 7, 8, 9 }, saved.deck);
		Assert.False(saved.newMonstermon[9]);
	}

	static int Lit(GameObject[] orbs) {
		int n = 0;
		foreach (GameObject o in orbs) if (o.activeSelf) n++;
		return n;
	}

	// Cards by id: 8 Coral (blocks Red), 9 Hermit Frog (reflects Red), 1 Celestial Slug (reduces Red by 3),
	// 12 Chair of Spikes (Red, 4 damage for 2), 14 Dune Worm (6 damage, no reaction), 22 The Tallest Tree
	// (3 damage +3 with an all-Green hand), 34 Marshmallow (swap HP for 3).
	[Theory]
	[InlineData(9, "6", "10", "Reflected!")]
	[InlineData(8, "10", "10", "Blocked!")]
	[InlineData(1, "10", "9", "-3 Damage!")]
	public void OpponentsReactionReflectsBlocksOrReduces(int reactor, string playerHP, string opponentHP, string block) {
		Monstermon_GameManager gm = Match(12, reactor);
		Harness.Do("click PlayerCard1");
		Harness.Do("wait 6");
		Assert.Equal(block, gm.txtBlock.text);
		Assert.Equal(playerHP, gm.txtPlayerHP.text);
		Assert.Equal(opponentHP, gm.txtOpponentHP.text);
	}

	[Fact]
	public void AllGreenHandEarnsTheBonus() {
		Monstermon_GameManager gm = Match(22, 14);
		Harness.Do("click PlayerCard2");
		Harness.Do("wait 4");
		Assert.Equal("4", gm.txtOpponentHP.text);
		Assert.Equal(3, Lit(gm.playerManaObj));
	}

	[Fact]
	public void OpponentAtFullManaIsForcedToPlayACardItWouldHoldBack() {
		Monstermon_GameManager gm = Match(34, 34);
		Harness.Do("click PlayerCard1");
		string screen = Harness.Do("wait 7");
		Assert.Contains("Will you play a Reaction?", screen);
		Assert.True(gm.actionCardObj.activeSelf);
		Assert.Equal("Marshmallow", gm.actionCardObj.GetComponent<UnityEngine.UI.Image>().sprite.name);
		Assert.Equal("Marshmallow", gm.actionCardObj.GetComponent<Monstermon_Card>().txtName.text);
		Assert.Equal(2, Lit(gm.opponentManaObj));
	}

	[Fact]
	public void ManaGainedAtFullManaStaysAtFive() {
		Monstermon_GameManager gm = Match(9, 34); // Hermit Frog: 1 damage and 1 Mana for 0
		Harness.Do("click PlayerCard1");
		Harness.Do("wait 4");
		Assert.Equal("9", gm.txtOpponentHP.text);
		Assert.Equal(5, (int)typeof(Monstermon_GameManager).GetField("playerMana", Private).GetValue(gm));
	}

	[Fact]
	public void TurnsGainManaUpToFiveAndPassGivesOneMore() {
		Monstermon_GameManager gm = Match(12, 34);
		Assert.False(gm.buttonPass.activeSelf);
		Harness.Do("click PlayerCard1");
		Harness.Do("wait 7");
		Assert.Equal("No Reaction", gm.txtPass.text);
		Harness.Do("click Pass");
		Harness.Do("wait 4");
		Assert.Equal("6", gm.txtPlayerHP.text);
		Assert.Equal(4, Lit(gm.playerManaObj));
		Assert.Equal("Pass +1", gm.txtPass.text);
		Harness.Do("click Pass");
		Assert.Equal(5, Lit(gm.playerManaObj));
		// A card chosen before the opponent's turn opens is not played after the pass.
		Harness.Do("click PlayerCard1");
		Assert.Equal(5, Lit(gm.playerManaObj));
		Harness.Do("wait 4");
		Assert.Equal(5, Lit(gm.playerManaObj));
		Assert.False(gm.buttonPass.activeSelf);
	}
}
