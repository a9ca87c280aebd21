using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>The demo's title (no scene name is loaded for it in the code; the start and tests call it
/// "DemoTitleScreen"): the apple and the buttons pop in, Start plays the demo, Quit ends it.</summary>
static class DemoTitleScreenScene {
	[SceneBuilder("DemoTitleScreen")]
	static void Build() {
		DemoTitleScreen d = Make.Add<DemoTitleScreen>("DemoTitleScreen");
		d.popSound = Make.Sound("DialoguePop", d.transform);
		d.confirmSound = Make.Sound("Confirm", d.transform);

		Transform canvas = Make.Canvas().transform;
		d.appleIcon = Make.Img("AppleIcon", canvas, Color.white);
		Make.Text("Title", d.appleIcon.transform, "Game 2 Demo");
		d.appleIcon.transform.localScale = Vector3.zero;
		Transform list = Make.List("Buttons", canvas);
		list.gameObject.AddComponent<CanvasGroup>();
		d.playButton = Make.Button("Start", list, "Start", d.StartDemo).gameObject;
		d.quitButton = Make.Button("Quit", list, "Quit", d.QuitDemo).gameObject;
		foreach (GameObject b in new[] { d.playButton, d.quitButton }) {
			b.transform.localScale = Vector3.zero;
			Make.OnEvent(b, EventTriggerType.Select, d.PlayPop);
		}
		Make.Text("TwitterPlug", canvas, "Follow us for news").color = new Color(1f, 1f, 1f, 0f);
		d.fader = Make.Img("Fader", canvas, new Color(0f, 0f, 0f, 0f));
		Make.EventSystem();
	}
}
