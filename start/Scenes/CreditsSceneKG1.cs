/// <summary>The first game's credits (see CreditsScenes).</summary>
static class CreditsSceneKG1Scene {
	[SceneBuilder("CreditsSceneKG1")]
	static void Build() { CreditsScenes.Build("Game 1", "Thanks for playing game 1!"); }
}
