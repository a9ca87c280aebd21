/*
 * Checks that the splash screen holds until some time between 4.2 and 4.3 seconds, after which the
 * second game's title is active and drawn.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SplashTests {
	[Fact]
	public void SplashLeadsToTheTitleSceneAfterItsHold() {
		Harness.Begin("SplashScreen");
		Harness.Do("wait 4.2");
		Assert.Equal("SplashScreen", SceneManager.GetActiveScene().name);
		string screen = Harness.Do("wait 0.1");
		Assert.Equal("TitleScreenKG2", SceneManager.GetActiveScene().name);
		Assert.Contains("TitleScreenKG2", screen);
	}
}
