/// <summary>The first game's title screen: the same scene as TitleScreenKG2 with the behaviour's KG1 flag set.</summary>
static class TitleScreenKG1Scene {
	[SceneBuilder("TitleScreenKG1")]
	static void Build() { TitleScreen.Build(true); }
}
