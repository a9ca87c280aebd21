using UnityEngine;

/// <summary>The loading screen before the first game's day (no scene name is loaded for it in the code; the
/// start and tests call it "LoadingScreen"): "Loading N%" until Kindergarten loads.</summary>
static class LoadingScreenScene {
	[SceneBuilder("LoadingScreen")]
	static void Build() {
		LoadingScreenController l = Make.Add<LoadingScreenController>("LoadingScreen");
		l.loadingText = Make.Text("LoadingText", Make.Canvas().transform, "Loading");
	}
}
