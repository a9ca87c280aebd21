/*
 * Builds both games' title menus entirely in code. Front supplies the shared pieces: a sound
 * controller whose every music slot holds one title track, panels and animated groups on the UI
 * layer, and save-slot cards whose Used group starts hidden and whose item icons start dimmed.
 * Each SceneBuilder method in TitleScreenPanels makes its panels and then links them through their
 * fields: title to file select to erase prompt, and title to settings. It also hands the same
 * objects to any other component that reads them, such as the tour camera. Buttons forward their
 * clicks straight to the panel methods passed in.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>Building helpers shared by the front ends' scenes.</summary>
static class Front {
	/// <summary>The second game's sound player with the clips the front ends play by name; the title music plays
	/// (silent) unless play is false.</summary>
	public static KG2.AudioController Audio(bool play = true) {
		KG2.AudioController a = Make.Add<KG2.AudioController>("AudioController");
		// The four effect sources are not kept here; they can be reached only as children of the
		// controller's transform, one per name.
		foreach (string s in new[] { "Yay", "Confirm", "Failed", "DialoguePop" }) Make.Sound(s, a.transform);
		AudioSource m = Make.Sound("TitleTheme", a.transform);
		if (play) {
			// With play true the source starts at volume 0, so it runs but cannot be heard; with
			// play false it is neither started nor silenced.
			m.volume = 0f;
			m.Play();
		}
		// Every theme slot and currentMusic point at the same source, so no slot is left null and
		// switching themes always lands on the title track.
		a.bedroomTheme = a.endDayTheme = a.mainTheme = a.earlyLairTheme = a.lairTheme = a.endWorldTheme = a.currentMusic = m;
		return a;
	}

	/// <summary>Make.Animated on the UI layer, as the tour camera expects.</summary>
	public static Animator Animated(GameObject g, bool open) {
		g.layer = 5;
		return Make.Animated(g, open);
	}

	/// <summary>A closed menu panel that fades, on the UI layer.</summary>
	public static T Panel<T>(string name, Transform parent) where T : MonoBehaviour {
		T p = Make.Panel<T>(name, parent, false, true);
		// Layers are set per object, so only the panel's own GameObject moves to layer 5, the UI
		// layer; this line does not change its children.
		p.gameObject.layer = 5;
		return p;
	}

	/// <summary>A second-game slot card (a Button holding its UIFile) with its item icons locked.</summary>
	public static KG2.UIFile KG2Card(string name, Transform parent, string empty, UnityEngine.Events.UnityAction click, Type behaviour = null) {
		// The button gets a null label; the card's visible text comes from the Empty label and the
		// Used group made below.
		Button b = Make.Button(name, parent, null, click, behaviour);
		KG2.UIFile f = b.gameObject.AddComponent<KG2.UIFile>();
		f.emptyFile = Make.Text("Empty", b.transform, empty).gameObject;
		Transform used = Make.Go("Used", b.transform, true).transform;
		f.usedFile = used.gameObject;
		// Used starts inactive, so a new card shows only the empty label.
		used.gameObject.SetActive(false);
		f.tuesdayText = Make.Text("Day", used);
		f.monstermonText = Make.Text("Monstermon", used);
		// The Monstermon and outfit texts each carry an Outline that starts disabled.
		f.monstermonText.gameObject.AddComponent<Outline>().enabled = false;
		f.hairstyleText = Make.Text("Outfits", used);
		f.hairstyleText.gameObject.AddComponent<Outline>().enabled = false;
		// Each item icon is tinted with Locked, a dark opaque grey; the faces and Monstermon
		// sprite below get plain white instead.
		f.toolbelt = Make.Img("ToolBelt", used, Locked);
		f.pin = Make.Img("Pin", used, Locked);
		f.aplus = Make.Img("APlus", used, Locked);
		f.plushie = Make.Img("Plushie", used, Locked);
		f.laser = Make.Img("Laser", used, Locked);
		f.chemical = Make.Img("Chemical", used, Locked);
		f.bomb = Make.Img("Bomb", used, Locked);
		f.remote = Make.Img("Remote", used, Locked);
		f.lilyFace = Make.Img("LilyFace", used, Color.white, false);
		f.billyFace = Make.Img("BillyFace", used, Color.white, false);
		f.monstermonSprite = Make.Img("MonstermonSprite", used, Color.white);
		// Resources.Load gives null if no Sprite named nuggetFace is in a Resources folder.
		f.nuggetFace = Resources.Load<Sprite>("nuggetFace");
		f.shine = Make.Go("Shine", used, true);
		f.shine.SetActive(false);
		f.mmShine = Make.Go("MMShine", used, true);
		f.mmShine.SetActive(false);
		return f;
	}

	/// <summary>
	/// This field is declared after the code that uses it, but as a static readonly field it is set
	/// before any method of the class reads it.
	/// </summary>
	static readonly Color Locked = new Color(0.2f, 0.2f, 0.2f, 1f);

	/// <summary>A first-game slot card (a Button holding its UIFile) with its item icons locked.</summary>
	public static KG1.UIFile KG1Card(string name, Transform parent, string empty, UnityEngine.Events.UnityAction click, Type behaviour = null) {
		// Builds the card the same way as KG2Card, but with the first game's six item icons and
		// without outlines, shines, Lily's face or the Monstermon sprite.
		Button b = Make.Button(name, parent, null, click, behaviour);
		KG1.UIFile f = b.gameObject.AddComponent<KG1.UIFile>();
		f.emptyFile = Make.Text("Empty", b.transform, empty).gameObject;
		Transform used = Make.Go("Used", b.transform, true).transform;
		f.usedFile = used.gameObject;
		used.gameObject.SetActive(false);
		f.mondayText = Make.Text("Day", used);
		f.monstermonText = Make.Text("Monstermon", used);
		f.keyMold = Make.Img("KeyMold", used, Locked);
		f.flower = Make.Img("Flower", used, Locked);
		f.lunchPass = Make.Img("LunchPass", used, Locked);
		f.phone = Make.Img("Phone", used, Locked);
		f.key = Make.Img("Key", used, Locked);
		f.note = Make.Img("Note", used, Locked);
		f.billyFace = Make.Img("BillyFace", used, Color.white, false);
		f.nuggetFace = Resources.Load<Sprite>("nuggetFace");
		return f;
	}
}

/// <summary>The two games' own title panels, which no title scene of the code wires in: the second game's tour
/// camera with its title, file select, erase and settings panels, and the first game's title, file select,
/// erase and credits panels (scenes used by the tests and the start).</summary>
static class TitleScreenPanels {
	/// <summary>
	/// This behaviour component is given to every second-game button; the first-game builder passes
	/// none.
	/// </summary>
	static readonly Type KG2Button = typeof(KG2.SelectableButtonBehavior);

	[SceneBuilder("TitleScreenPanelsKG2")]
	static void BuildKG2() {
		// The returned controller is not kept; the scene only needs it to exist.
		Front.Audio();
		// One mixer object is shared by the tour camera and the settings panel.
		AudioMixer mixer = new AudioMixer { name = "Mixer" };

		// The school the camera tours, with the idling kids and the janitor mopping.
		Transform npcs = Make.Go("NPCs").transform;
		// Each NPC gets a child holding an Animator, named after the NPC plus Root: Ted gives
		// TedRoot under Ted, while JanitorCafeteria gives JanitorRoot.
		foreach (string n in new[] { "Ted", "Felix", "JanitorCafeteria" })
			Make.Add<Animator>(n == "JanitorCafeteria" ? "JanitorRoot" : n + "Root", Make.Go(n, npcs).transform);

		KG2.TitleScreenCamera tsc = Make.Add<KG2.TitleScreenCamera>("Main Camera");
		tsc.cam = tsc.gameObject.AddComponent<Camera>();
		tsc.mixer = mixer;

		Transform canvas = Make.Canvas().transform;
		// The tour fader starts fully opaque black; the foreground fader made at the end is a
		// separate Image.
		tsc.faderPanel = Make.Img("TourFader", canvas, new Color(0f, 0f, 0f, 1f));
		tsc.kgText = Make.Add<TextFx.TextFxUGUI>("KGText", canvas);
		tsc.kgText.text = "Game 2";
		tsc.logo = Make.Add<Animator>("Logo", canvas);
		// The layer is set by hand because the logo is made with Make.Add, not through
		// Front.Animated or Front.Panel.
		tsc.logo.gameObject.layer = 5;
		tsc.versionNumber = Make.Text("Version", canvas);

		// Title menu.
		KG2.TitleScreenPanel title = Front.Panel<KG2.TitleScreenPanel>("TitlePanel", canvas);
		title.titleScreenXml = Resources.Load<TextAsset>("XML/TitleScreen/TitleScreenPanel");
		title.versionNumber = tsc.versionNumber;
		Transform list = Make.List("Buttons", title.transform);
		// Play and Options get empty labels, and only their Text components are kept; the search
		// includes inactive children.
		title.playText = Make.Button("Play", list, "", title.CallPlay, KG2Button).GetComponentInChildren<Text>(true);
		title.optionsText = Make.Button("Options", list, "", title.CallOptions, KG2Button).GetComponentInChildren<Text>(true);
		title.quitText = Make.Button("Quit", list, "Quit", title.CallQuit, KG2Button).GetComponentInChildren<Text>(true);
		// The Switch button is not stored in any field; it acts only through its click.
		Make.Button("Switch", list, "Console title", title.CallSwitch, KG2Button);
		// Child 0 is Play, the first button made in the list.
		title.firstSelected = list.GetChild(0).gameObject;
		tsc.titleButtons = title;

		// File select: three slot cards, erase and back.
		KG2.FileSelectPanel files = Front.Panel<KG2.FileSelectPanel>("FileSelectPanel", canvas);
		files.titlePanel = title;
		list = Make.List("Slots", files.transform);
		files.fileButtons = new KG2.UIFile[3];
		files.fileTitles = new Text[3];
		for (int i = 0; i < 3; i++) {
			// Copying i into slot gives each lambda its own value; capturing i instead would make
			// all three cards call SelectFile(3), the value i holds after the loop.
			int slot = i;
			files.fileButtons[i] = Front.KG2Card("File" + (i + 1), list, "New Game", () => files.SelectFile(slot), KG2Button);
			files.fileTitles[i] = Make.Text("Title", files.fileButtons[i].transform, "File " + (i + 1));
			files.fileTitles[i].color = Color.yellow;
		}
		files.eraseButton = Make.Button("Erase", list, "Erase", files.SetErasing, KG2Button);
		Make.Button("Back", list, "Back", files.CallBack, KG2Button);
		files.firstSelected = files.fileButtons[0].gameObject;
		// The camera gets the same array object, not a copy, so both see the same three cards.
		tsc.kg2File = files.fileButtons;
		title.fileSelectPanel = files;

		// Erase confirmation: "No" is the default.
		KG2.AreYouSurePanel sure = Front.Panel<KG2.AreYouSurePanel>("AreYouSurePanel", canvas);
		sure.areYouSureXML = Resources.Load<TextAsset>("XML/TitleScreen/AreYouSure");
		sure.fileSelectPanel = files;
		sure.warningText = Make.Text("Warning", sure.transform);
		list = Make.List("Buttons", sure.transform, true);
		// No is made first, so it leads the row and is the default selection.
		Button no = Make.Button("No", list, "", sure.CallBack, KG2Button);
		sure.noText = no.GetComponentInChildren<Text>(true);
		sure.yesText = Make.Button("Yes", list, "", sure.CallErase, KG2Button).GetComponentInChildren<Text>(true);
		sure.firstSelected = no.gameObject;
		files.areYouSurePanel = sure;

		// Settings: volumes, resolution arrows (stepping while Interact is held), fullscreen, apply and back.
		KG2.SettingsPanel p = Front.Panel<KG2.SettingsPanel>("SettingsPanel", canvas);
		p.titleScreen = true;
		p.mixer = mixer;
		p.tsc = tsc;
		p.mainMenuPanel = title;
		list = Make.List("Options", p.transform);
		p.musicSlider = Make.Slider("Music", list, out p.musicValue, out p.musicBorder, out p.musicPanel, p.UpdateMusicValue, p.SelectMusicBar, p.DeselectMusicBar);
		p.sfxSlider = Make.Slider("SFX", list, out p.sfxValue, out p.sfxBorder, out p.sfxPanel, p.UpdateSFXValue, p.SelectSFXBar, p.DeselectSFXBar);
		// Both sliders bottom out at 0.0001 instead of 0, so their value never reaches zero.
		p.musicSlider.minValue = p.sfxSlider.minValue = 0.0001f;
		// This is a horizontal row inside the vertical list; the arrow buttons are not stored,
		// only the text showing the setting.
		Transform row = Make.List("Resolution", list, true);
		Make.Button("ResolutionPrev", row, "<", p.PrevRes, KG2Button);
		Make.Button("ResolutionNext", row, ">", p.NextRes, KG2Button);
		p.resolutionSettingText = Make.Text("ResolutionText", row);
		Button full = Make.Button("Fullscreen", list, "Fullscreen", p.ToggleFullScreen, KG2Button);
		p.checkMark = Make.Img("CheckMark", full.transform, Color.white);
		Make.Button("Apply", list, "Apply", p.ApplyChanges, KG2Button);
		Make.Button("SettingsBack", list, "Back", p.CallBack, KG2Button);
		p.firstSelected = p.musicSlider.gameObject;
		title.optionsPanel = p;

		// One black Image fills three fader fields, so the camera, the title panel and file select
		// all fade through the same overlay.
		tsc.faderPanelFG = title.faderPanelFG = files.faderFg = Make.Img("Fader", canvas, Color.black);
		Make.EventSystem();
	}

	[SceneBuilder("TitleScreenPanelsKG1")]
	static void BuildKG1() {
		// The first game's sound manager gets only two clips and no music.
		KG1.SFXManager sfx = Make.Add<KG1.SFXManager>("SFXManager");
		foreach (string s in new[] { "Confirm", "DialoguePop" }) Make.Sound(s, sfx.transform);
		AudioMixer mixer = new AudioMixer { name = "Mixer" };
		Transform canvas = Make.Canvas().transform;

		KG1.TitleScreenPanel title = Front.Panel<KG1.TitleScreenPanel>("TitlePanel", canvas);
		Transform list = Make.List("Buttons", title.transform);
		// Unlike the second game, the labels here are literal and no behaviour type is given.
		title.firstSelected = Make.Button("Play", list, "Play", title.CallPlay).gameObject;
		Make.Button("Options", list, "Options", title.CallOptions);
		Make.Button("Credits", list, "Credits", title.CallCredits);
		Make.Button("Quit", list, "Quit", title.CallQuit);

		KG1.FileSelectPanel files = Front.Panel<KG1.FileSelectPanel>("FileSelectPanel", canvas);
		files.titlePanel = title;
		list = Make.List("Slots", files.transform);
		files.fileButtons = new KG1.UIFile[3];
		files.fileTitles = new Text[3];
		for (int i = 0; i < 3; i++) {
			int slot = i;
			files.fileButtons[i] = Front.KG1Card("File" + (i + 1), list, "New Game", () => files.SelectFile(slot));
			files.fileTitles[i] = Make.Text("Title", files.fileButtons[i].transform, "File " + (i + 1));
			files.fileTitles[i].color = Color.yellow;
		}
		files.eraseButton = Make.Button("Erase", list, "Erase", files.SetErasing);
		Make.Button("Back", list, "Back", files.CallBack);
		files.firstSelected = files.fileButtons[0].gameObject;
		title.fileSelectPanel = files;

		KG1.AreYouSurePanel sure = Front.Panel<KG1.AreYouSurePanel>("AreYouSurePanel", canvas);
		sure.areYouSureXML = Resources.Load<TextAsset>("XML/TitleScreen/AreYouSureKG1");
		sure.fileSelectPanel = files;
		sure.warningText = Make.Text("Warning", sure.transform);
		list = Make.List("Buttons", sure.transform, true);
		Button no = Make.Button("No", list, "", sure.CallBack);
		sure.noText = no.GetComponentInChildren<Text>(true);
		sure.yesText = Make.Button("Yes", list, "", sure.CallErase).GetComponentInChildren<Text>(true);
		sure.firstSelected = no.gameObject;
		files.areYouSurePanel = sure;

		KG1.PanelBehavior credits = Front.Panel<KG1.PanelBehavior>("CreditsPanel", canvas);
		Make.Text("Names", credits.transform, "Made by the team");
		// Back closes the credits through CallClose, passing the title panel.
		credits.firstSelected = Make.Button("CreditsBack", credits.transform, "Back", () => credits.CallClose(title)).gameObject;
		title.creditsPanel = credits;

		// Volumes only: the first game's resolution steps read SteamTitleScreenBehavior's input.
		KG1.SettingsPanel p = Front.Panel<KG1.SettingsPanel>("SettingsPanel", canvas);
		p.mixer = mixer;
		p.mainMenuPanel = title;
		list = Make.List("Options", p.transform);
		p.musicSlider = Make.Slider("Music", list, out p.musicValue, out p.musicBorder, out p.musicPanel, p.UpdateMusicValue, p.SelectMusicBar, p.DeselectMusicBar);
		p.sfxSlider = Make.Slider("SFX", list, out p.sfxValue, out p.sfxBorder, out p.sfxPanel, p.UpdateSFXValue, p.SelectSFXBar, p.DeselectSFXBar);
		p.musicSlider.minValue = p.sfxSlider.minValue = 0.0001f;
		// Apply and Back each run the panel's own method first and then call CallClose with the
		// title panel.
		Make.Button("Apply", list, "Apply", () => { p.ApplyChanges(); p.CallClose(title); });
		Make.Button("SettingsBack", list, "Back", () => { p.CallBack(); p.CallClose(title); });
		p.firstSelected = p.musicSlider.gameObject;
		title.optionsPanel = p;

		// This fader starts fully transparent, unlike the opaque black one in the second game.
		title.faderPanelFG = files.faderFg = Make.Img("Fader", canvas, new Color(0f, 0f, 0f, 0f));
		Make.EventSystem();
		// The title panel's Animator enters its open state as the scene loads.
		title.gameObject.SetActive(true);
		title.GetComponent<Animator>().SetBool("Open", true);
	}
}
