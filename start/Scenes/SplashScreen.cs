/*
 * Builds the splash screen: one object whose SplashScreenController gets StartApp.Kg1.
 */
using UnityEngine;

static class SplashScreenScene {
	[SceneBuilder("SplashScreen")]
	static void Build() {
		new GameObject("SplashScreen").AddComponent<SplashScreenController>().kg1 = StartApp.Kg1;
	}
}
