/*
 * Builds the second game's menu panels in code and wires them to each other and to the
 * UIController. Build makes each panel off to one side and fills it with titles, button lists and
 * grids through the Make helpers. It links the panels that open one another (pause to options to
 * video, death to restart), hands the UIController its fields, and finally deactivates the menus.
 * Helper builders add the mission map, wardrobe, item picker, end-of-day screen and outfit popup,
 * and Shows attaches a Shown with a text function to some widgets. Menus is a period part: at
 * EndTime it hooks the school yard's start, and it gives each period's players the wardrobe art.
 */
using System;
using KG2;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The second game's menus under MasterScene's UI canvas: death, restart, end of day, unlock popups, pause with
/// its options, video, audio and controls, mission map, wardrobe and the items to bring. Panels start inactive;
/// their Animator "Open" bool fires OnStartOpen/OnCompleteOpen and OnStartClose/OnCompleteClose as clips would.
/// </summary>
public static class KG2Panels {
	/// <summary>The nine missions in map order, with the item each one unlocks.</summary>
	static readonly Item[] MissionItems = { Item.ToolBelt, Item.APlus, Item.ApplesoftPin, Item.LaserCutter,
		Item.MonstermonPlushie, Item.Chemical, Item.UltraBomb, Item.Deck, Item.PennyController };

	/// <summary>
	/// Menu text sheets under Resources/XML/Menus; a missing one comes back null.
	/// </summary>
	static TextAsset Xml(string name) { return Resources.Load<TextAsset>("XML/Menus/" + name); }

	/// <summary>Blank art named after what it shows.</summary>
	static Sprite Art(string name) { return MasterScene.Art("Menus/", name); }

	/// <summary>
	/// Loads the names prefix0 through prefix(n-1). Example: Arts("Hair", 3) asks for Hair0, Hair1
	/// and Hair2.
	/// </summary>
	static Sprite[] Arts(string prefix, int n) {
		Sprite[] a = new Sprite[n];
		for (int i = 0; i < n; i++) a[i] = Art(prefix + i);
		return a;
	}

	// A menu panel, placed clear of the dialogue option rows so that moving the selection stays within the menu.
	static T Panel<T>(string name, Transform parent) where T : Component {
		T p = Make.Panel<T>(name, parent, true);
		// Every menu panel starts at this same spot, 2000 units above the canvas centre.
		p.transform.localPosition = new Vector3(0f, 2000f, 0f);
		return p;
	}

	// Places an object below the panel's centre, where automatic navigation finds it.
	static T At<T>(T c, float y) where T : Component {
		// Sets y only and resets x and z to 0.
		c.transform.localPosition = new Vector3(0f, y, 0f);
		return c;
	}

	static Transform Grid(string name, Transform parent, int columns) {
		GameObject g = Make.Go(name, parent, true);
		// The column count goes into the grid's constraintCount.
		g.AddComponent<GridLayoutGroup>().constraintCount = columns;
		return g.transform;
	}

	static Button Btn(string name, Transform parent, UnityAction click, string label = "") {
		return Make.Button(name, parent, label, click);
	}

	/// <summary>
	/// The first Text under the button, which serves as its label.
	/// </summary>
	static Text Label(Button b) { return b.GetComponentInChildren<Text>(); }

	static Shown Shows(GameObject g, Func<string> text) {
		Shown s = g.AddComponent<Shown>();
		s.Text = text;
		return s;
	}

	/// <summary>Adds the panels under the canvas and sets the UIController's menu fields. The Monstermon deck panel
	/// is MonstermonPanelBuilder's: taken from the canvas if built already, else built here.</summary>
	public static void Build(Transform canvas, UIController ui) {
		PausePanel pause = Panel<PausePanel>("PausePanel", canvas);
		RestartFromOtherPanel restart = Panel<RestartFromOtherPanel>("RestartPanel", canvas);
		DeathPanel death = Panel<DeathPanel>("DeathPanel", canvas);
		OptionsMenuPanel options = Panel<OptionsMenuPanel>("OptionsPanel", canvas);
		VideoPanel video = Panel<VideoPanel>("VideoPanel", canvas);
		AudioPanel audio = Panel<AudioPanel>("AudioPanel", canvas);
		ControlsPanel controls = Panel<ControlsPanel>("ControlsPanel", canvas);
		MissionMapPanel map = Panel<MissionMapPanel>("MissionMapPanel", canvas);
		WardrobePanel wardrobe = Panel<WardrobePanel>("WardrobePanel", canvas);
		UnlockableItemsPanel items = Panel<UnlockableItemsPanel>("UnlockableItemsPanel", canvas);
		// Any MonstermonPanel already under the canvas, active or not, is reused, so the builder
		// runs only when none exists yet.
		MonstermonPanel deck = canvas.GetComponentInChildren<MonstermonPanel>(true) ?? MonstermonPanelBuilder.Build(canvas);
		// The deck panel is given the pause panel as its way back.
		deck.pausePanel = pause;

		// Pause: each choice queues its sub-panel; resume and quit close it.
		pause.pausePanelXml = Xml("PausePanel");
		pause.pauseTitleText = Make.Text("Title", pause.transform);
		Transform list = Make.List("Buttons", pause.transform);
		// Buttons are listed in the order they are made, and the first child, Resume, becomes the
		// first selection.
		pause.resumeText = Label(Btn("Resume", list, pause.CallResume));
		pause.restartText = Label(Btn("Restart", list, pause.CallRestart));
		pause.monstermonText = Label(Btn("Monstermon", list, pause.CallMonstermon));
		pause.missionMapText = Label(Btn("MissionMap", list, pause.CallMissionMap));
		pause.controlsText = Label(Btn("Controls", list, pause.CallControls));
		pause.optionsText = Label(Btn("Options", list, pause.CallOptions));
		pause.quitText = Label(Btn("Quit", list, pause.CallQuit));
		pause.firstSelected = list.GetChild(0).gameObject;
		pause.restartPanel = restart;
		pause.optionsPanel = options;
		pause.monstermonPanel = deck;
		pause.missionmapPanel = map;
		pause.controlsPanel = controls;
		// The same controls panel fills both the controls and the switch controls slots.
		pause.switchControlsPanel = controls;

		// Restart from another period: one button per snapshot, the bedroom always.
		restart.restartPanelData = Xml("RestartPanel");
		restart.deathPanel = death;
		restart.restartTitleText = Make.Text("Title", restart.transform);
		list = Make.List("Buttons", restart.transform);
		// Each button (fields <name>Button and from<Name>Text) and what it restarts: study hall and recess share the
		// recess snapshot, gym and science the support one.
		var rows = new (string name, UnityAction act)[] { ("Bedroom", restart.CallRestartBedroom), ("SchoolYard", restart.CallRestartToSchoolYard),
			("MorningTime", restart.CallRestartToMorningTime), ("Lunch", restart.CallRestartToLunch), ("Recess", restart.CallRestartToRecess),
			("StudyHall", restart.CallRestartToRecess), ("Gym", restart.CallRestartToSupport), ("Science", restart.CallRestartToSupport),
			("Lab", restart.CallRestartToLab), ("Showdown", restart.CallRestartToShowdown) };
		// Button order follows the rows, and several rows share one restart call.
		foreach (var r in rows) {
			Button b = Btn(r.name, list, r.act);
			// Field names come from the row name. Example: SchoolYard sets schoolYardButton and
			// fromSchoolYardText, while Bedroom sets bedroomButton and fromBedroom.
			Make.Set(restart, char.ToLower(r.name[0]) + r.name.Substring(1) + "Button", b.gameObject);
			Make.Set(restart, r.name == "Bedroom" ? "fromBedroom" : "from" + r.name + "Text", Label(b));
		}
		restart.backText = Label(Btn("Back", list, restart.CallBack));
		// Reads bedroomButton back from the field the loop just set, so the loop must run before
		// this line.
		restart.firstSelected = restart.bedroomButton;

		// Death: the message of the death index, restart here, restart from another period, quit.
		death.deathXML = Xml("DeathPanel");
		death.restartPanel = restart;
		death.youDiedText = Make.Text("Title", death.transform);
		death.deathMessage = Make.Text("Message", death.transform);
		list = Make.List("Buttons", death.transform);
		death.restartCurrentText = Label(Btn("RestartCurrent", list, death.RestartCurrentArea));
		// Only this button gets a fixed label here; the other death buttons start blank.
		death.restartOtherText = Label(Btn("RestartOther", list, death.OpenRestartOtherArea, "Restart from another time"));
		// Quit calls the UIController's fade-out directly rather than a death panel method.
		death.quitToMenuText = Label(Btn("Quit", list, ui.FadeOutWorldQuit));
		death.firstSelected = list.GetChild(0).gameObject;

		// Options: video, audio, controls, back to pause.
		options.optionsPanelXml = Xml("OptionsPanel");
		options.optionsTitleText = Make.Text("Title", options.transform);
		list = Make.List("Buttons", options.transform);
		options.videoText = Label(Btn("Video", list, options.CallVideo));
		options.audioText = Label(Btn("Audio", list, options.CallAudio));
		options.controlsText = Label(Btn("Controls", list, options.CallControls));
		options.backText = Label(Btn("Back", list, options.CallBack));
		options.firstSelected = list.GetChild(0).gameObject;
		options.videoPanel = video;
		options.audioPanel = audio;
		options.controlsPanel = controls;
		options.pausePanel = pause;

		// Video: resolution list (previous/next), fullscreen check, apply, back.
		video.videoPanelXml = Xml("VideoPanel");
		video.optionsPanel = options;
		video.videoTitleText = Make.Text("Title", video.transform);
		video.resolutionText = Make.Text("Resolution", video.transform);
		video.resolutionSettingText = Make.Text("ResolutionSetting", video.transform);
		list = Make.List("Buttons", video.transform);
		// The resolution arrows keep their "<" and ">" labels and are not stored on the panel.
		Btn("PrevRes", list, video.PrevRes, "<");
		Btn("NextRes", list, video.NextRes, ">");
		Button full = Btn("Fullscreen", list, video.ToggleFullScreen);
		video.fullscreenText = Label(full);
		video.checkMark = Make.Add<Image>("CheckMark", full.transform);
		Image check = video.checkMark;
		// The fullscreen button's description reads [x] while the check mark image is enabled and
		// [ ] otherwise, read at the moment it is asked for.
		Shows(full.gameObject, () => check.enabled ? "[x]" : "[ ]");
		video.applyText = Label(Btn("Apply", list, video.ApplyChanges));
		video.backText = Label(Btn("Back", list, video.CallBack));
		video.firstSelected = list.GetChild(0).gameObject;

		// Audio: music (0 to 0.2) and effects sliders, stored on back.
		audio.optionsPanel = options;
		audio.audioTitleText = Make.Text("Title", audio.transform, "Audio");
		audio.musicPanel = (RectTransform)Make.Go("Music", audio.transform, true).transform;
		audio.musicBorder = Make.Add<Image>("Border", audio.musicPanel);
		audio.musicText = Make.Text("Label", audio.musicPanel, "Music");
		audio.musicSlider = Make.Add<Slider>("MusicSlider", audio.musicPanel);
		// Music tops out at 0.2, while the effects slider keeps the slider's default range of 0 to
		// 1.
		audio.musicSlider.maxValue = 0.2f;
		// The changed value v is dropped; the panel's update methods take no argument.
		audio.musicSlider.onValueChanged.AddListener(v => audio.UpdateMusicValue());
		audio.musicValue = Make.Text("Value", audio.musicPanel);
		audio.sfxPanel = At((RectTransform)Make.Go("SFX", audio.transform, true).transform, -100f);
		audio.sfxBorder = Make.Add<Image>("Border", audio.sfxPanel);
		audio.sfxText = Make.Text("Label", audio.sfxPanel, "Sound effects");
		audio.sfxSlider = Make.Add<Slider>("SFXSlider", audio.sfxPanel);
		// Starts the effects slider at 1 by setting its m_Value field through Make.Set, before any
		// change listener is attached.
		Make.Set(audio.sfxSlider, "m_Value", 1f);
		audio.sfxSlider.onValueChanged.AddListener(v => audio.UpdateSFXValue());
		audio.sfxValue = Make.Text("Value", audio.sfxPanel);
		// Selecting a slider calls the panel's matching select method, and deselecting it calls
		// the deselect one; the music and effects bars are wired the same way.
		Make.OnEvent(audio.musicSlider.gameObject, EventTriggerType.Select, audio.SelectMusicBar);
		Make.OnEvent(audio.musicSlider.gameObject, EventTriggerType.Deselect, audio.DeselectMusicBar);
		Make.OnEvent(audio.sfxSlider.gameObject, EventTriggerType.Select, audio.SelectSFXBar);
		Make.OnEvent(audio.sfxSlider.gameObject, EventTriggerType.Deselect, audio.DeselectSFXBar);
		// Back sits 200 below centre, under the effects row at 100 below.
		audio.backText = Label(At(Btn("Back", audio.transform, audio.CallBack, "Back"), -200f));
		audio.firstSelected = audio.musicSlider.gameObject;

		// Controls: tutorial pages; past either end goes back to the pause menu.
		controls.helpPanel = pause;
		// Three fixed pages of help text, all made inactive; the controls panel's Next and Prev
		// move between them.
		controls.tutorials = new GameObject[3];
		string[] pages = { "Walk with the stick or the arrow keys.", "Interact to talk and examine; Skip skips a talk.", "Pause opens this menu." };
		for (int i = 0; i < 3; i++) {
			controls.tutorials[i] = Make.Text("Page" + (i + 1), controls.transform, pages[i]).gameObject;
			controls.tutorials[i].SetActive(false);
		}
		list = Make.List("Buttons", controls.transform);
		// Next is listed first and so starts selected.
		Btn("Next", list, controls.NextPanel, "Next");
		Btn("Prev", list, controls.PrevPanel, "Previous");
		controls.firstSelected = list.GetChild(0).gameObject;

		BuildMissionMap(map, pause);
		BuildWardrobe(wardrobe);
		BuildItems(items);
		BuildEndDay(canvas, ui);
		BuildOutfitPopup(canvas);

		ui.pausePanel = pause;
		ui.restartPanel = restart;
		ui.deathPanel = death;
		ui.missionMapPanel = map;
		ui.wardrobePanel = wardrobe;
		ui.unlockableItemsPanel = items;
		ui.monstermonPanel = deck;
		foreach (PanelBehavior p in new PanelBehavior[] { pause, restart, death, options, video, audio, controls, map, wardrobe, items })
			p.gameObject.SetActive(false);
	}

	static void BuildMissionMap(MissionMapPanel map, PausePanel pause) {
		map.MissionMapXML = Xml("MissionMap");
		map.helpPanel = pause;
		Make.Text("Title", map.transform, "Missions");
		map.arrowParent = Make.Go("Arrows", map.transform, true).transform;
		Transform grid = Grid("Missions", map.transform, 3);
		// Button i unlocks MissionItems[i-1] and shows art of that name. Example: Mission4 is tied
		// to LaserCutter and the art named LaserCutter.
		for (int i = 0; i < 9; i++) {
			Button b = Make.Button("Mission" + (i + 1), grid, "???");
			MissionButton m = b.gameObject.AddComponent<MissionButton>();
			m.title = Label(b);
			m.face1 = Make.Img("Face", b.transform, Color.black);
			// Each mission gets one hidden arrow, parented to the shared Arrows object rather than
			// to the button.
			m.arrows = new[] { Make.Add<Image>("Arrow" + (i + 1), map.arrowParent) };
			m.arrows[0].enabled = false;
			m.itemToUnlock = MissionItems[i];
			Image reward = Make.Img("Reward", b.transform, Color.black);
			reward.sprite = Art(m.itemToUnlock.ToString());
			m.unlockedItem = reward;
			// The reward reads as unlocked only while its colour is pure white; the black it
			// starts with reads as empty.
			Shows(reward.gameObject, () => reward.color == Color.white ? "reward unlocked: " + reward.sprite.name : "");
			Make.OnEvent(b.gameObject, EventTriggerType.Select, map.SelectMissionButton);
		}
		map.missionDescription = Make.Text("Description", map.transform);
		At(Btn("Back", map.transform, map.CallBack, "Back"), -400f);
		map.firstSelected = grid.GetChild(0).gameObject;
	}

	static void BuildWardrobe(WardrobePanel w) {
		w.clothingInfoXML = Xml("ClothingInfo");
		w.wardrobePanelXML = Xml("WardrobePanel");
		// Loads Hair0 to Hair34, and likewise for outfits and arms.
		w.HairStyles = Arts("Hair", 35);
		w.Outfits = Arts("Outfit", 35);
		w.Arms = Arts("Arm", 35);
		w.wardrobeTitle = Make.Text("Title", w.transform);
		w.selectableHairPanel = Grid("Hair", w.transform, 10);
		// The outfit grid is moved to 400 below the centre, with x reset to 0.
		w.selectableOutfitPanel = At(Grid("Outfits", w.transform, 10), -400f);
		// Builds 30 hair and 30 outfit slots. Each hair slot's border holds a BaseHead image with
		// a Hair image inside it; each outfit slot's border holds one BaseOutfit image.
		for (int i = 0; i < 30; i++) {
			Transform h = WardrobeButton("Hair" + i, w.selectableHairPanel);
			Make.Add<Image>("Hair", Make.Add<Image>("BaseHead", h).transform);
			Make.Add<Image>("BaseOutfit", WardrobeButton("Outfit" + i, w.selectableOutfitPanel));
		}
		w.scalableHair = (RectTransform)Make.Go("HairPreview", w.transform, true).transform;
		w.hairSprite = Make.Add<Image>("Hair", w.scalableHair);
		w.hairDescription = Make.Text("HairDescription", w.scalableHair);
		w.scalableOutfit = (RectTransform)Make.Go("OutfitPreview", w.transform, true).transform;
		w.bodySprite = Make.Add<Image>("Body", w.scalableOutfit);
		w.arm1Sprite = Make.Add<Image>("Arm1", w.scalableOutfit);
		w.arm2Sprite = Make.Add<Image>("Arm2", w.scalableOutfit);
		w.outfitDescription = Make.Text("OutfitDescription", w.scalableOutfit);
		w.applyText = Label(At(Btn("Apply", w.transform, w.ApplyOutfit), -800f));
		w.locationPanel = Make.Go("Location", w.transform, true);
		w.locationText = Make.Text("Text", w.locationPanel.transform);
		// The location box starts hidden.
		w.locationPanel.SetActive(false);
		w.firstSelected = w.selectableHairPanel.GetChild(0).gameObject;
	}

	// A choosable slot: a Selectable whose submit the panel adds, with ButtonColor/ButtonBorder for its art.
	static Transform WardrobeButton(string name, Transform parent) {
		// Returns the inner ButtonBorder, not the slot itself, so callers put their art inside the
		// border. Find looks it up by name as a direct child of the colour image.
		GameObject g = Make.Go(name, parent, true);
		g.AddComponent<Selectable>();
		g.AddComponent<EventTrigger>();
		Image c = Make.Img("ButtonColor", g.transform, Color.clear);
		Make.Add<Image>("ButtonBorder", c.transform);
		return c.transform.Find("ButtonBorder");
	}

	static void BuildItems(UnlockableItemsPanel p) {
		p.unlockedItemsXML = Xml("UnlockableItems");
		p.titleText = Make.Text("Title", p.transform);
		p.itemsRemainingText = Make.Text("ItemsRemaining", p.transform);
		p.selectableButtons = Grid("Items", p.transform, 4);
		// picks and shown are matched by index and must stay in step; this order is not the
		// MissionItems order. Example: index 1 pairs ApplesoftPin with SelectPin.
		UnityAction[] picks = { p.SelectToolbelt, p.SelectPin, p.SelectAPlus, p.SelectPlush, p.SelectChemical, p.SelectLaser, p.SelectBomb, p.SelectRemote };
		Item[] shown = { Item.ToolBelt, Item.ApplesoftPin, Item.APlus, Item.MonstermonPlushie, Item.Chemical, Item.LaserCutter, Item.UltraBomb, Item.PennyController };
		for (int i = 0; i < 8; i++) {
			Button b = Make.Add<Button>(shown[i].ToString(), p.selectableButtons);
			b.onClick.AddListener(picks[i]);
			// The colour image starts as fully transparent green. The description reads "(chosen)"
			// only while its alpha is above 0.25 and the button is interactable.
			Image c = Make.Img("ButtonColor", b.transform, new Color(0f, 1f, 0f, 0f));
			Make.Add<Image>("UnlockItemImage", Make.Add<Image>("ButtonBorder", c.transform).transform).sprite = Art(shown[i].ToString());
			Make.Text("ItemDescription", b.transform);
			Shows(c.gameObject, () => b.interactable && c.color.a > 0.25f ? "(chosen)" : "");
		}
		p.backText = Label(At(Btn("Back", p.transform, p.ClosePanel), -300f));
		p.firstSelected = p.selectableButtons.GetChild(0).gameObject;
	}

	static void BuildEndDay(Transform canvas, UIController ui) {
		GameObject g = Make.Go("EndDayPanel", canvas, true);
		// Starts invisible through its CanvasGroup alpha of 0 and is also made inactive at the
		// end. It is handed to the UIController as a plain GameObject, not with the menus.
		g.AddComponent<CanvasGroup>().alpha = 0f;
		EndDayPanel e = g.AddComponent<EndDayPanel>();
		e.endDayXML = Xml("EndDayPanel");
		e.clothingXML = Xml("ClothingInfo");
		e.HairSprites = Arts("Hair", 30);
		e.BodySprites = Arts("Outfit", 30);
		e.ArmSprites = Arts("Arm", 30);
		// Loads Monstermon0 to Monstermon49 for the day's unlock popups.
		e.MonstermonSprites = Arts("Monstermon", 50);
		e.dayComplete = Make.Add<TextFx.TextFxUGUI>("DayComplete", g.transform);
		e.unlockedItemPanel = (RectTransform)Make.Go("UnlockedItem", g.transform, true).transform;
		// The unlock panels and the continue button all start at scale zero, and continue also
		// starts non-interactable.
		e.unlockedItemPanel.localScale = Vector3.zero;
		e.unlockedItemSprite = Make.Add<Image>("Sprite", e.unlockedItemPanel);
		e.unlockedItemText = Make.Text("Text", e.unlockedItemPanel);
		e.unlockedClothingPanel = UnlockList("UnlockedOutfits", g.transform);
		e.unlockedMonstermonPanel = UnlockList("UnlockedMonstermon", g.transform);
		Button b = Btn("Continue", g.transform, e.PressContinue, "Continue");
		b.interactable = false;
		b.transform.localScale = Vector3.zero;
		e.continueButton = b;
		g.SetActive(false);
		ui.endDayPanel = g;
	}

	// A panel (scaled to zero) with twelve inactive popups for the end of the day.
	static RectTransform UnlockList(string name, Transform parent) {
		// The cast holds only if the object Make.Go creates carries a RectTransform.
		RectTransform r = (RectTransform)Grid(name, parent, 6);
		r.localScale = Vector3.zero;
		// Twelve popups, Unlock1 to Unlock12, in a six-column grid. Each has a sprite, a body, two
		// arms and a description, and each starts inactive.
		for (int i = 0; i < 12; i++) {
			GameObject u = Make.Go("Unlock" + (i + 1), r, true);
			UnlockedItem it = u.AddComponent<UnlockedItem>();
			it.sprite = Make.Add<Image>("Sprite", u.transform);
			it.body = Make.Add<Image>("Body", u.transform);
			it.arm1 = Make.Add<Image>("Arm1", u.transform);
			it.arm2 = Make.Add<Image>("Arm2", u.transform);
			it.description = Make.Text("Description", u.transform);
			u.SetActive(false);
		}
		return r;
	}

	// The outfit popup that slides in from the right edge (x 100) when an outfit is unlocked during the day.
	static void BuildOutfitPopup(Transform canvas) {
		GameObject g = Make.Go("OutfitUnlockPanel", canvas, true);
		OutfitUnlockPanel o = g.AddComponent<OutfitUnlockPanel>();
		o.Hairstyles = Arts("Hair", 30);
		o.Outfits = Arts("Outfit", 30);
		o.Arms = Arts("Arm", 30);
		o.hairSprite = Make.Add<Image>("Hair", g.transform);
		o.bodySprite = Make.Add<Image>("Body", g.transform);
		o.arm1Sprite = Make.Add<Image>("Arm1", g.transform);
		o.arm2Sprite = Make.Add<Image>("Arm2", g.transform);
		RectTransform r = (RectTransform)g.transform;
		// Parked at x 100. Its description names the outfit only while x is below 100, which is
		// once it has moved left.
		r.anchoredPosition = new Vector2(100f, 0f);
		Shows(g, () => r.anchoredPosition.x < 100f ? "New outfit unlocked: " + o.bodySprite.sprite.name : "");
	}

	/// <summary>The end of the day: once the school yard has faded in at EndTime, the principal waves (or, once the game is
	/// beaten, is gone: Principal.StartWaving) and the gathering and closing talk run.
	/// The player wears the hair and outfit art the wardrobe chooses from.</summary>
	[PeriodPart]
	static void Menus(TimeOfDay t, System.Collections.Generic.Dictionary<Room, RoomEventManager> rooms) {
		// Only EndTime hooks the principal's waving and the end-of-day call onto the school yard's
		// start. Listeners run in the order they were added, so waving starts before CallEndDay.
		if (t == TimeOfDay.EndTime) {
			rooms[Room.SchoolYard].startFunction.AddListener(rooms[Room.SchoolYard].GetComponentInChildren<Principal>(true).StartWaving);
			rooms[Room.SchoolYard].startFunction.AddListener(rooms[Room.SchoolYard].GetComponentInParent<WorldEventManager>().CallEndDay);
		}
		// Every PlayerController in the room that Periods.Start maps t to, active or not, gets 30
		// hair, outfit and arm sprites. GetFaceSprites and ApplyOutfit index these by the saved
		// hair style and outfit.
		foreach (PlayerController p in rooms[Periods.Start[t]].GetComponentsInChildren<PlayerController>(true)) {
			p.hairStyles = Arts("Hair", 30);
			p.outfits = Arts("Outfit", 30);
			p.arms = Arts("Arm", 30);
		}
	}
}
