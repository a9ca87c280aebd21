/*
 * Drives the second game's dialogue in the small test room through the harness. Each test places
 * or walks the player beside TestKid, reads the spoken line and the option buttons by object name,
 * and checks how a choice changes flags, money, inventory, actions and the NPC's conversation
 * index. TalkToKid and Choose are the shared steps. Choose selects an option through the
 * EventSystem and then presses Interact, so it acts on whatever is selected at that moment.
 */
using KG2;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The second game's talk, in the room KG2TestRoom (start/Scenes/KG2TestRoom.cs) with the real
/// PlayerController, an NPC "TestKid" (src/Resources/XML/TestKid/TestKidNone.xml) and a box.
/// </summary>
public class KG2DialogueTests {
	static PlayerController Player => Object.FindObjectOfType<PlayerController>();
	static NPCBehavior Kid => NPCManager.instance.GetNPC("TestKid");
	static EnvironmentController Env => EnvironmentController.Instance;
	static string Said => GameObject.Find("DialogueText").GetComponent<TextMeshProUGUI>().text;
	/// <summary>
	/// Option buttons are found by the names Option1 to Option6 that the test room's dialogue UI
	/// creates.
	/// </summary>
	static OptionBehavior Option(int n) => GameObject.Find("Option" + n).GetComponent<OptionBehavior>();

	// Loads the room, puts the player beside the NPC and talks until node 0's options are out.
	static void TalkToKid() {
		Harness.Begin("KG2TestRoom");
		Harness.Do("wait 1");
		// Moves the player from its start at x -1 to -0.1, beside the NPC, so that Interact
		// reaches it.
		Player.transform.localPosition = new Vector3(-0.1f, 0f);
		Harness.Do("press Interact");
		Harness.Do("wait 3");
		// If node 0's options have not appeared within the wait, the calling test stops here.
		Assert.Equal(PlayerState.OptionState, Player.GetPlayerState());
	}

	static void Choose(int n) {
		EventSystem.current.SetSelectedGameObject(Option(n).gameObject);
		Harness.Do("press Interact");
	}

	[Fact]
	public void PlayerWalksTalksChoosesAndWalksOn() {
		Harness.Begin("KG2TestRoom");
		Harness.Do("wait 1");
		Assert.Equal(PlayerState.WalkState, Player.GetPlayerState());
		float x = Player.transform.position.x;
		// Holding right for 0.7 s must carry the player more than 0.5 units from x -1, which
		// brings TestKid within reach.
		Harness.Do("axis Horizontal 1 0.7");
		Assert.True(Player.transform.position.x > x + 0.5f);
		Assert.Same(Kid, Player.GetInteractable());

		Harness.Do("press Interact");
		Assert.Equal(PlayerState.DialogueState, Player.GetPlayerState());
		Assert.Equal("Hello! Want to hear a secret?", Said);
		Harness.Do("wait 0.5");
		Harness.Do("press Interact");
		Harness.Do("wait 1");
		Assert.Equal(PlayerState.OptionState, Player.GetPlayerState());
		Assert.Equal("Yes", Option(1).optionText.text);

		// The first option, "Yes", is selected, so Interact takes it: the flag is set and the NPC
		// moves to conversation 1.
		Harness.Do("press Interact");
		Assert.Contains(Flag.AskedCindyAboutFlower, Env.flags);
		Assert.Equal(1, Kid.dialogue.currentConversation);
		Assert.Equal("The secret is out.", Said);

		Harness.Do("wait 2");
		Assert.False(Kid.dontTurnAround);
		Harness.Do("press Interact");
		Harness.Do("wait 0.5");
		Assert.True(Kid.dontTurnAround); // node 1's FunctionCall "EnableTurnAround" ran on the NPC
		Assert.Equal(PlayerState.WalkState, Player.GetPlayerState());
		// Once the talk ends, the conversation index goes back to 0.
		Assert.Equal(0, Kid.dialogue.currentConversation);
	}

	[Fact]
	public void OptionsHideByFlagBlockFlagAndItem() {
		TalkToKid();
		Assert.False(Option(4).selectable.interactable);
		Assert.Equal("", Option(4).optionText.text);
		Assert.True(Option(5).selectable.interactable);
		Assert.False(Option(6).selectable.interactable);

		Env.AddFlag(Flag.AbandonedNugget);
		Env.AddFlag(Flag.AllowedOutOfScience);
		Env.inventory.Add(Item.Basketball);
		// The options were laid out before the flags and the item were added, so they are
		// refreshed and judged again.
		Object.FindObjectOfType<UIController>().RefreshOptions();
		// Option 4 now shows because its flag is set, option 5 is blocked by a flag, and option 6
		// shows because the basketball is held.
		Assert.Equal("Flagged", Option(4).optionText.text);
		Assert.False(Option(5).selectable.interactable);
		Assert.Equal("Ball", Option(6).optionText.text);

		Choose(6);
		// Choosing the item option leaves the basketball in the inventory.
		Assert.Contains(Item.Basketball, Env.inventory);
	}

	[Fact]
	public void MoneyLockedOptionShakesUnlessPaid() {
		TalkToKid();
		Assert.Equal("Pay (-$1.50)", Option(2).optionText.text);
		// $1.00 is below the $1.50 price, so the choice is refused: money and conversation stay
		// the same and the options stay open.
		Env.money = 1f;
		Choose(2);
		Harness.Do("wait 1");
		Assert.Equal(1f, Env.money);
		Assert.Equal(0, Kid.dialogue.currentConversation);
		Assert.Equal(PlayerState.OptionState, Player.GetPlayerState());

		Env.money = 2f;
		Choose(2);
		// $2.00 less $1.50 leaves $0.50, and the paid option leads to conversation 2.
		Assert.Equal(0.5f, Env.money);
		Assert.Equal(2, Kid.dialogue.currentConversation);
	}

	[Fact]
	public void OptionUsingAnActionSpendsOne() {
		TalkToKid();
		Assert.True(Option(3).actionIcon.enabled);
		Choose(3);
		// The room starts with 5 actions, so taking the option marked with the action icon leaves
		// 4.
		Assert.Equal(4, Env.currentActions);
		Assert.Equal(2, Kid.dialogue.currentConversation);
	}
}
