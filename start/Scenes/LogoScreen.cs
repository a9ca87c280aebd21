using System.Globalization;
using UnityEngine;

/// <summary>The second game's logo screen (no scene name is loaded for it in the code; the start and tests call it
/// "LogoScreen"): NPCs idling out of step, the logo popping in after 1.75 s with the "Yay" sound, the fader clearing.</summary>
static class LogoScreenScene {
	[SceneBuilder("LogoScreen")]
	static void Build() {
		Make.Add<Camera>("Main Camera").tag = "MainCamera";
		// Each NPC's animator sits on its body, two levels under "NPCs", where the controller looks for them.
		Transform npcs = Make.Go("NPCs").transform;
		foreach (string name in new[] { "Nugget", "Felix", "Cindy" }) {
			GameObject npc = Make.Go(name, npcs);
			Animator body = Make.Add<Animator>("Body", npc.transform);
			npc.AddComponent<Shown>().Text = () => body.CurrentState + " at " +
				(body.GetCurrentAnimatorStateInfo(0).normalizedTime % 1f).ToString("0.00", CultureInfo.InvariantCulture);
		}

		Transform canvas = Make.Canvas().transform;
		canvas.gameObject.layer = 5;
		KG2.LogoScreenController c = Make.Add<KG2.LogoScreenController>("LogoScreen");
		GameObject logo = Make.Go("Logo", canvas, true);
		logo.layer = 5;
		CanvasGroup shown = logo.AddComponent<CanvasGroup>();
		shown.alpha = 0f;
		logo.AddComponent<Make.ClipAlpha>();
		c.logo = logo.AddComponent<Animator>();
		c.logo.OnParameter("PopIn", true, "ClipShown", 0f);
		logo.AddComponent<Shown>().Text = () => shown.alpha > 0f ? "Game 2" : "";
		c.fader = Make.Img("Fader", canvas, Color.black);
		c.fader.gameObject.AddComponent<Shown>().Text = () => "alpha " + c.fader.color.a.ToString("0.00", CultureInfo.InvariantCulture);

		Front.Audio(false).gameObject.AddComponent<SoundLog>();
	}
}
