/*
 * Checks the engine behaviours the game code depends on, each test building scenes from the
 * factories registered in Begin and driving time with Host.Frame or Host.RunSeconds. It covers
 * message order with a coroutine Start, deferred destruction, scaled and real waits, additive
 * scene loading, Invoke and SendMessage on private methods, and PlayerPrefs outliving Host.Reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Engine rules the jobs rest on, checked on tiny scenes built here.</summary>
public class EngineTests {
	/// <summary>
	/// Records every engine message into a static list, so the list outlives the object and shows
	/// the order across frames; Start yields once, which splits it around the next Update.
	/// </summary>
	public class Recorder : MonoBehaviour {
		public static List<string> Calls = new List<string>();
		void Awake() { Calls.Add("Awake"); }
		void OnEnable() { Calls.Add("OnEnable"); }
		IEnumerator Start() { Calls.Add("Start-a"); yield return null; Calls.Add("Start-b"); }
		void Update() { Calls.Add("Update"); }
		void LateUpdate() { Calls.Add("LateUpdate"); }
		void OnDisable() { Calls.Add("OnDisable"); }
		void OnDestroy() { Calls.Add("OnDestroy"); }
	}

	public class Waiter : MonoBehaviour {
		public bool scaledDone, realDone;
		public int pings;
		public string got;
		void Start() { StartCoroutine(Scaled()); StartCoroutine(Real()); }
		IEnumerator Scaled() { yield return new WaitForSeconds(1f); scaledDone = true; }
		IEnumerator Real() { yield return new WaitForSecondsRealtime(1f); realDone = true; }
		void Ping() { pings++; }
		void Take(string s) { got = s; }
	}

	/// <summary>
	/// Clears the log after the scenes are registered and before the load, because Awake and
	/// OnEnable fire inside LoadScene and the static list would otherwise still hold calls from
	/// earlier tests.
	/// </summary>
	static void Begin(string scene) {
		Harness.FreshData();
		Host.Reset();
		Host.RegisterScene("EngineA", () => new GameObject("a-obj").AddComponent<Recorder>());
		Host.RegisterScene("EngineB", () => new GameObject("b-obj"));
		Host.RegisterScene("EngineWait", () => new GameObject("waiter").AddComponent<Waiter>());
		Recorder.Calls.Clear();
		SceneManager.LoadScene(scene);
	}

	[Fact]
	public void MessagesRunInEngineOrderWithStartAsCoroutine() {
		Begin("EngineA");
		Assert.Equal(new[] { "Awake", "OnEnable" }, Recorder.Calls);
		Host.Frame(); Host.Frame();
		// Start-b comes after the second Update and before the second LateUpdate, so a coroutine
		// that yields null resumes between the two.
		Assert.Equal(new[] { "Awake", "OnEnable", "Start-a", "Update", "LateUpdate", "Update", "Start-b", "LateUpdate" }, Recorder.Calls);
		var go = GameObject.Find("a-obj");
		go.SetActive(false);
		Object.Destroy(go);
		// Destroy is deferred, so the object still tests true until the frame ends; the two
		// teardown calls then become the ninth and tenth entries, after the eight above.
		Assert.True(go);
		Host.Frame();
		Assert.False(go);
		Assert.Equal(new[] { "OnDisable", "OnDestroy" }, Recorder.Calls.GetRange(8, 2));
	}

	[Fact]
	public void WaitForSecondsFollowsTimeScale() {
		Begin("EngineWait");
		var w = Object.FindObjectOfType<Waiter>();
		Time.timeScale = 0.5f;
		// With timeScale 0.5, 1.5 real seconds give 0.75 scaled seconds, so only the realtime 1 s
		// wait is done; 0.55 s more adds 0.275 for 1.025 scaled seconds, which passes the scaled
		// wait.
		Host.RunSeconds(1.5f);
		Assert.True(w.realDone);
		Assert.False(w.scaledDone);
		Host.RunSeconds(0.55f);
		Assert.True(w.scaledDone);
	}

	[Fact]
	public void AdditiveLoadAndUnloadKeepTheOtherScene() {
		Begin("EngineA");
		var op = SceneManager.LoadSceneAsync("EngineB", LoadSceneMode.Additive);
		while (!op.isDone) Host.Frame();
		Assert.NotNull(GameObject.Find("a-obj"));
		Assert.Equal("EngineB", GameObject.Find("b-obj").scene.name);
		Assert.Equal(2, SceneManager.sceneCount);
		SceneManager.UnloadSceneAsync("EngineB");
		// One frame is enough for the unload to remove b-obj while EngineA stays loaded and
		// active.
		Host.Frame();
		Assert.Null(GameObject.Find("b-obj"));
		Assert.NotNull(GameObject.Find("a-obj"));
		Assert.Equal("EngineA", SceneManager.GetActiveScene().name);
		Assert.ThrowsAny<System.Exception>(() => SceneManager.LoadScene("NoSuchScene"));
	}

	[Fact]
	public void InvokeAndSendMessageReachPrivateMethods() {
		Begin("EngineWait");
		var w = Object.FindObjectOfType<Waiter>();
		w.Invoke("Ping", 0.5f);
		// 0.4 s is short of the 0.5 s delay; the next 0.2 s brings the total to 0.6 s, past it, so
		// there is exactly one ping.
		Host.RunSeconds(0.4f);
		Assert.Equal(0, w.pings);
		Host.RunSeconds(0.2f);
		Assert.Equal(1, w.pings);
		w.SendMessage("Take", "hello");
		Assert.Equal("hello", w.got);
	}

	[Fact]
	public void PlayerPrefsSurviveAHostRestart() {
		Begin("EngineB");
		PlayerPrefs.SetInt("Answer", 42);
		Host.Reset();
		Assert.Equal(42, PlayerPrefs.GetInt("Answer"));
		Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Harness.DataPath, "prefs.json")));
	}
}
