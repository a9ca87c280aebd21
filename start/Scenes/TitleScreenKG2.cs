/*
 * Builds the shared title screen around one SteamTitleScreenBehavior, and the second game's scene
 * calls Build(false). The KG1 flag decides which game's main menu button stays usable and which is
 * selected first. Per-game and private fields of the behaviour are filled by name through
 * Make.Set, so the strings here must match its field names. FilePanels builds each game's slot
 * list and the button panel for a chosen slot, and BuildSettings adds the settings panel. A black
 * fader is made last on the same canvas.
 */
using System;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>The title screen of both games around SteamTitleScreenBehavior; its KG1 flag picks the game.</summary>
static class TitleScreen {
	[SceneBuilder("TitleScreenKG2")]
	static void BuildKG2() { Build(false); }

	/// <summary>
	/// The type comes from the field kg1FileSelectedBackButton, and every title button carries that
	/// component. If the field is missing, GetField returns null and the static initializer throws.
	/// </summary>
	static readonly Type ButtonBehaviour = typeof(SteamTitleScreenBehavior).GetField("kg1FileSelectedBackButton").FieldType;

	/// <summary>
	/// Passes ButtonBehaviour so the button gets that component as well.
	/// </summary>
	static Button Button(string name, Transform parent, string label, UnityEngine.Events.UnityAction click) {
		return Make.Button(name, parent, label, click, ButtonBehaviour);
	}

	/// <summary>One game's slot list (three cards and back) and the panel of buttons shown under a chosen slot, set on
	/// the behaviour's fields of that game ("KG1" or "KG2").</summary>
	static T[] FilePanels<T>(string kg, Transform canvas, SteamTitleScreenBehavior ts, Func<int, Transform, T> card,
		UnityEngine.Events.UnityAction back, UnityEngine.Events.UnityAction play, UnityEngine.Events.UnityAction erase,
		UnityEngine.Events.UnityAction backToFiles) where T : Component {
		// Field names use the lower-cased prefix, so "KG1" sets kg1FileSelectedBackButton,
		// kg1FilesPanel and kg1FileButtonsPanel.
		string field = kg.ToLower();
		KG1.PanelBehavior files = Make.Panel<KG1.PanelBehavior>(kg + "Files", canvas, false);
		Transform list = Make.List("Slots", files.transform);
		T[] cards = new T[3];
		// card is called with slot indexes 0, 1 and 2 and the shared Slots list as parent.
		for (int i = 0; i < 3; i++) cards[i] = card(i, list);
		// The stored value is the back button's ButtonBehaviour component, not the Button.
		Make.Set(ts, field + "FileSelectedBackButton", Button(kg + "FilesBack", list, "Back", back).GetComponent(ButtonBehaviour));
		files.firstSelected = cards[0].gameObject;
		Make.Set(ts, field + "FilesPanel", files);

		KG1.PanelBehavior buttons = Make.Panel<KG1.PanelBehavior>(kg + "FileButtons", canvas, false);
		list = Make.List("Buttons", buttons.transform);
		// Play is the first selection of the buttons panel. Erase and Back follow it in the list.
		buttons.firstSelected = Button(kg + "Play", list, "Play", play).gameObject;
		Button(kg + "Erase", list, "Erase", erase);
		Button(kg + "FileButtonsBack", list, "Back", backToFiles);
		Make.Set(ts, field + "FileButtonsPanel", buttons);
		return cards;
	}

	public static void Build(bool kg1) {
		Make.EventSystem();
		// One mixer is shared by the behaviour and the settings panel.
		AudioMixer mixer = new AudioMixer { name = "Mixer" };

		// Sounds the code plays by clip name, and the music the controller holds.
		Front.Audio(false);
		Make.Sound("DialoguePop", Make.Add<KG1.SFXManager>("SFXManager").transform);

		// The old preference-to-file converters run before the title reads the slots.
		Make.Add<KG2.SaveDataConverterKG2>("SaveDataConverterKG2");
		KG1.SaveDataConverter old = Make.Add<KG1.SaveDataConverter>("SaveDataConverter");
		old.hintDataXML = Resources.Load<TextAsset>("KG1/HintData");
		old.monstermonNames = new[] { "BlueEyesGoldDragon" };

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
		// No control on the canvas takes input while interactable stays false.
		ts.canvasGroup.interactable = false;
		ts.KG1Fade = Make.Img("KG1Fade", canvas, new Color(0f, 0f, 0f, 0.65f), false);
		// Both game fades are black at alpha 0.65.
		ts.KG2Fade = Make.Img("KG2Fade", canvas, new Color(0f, 0f, 0f, 0.65f), false);
		ts.versionText = Make.Text("Version", canvas);

		// Main menu: the other game's button is shown but cannot be chosen, as its slots are not loaded here.
		KG1.PanelBehavior menu = Make.Panel<KG1.PanelBehavior>("MainMenu", canvas, true);
		Transform list = Make.List("Buttons", menu.transform);
		Button playKG1 = Button("PlayKG1", list, "Game 1", ts.SubmitKG1);
		Button playKG2 = Button("PlayKG2", list, "Game 2", ts.SubmitKG2);
		(kg1 ? playKG2 : playKG1).interactable = false;
		Button settings = Button("Settings", list, "Settings", ts.SubmitSettings);
		Button quit = Button("Quit", list, "Quit", ts.CallQuit);
		// Each menu button's Select event calls its own Select method on the behaviour.
		Make.OnEvent(playKG1.gameObject, EventTriggerType.Select, ts.SelectKG1);
		Make.OnEvent(playKG2.gameObject, EventTriggerType.Select, ts.SelectKG2);
		Make.OnEvent(settings.gameObject, EventTriggerType.Select, ts.SelectSettings);
		Make.OnEvent(quit.gameObject, EventTriggerType.Select, ts.SelectQuit);
		ts.playKG1Button = playKG1.gameObject;
		ts.playKG2Button = playKG2.gameObject;
		ts.settingsButton = settings.gameObject;
		// With kg1 false, PlayKG2 is selected first, matching the one button left interactable.
		menu.firstSelected = kg1 ? ts.playKG1Button : ts.playKG2Button;
		Make.Set(ts, "mainMenuButtons", menu);

		// Both games' slot lists and the buttons shown under a chosen slot.
		ts.kg1File = FilePanels("KG1", canvas, ts, (i, slots) => Front.KG1Card("KG1File" + (i + 1), slots,
			"Game 1 file #" + (i + 1) + ": New Game", () => ts.SubmitKG1Button(i), ButtonBehaviour),
			ts.CloseKG1Files, ts.CallPlayKG1, ts.EraseKG1, ts.KG1BackToFileSelect);
		ts.kg2File = FilePanels("KG2", canvas, ts, (i, slots) => Front.KG2Card("KG2File" + (i + 1), slots,
			"Game 2 file #" + (i + 1) + ": New Game", () => ts.SubmitKG2Button(i), ButtonBehaviour),
			ts.CloseKG2Files, ts.CallPlayKG2, ts.EraseKG2, ts.KG2BackToFileSelect);

		// Erase confirmation: "No" is the default.
		KG1.PanelBehavior sure = Make.Panel<KG1.PanelBehavior>("AreYouSure", canvas, false);
		// Both games' erase texts live on the one confirmation panel.
		ts.eraseKG1Text = Make.Text("EraseKG1Text", sure.transform);
		ts.eraseKG2Text = Make.Text("EraseKG2Text", sure.transform);
		list = Make.List("Buttons", sure.transform, true);
		ts.dontDelete = Button("DontDelete", list, "No", ts.CloseAreYouSure).gameObject;
		Button("Delete", list, "Yes", ts.ConfirmErase);
		sure.firstSelected = ts.dontDelete;
		Make.Set(ts, "areYouSure", sure);

		// Settings get the main menu panel to return to and the shared mixer.
		BuildSettings(canvas, ts, menu, mixer);

		// Made last, so as the canvas's final child it draws over every panel.
		ts.faderPanel = Make.Img("Fader", canvas, Color.black);
	}

	static void BuildSettings(Transform canvas, SteamTitleScreenBehavior ts, KG1.PanelBehavior menu, AudioMixer mixer) {
		KG1.SettingsPanel p = Make.Panel<KG1.SettingsPanel>("SettingsPanel", canvas, false);
		// titleScreen and titlescreen are separate fields, and both are set.
		p.titleScreen = true;
		p.mixer = mixer;
		p.titlescreen = ts;
		p.mainMenuPanel = menu;
		Transform list = Make.List("Options", p.transform);

		p.musicSlider = Make.Slider("Music", list, out p.musicValue, out p.musicBorder, out p.musicPanel, p.UpdateMusicValue, p.SelectMusicBar, p.DeselectMusicBar, ButtonBehaviour);
		p.sfxSlider = Make.Slider("SFX", list, out p.sfxValue, out p.sfxBorder, out p.sfxPanel, p.UpdateSFXValue, p.SelectSFXBar, p.DeselectSFXBar, ButtonBehaviour);

		// The resolution row holds the previous and next buttons and the text they change.
		Transform row = Make.List("Resolution", list, true);
		Button("ResolutionPrev", row, "<", p.PrevRes);
		Button("ResolutionNext", row, ">", p.NextRes);
		p.resolutionSettingText = Make.Text("ResolutionText", row);

		Button full = Button("Fullscreen", list, "Fullscreen", p.ToggleFullScreen);
		// The check mark image is a child of the Fullscreen button.
		p.checkMark = Make.Img("CheckMark", full.transform, Color.white);
		// Apply and Back both close to the main menu after their own call.
		Button("Apply", list, "Apply", () => { p.ApplyChanges(); p.CallClose(menu); });
		Button("SettingsBack", list, "Back", () => { p.CallBack(); p.CallClose(menu); });
		p.firstSelected = p.musicSlider.gameObject;
		// Stored by name through Make.Set, as the other panels are.
		Make.Set(ts, "settingsPanel", p);
	}
}
