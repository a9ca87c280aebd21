/*
 * Builds the console title screen around one SwitchTitleScreenBehavior. Its fields receive both
 * games' character roots, two dimming overlays, the two slot cards, each card's Play and Erase
 * group, and the shared erase prompt, for its own methods to drive. Cards report selection through
 * Select event triggers and submission through their button clicks. The button groups and the
 * prompt are created closed on the UI layer through Front.Animated.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>The console title screen: one card per game, each with its play and erase buttons, and the
/// shared erase prompt.</summary>
static class TitleScreenSwitchScene {
	[SceneBuilder("TitleScreenSwitch")]
	static void Build() {
		Front.Audio();
		SwitchTitleScreenBehavior ts = Make.Add<SwitchTitleScreenBehavior>("TitleScreen");
		ts.KG1Characters = Make.Go("KG1Characters").transform;
		ts.billy = Make.Add<SkeletonAnimation>("Billy", ts.KG1Characters).transform;
		ts.KG2Characters = Make.Go("KG2Characters").transform;
		Make.Add<Animator>("Lily", ts.KG2Characters);

		Transform canvas = Make.Canvas().transform;
		ts.canvasGroup = canvas.gameObject.AddComponent<CanvasGroup>();
		// The canvas group starts non-interactable, so nothing on the canvas accepts input until
		// interactable is set true.
		ts.canvasGroup.interactable = false;
		// Both overlays are black at 65% opacity.
		ts.KG1Fade = Make.Img("KG1Fade", canvas, new Color(0f, 0f, 0f, 0.65f), false);
		ts.KG2Fade = Make.Img("KG2Fade", canvas, new Color(0f, 0f, 0f, 0.65f), false);

		// The two cards side by side; selecting one dims the other game.
		Transform cards = Make.List("Cards", canvas, true);
		ts.kg1File = Front.KG1Card("KG1File", cards, "Game 1: New Game", ts.SubmitKG1);
		ts.kg2File = Front.KG2Card("KG2File", cards, "Game 2: New Game", ts.SubmitKG2);
		// Selecting a card calls SelectKG1 or SelectKG2, while clicking it calls the Submit method
		// given above.
		Make.OnEvent(ts.kg1File.gameObject, EventTriggerType.Select, ts.SelectKG1);
		Make.OnEvent(ts.kg2File.gameObject, EventTriggerType.Select, ts.SelectKG2);

		// Each game's play and erase buttons, opened under its card.
		GameObject g = Make.Go("KG1Buttons", canvas, true);
		ts.kg1ButtonsAnim = Front.Animated(g, false);
		ts.kg1ButtonsCV = g.GetComponent<CanvasGroup>();
		Transform list = Make.List("List", g.transform);
		ts.KG1Play = Make.Button("KG1Play", list, "Play", ts.CallPlayKG1);
		ts.KG1Erase = Make.Button("KG1Erase", list, "Erase", ts.EraseKG1);
		g = Make.Go("KG2Buttons", canvas, true);
		ts.kg2ButtonsAnim = Front.Animated(g, false);
		ts.kg2ButtonsCV = g.GetComponent<CanvasGroup>();
		list = Make.List("List", g.transform);
		ts.KG2Play = Make.Button("KG2Play", list, "Play", ts.CallPlayKG2);
		ts.KG2Erase = Make.Button("KG2Erase", list, "Erase", ts.EraseKG2);

		// The shared erase prompt; "No" is the default.
		g = Make.Go("AreYouSure", canvas, true);
		ts.areYouSure = g.AddComponent<BlankPanel>();
		ts.areYouSure.animator = Front.Animated(g, false);
		ts.areYouSure.canvasGroup = g.GetComponent<CanvasGroup>();
		// Both prompt texts are made; which one shows is left to the behaviour.
		ts.eraseKG1Text = Make.Text("EraseKG1Text", g.transform, "Erase the game 1 save?");
		ts.eraseKG2Text = Make.Text("EraseKG2Text", g.transform, "Erase the game 2 save?");
		list = Make.List("List", g.transform, true);
		ts.dontDelete = Make.Button("DontDelete", list, "No", ts.CloseAreYouSure).gameObject;
		Make.Button("Delete", list, "Yes", ts.ConfirmErase);

		ts.faderPanel = Make.Img("Fader", canvas, Color.black);
		// Keyboard or pad focus starts on the first game's card.
		Make.EventSystem().firstSelectedGameObject = ts.kg1File.gameObject;
	}
}
