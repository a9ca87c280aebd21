/*
 * Drives two scenes through the text harness, where Begin loads a scene and returns a screen dump,
 * and Do runs a wait or axis command and returns the next dump. Each Do continues from the state
 * the previous call left behind, so the steps must run in order.
 */
using Xunit;

public class ToolScenesTests {
	[Fact]
	public void LogoPopsInWithYayAfterTheNPCsIdleOutOfStepAndTheFaderClears() {
		string screen = Harness.Begin("LogoScreen");
		Assert.Contains("NPCs/Nugget: \"Idle at 0.74\"", screen);
		Assert.Contains("NPCs/Felix: \"Idle at 0.83\"", screen);
		// The logo is still absent after 1.7 seconds but present after another 0.1, so it appears
		// between 1.7 and 1.8 seconds.
		Assert.DoesNotContain("Canvas/Logo", Harness.Do("wait 1.7"));
		screen = Harness.Do("wait 0.1");
		Assert.Contains("Canvas/Logo: \"Game 2\"", screen);
		Assert.Contains("[sound] Yay", screen);
		Assert.Contains("Canvas/Fader: \"alpha 0.00\"", Harness.Do("wait 1.5"));
	}

	[Fact]
	public void HorizontalAxisTurnsAndWalksTheCharacterWhileCameraStripSmogAndTweensMove() {
		Harness.Begin("TrailerTools");
		// The camera keeps the character's x (2.00) and sits at y 1 and z -10.
		string screen = Harness.Do("axis Horizontal 1 1");
		Assert.Contains("Character: \"at (2.00, 0.00, 0.00), facing right, Forward 1.00\"", screen);
		Assert.Contains("Main Camera: \"at (2.00, 1.00, -10.00)\"", screen);
		Assert.Contains("Background: \"shown Hills1; Hills1 0.98, Hills2 10.98, Hills3 20.98\"", screen);
		Assert.Contains("GreenSmog: \"texture offsets -0.05, 0.03\"", screen);
		Assert.Contains("Skeleton: \"SkeletonDefault drawn as SkeletonGlow\"", screen);
		Assert.Contains("Sequences/Cube: \"at (3.03, 2.00, 0.00), yaw 135.00, height 0.97\"", screen);
		Assert.Contains("Basics/CubeA: \"at (-2.00, 2.00, 0.00)\"", screen);
		screen = Harness.Do("axis Horizontal -1 0.5");
		Assert.Contains("Character: \"at (1.00, 0.00, 0.00), facing left, Forward 1.00\"", screen);
		// Waiting with no axis input drops Forward to 0, while position and facing stay as the
		// last input left them.
		Assert.Contains("Character: \"at (1.00, 0.00, 0.00), facing left, Forward 0.00\"", Harness.Do("wait 0.1"));
	}
}
