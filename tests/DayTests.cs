/*
 * Plays the second game's day scenes through the test harness and checks the live game state after
 * scripted waits, key presses and axis input. Each test starts with Slot, which resets the host,
 * saves a SaveData to a slot and marks that slot as active. Most tests then call Day, which starts
 * MasterScene and jumps to one period. Talks follow a fixed pattern: stand beside the NPC, press
 * Interact, wait for the options, then choose an option by its object name with Choose. Between
 * steps the tests read back the shown text, money, items, flags, actions and period snapshots, and
 * most finish by asserting that the log holds no errors.
 */
using System.Linq;
using KG2;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// The second game's day in MasterScene and the period scenes (start/Scenes/MasterScene.cs, Periods.cs), with
/// Felix and the Principal in the school yard (src/Resources/XML/Felix, Principal, Objects).
/// </summary>
public class DayTests {
	/// <summary>
	/// Each of these helpers looks its object up again on every use, because every test rebuilds
	/// the scene and objects from an earlier test must not be reused.
	/// </summary>
	static EnvironmentController Env => EnvironmentController.Instance;
	static PlayerController Player => Object.FindObjectOfType<PlayerController>();
	static NPCBehavior Felix => NPCManager.instance.GetNPC("Felix");
	static string Said => GameObject.Find("DialogueText").GetComponent<TextMeshProUGUI>().text;
	/// <summary>
	/// Only log lines that begin with "Error" or "Exception" count. Most tests finish by asserting
	/// that this list is empty.
	/// </summary>
	static string[] Errors => Host.Log.Where(l => l.StartsWith("Error") || l.StartsWith("Exception")).ToArray();

	/// <summary>
	/// The save is written after Harness.FreshData and Host.Reset, and ActiveFile is then pointed
	/// at the same slot. The MasterScene test reads slot 2 back after the start, which shows that
	/// the scene works with that slot.
	/// </summary>
	static void Slot(int slot, SaveData s) {
		Harness.FreshData();
		Host.Reset();
		SaveLoadFile.SaveKG2(s, slot);
		PlayerPrefs.SetInt("ActiveFile", slot);
		PlayerPrefs.Save();
	}

	/// <summary>A day of a seasoned slot, moved on to period t once the bedroom's day caption is gone.</summary>
	static void Day(TimeOfDay t) {
		// This slot is not new, has toldAboutDeck set and is on day 2. The WalkState assert below
		// checks that the player can move once the wait is over.
		Slot(1, new SaveData(1) { newFile = false, toldAboutDeck = true, Day = 2 });
		Harness.Begin("MasterScene", true);
		Harness.Do("wait 5");
		Env.ChangeScene(t.ToString());
		Harness.Do("wait 2");
		Assert.Equal(PlayerState.WalkState, Player.GetPlayerState());
	}

	/// <summary>Stands the player beside Felix and talks until his first node's options are out.</summary>
	static void TalkToFelix() => TalkTo(Felix);

	/// <summary>Stands the player beside the NPC and talks until its node's options are out.</summary>
	static void TalkTo(NPCBehavior npc) {
		// This puts the player 0.1 to the left of the NPC in local space. The assert shows this
		// close enough for Interact to open the NPC's options.
		Player.transform.localPosition = npc.transform.localPosition - new Vector3(0.1f, 0f);
		Harness.Do("press Interact");
		Harness.Do("wait 3");
		Assert.Equal(PlayerState.OptionState, Player.GetPlayerState());
	}

	/// <summary>
	/// The option is found by its object name, Option1, Option2 and so on, and then confirmed with
	/// Interact. No wait follows, so callers add their own wait when the answer needs time.
	/// </summary>
	static void Choose(int n) {
		EventSystem.current.SetSelectedGameObject(GameObject.Find("Option" + n));
		Harness.Do("press Interact");
	}

	[Fact]
	public void DayStartsFromTheActiveSlotWithCaptionAndTutorial() {
		// The slot keeps SaveData's other defaults, and its Day value of 3 is what the test
		// expects to see shown as the "Tuesday" caption.
		Slot(2, new SaveData(2) { Day = 3 });
		string screen = Harness.Begin("MasterScene", true);
		screen = Harness.Do("wait 0.5");
		Assert.Contains("TuesdayPanel/TuesdayText: \"Tuesday\"", screen);
		Assert.Equal(3, Env.saveFile.Day);
		Assert.True(Env.saves.ContainsKey(TimeOfDay.BedroomTime));
		Assert.Equal(PlayerState.AnimState, Player.GetPlayerState());
		Assert.Contains("AgainText: \"(again x2)\"", Harness.Do("wait 2"));
		screen = Harness.Do("wait 4");
		Assert.DoesNotContain("Tuesday\"", screen);
		Assert.Equal("Tuesday. A new school, a new day.", Said);
		// Once the opening has played, the slot on disk is no longer new.
		Assert.False(SaveLoadFile.LoadKG2(2).newFile);
		Assert.Empty(Errors);
	}

	[Fact]
	public void PlayerWalksThroughADoorAndTheFollowerComesAlong() {
		Day(TimeOfDay.SchoolYardTime);
		float x = Player.transform.localPosition.x;
		// The player must end up more than 0.6 to the right of the start, which brings Felix into
		// reach.
		Harness.Do("axis Horizontal 1 0.55");
		Assert.True(Player.transform.localPosition.x > x + 0.6f);
		Assert.Same(Felix, Player.GetInteractable());
		Harness.Do("press Interact");
		Harness.Do("wait 3");
		// Option 4 makes Felix the follower, as the next assert checks.
		Choose(4);
		Harness.Do("wait 1");
		Assert.Equal("Felix", Env.GetFollowerName());

		Harness.Do("axis Horizontal -1 2.4");
		Harness.Do("axis Vertical 1 1.2");
		// The room change is already under way as soon as the upward walk into the door ends.
		Assert.True(Env.changing);
		string screen = Harness.Do("wait 2");
		Assert.Equal(Room.Downstairs, EnvironmentController.currentRoom);
		// The last argument is xUnit's precision, so the x values must match when both are rounded
		// to 2 decimals.
		Assert.Equal(GameObject.Find("Downstairs/PlayerPos/FromSchoolYard").transform.position.x, Player.transform.position.x, 2);
		Assert.InRange(Object.FindObjectOfType<Camera>().transform.position.x, Env.GetRoomEventManager(Room.Downstairs).transform.position.x - 3f, Player.transform.position.x + 3f);
		Assert.Equal("Downstairs", Felix.transform.parent.parent.name);
		// Felix is moved into Downstairs and placed 0.15 to the left of the player's entry point.
		Assert.Equal(GameObject.Find("Downstairs/PlayerPos/FromSchoolYard").transform.localPosition.x - 0.15f, Felix.transform.localPosition.x, 2);
		Assert.Equal(PlayerState.WalkState, Player.GetPlayerState());
		// The room's left wall stops the walk at its edge.
		Harness.Do("axis Horizontal -1 4");
		Assert.InRange(Player.transform.localPosition.x, -3f, -2.9f);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TalkTypesSkipsChoosesAndExaminesAnObject() {
		Day(TimeOfDay.SchoolYardTime);
		Player.transform.localPosition = Felix.transform.localPosition - new Vector3(0.1f, 0f);
		string screen = Harness.Do("press Interact");
		// After 0.6 s only the start of the line has been typed. The next Interact press makes the
		// full line appear at once.
		Harness.Do("wait 0.6");
		Assert.Contains("DialogueText: \"Hey, n", Harness.Do("screen"));
		Assert.DoesNotContain("Need some work?", Harness.Do("screen"));
		screen = Harness.Do("press Interact");
		Assert.Contains("DialogueText: \"Hey, new kid. Need some work?\"", Harness.Do("wait 1"));
		Choose(2);
		Assert.True(Env.ContainsFlag(Flag.FelixStarted));
		Assert.Equal("Take these orders to Ozzy.", Said);
		Harness.Do("wait 2");
		Harness.Do("press Interact");
		Harness.Do("wait 0.5");
		Assert.Equal(PlayerState.WalkState, Player.GetPlayerState());
		TalkToFelix();
		// Once Felix's job has started, the text of his second option is empty.
		Assert.Equal("", GameObject.Find("Option2").GetComponent<OptionBehavior>().optionText.text);

		Choose(1);
		Harness.Do("wait 2");
		Harness.Do("press Interact");
		Assert.Equal("Come back if you need more.", Said);
		Harness.Do("wait 2");
		Harness.Do("press Interact");
		Harness.Do("wait 0.5");
		Player.transform.localPosition = GameObject.Find("Flagpole").transform.localPosition - new Vector3(0.15f, 0f);
		Harness.Do("press Interact");
		Harness.Do("wait 4");
		Assert.Equal("The <color=yellow>school flag</color> flaps in the wind. Proudly.", Said);
		Harness.Do("press Interact");
		Harness.Do("wait 0.5");
		Assert.Equal(PlayerState.WalkState, Player.GetPlayerState());
		Assert.Empty(Errors);
	}

	[Fact]
	public void MoneyAndItemsComeFromTalksAndPayForOptions() {
		Day(TimeOfDay.SchoolYardTime);
		TalkToFelix();
		Choose(2);
		Assert.Contains("ItemsPanel: \"Items: OzzyOrders\"", Harness.Do("wait 2"));
		Harness.Do("press Interact");
		Harness.Do("wait 0.5");
		// Ozzy takes the orders once: his option is gone after it, though the orders stay in hand.
		MenuTests.Talk("Ozzy", 1);
		Harness.Do("wait 0.5");
		Assert.True(Env.ContainsFlag(Flag.FelixCompletedSchoolYard));
		TalkTo(NPCManager.instance.GetNPC("Ozzy"));
		Assert.Equal("", GameObject.Find("Option1").GetComponent<OptionBehavior>().optionText.text);
		Assert.True(Env.HasItem(Item.OzzyOrders));
		Choose(2);

		Env.ChangeScene("MorningTime");
		Harness.Do("wait 3");
		Harness.Do("press Interact");
		Harness.Do("wait 2");
		NPCBehavior monty = NPCManager.instance.GetNPC("Monty");
		TalkTo(monty);
		Choose(3);
		Harness.Do("wait 3");
		Assert.Equal("Buy a lighter (-$1.00)", GameObject.Find("Option1").GetComponent<OptionBehavior>().optionText.text);
		Choose(1);
		Harness.Do("wait 1");
		// With money at 0, choosing the $1.00 lighter changes nothing. The player stays in the
		// options and the Failed sound plays.
		Assert.Equal(0f, Env.money);
		Assert.Equal(PlayerState.OptionState, Player.GetPlayerState());
		Assert.Equal("Failed", Object.FindObjectOfType<AudioController>().transform.Find("Failed").GetComponent<AudioSource>().OneShots.Last().name);

		Choose(4);
		Harness.Do("wait 1");
		// The inhaler is handed over directly so that Monty's second option can buy it. The trade
		// brings money to $2.00 and takes the inhaler away, and the lighter then costs $1.00.
		Env.GetItem(Item.Inhaler);
		TalkTo(monty);
		Choose(2);
		Harness.Do("wait 3");
		Choose(1);
		Harness.Do("wait 3");
		Harness.Do("press Interact");
		Assert.Contains("MoneyText: \"$2.00\"", Harness.Do("wait 0.5"));
		Assert.False(Env.HasItem(Item.Inhaler));
		TalkTo(monty);
		Choose(3);
		Harness.Do("wait 3");
		Choose(1);
		Assert.Equal(1f, Env.money);
		Harness.Do("wait 3");
		Harness.Do("press Interact");
		Assert.Contains("Items: OzzyOrders, Lighter", Harness.Do("wait 0.5"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void LastActionRingsTheBellAndTheNextPeriodLoadsWithTheDaysState() {
		Day(TimeOfDay.SchoolYardTime);
		Env.AddFlag(Flag.FelixStarted);
		Env.GetItem(Item.HallPass);
		Env.GetMoney(2.5f);
		// One action is left, and the apple panel is refreshed so that the screen shows that value
		// before the talk.
		Env.currentActions = 1;
		Object.FindObjectOfType<UIController>().RefreshApplePanel();
		TalkToFelix();
		Assert.True(GameObject.Find("Option3").GetComponent<OptionBehavior>().actionIcon.enabled);
		// Option 3 shows the action icon, so choosing it spends the last action and the count
		// drops to 0.
		Choose(3);
		Assert.Equal(0, Env.currentActions);
		Assert.DoesNotContain("Apples:", Harness.Do("wait 2"));
		Harness.Do("press Interact");
		string screen = Harness.Do("wait 0.5");
		Assert.Contains("[sound] Bell", screen);
		Assert.Equal(PlayerState.AnimState, Player.GetPlayerState());
		Harness.Do("wait 3");
		Assert.Equal("There is the bell! Everyone inside.", Said);
		Harness.Do("press Interact");
		screen = Harness.Do("wait 3");
		// In the next period the actions are back at 5, Felix is on conversation 11, and the hall
		// pass and the money of 2.5 are carried over. The MorningTime snapshot holds the
		// FelixStarted flag.
		Assert.Equal(TimeOfDay.MorningTime, Object.FindObjectOfType<WorldEventManager>().time);
		Assert.Contains("MorningTime", screen);
		Assert.Equal(Room.DumbClassroom, EnvironmentController.currentRoom);
		Assert.Equal(5, Env.currentActions);
		Assert.Contains("Apples: 5", screen);
		Assert.Equal(11, Felix.dialogue.currentConversation);
		Assert.True(Env.HasItem(Item.HallPass));
		Assert.Equal(2.5f, Env.money);
		Assert.Contains(Flag.FelixStarted, Env.saves[TimeOfDay.MorningTime].flags);
		// The error lines are passed as the message, so a failure prints them.
		Assert.True(Errors.Length == 0, string.Join("\n", Errors));
	}

	[Fact]
	public void LastActionWhereNoRoomEventEndsThePeriodRingsTheBellAndLoadsTheNext() {
		Day(TimeOfDay.LunchTime);
		// Clearing these base events leaves no room event to end the period. Calling
		// DecreaseActions from 1 must then ring the bell and load RecessTime by itself.
		Env.GetCurrentRoomEventManager().RoomAction[4].baseEvents.Clear();
		Env.currentActions = 1;
		Env.DecreaseActions();
		string screen = Harness.Do("wait 0.5");
		Assert.Contains("[sound] Bell", screen);
		Harness.Do("wait 5");
		Assert.Equal(TimeOfDay.RecessTime, Object.FindObjectOfType<WorldEventManager>().time);
		Assert.True(Errors.Length == 0, string.Join("\n", Errors));
	}

	[Fact]
	public void AnActionSpentWhileJeromeFollowsRunsHisInterruptTalk() {
		Day(TimeOfDay.LunchTime);
		NPCManager.instance.GetNPC("Jerome").Invoke("ReturnCarlaToStart", 0f);
		Felix.SetCurrentConversation(31);
		Harness.Do("wait 1");
		// After the call and the conversation change, Jerome is the follower.
		Assert.Equal("Jerome", Env.GetFollowerName());
		TalkToFelix();
		Choose(1);
		Harness.Do("wait 3");
		Assert.Equal("Hey, don't wander off. I'm hungry.", Said);
		// After Jerome's line, the action count is 5.
		Assert.Equal(5, Env.currentActions);
		Assert.True(Errors.Length == 0, string.Join("\n", Errors));
	}

	[Fact]
	public void RoomActionsRunInTheRoomThePlayerEndsUpIn() {
		Day(TimeOfDay.SchoolYardTime);
		RoomEventManager yard = Env.GetRoomEventManager(Room.SchoolYard), hall = Env.GetRoomEventManager(Room.Downstairs);
		string ran = "";
		// Each room action gets two callbacks, one for the active room and one for an inactive
		// room. The string records which callbacks ran and in what order.
		yard.AddRoomAction(0, null, () => ran += "yard ", () => ran += "yard-inactive ");
		hall.AddRoomAction(0, null, () => ran += "hall ", () => ran += "hall-inactive ");
		// The hall's start actions are removed, so the callbacks added above are what run in the
		// hall.
		hall.RemoveAllStartActions();
		Player.transform.localPosition = GameObject.Find("FrontDoor").transform.localPosition - new Vector3(0.15f, 0f);
		Harness.Do("press Interact");
		Harness.Do("wait 3");
		Choose(1);
		Harness.Do("wait 3");
		Assert.Equal(Room.Downstairs, EnvironmentController.currentRoom);
		Assert.Equal(4, Env.currentActions);
		// Going through FrontDoor leaves 4 actions. The yard ran its inactive callback first and
		// the hall then ran its active one.
		Assert.Equal("yard-inactive hall ", ran);
	}

	[Fact]
	public void NpcDialogueSwitchesWithTheRoomItIsMovedTo() {
		Day(TimeOfDay.SchoolYardTime);
		Felix.SetCurrentConversation(2);
		Env.SetCharacterRoom(Felix.transform, Room.Downstairs);
		// Conversation 2 gives a different line in each room, so moving Felix back and forth
		// changes the text straight away.
		Assert.Equal("The hall smells like floor wax.", Felix.GetCurrentConversation().DialogueText);
		Env.SetCharacterRoom(Felix.transform, Room.SchoolYard);
		Assert.Equal("Take these orders to Ozzy.", Felix.GetCurrentConversation().DialogueText);
	}

	[Fact]
	public void PeriodSnapshotKeepsItsStateWhenLaterOnesChange() {
		Day(TimeOfDay.SchoolYardTime);
		Env.AddFlag(Flag.FelixStarted);
		Env.GetItem(Item.HallPass);
		EnvironmentController.SaveState s = Env.saves[TimeOfDay.SchoolYardTime];
		// The SchoolYardTime snapshot was taken before the flag and the item were added, and it
		// does not pick them up later.
		Assert.DoesNotContain(Flag.FelixStarted, s.flags);
		Assert.DoesNotContain(Item.HallPass, s.inventory);
		Env.CreateSave();
		// Calling CreateSave again still leaves the SchoolYardTime snapshot without FelixStarted.
		Assert.DoesNotContain(Flag.FelixStarted, Env.saves[TimeOfDay.SchoolYardTime].flags);
	}

	// The option's item is its gate; its function uses up one copy (Ozzy's GiveBattery), not the option as well.
	[Fact]
	public void AnOptionsItemIsUsedUpOnceByItsFunction() {
		Day(TimeOfDay.LunchTime);
		Env.GetItem(Item.Battery);
		Env.GetItem(Item.Battery);
		Player.transform.localPosition = NPCManager.instance.GetNPC("Ozzy").transform.localPosition - new Vector3(0.1f, 0f);
		Harness.Do("press Interact");
		Harness.Do("wait 3");
		Choose(2);
		Harness.Type("wait 3; press Interact; wait 1");
		// Two batteries go in and one is left after Ozzy's option, so exactly one copy was used.
		Assert.Equal(1, Env.inventory.Count(i => i == Item.Battery));
	}

	// A talk the code stores before it cuts in (CheckStopPlayerLeavingScience) comes back once the cut-in is answered.
	[Fact]
	public void AStoredTalkComesBackAfterTheTalkThatInterruptedIt() {
		Day(TimeOfDay.LunchTime);
		// Both flags are set before the move to SupportTime. They are what let the science
		// teacher's lab talk, the cut-in and the stored talk appear there.
		Env.AddFlag(Flag.PaidLabFee);
		Env.AddFlag(Flag.ChangeToChemistry);
		Env.ChangeScene("SupportTime");
		Harness.Type("wait 5; press Interact; wait 1");
		Player.transform.localPosition = NPCManager.instance.GetNPC("ScienceTeacher").transform.localPosition - new Vector3(0.1f, 0f);
		Harness.Type("press Interact; wait 3");
		Choose(3);
		Harness.Do("wait 3");
		Assert.Equal("Nobody leaves my lab during class.", Said);
		Harness.Type("press Interact; wait 1; press Interact; wait 3");
		Assert.Equal("Mind the fumes, everyone.", Said);
	}
}
