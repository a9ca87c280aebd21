/*
 * Builds the card-match scene, plus two test scenes that host a match without the day. Build does
 * nothing but load MasterScene when no EnvironmentController instance exists. Otherwise it lays
 * out the board on one canvas and stores every card, orb, heart, banner and menu in
 * Monstermon_GameManager fields, with buttons and pointer events calling back into the manager.
 * Shown components expose a card's art, the lit orb count and the preview as screen text through
 * MonstermonPanelBuilder.Describe. The test host supplies a disabled EnvironmentController, an
 * AudioController and an NPCManager holding Jerome. MatchStarter then loads this scene additively
 * on top of it.
 */
using System;
using KG2;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>The card match scene, loaded additively over the day when an NPC starts a battle.</summary>
public static class MonstermonScene {
	/// <summary>
	/// Sets the local position with z always 0 and the active state, then returns the same object
	/// so calls can chain.
	/// </summary>
	static GameObject At(GameObject g, float x, float y, bool active = true) {
		g.transform.localPosition = new Vector3(x, y, 0);
		g.SetActive(active);
		return g;
	}

	/// <summary>
	/// Adds a TextMeshProUGUI and sets its text, which is empty by default.
	/// </summary>
	static TMP_Text Tmp(string name, Transform parent, string text = "") {
		TextMeshProUGUI t = Make.Add<TextMeshProUGUI>(name, parent);
		t.text = text;
		return t;
	}

	/// <summary>
	/// The listener is added before At may deactivate the button, so a hidden button keeps its
	/// click handler.
	/// </summary>
	static Button Button(string name, Transform parent, UnityEngine.Events.UnityAction onClick, float x, float y, bool active = true) {
		Button b = Make.Button(name, parent);
		b.onClick.AddListener(onClick);
		At(b.gameObject, x, y, active);
		return b;
	}

	/// <summary>A card object: its image (the art the code sets) and what the art would show, printed on the screen.</summary>
	static GameObject Card(string name, Transform parent, Sprite back, bool covered, float x, float y) {
		GameObject g = Make.Go(name, parent, true);
		Image img = g.AddComponent<Image>();
		Monstermon_Card c = g.AddComponent<Monstermon_Card>();
		c.image = img;
		c.cardBack = back;
		c.isCovered = covered;
		// Each text child is named after a Monstermon_Card field and assigned to that field by
		// name through Make.Set.
		foreach (string f in new[] { "txtName", "txtType", "txtActionCost", "txtReactionCost", "txtActionDescription", "txtReactionDescription" })
			Make.Set(c, f, Tmp(f, g.transform));
		// The sprite is read each time the text is asked for, so the description follows any
		// sprite the game sets later.
		g.AddComponent<Shown>().Text = () => MonstermonPanelBuilder.Describe(img.sprite);
		// Every card starts inactive at (x, y).
		return At(g, x, y, false);
	}

	/// <summary>
	/// Creates n inactive children named prefix1 to prefixn, spaced dx apart from x0. For the orbs,
	/// x0 = -80 and dx = 40 give -80, -40, 0, 40 and 80.
	/// </summary>
	static GameObject[] Row(string prefix, Transform parent, int n, float x0, float dx, float y) {
		GameObject[] a = new GameObject[n];
		for (int i = 0; i < n; i++) a[i] = At(Make.Go(prefix + (i + 1), parent, true), x0 + dx * i, y, false);
		return a;
	}

	static GameObject Shows(GameObject g, Func<string> text) {
		g.AddComponent<Shown>().Text = text;
		return g;
	}

	/// <summary>
	/// activeSelf ignores the parents' state. Three active orbs give "3/5", and the denominator
	/// stays 5 whatever the array length.
	/// </summary>
	static string Lit(GameObject[] orbs) {
		int n = 0;
		foreach (GameObject o in orbs) if (o.activeSelf) n++;
		return n + "/5";
	}

	[SceneBuilder("Monstermon")]
	static void Build() {
		// Started alone (dotnet run -- Monstermon), there is no day to hold the match: it brings up the day's
		// MasterScene, from which a character's match loads this scene as the game does.
		if (!EnvironmentController.Instance) {
			UnityEngine.SceneManagement.SceneManager.LoadScene("MasterScene");
			return;
		}
		Make.Go("Rewired Event System").AddComponent<EventSystem>();
		Make.Go("MonstermonMusic").AddComponent<AudioSource>();
		// Every board object below is a child of this one canvas.
		Transform canvas = Make.Canvas("MonstermonCanvas").transform;
		GameObject gmo = Make.Go("Monstermon_GameManager");
		gmo.AddComponent<AudioSource>();
		Monstermon_GameManager gm = gmo.AddComponent<Monstermon_GameManager>();

		// One card-back sprite is shared by the manager and by every card built below.
		Sprite back = MonstermonPanelBuilder.Art("Card Back");
		gm.cardBack = back;
		gm.cardSprite = MonstermonPanelBuilder.CardArt();

		// Board: decks, hands, mana orbs, HP.
		Transform oppHand = At(Make.Go("OpponentHand", canvas, true), 0, 380).transform;
		Transform hand = At(Make.Go("PlayerHand", canvas, true), 0, -330).transform;
		// Three cards per hand: the opponent's are covered, and the player's are uncovered and
		// react to clicks and hovering. The manager's hand arrays must already hold at least three
		// slots.
		for (int i = 0; i < 3; i++) {
			gm.opponentHandObj[i] = Card("OpponentCard" + (i + 1), oppHand, back, true, 0, 0);
			GameObject c = Card("PlayerCard" + (i + 1), hand, back, false, 0, 0);
			// slot copies i because a for loop has one shared variable. Capturing i directly would
			// give every card the value it ends at, 3.
			int slot = i;
			c.AddComponent<Button>().onClick.AddListener(() => gm.SelectCard(slot));
			EventTrigger t = c.AddComponent<EventTrigger>();
			t.triggers.Add(Entry(EventTriggerType.PointerEnter, () => gm.HoverCard(c)));
			t.triggers.Add(Entry(EventTriggerType.PointerExit, () => gm.LeaveCard(c)));
			gm.playerHandObj[i] = c;
		}
		gm.opponentDeckObj = At(Make.Go("OpponentDeck", canvas, true), -700, 380);
		gm.playerDeckObj = At(Make.Go("PlayerDeck", canvas, true), 700, -330);
		gm.txtOpponentDeckCount = Tmp("Cards", gm.opponentDeckObj.transform);
		gm.txtPlayerDeckCount = Tmp("Cards", gm.playerDeckObj.transform);
		// The mana root is built and given its Shown text before Row fills the array. The lambda
		// reads gm.opponentManaObj only when the text is asked for, which is after the assignment.
		gm.opponentManaObj = Row("Orb", Shows(At(Make.Go("OpponentMana", canvas, true), -700, 200), () => Lit(gm.opponentManaObj)).transform, 5, -80, 40, 0);
		gm.playerManaObj = Row("Orb", Shows(At(Make.Go("PlayerMana", canvas, true), -700, -150), () => Lit(gm.playerManaObj)).transform, 5, -80, 40, 0);
		gm.opponentHeart = At(Make.Go("OpponentHeart", canvas, true), 700, 200);
		gm.playerHeart = At(Make.Go("PlayerHeart", canvas, true), 700, -150);
		gm.opponentHeartAnim = gm.opponentHeart.AddComponent<Animation>();
		gm.playerHeartAnim = gm.playerHeart.AddComponent<Animation>();
		// Both HP texts start at 10.
		gm.txtOpponentHP = Tmp("HP", gm.opponentHeart.transform, "10");
		gm.txtPlayerHP = Tmp("HP", gm.playerHeart.transform, "10");

		// The exchange: played cards, discards, block, damage, turn banner, thinking bubble, Pass.
		gm.actionCardObj = Card("ActionCard", canvas, back, false, 0, 78);
		gm.actionCardObj.AddComponent<Animation>();
		// The reaction card sits offset by (-24, -2) from the action card at (0, 78), so the two
		// overlap.
		gm.reactionCardObj = Card("ReactionCard", canvas, back, false, -24, 76);
		gm.opponentDiscardObj = Card("OpponentDiscard", canvas, back, false, 450, 150);
		gm.playerDiscardObj = Card("PlayerDiscard", canvas, back, false, -450, -100);
		gm.blockObj = At(Make.Go("Block", canvas, true), 0, 0, false);
		gm.txtBlock = Tmp("Text", gm.blockObj.transform);
		gm.damagePop = At(Make.Go("DamagePop", canvas, true), 0, 200, false);
		gm.damagePop.AddComponent<Animation>();
		gm.txtDamagePop = Tmp("Text", gm.damagePop.transform);
		gm.announceTurnObj = At(Make.Go("AnnounceTurn", canvas, true), 0, 250, false);
		gm.announceTurnObj.AddComponent<Animation>();
		gm.txtAnnounceTurn = Tmp("Text", gm.announceTurnObj.transform);
		gm.opponentThinkingObj = At(Make.Go("Thinking", canvas, true), 300, 300, false);
		gm.opponentThinkingObj.AddComponent<Animation>();
		gm.txtOpponentThinking = Tmp("Text", gm.opponentThinkingObj.transform);
		// Pass starts hidden. Its label and a mana orb child are built under it.
		gm.buttonPass = Button("Pass", canvas, gm.PassTurn, 450, -250, false).gameObject;
		gm.txtPass = Tmp("Text", gm.buttonPass.transform);
		gm.passManaObj = Make.Go("ManaOrb", gm.buttonPass.transform, true);

		// Overlays: tutorial, result, pause/forfeit.
		gm.menuTutorial = At(Make.Go("Tutorial", canvas, true), 0, 0, false);
		gm.previewCard = Make.Add<Image>("PreviewCard", gm.menuTutorial.transform);
		// The preview's description follows whatever sprite the preview image holds at that
		// moment.
		Shows(gm.previewCard.gameObject, () => MonstermonPanelBuilder.Describe(gm.previewCard.sprite));
		gm.tutorialArrow = At(Make.Go("Arrow", gm.menuTutorial.transform, true), 0, 0, false);
		gm.txtTutorial = Tmp("Text", gm.menuTutorial.transform);
		gm.bTutorialConfirm = Button("Confirm", gm.menuTutorial.transform, gm.ConfirmTutorial, 300, -300).gameObject;
		gm.txtTutorialConfirm = Tmp("Text", gm.bTutorialConfirm.transform);

		gm.menuResult = At(Make.Go("Result", canvas, true), 0, 0, false);
		gm.panelResult = Make.Add<Image>("Panel", gm.menuResult.transform);
		gm.txtResult = Tmp("Title", gm.menuResult.transform);
		gm.txtResultDesc = Tmp("Text", gm.menuResult.transform);
		// Done is hidden inside the hidden result menu, so both must be turned on before the match
		// can be left through it.
		gm.bDone = Button("Done", gm.menuResult.transform, gm.StopPlayingMonstermon, 0, -200, false).gameObject;
		Tmp("Text", gm.bDone.transform, "Done");

		gm.menuQuit = At(Make.Go("QuitMenu", canvas, true), 0, 0, false);
		Tmp("Text", gm.menuQuit.transform, "Paused");
		gm.bResume = Button("Resume", gm.menuQuit.transform, gm.ResumePlaying, 0, 0).gameObject;
		Tmp("Text", gm.bResume.transform, "Resume");
		// Forfeit's label is attached directly to the button that Button returns.
		Tmp("Text", Button("Forfeit", gm.menuQuit.transform, gm.Forfeit, 0, -100).transform, "Forfeit");
	}

	/// <summary>
	/// What the match reads from the day, for tests of the match alone: the save (EnvironmentController,
	/// Awake only), the NPC manager with the opponent Jerome registered, and the sounds.
	/// </summary>
	[SceneBuilder("MonstermonTestHost")]
	static void BuildTestHost() {
		Make.EventSystem();
		EnvironmentController ec = Make.Go("EnvironmentController").AddComponent<EnvironmentController>();
		// An empty flag list, and a disabled component, so its per-frame callbacks do not run.
		ec.Flags = new string[0];
		ec.enabled = false;
		GameObject audio = Make.Go("AudioController");
		AudioSource music = Make.Add<AudioSource>("Music", audio.transform);
		music.clip = Resources.Load<AudioClip>("Music");
		AudioController ac = audio.AddComponent<AudioController>();
		// Every theme field and currentMusic point at the same AudioSource, so any theme change
		// plays the one Music clip.
		ac.bedroomTheme = ac.endDayTheme = ac.mainTheme = ac.earlyLairTheme = ac.lairTheme = ac.endWorldTheme = ac.currentMusic = music;
		NPCManager m = Make.Go("NPCManager").AddComponent<NPCManager>();
		Jerome npc = Make.Go("Jerome").AddComponent<Jerome>();
		npc.dialogue = new DialogueTreeKG2.Dialogue();
		npc.overrideMovementCode = true;
		// The NPC manager's npcs dictionary is set by name and holds only Jerome, the opponent
		// that MatchStarter names.
		Make.Set(m, "npcs", new System.Collections.Generic.Dictionary<string, NPCBehavior> { { "Jerome", npc } });
	}

	/// <summary>The host, then a match against Jerome with a deck of the first ten cards, loaded as Jerome's battle node loads it.</summary>
	[SceneBuilder("MonstermonMatchTest")]
	static void BuildMatchTest() {
		// The host is built first, so the controller and NPC manager objects exist before
		// MatchStarter's Start runs.
		BuildTestHost();
		Make.Go("MatchStarter").AddComponent<MatchStarter>();
	}

	public class MatchStarter : MonoBehaviour {
		void Start() {
			SaveData s = EnvironmentController.Instance.saveFile;
			// Writes card ids 0 to 9 into the first ten deck slots. The deck must hold at least
			// ten entries.
			for (int i = 0; i < 10; i++) s.deck[i] = i;
			NPCManager.instance.monstermonOpponent = "Jerome";
			// The opponent is set before the load starts. Additive loading keeps the host's
			// objects alive under the match.
			UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Monstermon", UnityEngine.SceneManagement.LoadSceneMode.Additive);
		}
	}

	/// <summary>
	/// Wraps an action as an EventTrigger entry and ignores the event data.
	/// </summary>
	static EventTrigger.Entry Entry(EventTriggerType id, Action a) {
		EventTrigger.Entry e = new EventTrigger.Entry();
		e.eventID = id;
		e.callback.AddListener(d => a());
		return e;
	}
}

/// <summary>Prints on the screen what an object's art would show (a card face, lit mana orbs, a deck list).</summary>
public class Shown : MonoBehaviour, IScreenText {
	public Func<string> Text;
	/// <summary>
	/// Yields an empty string while Text is unset. Otherwise it calls Text again each time it is
	/// read.
	/// </summary>
	public string ScreenText { get { return Text == null ? "" : Text(); } }
}
