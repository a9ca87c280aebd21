using UnityEngine;
using UnityEngine.UI;

/// <summary>The credits of either game: a column of names scrolling up to the bottom line's anchor, then the thanks.</summary>
static class CreditsScenes {
	[SceneBuilder("CreditsSceneKG2")]
	static void BuildKG2() { Build("Game 2", "Thanks for playing game 2!"); }

	public static void Build(string game, string thanks) {
		CreditsScene c = Make.Add<CreditsScene>("Credits");
		c.music = Make.Sound("CreditsTheme", c.transform);
		c.music.volume = 0f;
		c.baseSpeed = c.scrollSpeed = 200f;
		c.speedMultiplier = 4f;

		// The bottom line sits one list height below the names; the scroll ends when it reaches its anchor (0).
		Transform canvas = Make.Canvas().transform;
		GameObject names = Make.Go("Names", canvas, true);
		c.listofNamesGroup = names.AddComponent<CanvasGroup>();
		c.listofNames = (RectTransform)names.transform;
		c.listofNames.sizeDelta = new Vector2(1000f, 1600f);
		Transform list = Make.List("List", names.transform);
		foreach (string line in new[] { game, "Design and programming", "Art", "Music and sound", "Writing", "Testing" })
			Make.Text(line, list, line);
		c.bottomLine = (RectTransform)Make.Go("BottomLine", canvas, true).transform;
		c.bottomLine.anchoredPosition = new Vector2(0f, -1600f);

		GameObject t = Make.Go("Thanks", canvas, true);
		c.thanksForPlaying = t.AddComponent<CanvasGroup>();
		c.thanksForPlaying.alpha = 0f;
		Make.Text("Text", t.transform, thanks);
	}
}
