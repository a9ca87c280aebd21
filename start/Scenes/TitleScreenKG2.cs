using System;
using Rewired;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>The title screen of both games around SteamTitleScreenBehavior; its KG1 flag picks the game.</summary>
static class TitleScreen {
	public const float Clip = 0.25f;

	[SceneBuilder("TitleScreenKG2")]
	static void BuildKG2() { Build(false); }

	static readonly Type ButtonBehaviour = typeof(SteamTitleScreenBehavior).GetField("kg1FileSelectedBackButton").FieldType;

	/// <summary>A panel opened and closed by its Animator's "Open" bool, with the clip events the code waits for.</summary>
	public static T Panel<T>(string name, Transform parent, bool active, LayoutGroup layout = null) where T : KG1.PanelBehavior {
		GameObject g = Make.Go(name, parent, true);
		g.AddComponent<CanvasGroup>().interactable = false;
		Animator a = g.AddComponent<Animator>();
		a.OnParameter("Open", true, "OnStartOpen", 0f);
		a.OnParameter("Open", true, "OnCompleteOpen", Clip);
		a.OnParameter("Open", false, "OnStartClose", 0f);
		a.OnParameter("Open", false, "OnCompleteClose", Clip);
		g.SetActive(active);
		return g.AddComponent<T>();
	}

	static Transform List(string name, Transform parent, bool horizontal = false) {
		GameObject g = Make.Go(name, parent, true);
		if (horizontal) g.AddComponent<HorizontalLayoutGroup>(); else g.AddComponent<VerticalLayoutGroup>();
		return g.transform;
	}

	static Button Button(string name, Transform parent, string label, UnityEngine.Events.UnityAction click) {
		Button b = Make.Button(name, parent, label);
		b.gameObject.AddComponent(ButtonBehaviour);
		if (click != null) b.onClick.AddListener(click);
		return b;
	}

	static void OnEvent(GameObject g, EventTriggerType id, Action act) {
		EventTrigger t = g.GetComponent<EventTrigger>() ?? g.AddComponent<EventTrigger>();
		EventTrigger.Entry e = new EventTrigger.Entry { eventID = id };
		e.callback.AddListener(d => act());
		t.triggers.Add(e);
	}

	static Image Img(string name, Transform parent, Color c, bool on = true) {
		Image i = Make.Add<Image>(name, parent);
		i.color = c;
		i.enabled = on;
		return i;
	}

	static AudioSource Sound(string clip, Transform parent) {
		AudioSource s = Make.Add<AudioSource>(clip, parent);
		s.clip = Resources.Load<AudioClip>(clip);
		return s;
	}

	static readonly Color Locked = new Color(0.2f, 0.2f, 0.2f, 1f);

	static KG1.UIFile KG1Card(int i, Transform parent, SteamTitleScreenBehavior ts) {
		Button b = Button("KG1File" + (i + 1), parent, null, () => ts.SubmitKG1Button(i));
		KG1.UIFile f = b.gameObject.AddComponent<KG1.UIFile>();
		f.emptyFile = Make.Text("Empty", b.transform, "Kindergarten file #" + (i + 1) + ": New Game").gameObject;
		Transform used = Make.Go("Used", b.transform, true).transform;
		f.usedFile = used.gameObject;
		used.gameObject.SetActive(false);
		f.mondayText = Make.Text("Day", used);
		f.monstermonText = Make.Text("Monstermon", used);
		f.keyMold = Img("KeyMold", used, Locked);
		f.flower = Img("Flower", used, Locked);
		f.lunchPass = Img("LunchPass", used, Locked);
		f.phone = Img("Phone", used, Locked);
		f.key = Img("Key", used, Locked);
		f.note = Img("Note", used, Locked);
		f.billyFace = Img("BillyFace", used, Color.white, false);
		f.nuggetFace = Resources.Load<Sprite>("nuggetFace");
		return f;
	}

	static KG2.UIFile KG2Card(int i, Transform parent, SteamTitleScreenBehavior ts) {
		Button b = Button("KG2File" + (i + 1), parent, null, () => ts.SubmitKG2Button(i));
		KG2.UIFile f = b.gameObject.AddComponent<KG2.UIFile>();
		f.emptyFile = Make.Text("Empty", b.transform, "Kindergarten 2 file #" + (i + 1) + ": New Game").gameObject;
		Transform used = Make.Go("Used", b.transform, true).transform;
		f.usedFile = used.gameObject;
		used.gameObject.SetActive(false);
		f.tuesdayText = Make.Text("Day", used);
		f.monstermonText = Make.Text("Monstermon", used);
		f.monstermonText.gameObject.AddComponent<Outline>().enabled = false;
		f.hairstyleText = Make.Text("Outfits", used);
		f.hairstyleText.gameObject.AddComponent<Outline>().enabled = false;
		f.toolbelt = Img("ToolBelt", used, Locked);
		f.pin = Img("Pin", used, Locked);
		f.aplus = Img("APlus", used, Locked);
		f.plushie = Img("Plushie", used, Locked);
		f.laser = Img("Laser", used, Locked);
		f.chemical = Img("Chemical", used, Locked);
		f.bomb = Img("Bomb", used, Locked);
		f.remote = Img("Remote", used, Locked);
		f.lilyFace = Img("LilyFace", used, Color.white, false);
		f.billyFace = Img("BillyFace", used, Color.white, false);
		f.monstermonSprite = Img("MonstermonSprite", used, Color.white);
		f.nuggetFace = Resources.Load<Sprite>("nuggetFace");
		f.shine = Make.Go("Shine", used, true);
		f.shine.SetActive(false);
		f.mmShine = Make.Go("MMShine", used, true);
		f.mmShine.SetActive(false);
		return f;
	}

	public static void Build(bool kg1) {
		Make.EventSystem();
		AudioMixer mixer = new AudioMixer { name = "Mixer" };

		// Sounds the code plays by clip name, and the music the controller holds.
		KG2.AudioController audio = Make.Add<KG2.AudioController>("AudioController");
		foreach (string s in new[] { "Yay", "Confirm", "Failed", "DialoguePop" }) Sound(s, audio.transform);
		AudioSource music = Sound("TitleTheme", audio.transform);
		audio.bedroomTheme = audio.endDayTheme = audio.mainTheme = audio.earlyLairTheme = audio.lairTheme = audio.endWorldTheme = audio.currentMusic = music;
		Sound("DialoguePop", Make.Add<KG1.SFXManager>("SFXManager").transform);

		SteamTitleScreenBehavior ts = Make.Add<SteamTitleScreenBehavior>("TitleScreen");
		ts.KG1 = kg1;
		ts.mixer = mixer;

		// The two games' yards and characters.
		ts.schoolYard = Make.Add<SpriteRenderer>("SchoolYard");
		ts.KG1Characters = Make.Go("KG1Characters").transform;
		ts.billy = Make.Add<SkeletonAnimation>("Billy", ts.KG1Characters).gameObject;
		Make.Add<SkeletonAnimation>("KG1Kids", ts.KG1Characters);
		ts.KG2Characters = Make.Go("KG2Characters").transform;
		ts.lily = Make.Add<Animator>("Lily", ts.KG2Characters).gameObject;
		ts.billyHood = Make.Add<Animator>("BillyHood", ts.KG2Characters).gameObject;
		ts.NuggetHood = Make.Add<Animator>("NuggetHood", ts.KG2Characters).gameObject;

		Transform canvas = Make.Canvas().transform;
		ts.canvasGroup = canvas.gameObject.AddComponent<CanvasGroup>();
		ts.canvasGroup.interactable = false;
		ts.KG1Fade = Img("KG1Fade", canvas, new Color(0f, 0f, 0f, 0.65f), false);
		ts.KG2Fade = Img("KG2Fade", canvas, new Color(0f, 0f, 0f, 0.65f), false);
		ts.versionText = Make.Text("Version", canvas);

		// Main menu: the other game's button is shown but cannot be chosen, as its slots are not loaded here.
		KG1.PanelBehavior menu = Panel<KG1.PanelBehavior>("MainMenu", canvas, true);
		Transform list = List("Buttons", menu.transform);
		Button playKG1 = Button("PlayKG1", list, "Kindergarten", ts.SubmitKG1);
		Button playKG2 = Button("PlayKG2", list, "Kindergarten 2", ts.SubmitKG2);
		(kg1 ? playKG2 : playKG1).interactable = false;
		Button settings = Button("Settings", list, "Settings", ts.SubmitSettings);
		Button quit = Button("Quit", list, "Quit", ts.CallQuit);
		OnEvent(playKG1.gameObject, EventTriggerType.Select, ts.SelectKG1);
		OnEvent(playKG2.gameObject, EventTriggerType.Select, ts.SelectKG2);
		OnEvent(settings.gameObject, EventTriggerType.Select, ts.SelectSettings);
		OnEvent(quit.gameObject, EventTriggerType.Select, ts.SelectQuit);
		ts.playKG1Button = playKG1.gameObject;
		ts.playKG2Button = playKG2.gameObject;
		ts.settingsButton = settings.gameObject;
		menu.firstSelected = kg1 ? ts.playKG1Button : ts.playKG2Button;
		Make.Set(ts, "mainMenuButtons", menu);

		// Both games' slot lists and the buttons shown under a chosen slot.
		KG1.PanelBehavior kg1Files = Panel<KG1.PanelBehavior>("KG1Files", canvas, false);
		list = List("Slots", kg1Files.transform);
		ts.kg1File = new KG1.UIFile[3];
		for (int i = 0; i < 3; i++) ts.kg1File[i] = KG1Card(i, list, ts);
		Make.Set(ts, "kg1FileSelectedBackButton", Button("KG1FilesBack", list, "Back", ts.CloseKG1Files).GetComponent(ButtonBehaviour));
		kg1Files.firstSelected = ts.kg1File[0].gameObject;
		Make.Set(ts, "kg1FilesPanel", kg1Files);

		KG1.PanelBehavior kg1Buttons = Panel<KG1.PanelBehavior>("KG1FileButtons", canvas, false);
		list = List("Buttons", kg1Buttons.transform);
		kg1Buttons.firstSelected = Button("KG1Play", list, "Play", ts.CallPlayKG1).gameObject;
		Button("KG1Erase", list, "Erase", ts.EraseKG1);
		Button("KG1FileButtonsBack", list, "Back", ts.KG1BackToFileSelect);
		Make.Set(ts, "kg1FileButtonsPanel", kg1Buttons);

		KG1.PanelBehavior kg2Files = Panel<KG1.PanelBehavior>("KG2Files", canvas, false);
		list = List("Slots", kg2Files.transform);
		ts.kg2File = new KG2.UIFile[3];
		for (int i = 0; i < 3; i++) ts.kg2File[i] = KG2Card(i, list, ts);
		Make.Set(ts, "kg2FileSelectedBackButton", Button("KG2FilesBack", list, "Back", ts.CloseKG2Files).GetComponent(ButtonBehaviour));
		kg2Files.firstSelected = ts.kg2File[0].gameObject;
		Make.Set(ts, "kg2FilesPanel", kg2Files);

		KG1.PanelBehavior kg2Buttons = Panel<KG1.PanelBehavior>("KG2FileButtons", canvas, false);
		list = List("Buttons", kg2Buttons.transform);
		kg2Buttons.firstSelected = Button("KG2Play", list, "Play", ts.CallPlayKG2).gameObject;
		Button("KG2Erase", list, "Erase", ts.EraseKG2);
		Button("KG2FileButtonsBack", list, "Back", ts.KG2BackToFileSelect);
		Make.Set(ts, "kg2FileButtonsPanel", kg2Buttons);

		// Erase confirmation: "No" is the default.
		KG1.PanelBehavior sure = Panel<KG1.PanelBehavior>("AreYouSure", canvas, false);
		ts.eraseKG1Text = Make.Text("EraseKG1Text", sure.transform);
		ts.eraseKG2Text = Make.Text("EraseKG2Text", sure.transform);
		list = List("Buttons", sure.transform, true);
		ts.dontDelete = Button("DontDelete", list, "No", ts.CloseAreYouSure).gameObject;
		Button("Delete", list, "Yes", ts.ConfirmErase);
		sure.firstSelected = ts.dontDelete;
		Make.Set(ts, "areYouSure", sure);

		BuildSettings(canvas, ts, menu, mixer);

		ts.faderPanel = Img("Fader", canvas, Color.black);
	}

	static void BuildSettings(Transform canvas, SteamTitleScreenBehavior ts, KG1.PanelBehavior menu, AudioMixer mixer) {
		KG1.SettingsPanel p = Panel<KG1.SettingsPanel>("SettingsPanel", canvas, false);
		p.titleScreen = true;
		p.mixer = mixer;
		p.titlescreen = ts;
		p.mainMenuPanel = menu;
		Transform list = List("Options", p.transform);

		p.musicSlider = Slider("Music", list, out p.musicValue, out p.musicBorder, out p.musicPanel, p.UpdateMusicValue, p.SelectMusicBar, p.DeselectMusicBar);
		p.sfxSlider = Slider("SFX", list, out p.sfxValue, out p.sfxBorder, out p.sfxPanel, p.UpdateSFXValue, p.SelectSFXBar, p.DeselectSFXBar);

		// The resolution arrows step while Interact is held; a press of the submit key is a short hold of it.
		Transform row = List("Resolution", list, true);
		Button("ResolutionPrev", row, "<", () => { InputFeed.Hold("Interact", 0.1f); p.PrevRes(); });
		Button("ResolutionNext", row, ">", () => { InputFeed.Hold("Interact", 0.1f); p.NextRes(); });
		p.resolutionSettingText = Make.Text("ResolutionText", row);

		Button full = Button("Fullscreen", list, "Fullscreen", p.ToggleFullScreen);
		p.checkMark = Img("CheckMark", full.transform, Color.white);
		Button("Apply", list, "Apply", () => { p.ApplyChanges(); p.CallClose(menu); });
		Button("SettingsBack", list, "Back", () => { p.CallBack(); p.CallClose(menu); });
		p.firstSelected = p.musicSlider.gameObject;
		Make.Set(ts, "settingsPanel", p);
	}

	static Slider Slider(string name, Transform parent, out Text value, out Image border, out RectTransform panel,
		UnityEngine.Events.UnityAction changed, Action select, Action deselect) {
		Slider s = Make.Add<Slider>(name, parent);
		s.gameObject.AddComponent(ButtonBehaviour);
		Make.Text("Label", s.transform, name);
		value = Make.Text("Value", s.transform);
		border = Img("Border", s.transform, Color.black);
		panel = (RectTransform)s.transform;
		s.onValueChanged.AddListener(v => changed());
		OnEvent(s.gameObject, EventTriggerType.Select, select);
		OnEvent(s.gameObject, EventTriggerType.Deselect, deselect);
		return s;
	}
}
