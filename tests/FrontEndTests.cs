/*
 * Drives the title, settings, loading, credits and trailer scenes through text commands to
 * Harness.Do, which returns the screen as text. The tests assert on that text, on the selected UI
 * object and on the active scene. Tests that need a save call Harness.Begin once, write the save,
 * and then call it again with true, so the second start reads the slot written in between. Timed
 * waits follow each animated step, so later assertions see the settled screen.
 */
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class FrontEndTests {
	/// <summary>
	/// Gives the name of the selected UI object, or null when nothing is selected; Unity's bool
	/// test on g also treats a destroyed object as none.
	/// </summary>
	static string Selected {
		get { GameObject g = EventSystem.current.currentSelectedGameObject; return g ? g.name : null; }
	}

	static string Active => SceneManager.GetActiveScene().name;

	/// <summary>Runs the commands in turn; returns the screen after the last.</summary>
	static string Do(params string[] commands) {
		string screen = null;
		foreach (string c in commands) screen = Harness.Do(c);
		return screen;
	}

	/// <summary>
	/// Writes a used second-game save at day 4 into slot 0, which the file panels below show as
	/// "Tuesday #4".
	/// </summary>
	static void SaveKG2Slot0() {
		SaveLoadFile.SaveKG2(new KG2.SaveData(0) { newFile = false, Day = 4 }, 0);
	}

	[Fact]
	public void KG2TourShowsVersionAndSlotsThenASlotStartsTheDay() {
		Harness.Begin("TitleScreenPanelsKG2");
		SaveKG2Slot0();
		Harness.Begin("TitleScreenPanelsKG2", true);
		KG2.TitleScreenCamera cam = Object.FindObjectOfType<KG2.TitleScreenCamera>();
		// At 3 s nothing is selected yet; by 4 s the Play button is selected and the version label
		// is on screen.
		Harness.Do("wait 3");
		Assert.Null(Selected);
		string screen = Harness.Do("wait 1");
		Assert.Contains("v1.0 Steam", screen);
		Assert.Contains("Play/Text: \"Play\"", screen);
		Assert.Equal("Play", Selected);
		Assert.Equal(1f, KG2.AudioController.instance.currentMusic.volume);
		Assert.True(GameObject.Find("JanitorRoot").GetComponent<Animator>().GetBool("IsMopping"));
		Assert.Equal(0.45f, cam.startOffset);
		Assert.True(cam.transform.position.x > -0.45f);
		screen = Do("submit", "wait 0.6");
		Assert.Contains("Tuesday #4", screen);
		// Down and submit pick the first file, which is stored as ActiveFile 1, and the day then
		// starts in MasterScene with BedroomTime loaded beside it.
		Do("down", "submit", "wait 1.2");
		Assert.Equal(1, PlayerPrefs.GetInt("ActiveFile"));
		Assert.Equal("MasterScene", Active);
		Assert.True(SceneManager.GetSceneByName("BedroomTime").isLoaded);
	}

	[Fact]
	public void KG2EraseWarnsWithTheSlotFromItsXmlAndErasesTheFile() {
		Harness.Begin("TitleScreenPanelsKG2");
		SaveKG2Slot0();
		Harness.Begin("TitleScreenPanelsKG2", true);
		// Three downs reach the erase entry; submitting it turns the file titles red, which the
		// next assertion checks on slot 0's title.
		Do("wait 4", "submit", "wait 0.6", "down", "down", "down", "submit", "wait 0.3");
		Assert.Equal(Color.red, Object.FindObjectOfType<KG2.FileSelectPanel>().fileTitles[0].color);
		string screen = Do("submit", "wait 0.6");
		Assert.Contains("Erase the data in file 1?", screen);
		// The warning opens on No, so a stray submit keeps the file; right moves to the confirming
		// button.
		Assert.Equal("No", Selected);
		Do("right", "submit", "wait 0.6");
		Assert.True(SaveLoadFile.LoadKG2(0).newFile);
		Assert.Contains("File1/Empty: \"New Game\"", Harness.Do("screen"));
	}

	[Fact]
	public void KG2SettingsAreStoredAndAppliedAtTheNextStart() {
		// Sets a known full-screen 1920 by 1080 start, so the 1600 width and windowed mode
		// asserted later can only come from the settings panel.
		Screen.SetResolution(1920, 1080, true);
		Harness.Begin("TitleScreenPanelsKG2");
		Do("wait 4", "down", "submit", "wait 0.6");
		Assert.Equal("Music", Selected);
		Do("right", "down", "down", "submit", "wait 0.1", "down", "submit", "down", "submit", "wait 0.6");
		Assert.Equal(0.6f, PlayerPrefs.GetFloat("MusicVolume"), 3);
		Assert.Equal(1600, Screen.width);
		Assert.False(Screen.fullScreen);
		Assert.Equal("Play", Selected);
		Harness.Begin("TitleScreenPanelsKG2", true);
		Harness.Do("wait 0.1");
		KG2.TitleScreenCamera cam = Object.FindObjectOfType<KG2.TitleScreenCamera>();
		cam.mixer.GetFloat("MusicVolume", out float db);
		// The stored linear volume 0.6 reaches the mixer at the next start as decibels: 20 ×
		// log10(0.6) ≈ −4.44 dB.
		Assert.Equal(Mathf.Log10(0.6f) * 20, db, 3);
	}

	[Fact]
	public void KG2TitleLeadsToTheConsoleTitle() {
		Harness.Begin("TitleScreenPanelsKG2");
		Do("wait 4", "down", "down", "down", "submit", "wait 1.1");
		Assert.Equal("TitleScreenSwitch", Active);
	}

	[Fact]
	public void KG1PanelsEraseAfterTheXmlWarningAndPlayASlot() {
		Harness.Begin("TitleScreenPanelsKG1");
		SaveLoadFile.SaveKG1(new KG1.SaveData(2) { newFile = false, Day = 2 }, 2);
		Harness.Begin("TitleScreenPanelsKG1", true);
		string screen = Do("wait 0.3", "submit", "wait 0.6");
		Assert.Contains("Monday #2", screen);
		// The erase warning names slot index 2 as file 3, so files on screen are numbered one
		// above their slot.
		screen = Do("down", "down", "down", "submit", "wait 0.1", "down", "down", "submit", "wait 0.6");
		Assert.Contains("Erase the data in file 3?", screen);
		Do("right", "submit", "wait 0.6");
		Assert.True(SaveLoadFile.LoadKG1(2).newFile);
		// After the erase, down and submit pick the first file, which gives ActiveFile 1 and the
		// Kindergarten day scene.
		Do("down", "submit", "wait 1.2");
		Assert.Equal(1, PlayerPrefs.GetInt("ActiveFile"));
		Assert.Equal("Kindergarten", Active);
	}

	[Fact]
	public void ConsoleTitleErasesAfterConfirmingAndStartsThePreloadedFirstGame() {
		Harness.Begin("TitleScreenSwitch");
		SaveKG2Slot0();
		Harness.Begin("TitleScreenSwitch", true);
		SwitchTitleScreenBehavior ts = Object.FindObjectOfType<SwitchTitleScreenBehavior>();
		Assert.Contains("Tuesday #4", Harness.Do("wait 1.5"));
		// This sequence brings the console title to the erasekg2 state, where DontDelete is
		// selected first, so confirming needs a move right.
		Do("right", "submit", "down", "submit");
		Assert.Equal(SwitchTitleScreenBehavior.SceneState.erasekg2, ts.currentState);
		Assert.Equal("DontDelete", Selected);
		Do("right", "submit", "wait 0.3");
		Assert.True(SaveLoadFile.LoadKG2(0).newFile);
		Assert.Equal("KG2Play", Selected);
		// After the erase, the Planner button, a move left and two submits start the first game,
		// which lands in Kindergarten.
		Do("press Planner", "left", "submit", "submit", "wait 1.2");
		Assert.Equal("Kindergarten", Active);
	}

	[Fact]
	public void DemoTitlePopsInAndStartPlaysTheSchoolYard() {
		Harness.Begin("DemoTitleScreen");
		// The Start button is not on screen after 1 s; by 4.5 s it has appeared and is selected.
		Assert.DoesNotContain("Start", Harness.Do("wait 1"));
		string screen = Harness.Do("wait 3.5");
		Assert.Contains("Buttons/Start/Text: \"Start\"", screen);
		Assert.Equal("Start", Selected);
		Do("submit", "wait 1.1");
		Assert.Equal("MasterScene", Active);
		Assert.True(SceneManager.GetSceneByName("SchoolYardTime").isLoaded);
	}

	[Fact]
	public void LoadingScreenCountsUntilKindergartenLoads() {
		// Begin returns the first screen, which shows the count at 0%; 0.1 s later Kindergarten is
		// active.
		Assert.Contains("Loading 0%", Harness.Begin("LoadingScreen"));
		Harness.Do("wait 0.1");
		Assert.Equal("Kindergarten", Active);
	}

	[Fact]
	public void CreditsScrollFasterOnAnyButtonThenThankAndReturnToTheSplash() {
		Harness.Begin("CreditsSceneKG1");
		RectTransform names = Object.FindObjectOfType<CreditsScene>().listofNames;
		Harness.Do("wait 1.5");
		float slow = names.position.y;
		// Holding Interact for 1 s moves the names more than 600 units past the position sampled
		// after 1.5 s of normal scrolling.
		Harness.Do("hold Interact 1");
		Assert.True(names.position.y - slow > 600f);
		Harness.Do("wait 5");
		Assert.Contains("Thanks for playing game 1!", Harness.Do("wait 2.5"));
		Harness.Do("wait 6");
		Assert.Equal("SplashScreen", Active);
	}

	[Fact]
	public void TrailerEventsPlayKeysShootScreensAndRReloads() {
		Harness.Begin("SwitchTrailerScene");
		string shot = Path.Combine(Application.persistentDataPath, "Trailer.png");
		// The screenshot exists right after the scene starts; it is deleted below so that the
		// later presses must write it again.
		Assert.True(File.Exists(shot));
		DemoRestart d = Object.FindObjectOfType<DemoRestart>();
		Harness.Do("wait 3");
		Assert.Equal("rumble", d.audioSource.clip.name);
		Assert.NotEqual(Vector3.zero, d.mainCamera.position);
		// About 13 s in, the music is playing and the confirm clip has replaced rumble.
		Harness.Do("wait 10.1");
		Assert.True(d.music.isPlaying);
		Assert.Equal("confirm", d.audioSource.clip.name);
		Harness.Do("press X");
		Assert.True(Object.FindObjectOfType<TrailerChoreography>().a.isPlaying);
		File.Delete(shot);
		Do("press A", "press P");
		Assert.True(File.Exists(shot));
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "KG.png")));
		Assert.True(Object.FindObjectOfType<Spine.Unity.SkeletonAnimation>().skeleton.flipX);
		Harness.Do("press R");
		// R reloads the scene, so the DemoRestart found now is a new instance.
		Assert.NotSame(d, Object.FindObjectOfType<DemoRestart>());
	}
}
