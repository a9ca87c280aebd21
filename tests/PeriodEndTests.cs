/*
 * Checks what follows when a period runs out of actions: the bell's line and the next period, the
 * janitor coming upstairs, or the player held until the bell's line is read. Each test starts a
 * saved day-2 slot in a chosen period through Day, drives play with Harness.Do commands, then
 * checks dialogue text, room, time or player state. The static properties look up live scene
 * objects on every read, and Errors filters the host log so each test can end with no logged
 * errors or exceptions.
 */
using System.Linq;
using KG2;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Bell nodes that end a period: the talk after the bell loads the next period.
/// </summary>
public class PeriodEndTests {
	static EnvironmentController Env => EnvironmentController.Instance;
	static PlayerController Player => Object.FindObjectOfType<PlayerController>();
	static string Said => GameObject.Find("DialogueText").GetComponent<TextMeshProUGUI>().text;
	static string[] Errors => Host.Log.Where(l => l.StartsWith("Error") || l.StartsWith("Exception")).ToArray();
	static TimeOfDay Time => Object.FindObjectOfType<WorldEventManager>().time;

	/// <summary>
	/// Slot 1 is saved and made the active file in PlayerPrefs before MasterScene starts, so the
	/// game loads it. The flags are added after the first wait and before the period's scene is
	/// loaded, so that scene starts with them set.
	/// </summary>
	static void Day(TimeOfDay t, params Flag[] flags) {
		Harness.FreshData();
		Host.Reset();
		SaveLoadFile.SaveKG2(new SaveData(1) { newFile = false, toldAboutDeck = true, Day = 2 }, 1);
		PlayerPrefs.SetInt("ActiveFile", 1);
		PlayerPrefs.Save();
		Harness.Begin("MasterScene", true);
		Harness.Do("wait 5");
		foreach (Flag f in flags) Env.AddFlag(f);
		Env.ChangeScene(t.ToString());
		Harness.Do("wait 2");
	}

	/// <summary>Talks past whatever a room's start says, until the player walks again.</summary>
	static void TalkPast() {
		// Capped at six rounds, so a room that never lets the player walk fails on the assert
		// below instead of hanging.
		for (int i = 0; i < 6 && Player.GetPlayerState() != PlayerState.WalkState; i++) {
			Harness.Do("wait 2");
			Harness.Do("press Interact");
			Harness.Do("wait 0.5");
		}
		Assert.Equal(PlayerState.WalkState, Player.GetPlayerState());
	}

	[Fact]
	public void LastActionUpstairsBeforeClassRingsTheBellAndMorningLoads() {
		Day(TimeOfDay.SchoolYardTime);
		Env.FadeOutRoom(Room.Upstairs);
		Harness.Do("wait 4");
		Harness.Do("click UI/DialogueOptionsPanel/Option2");
		TalkPast();
		Assert.Equal(Room.Upstairs, EnvironmentController.currentRoom);
		// Setting one action left and then calling DecreaseActions spends the last action, which
		// this test expects to ring the bell.
		Env.currentActions = 1;
		Env.DecreaseActions();
		Assert.Contains("[sound] Bell", Harness.Do("wait 0.5"));
		Harness.Do("wait 3");
		Assert.Equal("That's the bell. Everybody inside, class is starting.", Said);
		Harness.Do("press Interact");
		Harness.Do("wait 3");
		Assert.Equal(TimeOfDay.MorningTime, Time);
		Assert.Empty(Errors);
	}

	[Fact]
	public void LunchsLastActionUpstairsBringsTheJanitorUpFromTheGirlsRoom() {
		Day(TimeOfDay.LunchTime, Flag.JanitorCompletedMorningTime);
		Harness.Do("wait 2");
		TalkPast();
		Env.FadeOutRoom(Room.Upstairs);
		Harness.Do("wait 2");
		Env.currentActions = 1;
		Env.DecreaseActions();
		Harness.Do("wait 3");
		Assert.Equal(Room.Upstairs, NPCManager.instance.GetNPC("Janitor").GetCurrentRoom());
		Assert.Equal("Time's up. Where's my chainsaw?", Said);
		// The janitor's talk can take several presses before the player reaches DeadState, up to
		// six here.
		for (int i = 0; i < 6 && Player.GetPlayerState() != PlayerState.DeadState; i++) {
			Harness.Do("press Interact");
			Harness.Do("wait 2");
		}
		Assert.Equal(PlayerState.DeadState, Player.GetPlayerState());
		Assert.Empty(Errors);
	}

	[Fact]
	public void LunchLadySendingThePlayerOutAtNoActionsLeftHoldsThePlayerForTheBellsLine() {
		Day(TimeOfDay.SchoolYardTime);
		TalkPast();
		Env.FadeOutRoom(Room.Cafeteria);
		Harness.Do("wait 3");
		// With no actions left, the lunch lady's "Just looking around" answer (option 6) is
		// expected to bring the bell.
		Env.currentActions = 0;
		MenuTests.Talk("LunchLady", 6); // "Just looking around"
		// From the bell the player is held until its line, said once a second later, has been read.
		bool read = false;
		// Twenty polls of 0.2 seconds cover four seconds. Each poll fails if the player walks
		// before the bell's line has been read, and presses Interact whenever a line or options
		// are showing.
		for (int i = 0; i < 20; i++) {
			Harness.Do("wait 0.2");
			PlayerState state = Player.GetPlayerState();
			Assert.True(read || state != PlayerState.WalkState, "let go before the bell's line at step " + i);
			if (state == PlayerState.DialogueState || state == PlayerState.OptionState) {
				read |= Said == "There's the bell. Everybody out.";
				Harness.Do("press Interact");
			}
		}
		Assert.True(read);
		Assert.Equal(PlayerState.WalkState, Player.GetPlayerState());
		Assert.Empty(Errors);
	}
}
