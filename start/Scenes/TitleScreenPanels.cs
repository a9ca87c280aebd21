using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>Building helpers shared by the other front ends' scenes.</summary>
static class Front {
	public const float Clip = 0.25f;

	/// <summary>What a clip shows: its object's CanvasGroup fading in or out.</summary>
	public class ClipAlpha : MonoBehaviour {
		void ClipShown() { GetComponent<CanvasGroup>().alpha = 1f; }
		void ClipHidden() { GetComponent<CanvasGroup>().alpha = 0f; }
	}

	public static Image Img(string name, Transform parent, Color c, bool on = true) {
		Image i = Make.Add<Image>(name, parent);
		i.color = c;
		i.enabled = on;
		return i;
	}

	public static AudioSource Sound(string clip, Transform parent) {
		AudioSource s = Make.Add<AudioSource>(clip, parent);
		s.clip = Resources.Load<AudioClip>(clip);
		return s;
	}

	/// <summary>The second game's sound player with the clips the front ends play by name.</summary>
	public static KG2.AudioController Audio() {
		KG2.AudioController a = Make.Add<KG2.AudioController>("AudioController");
		foreach (string s in new[] { "Yay", "Confirm", "Failed", "DialoguePop" }) Sound(s, a.transform);
		AudioSource m = Sound("TitleTheme", a.transform);
		m.volume = 0f;
		m.Play();
		a.bedroomTheme = a.endDayTheme = a.mainTheme = a.earlyLairTheme = a.lairTheme = a.endWorldTheme = a.currentMusic = m;
		return a;
	}

	public static Transform List(string name, Transform parent, bool horizontal = false) {
		GameObject g = Make.Go(name, parent, true);
		if (horizontal) g.AddComponent<HorizontalLayoutGroup>(); else g.AddComponent<VerticalLayoutGroup>();
		return g.transform;
	}

	public static Button Button(string name, Transform parent, string label, UnityEngine.Events.UnityAction click, Type behaviour = null) {
		Button b = Make.Button(name, parent, label);
		if (behaviour != null) b.gameObject.AddComponent(behaviour);
		if (click != null) b.onClick.AddListener(click);
		return b;
	}

	public static void OnEvent(GameObject g, EventTriggerType id, Action act) {
		EventTrigger t = g.GetComponent<EventTrigger>() ?? g.AddComponent<EventTrigger>();
		EventTrigger.Entry e = new EventTrigger.Entry { eventID = id };
		e.callback.AddListener(d => act());
		t.triggers.Add(e);
	}

	/// <summary>An object whose Animator "Open" bool plays its open and close clips, shown by its CanvasGroup;
	/// extra clip events (a panel's OnStartOpen…) are added by the caller. UI layer, as the tour camera expects.</summary>
	public static Animator Animated(GameObject g, bool open) {
		CanvasGroup cg = g.AddComponent<CanvasGroup>();
		cg.alpha = open ? 1f : 0f;
		cg.interactable = false;
		g.AddComponent<ClipAlpha>();
		g.layer = 5;
		Animator a = g.AddComponent<Animator>();
		a.OnParameter("Open", true, "ClipShown", 0f);
		a.OnParameter("Open", false, "ClipHidden", Clip);
		return a;
	}

	/// <summary>A menu panel (either game's PanelBehavior) with the clip events its code waits for.</summary>
	public static T Panel<T>(string name, Transform parent) where T : MonoBehaviour {
		GameObject g = Make.Go(name, parent, true);
		Animator a = Animated(g, false);
		a.OnParameter("Open", true, "OnStartOpen", 0f);
		a.OnParameter("Open", true, "OnCompleteOpen", Clip);
		a.OnParameter("Open", false, "OnStartClose", 0f);
		a.OnParameter("Open", false, "OnCompleteClose", Clip);
		g.SetActive(false);
		return g.AddComponent<T>();
	}

	public static Slider Slider(string name, Transform parent, out Text value, out Image border, out RectTransform panel,
		UnityEngine.Events.UnityAction changed, Action select, Action deselect) {
		Slider s = Make.Add<Slider>(name, parent);
		Make.Text("Label", s.transform, name);
		value = Make.Text("Value", s.transform);
		border = Img("Border", s.transform, Color.black);
		panel = (RectTransform)s.transform;
		s.onValueChanged.AddListener(v => changed());
		OnEvent(s.gameObject, EventTriggerType.Select, select);
		OnEvent(s.gameObject, EventTriggerType.Deselect, deselect);
		return s;
	}

	/// <summary>A second-game slot card (a Button holding its UIFile); images left to placeholders.</summary>
	public static KG2.UIFile KG2Card(string name, Transform parent, string empty, UnityEngine.Events.UnityAction click, Type behaviour = null) {
		Button b = Button(name, parent, null, click, behaviour);
		KG2.UIFile f = b.gameObject.AddComponent<KG2.UIFile>();
		f.emptyFile = Make.Text("Empty", b.transform, empty).gameObject;
		f.usedFile = Make.Go("Used", b.transform, true);
		f.usedFile.SetActive(false);
		f.tuesdayText = Make.Text("Day", f.usedFile.transform);
		f.monstermonText = Make.Text("Monstermon", f.usedFile.transform);
		f.monstermonText.gameObject.AddComponent<Outline>().enabled = false;
		f.hairstyleText = Make.Text("Outfits", f.usedFile.transform);
		f.hairstyleText.gameObject.AddComponent<Outline>().enabled = false;
		f.shine = Make.Go("Shine", b.transform, true);
		f.shine.SetActive(false);
		f.mmShine = Make.Go("MMShine", b.transform, true);
		f.mmShine.SetActive(false);
		return f;
	}

	/// <summary>A first-game slot card (a Button holding its UIFile); images left to placeholders.</summary>
	public static KG1.UIFile KG1Card(string name, Transform parent, string empty, UnityEngine.Events.UnityAction click) {
		Button b = Button(name, parent, null, click);
		KG1.UIFile f = b.gameObject.AddComponent<KG1.UIFile>();
		f.emptyFile = Make.Text("Empty", b.transform, empty).gameObject;
		f.usedFile = Make.Go("Used", b.transform, true);
		f.usedFile.SetActive(false);
		f.mondayText = Make.Text("Day", f.usedFile.transform);
		f.monstermonText = Make.Text("Monstermon", f.usedFile.transform);
		f.billyFace = Img("BillyFace", f.usedFile.transform, Color.white, false);
		return f;
	}
}

/// <summary>The two games' own title panels, which no title scene of the code wires in: the second game's tour
/// camera with its title, file select, erase and settings panels, and the first game's title, file select,
/// erase and credits panels (scenes used by the tests and the start).</summary>
static class TitleScreenPanels {
	static readonly Type KG2Button = typeof(KG2.SelectableButtonBehavior);

	[SceneBuilder("TitleScreenPanelsKG2")]
	static void BuildKG2() {
		Front.Audio();
		AudioMixer mixer = new AudioMixer { name = "Mixer" };

		// The school the camera tours, with the idling kids and the janitor mopping.
		Transform npcs = Make.Go("NPCs").transform;
		foreach (string n in new[] { "Ted", "Felix", "JanitorCafeteria" })
			Make.Add<Animator>(n == "JanitorCafeteria" ? "JanitorRoot" : n + "Root", Make.Go(n, npcs).transform);

		KG2.TitleScreenCamera tsc = Make.Add<KG2.TitleScreenCamera>("Main Camera");
		tsc.cam = tsc.gameObject.AddComponent<Camera>();
		tsc.mixer = mixer;

		Transform canvas = Make.Canvas().transform;
		tsc.faderPanel = Front.Img("TourFader", canvas, new Color(0f, 0f, 0f, 1f));
		tsc.kgText = Make.Add<TextFx.TextFxUGUI>("KGText", canvas);
		tsc.kgText.text = "Kindergarten 2";
		tsc.logo = Make.Add<Animator>("Logo", canvas);
		tsc.logo.gameObject.layer = 5;
		tsc.versionNumber = Make.Text("Version", canvas);

		// Title menu.
		KG2.TitleScreenPanel title = Front.Panel<KG2.TitleScreenPanel>("TitlePanel", canvas);
		title.titleScreenXml = Resources.Load<TextAsset>("XML/TitleScreen/TitleScreenPanel");
		title.versionNumber = tsc.versionNumber;
		Transform list = Front.List("Buttons", title.transform);
		title.playText = Front.Button("Play", list, "", title.CallPlay, KG2Button).GetComponentInChildren<Text>(true);
		title.optionsText = Front.Button("Options", list, "", title.CallOptions, KG2Button).GetComponentInChildren<Text>(true);
		title.quitText = Front.Button("Quit", list, "Quit", title.CallQuit, KG2Button).GetComponentInChildren<Text>(true);
		Front.Button("Switch", list, "Console title", title.CallSwitch, KG2Button);
		title.firstSelected = list.GetChild(0).gameObject;
		tsc.titleButtons = title;

		// File select: three slot cards, erase and back.
		KG2.FileSelectPanel files = Front.Panel<KG2.FileSelectPanel>("FileSelectPanel", canvas);
		files.titlePanel = title;
		list = Front.List("Slots", files.transform);
		files.fileButtons = new KG2.UIFile[3];
		files.fileTitles = new Text[3];
		for (int i = 0; i < 3; i++) {
			int slot = i;
			files.fileButtons[i] = Front.KG2Card("File" + (i + 1), list, "New Game", () => files.SelectFile(slot), KG2Button);
			files.fileTitles[i] = Make.Text("Title", files.fileButtons[i].transform, "File " + (i + 1));
			files.fileTitles[i].color = Color.yellow;
		}
		files.eraseButton = Front.Button("Erase", list, "Erase", files.SetErasing, KG2Button);
		Front.Button("Back", list, "Back", files.CallBack, KG2Button);
		files.firstSelected = files.fileButtons[0].gameObject;
		tsc.kg2File = files.fileButtons;
		title.fileSelectPanel = files;

		// Erase confirmation: "No" is the default.
		KG2.AreYouSurePanel sure = Front.Panel<KG2.AreYouSurePanel>("AreYouSurePanel", canvas);
		sure.areYouSureXML = Resources.Load<TextAsset>("XML/TitleScreen/AreYouSure");
		sure.fileSelectPanel = files;
		sure.warningText = Make.Text("Warning", sure.transform);
		list = Front.List("Buttons", sure.transform, true);
		Button no = Front.Button("No", list, "", sure.CallBack, KG2Button);
		sure.noText = no.GetComponentInChildren<Text>(true);
		sure.yesText = Front.Button("Yes", list, "", sure.CallErase, KG2Button).GetComponentInChildren<Text>(true);
		sure.firstSelected = no.gameObject;
		files.areYouSurePanel = sure;

		// Settings: volumes, resolution arrows (stepping while Interact is held), fullscreen, apply and back.
		KG2.SettingsPanel p = Front.Panel<KG2.SettingsPanel>("SettingsPanel", canvas);
		p.titleScreen = true;
		p.mixer = mixer;
		p.tsc = tsc;
		p.mainMenuPanel = title;
		list = Front.List("Options", p.transform);
		p.musicSlider = Front.Slider("Music", list, out p.musicValue, out p.musicBorder, out p.musicPanel, p.UpdateMusicValue, p.SelectMusicBar, p.DeselectMusicBar);
		p.sfxSlider = Front.Slider("SFX", list, out p.sfxValue, out p.sfxBorder, out p.sfxPanel, p.UpdateSFXValue, p.SelectSFXBar, p.DeselectSFXBar);
		p.musicSlider.minValue = p.sfxSlider.minValue = 0.0001f;
		Transform row = Front.List("Resolution", list, true);
		Front.Button("ResolutionPrev", row, "<", () => { Rewired.InputFeed.Hold("Interact", 0.1f); p.PrevRes(); }, KG2Button);
		Front.Button("ResolutionNext", row, ">", () => { Rewired.InputFeed.Hold("Interact", 0.1f); p.NextRes(); }, KG2Button);
		p.resolutionSettingText = Make.Text("ResolutionText", row);
		Button full = Front.Button("Fullscreen", list, "Fullscreen", p.ToggleFullScreen, KG2Button);
		p.checkMark = Front.Img("CheckMark", full.transform, Color.white);
		Front.Button("Apply", list, "Apply", p.ApplyChanges, KG2Button);
		Front.Button("SettingsBack", list, "Back", p.CallBack, KG2Button);
		p.firstSelected = p.musicSlider.gameObject;
		title.optionsPanel = p;

		tsc.faderPanelFG = title.faderPanelFG = files.faderFg = Front.Img("Fader", canvas, Color.black);
		Make.EventSystem();
	}

	[SceneBuilder("TitleScreenPanelsKG1")]
	static void BuildKG1() {
		KG1.SFXManager sfx = Make.Add<KG1.SFXManager>("SFXManager");
		foreach (string s in new[] { "Confirm", "DialoguePop" }) Front.Sound(s, sfx.transform);
		AudioMixer mixer = new AudioMixer { name = "Mixer" };
		Transform canvas = Make.Canvas().transform;

		KG1.TitleScreenPanel title = Front.Panel<KG1.TitleScreenPanel>("TitlePanel", canvas);
		Transform list = Front.List("Buttons", title.transform);
		title.firstSelected = Front.Button("Play", list, "Play", title.CallPlay).gameObject;
		Front.Button("Options", list, "Options", title.CallOptions);
		Front.Button("Credits", list, "Credits", title.CallCredits);
		Front.Button("Quit", list, "Quit", title.CallQuit);

		KG1.FileSelectPanel files = Front.Panel<KG1.FileSelectPanel>("FileSelectPanel", canvas);
		files.titlePanel = title;
		list = Front.List("Slots", files.transform);
		files.fileButtons = new KG1.UIFile[3];
		files.fileTitles = new Text[3];
		for (int i = 0; i < 3; i++) {
			int slot = i;
			files.fileButtons[i] = Front.KG1Card("File" + (i + 1), list, "New Game", () => files.SelectFile(slot));
			files.fileTitles[i] = Make.Text("Title", files.fileButtons[i].transform, "File " + (i + 1));
			files.fileTitles[i].color = Color.yellow;
		}
		files.eraseButton = Front.Button("Erase", list, "Erase", files.SetErasing);
		Front.Button("Back", list, "Back", files.CallBack);
		files.firstSelected = files.fileButtons[0].gameObject;
		title.fileSelectPanel = files;

		KG1.AreYouSurePanel sure = Front.Panel<KG1.AreYouSurePanel>("AreYouSurePanel", canvas);
		sure.areYouSureXML = Resources.Load<TextAsset>("XML/TitleScreen/AreYouSureKG1");
		sure.fileSelectPanel = files;
		sure.warningText = Make.Text("Warning", sure.transform);
		list = Front.List("Buttons", sure.transform, true);
		Button no = Front.Button("No", list, "", sure.CallBack);
		sure.noText = no.GetComponentInChildren<Text>(true);
		sure.yesText = Front.Button("Yes", list, "", sure.CallErase).GetComponentInChildren<Text>(true);
		sure.firstSelected = no.gameObject;
		files.areYouSurePanel = sure;

		KG1.PanelBehavior credits = Front.Panel<KG1.PanelBehavior>("CreditsPanel", canvas);
		Make.Text("Names", credits.transform, "Made by the Kindergarten team");
		credits.firstSelected = Front.Button("CreditsBack", credits.transform, "Back", () => credits.CallClose(title)).gameObject;
		title.creditsPanel = credits;

		// Volumes only: the first game's resolution steps read SteamTitleScreenBehavior's input.
		KG1.SettingsPanel p = Front.Panel<KG1.SettingsPanel>("SettingsPanel", canvas);
		p.mixer = mixer;
		p.mainMenuPanel = title;
		list = Front.List("Options", p.transform);
		p.musicSlider = Front.Slider("Music", list, out p.musicValue, out p.musicBorder, out p.musicPanel, p.UpdateMusicValue, p.SelectMusicBar, p.DeselectMusicBar);
		p.sfxSlider = Front.Slider("SFX", list, out p.sfxValue, out p.sfxBorder, out p.sfxPanel, p.UpdateSFXValue, p.SelectSFXBar, p.DeselectSFXBar);
		p.musicSlider.minValue = p.sfxSlider.minValue = 0.0001f;
		Front.Button("Apply", list, "Apply", () => { p.ApplyChanges(); p.CallClose(title); });
		Front.Button("SettingsBack", list, "Back", () => { p.CallBack(); p.CallClose(title); });
		p.firstSelected = p.musicSlider.gameObject;
		title.optionsPanel = p;

		title.faderPanelFG = files.faderFg = Front.Img("Fader", canvas, new Color(0f, 0f, 0f, 0f));
		Make.EventSystem();
		// The title panel's Animator enters its open state as the scene loads.
		title.gameObject.SetActive(true);
		title.GetComponent<Animator>().SetBool("Open", true);
	}
}
