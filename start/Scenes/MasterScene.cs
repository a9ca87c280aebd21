using System.Collections.Generic;
using System.Linq;
using KG2;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Waits for the period scene that is loaded on top of MasterScene (BedroomTime from the title screen or a
/// restart) before it wakes the camera, the UI and the EnvironmentController, whose Start reads the period's
/// WorldEventManager and player: the engine has both scenes in place before the first Start. Started alone
/// (dotnet run -- MasterScene), it loads BedroomTime itself.
/// </summary>
public class DayLoader : MonoBehaviour {
	public GameObject[] waiting;
	int mFrames;
	bool mDone;

	void Awake() { SceneManager.sceneLoaded += Loaded; }

	void Loaded(Scene s, LoadSceneMode m) {
		if (!this || mDone) { SceneManager.sceneLoaded -= Loaded; return; }
		if (!FindObjectOfType<WorldEventManager>()) return;
		mDone = true;
		SceneManager.sceneLoaded -= Loaded;
		foreach (GameObject g in waiting) g.SetActive(true);
	}

	void Update() {
		if (!mDone && ++mFrames == 2) SceneManager.LoadSceneAsync("BedroomTime", LoadSceneMode.Additive);
	}
}

/// <summary>Prints the sounds the AudioController plays (all but the typing pops), as a player would hear them.</summary>
public class SoundLog : MonoBehaviour {
	Dictionary<AudioSource, int> mSeen = new Dictionary<AudioSource, int>();

	void LateUpdate() {
		foreach (AudioSource a in GetComponentsInChildren<AudioSource>()) {
			mSeen.TryGetValue(a, out int n);
			if (a.OneShots.Count > n && !a.name.StartsWith("DialoguePop")) Debug.Log("[sound] " + a.name);
			mSeen[a] = a.OneShots.Count;
		}
	}
}

/// <summary>An option row shows its text only while it can be chosen, as its disabled transition hides it.</summary>
public class OptionShown : MonoBehaviour {
	void LateUpdate() {
		OptionBehavior o = GetComponent<OptionBehavior>();
		o.optionText.enabled = o.selectable.interactable;
	}
}

/// <summary>
/// The scene every day runs in: camera, UI (dialogue, options, inventory, money, apples, fader, Tuesday panel and
/// the menus of KG2Panels), audio, the managers and the EnvironmentController, which Starts after the UI and camera.
/// </summary>
public static class MasterScene {
	public static readonly string[] Sounds = ("AcidDoorOpen AppleBite Bang BasicHit BeastMoan BeastRoar BeastSuck BeastTheme Beep Bees Bell " +
		"BloodGush Bubbling CardAppear CatPop CatScream CeilingBreak ChairFallApart ChaChing Chainsaw ClawMove Confirm CreatureEating CreatureRoar " +
		"DeathTone Debris DialoguePop DialoguePopQuiet DialoguePopQuiet3 DodgeballHit DrawCard DumpsterBang DumpsterClose DumpsterOpen " +
		"Electrocution Elevator Explosion Failed Fire Firecracker GetItem GlassShatter GoreSplat GoreSplat1 GoreSplat2 HeadBang JackHammer " +
		"JetPack Kiss Knock MetalClank Microwave MicrowaveEnd MonstermonBattleStart MontyLaser MontyLaserOpen PASystem PennyHeadRipOff PhoneDial " +
		"PlantEating PowerDown PowerUp Printer RayGun RobotArm Rumble ShovelDig Snap Snip Splash SprayBottle Squeak Swing Thud Ticking " +
		"ToiletFlush Torch UseItem WalkieTalkie Whoosh Yay").Split(' ');

	public static Sprite Art(string path, string name) {
		Sprite s = Resources.Load<Sprite>(path + name);
		s.name = name;
		return s;
	}

	[SceneBuilder("MasterScene")]
	static void Build() {
		Host.ExecutionOrder[typeof(EnvironmentController)] = 100;
		GameObject cam = Make.Go("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>().orthographicSize = 1f;
		cam.AddComponent<CameraController>();
		cam.AddComponent<SimpleBlit>();
		cam.AddComponent<AudioListener>();
		GameObject canvas = BuildUI();
		Make.EventSystem();

		AudioController audio = Make.Add<AudioController>("AudioController");
		foreach (string s in Sounds) {
			AudioSource a = Make.Add<AudioSource>(s, audio.transform);
			a.clip = Resources.Load<AudioClip>("Sounds/" + s);
			a.clip.name = s;
		}
		audio.gameObject.AddComponent<SoundLog>();
		audio.mixer = new UnityEngine.Audio.AudioMixer { name = "Mixer" };
		AudioSource music = Make.Add<AudioSource>("MusicManager");
		music.volume = 0f;
		audio.currentMusic = music;
		audio.bedroomTheme = Make.Add<AudioSource>("BedroomTheme");
		audio.endDayTheme = Make.Add<AudioSource>("EndDayTheme");
		audio.mainTheme = Make.Add<AudioSource>("MainTheme");
		audio.earlyLairTheme = Make.Add<AudioSource>("EarlyLairTheme");
		audio.lairTheme = Make.Add<AudioSource>("LairTheme");
		audio.endWorldTheme = Make.Add<AudioSource>("EndWorldTheme");

		Make.Add<Animation>("Exclamation").gameObject.AddComponent<ExclamationController>();
		Make.Add<XMLManager>("XMLManager");
		Make.Add<NPCManager>("NPCManager");
		Make.Add<InputManager>("InputManager");

		EnvironmentController env = Make.Add<EnvironmentController>("EnvironmentController");
		// The inspector's flag list, which Awake adds: a demo build lists DEMO there.
		env.Flags = StartApp.Demo ? new[] { "DEMO" } : new string[0];
		env.Items = System.Enum.GetNames(typeof(Item)).Select(n => Art("Items/", n)).ToArray();
		env.inventory = new List<Item>();
		env.currentActions = 5;

		GameObject[] waiting = { cam, canvas, env.gameObject };
		foreach (GameObject g in waiting) g.SetActive(false);
		Make.Add<DayLoader>("DayLoader").waiting = waiting;
	}

	/// <summary>The parts UIController.Start finds by name under a "UI" canvas: the dialogue panel (text and face), the
	/// inventory slots, the money text, six option rows (selecting one sets currentOption; option adds to each row)
	/// and five apples.</summary>
	public static UIController DialogueUI(int slots, System.Action<OptionBehavior, int> option = null) {
		GameObject canvas = Make.Canvas("UI");
		UIController ui = canvas.AddComponent<UIController>();
		GameObject panel = Make.Go("DialoguePanel", canvas.transform, true);
		panel.AddComponent<Image>();
		Make.Add<TextMeshProUGUI>("DialogueText", panel.transform);
		Make.Add<Image>("Face", panel.transform);

		Transform items = Make.Go("ItemsPanel", Make.Go("Inventory", canvas.transform, true).transform, true).transform;
		for (int i = 0; i < slots; i++) {
			Transform slot = Make.Go("Slot" + i, items, true).transform;
			Make.Add<Image>("Back", slot);
			Make.Add<Image>("Icon", slot);
		}
		Make.Text("MoneyText", canvas.transform);

		GameObject options = Make.Go("DialogueOptionsPanel", canvas.transform, true);
		options.AddComponent<CanvasGroup>();
		for (int i = 0; i < 6; i++) {
			GameObject o = Make.Go("Option" + (i + 1), options.transform, true);
			o.AddComponent<Image>();
			o.AddComponent<LayoutElement>();
			OptionBehavior ob = o.AddComponent<OptionBehavior>();
			ob.rectTransform = o.GetComponent<RectTransform>();
			ob.selectable = o.AddComponent<Button>();
			ob.optionText = Make.Text("Text", o.transform);
			ob.itemIcon = Make.Add<Image>("ItemIcon", o.transform);
			ob.actionIcon = Make.Add<Image>("ActionIcon", o.transform);
			int index = i;
			Make.OnEvent(o, EventTriggerType.Select, () => ui.SetCurrentOption(index));
			option?.Invoke(ob, i);
		}

		Transform apples = Make.Go("ApplePanel", canvas.transform, true).transform;
		for (int i = 0; i < 5; i++)
			Make.Add<Image>("Icon", Make.Go("Apple" + i, apples, true).transform);
		ui.applePanel = apples;
		return ui;
	}

	// MasterScene's UI: the dialogue parts with twelve slots and rows that show only while choosable and choose on a
	// click, what is held and the apples printed, the Tuesday panel, KG2Panels' menus and the faders.
	static GameObject BuildUI() {
		UIController ui = DialogueUI(12, (ob, i) => {
			ob.rectTransform.anchoredPosition = new Vector2(0f, -60f * i);
			ob.gameObject.AddComponent<OptionShown>();
			((Button)ob.selectable).onClick.AddListener(() => Object.FindObjectOfType<PlayerController>().ChooseOption());
		});
		GameObject canvas = ui.gameObject;
		Transform items = canvas.transform.Find("Inventory/ItemsPanel");
		items.gameObject.AddComponent<Shown>().Text = () => {
			List<string> held = new List<string>();
			foreach (Transform s in items)
				if (s.gameObject.activeSelf && s.GetChild(1).GetComponent<Image>().sprite) held.Add(s.GetChild(1).GetComponent<Image>().sprite.name);
			return held.Count > 0 ? "Items: " + string.Join(", ", held) : "";
		};
		ui.moneyIcon = Art("Items/", "Money");
		Transform apples = ui.applePanel;
		apples.gameObject.AddComponent<Shown>().Text = () => {
			int n = 0;
			foreach (Transform a in apples) if (a.localScale.x > 0.5f) n++;
			return n > 0 ? "Apples: " + n : "";
		};

		GameObject tuesday = Make.Go("TuesdayPanel", canvas.transform, true);
		TuesdayPanel tp = tuesday.AddComponent<TuesdayPanel>();
		tp.canvasGroup = tuesday.AddComponent<CanvasGroup>();
		tp.tuesdayText = Make.Text("TuesdayText", tuesday.transform);
		tp.againText = Make.Text("AgainText", tuesday.transform);
		tp.tuesdayText.color = tp.againText.color = new Color(1f, 1f, 1f, 0f);
		tp.tuesdayPanelXML = Resources.Load<TextAsset>("XML/TuesdayPanel");
		tuesday.SetActive(false);
		ui.tuesdayPanel = tuesday;

		KG2Panels.Build(canvas.transform, ui);

		ui.fadeBackgroundPanel = Make.Img("FadeBackground", canvas.transform, new Color(0f, 0f, 0f, 0f));
		ui.fadeBackgroundPanel.gameObject.SetActive(false);
		ui.faderPanel = Make.Img("Fader", canvas.transform, Color.black);
		return canvas;
	}
}
