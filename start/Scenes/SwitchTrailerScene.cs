using Spine.Unity;
using TextFx;
using UnityEngine;

/// <summary>The trailer scene: its timeline clip calls DemoRestart's sounds and shakes, the canvas clip calls
/// TrailerCanvas; keys R (reload), X (choreography), A (ScreenShotter) and P (FlipSpine).</summary>
static class SwitchTrailerSceneScene {
	/// <summary>When the timeline clip calls each DemoRestart method, in seconds from the scene's start.</summary>
	static readonly (string method, float at)[] Timeline = {
		("ShovelSound", 0.5f), ("PlayThud", 1.5f), ("StartShake", 2.5f), ("PlaySplash", 6.5f), ("StartShake2", 7f),
		("PlayLowRumble", 7.5f), ("PlaySplash2", 10f), ("PlayMusic", 11f), ("StartCanvas", 12f) };

	[SceneBuilder("SwitchTrailerScene")]
	static void Build() {
		Camera cam = Make.Add<Camera>("Main Camera");
		GameObject nugget = Make.Go("Nugget");
		nugget.AddComponent<SkeletonAnimation>();
		nugget.AddComponent<FlipSpine>();

		DemoRestart d = Make.Add<DemoRestart>("Trailer");
		d.audioSource = d.gameObject.AddComponent<AudioSource>();
		d.music = Make.Sound("TrailerMusic", d.transform);
		d.music.loop = true;
		d.mainCamera = cam.transform;
		d.nuggetAnimator = nugget.AddComponent<Animator>();
		Animator timeline = d.gameObject.AddComponent<Animator>();
		foreach (var e in Timeline) timeline.OnState("Trailer", e.method, e.at);

		Transform canvas = Make.Canvas().transform;
		canvas.gameObject.AddComponent<TrailerCanvas>();
		canvas.gameObject.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Pop");
		d.ca = canvas.gameObject.AddComponent<Animator>();
		d.ca.OnParameter("Canvas1", true, "PlayPop", 0.5f);
		d.ca.OnParameter("Canvas1", true, "PlayConfirm", 1f);

		TrailerChoreography c = Make.Add<TrailerChoreography>("Choreography", canvas);
		c.Logo = Make.Go("Logo", canvas, true).AddComponent<CanvasGroup>();
		c.logoRect = (RectTransform)c.Logo.transform;
		c.t = Make.Add<TextFxUGUI>("LogoText", c.logoRect);
		c.t.text = "Game 2";
		c.a = c.gameObject.AddComponent<Animation>();
		c.fader = Make.Img("Fader", canvas, Color.black);

		Make.Add<ScreenShotter>("ScreenShotter").FileName = "Trailer.png";
		// The timeline clip is the trailer object's entry state, playing from the scene's load.
		timeline.Play("Trailer");
	}
}
