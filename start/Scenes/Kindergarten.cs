/*
 * Builds the first game's day scene in code: input and sound managers, the player, then one canvas
 * holding every interface layer, each wired into the fields of UIController and the planner,
 * pause, hints, settings and death panels. One transparent fader image is made early and handed to
 * the environment controller and to several panels, so it must exist before they are built.
 * Objects that start hidden are hidden in one of three ways: deactivated, given CanvasGroup alpha
 * 0, or scaled to zero. ShownWhen keeps an object's CanvasGroup alpha in step with a condition
 * every frame.
 */
using KG1;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>The first game's day scene: its interface layer, player, sounds and input.</summary>
static class KindergartenScene {
	/// <summary>What an object's clip or the screen's edge shows: the object is seen only while the condition holds.</summary>
	class ShownWhen : MonoBehaviour {
		/// <summary>
		/// Polled every frame, so it must be set before the first LateUpdate; a null delegate would
		/// throw there.
		/// </summary>
		public System.Func<bool> shown;
		/// <summary>
		/// LateUpdate runs after every Update, so the alpha follows state changed earlier in the
		/// same frame. Alpha is all or nothing: 1 while shown, otherwise 0. It relies on a
		/// CanvasGroup on the same object.
		/// </summary>
		void LateUpdate() { GetComponent<CanvasGroup>().alpha = shown() ? 1f : 0f; }
	}

	/// <summary>
	/// Adds the CanvasGroup first, so ShownWhen's GetComponent always finds one on that object.
	/// </summary>
	static void ShowWhen(Component c, System.Func<bool> shown) {
		c.gameObject.AddComponent<CanvasGroup>();
		c.gameObject.AddComponent<ShownWhen>().shown = shown;
	}

	/// <summary>
	/// Each name becomes one AudioSource child of the SFXManager object, named after it.
	/// </summary>
	static readonly string[] Sounds = { "Confirm", "DialoguePop", "DialoguePopQuiet", "DialoguePopQuiet3", "GetItem", "UseItem",
		"ChaChing", "Failed", "DeathTone", "Yay", "BasicHit", "GoreSplat2", "EndDayTheme" };
	/// <summary>
	/// facesArray is filled in this order, so index 0 loads KG1/Faces/General and index 8 loads
	/// KG1/Faces/Monstermon.
	/// </summary>
	static readonly string[] HintFaces = { "General", "Cindy", "Jerome", "Teacher", "Buggs", "Nugget", "Monty", "Lily", "Monstermon" };

	/// <summary>A fading panel driven by its Animator's "Open" bool, its children laid out in a column.</summary>
	static T Panel<T>(string name, Transform parent, bool active) where T : KG1.PanelBehavior {
		T p = Make.Panel<T>(name, parent, active, true);
		// The vertical layout group is the only thing added beyond Make.Panel. The planner, pause,
		// hints, settings and death panels all get it.
		p.gameObject.AddComponent<VerticalLayoutGroup>();
		return p;
	}

	/// <summary>
	/// Loads from a Resources folder by a path without extension. It yields null when no sprite
	/// exists at that path.
	/// </summary>
	static Sprite Sprite(string path) { return Resources.Load<Sprite>(path); }

	/// <summary>
	/// The order of steps matters: every object is created before any field stores it. The fader
	/// comes before the environment controller and panels take it, and the mission entry comes
	/// before the planner and UI controller take it.
	/// </summary>
	[SceneBuilder("Kindergarten")]
	static void Build() {
		Make.EventSystem();
		Make.Go("InputManager").AddComponent<InputManager>();

		GameObject sfx = Make.Go("SFXManager");
		sfx.AddComponent<SFXManager>();
		// One AudioSource per entry in Sounds, each a child of the manager.
		foreach (string s in Sounds) Make.Add<AudioSource>(s, sfx.transform);

		PlayerController player = Make.Add<PlayerController>("Player");
		// The player carries two face sprites: the plain one and the one from PlayerMO.
		player.face = Sprite("KG1/Faces/Player");
		player.faceMO = Sprite("KG1/Faces/PlayerMO");

		Transform canvas = Make.Canvas().transform;
		Transform prefabs = Make.Go("Prefabs", null, true).transform;
		// Deactivated at once, so everything built under it stays inactive and serves only as a
		// template, like the mission entry below.
		prefabs.gameObject.SetActive(false);
		Image fader = Make.Img("FaderPanel", canvas, new Color(0f, 0f, 0f, 0f));
		// The fader starts fully transparent black. Turning off raycastTarget stops it from
		// catching pointer events, whatever its alpha becomes.
		fader.raycastTarget = false;

		EnvironmentController env = Make.Add<EnvironmentController>("EnvironmentController");
		// The same Image is later given to the planner, pause and death panels, so all of them
		// fade through one object.
		env.faderPanel = fader;

		UIController ui = Make.Add<UIController>("UIController", canvas);
		ui.UIStateText = Make.Text("UIStateText", ui.transform);
		ui.UIStateText.color = new Color(0f, 0f, 0f, 0f);   // a debugging aid, not shown to the player

		// Dialogue bubble with the speaker's face, and the six option panels under it.
		ui.mDialoguePanel = Make.Img("DialoguePanel", canvas).rectTransform;
		ui.face = Make.Img("Face", ui.mDialoguePanel);
		ui.mDialogueText = Make.Add<TextMeshProUGUI>("DialogueText", ui.mDialoguePanel);
		ui.optionsPanel = Make.Go("OptionsPanel", canvas, true).GetComponent<RectTransform>();
		// The CanvasGroup lets the alpha and interactivity of all six options be controlled as one
		// group.
		ui.optionsPanel.gameObject.AddComponent<CanvasGroup>();
		ui.optionsPanel.gameObject.AddComponent<VerticalLayoutGroup>();
		// Option1 to Option6 each get an OptionBehavior wired to its own RectTransform, Button,
		// text and two icons, plus an Animator and a LayoutElement.
		for (int i = 1; i <= 6; i++) {
			Button b = Make.Button("Option" + i, ui.optionsPanel);
			b.gameObject.AddComponent<LayoutElement>();
			b.gameObject.AddComponent<Animator>();
			KG1.OptionBehavior o = b.gameObject.AddComponent<KG1.OptionBehavior>();
			o.rectTransform = b.GetComponent<RectTransform>();
			o.selectable = b;
			o.optionText = Make.Text("Text", b.transform);
			o.itemIcon = Make.Img("ItemIcon", b.transform);
			o.actionIcon = Make.Img("ActionIcon", b.transform);
			// b is declared inside the loop body, so each lambda captures its own button and reads
			// that option's interactable flag.
			ShowWhen(b, () => b.interactable);   // the Disabled transition hides an option
		}
		ui.moneyIcon = Sprite("KG1/Items/Money");

		// Day banner.
		ui.mondayPanel = Make.Go("MondayPanel", canvas, true).AddComponent<CanvasGroup>();
		// The banner group and both of its texts start at alpha 0, so nothing of the banner shows
		// until their alphas are raised.
		ui.mondayPanel.alpha = 0f;
		ui.mondayText = Make.Text("MondayText", ui.mondayPanel.transform, "Monday");
		ui.mondayText.color = new Color(1f, 1f, 1f, 0f);
		ui.mondayAgainText = Make.Text("MondayAgainText", ui.mondayPanel.transform);
		ui.mondayAgainText.color = new Color(1f, 1f, 1f, 0f);

		// Money, actions and the inventory bar.
		ui.moneyText = Make.Text("MoneyText", canvas);
		ui.actionsPanel = Make.Go("ActionsPanel", canvas, true).transform;
		for (int i = 1; i <= 6; i++) Make.Img("Action" + i, ui.actionsPanel);
		ui.inventoryBar = Make.Go("InventoryBar", canvas, true).transform;
		for (int i = 1; i <= 6; i++) {
			// Six slots, Slot1 to Slot6, each semi-transparent yellow with an Icon child. All
			// start inactive, so the bar shows nothing until slots are turned on.
			Image slot = Make.Img("Slot" + i, ui.inventoryBar, new Color(1f, 1f, 0f, 0.517f));
			slot.gameObject.AddComponent<LayoutElement>();
			Make.Img("Icon", slot.transform);
			slot.gameObject.SetActive(false);
		}

		// Popups that slide in from the side.
		ui.plannerUpdatedPanel = Make.Img("PlannerUpdatedPanel", canvas).rectTransform;
		ui.plannerUpdatedPanel.anchoredPosition = new Vector2(-300f, 160f);
		ui.plannerUpdatedTitle = Make.Text("PlannerUpdatedTitle", ui.plannerUpdatedPanel);
		ui.plannerUpdatedText = Make.Text("PlannerUpdatedText", ui.plannerUpdatedPanel);
		ui.hintUnlockedPanel = Make.Img("HintUnlockedPanel", canvas).rectTransform;
		ui.hintUnlockedPanel.anchoredPosition = new Vector2(-300f, 0f);
		Make.Text("HintUnlockedText", ui.hintUnlockedPanel, "Hint Unlocked!");
		// Copied into locals so each lambda captures its RectTransform. A popup counts as shown
		// once its x passes -290: x = -295 is still hidden, and x = -100 is shown.
		RectTransform planned = ui.plannerUpdatedPanel, hinted = ui.hintUnlockedPanel;
		ShowWhen(planned, () => planned.anchoredPosition.x > -290f);   // parked off screen at x = -300
		ShowWhen(hinted, () => hinted.anchoredPosition.x > -290f);

		// Planner with its mission entries; the entry prefab waits under an inactive holder.
		PlannerPanel planner = Panel<PlannerPanel>("PlannerPanel", canvas, true);
		ui.plannerPanel = planner;
		// The planner gets its background Image, a scroll area, the shared fader and a scroll
		// speed of 10.
		ui.plannerBG = planner.gameObject.AddComponent<Image>();
		planner.scrollRect = Make.Go("MissionScrollRect", planner.transform, true).GetComponent<RectTransform>();
		planner.faderPanel = fader;
		planner.scrollSpeed = 10f;
		// The entry template sits under the inactive Prefabs holder. The planner and UIController
		// store the same GameObject, so they share one template.
		MissionUIBehavior entry = Make.Go("MissionEntry", prefabs, true).AddComponent<MissionUIBehavior>();
		entry.background = entry.gameObject.AddComponent<Image>();
		entry.face = Make.Img("Face", entry.transform);
		entry.text = Make.Text("Text", entry.transform);
		entry.text.color = Color.black;
		planner.missionPrefab = entry.gameObject;
		ui.missionPrefab = entry.gameObject;

		// Pause menu with its hint book, settings and help.
		PauseMenu pause = Panel<PauseMenu>("PauseMenu", canvas, false);
		ui.pausePanel = pause;
		pause.faderPanel = fader;
		pause.firstSelected = Make.Button("PauseResume", pause.transform, "Resume", () => pause.ClosePauseMenu(false)).gameObject;
		Make.Button("PauseRestartRoom", pause.transform, "Restart Room", pause.CallRestartRoom);
		Make.Button("PauseRestartDay", pause.transform, "Restart Day", pause.CallRestartDay);
		Make.Button("PauseHints", pause.transform, "Hints", pause.OpenHintsMenu);
		Make.Button("PauseSettings", pause.transform, "Settings", pause.OpenSettingsMenu);
		Make.Button("PauseHelp", pause.transform, "Help", pause.CallHelp);
		Make.Button("PauseQuit", pause.transform, "Quit", pause.CallQuit);

		// The hint book stays active (faded out) so its hints are loaded before any unlock.
		HintsPanelBehavior hints = Panel<HintsPanelBehavior>("HintsPanel", canvas, true);
		pause.hintsPanel = hints;
		// The hint book reads its hints from the KG1/HintData text asset.
		hints.hintDataXML = Resources.Load<TextAsset>("KG1/HintData");
		hints.hintText = Make.Text("HintText", hints.transform);
		hints.hintGrid = Make.Go("HintGrid", hints.transform, true).transform;
		hints.hintGrid.gameObject.AddComponent<GridLayoutGroup>().constraintCount = 15;
		hints.facesArray = new Sprite[HintFaces.Length];
		for (int i = 0; i < HintFaces.Length; i++) hints.facesArray[i] = Sprite("KG1/Faces/" + HintFaces[i]);
		// Hint1 to Hint75 each start with a transparent background and with the icon, number and
		// NEW! text disabled, so only the ? locked mark shows. Selecting a button calls
		// SelectHint, and Hint1 is the panel's first selection.
		for (int i = 1; i <= 75; i++) {
			Button b = Make.Button("Hint" + i, hints.hintGrid);
			HintButtonBehavior h = b.gameObject.AddComponent<HintButtonBehavior>();
			h.hintsPanel = hints;
			// The cast requires the button's target graphic to be an Image.
			h.color = (Image)b.targetGraphic;
			h.color.color = new Color(0f, 0f, 0f, 0f);
			h.icon = Make.Img("Icon", b.transform);
			h.icon.enabled = false;
			h.numberText = Make.Text("Number", b.transform);
			h.numberText.enabled = false;
			h.newText = Make.Text("New", b.transform, "NEW!");
			h.newText.enabled = false;
			h.lockedText = Make.Text("Locked", b.transform, "?");
			Make.OnEvent(b.gameObject, EventTriggerType.Select, h.SelectHint);
			if (i == 1) hints.firstSelected = b.gameObject;
		}

		SettingsPanel settings = Panel<SettingsPanel>("SettingsPanel", canvas, false);
		pause.settingsPanelSwitch = settings;
		// The settings panel starts inactive. It gets its own AudioMixer named Mixer and points
		// mainMenuPanel back at the pause menu.
		settings.mixer = new AudioMixer { name = "Mixer" };
		settings.mainMenuPanel = pause;
		settings.resolutionSettingText = Make.Text("Resolution", settings.transform);
		settings.checkMark = Make.Img("CheckMark", settings.transform);
		// Make.Slider fills the value, border and panel fields through out parameters and wires
		// the update, select and deselect callbacks.
		settings.musicSlider = Make.Slider("Music", settings.transform, out settings.musicValue, out settings.musicBorder, out settings.musicPanel, settings.UpdateMusicValue, settings.SelectMusicBar, settings.DeselectMusicBar);
		settings.sfxSlider = Make.Slider("SFX", settings.transform, out settings.sfxValue, out settings.sfxBorder, out settings.sfxPanel, settings.UpdateSFXValue, settings.SelectSFXBar, settings.DeselectSFXBar);
		settings.firstSelected = settings.musicSlider.gameObject;
		// Apply and Back both reopen the pause menu after their settings call, so leaving settings
		// always lands on pause.
		Make.Button("SettingsApply", settings.transform, "Apply", () => { settings.ApplyChanges(); pause.OpenPauseMenu(); });
		Make.Button("SettingsBack", settings.transform, "Back", () => { settings.CallBack(); pause.OpenPauseMenu(); });

		// Help: five tutorial pages, each passed with Interact.
		ui.TutorialPanel = Make.Go("TutorialPanel", canvas, true).transform;
		// The root has alpha 0 and is then deactivated, and each page is inactive too. A page
		// shows only when the root, its alpha and that page are all turned on.
		ui.TutorialPanel.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
		for (int i = 1; i <= 5; i++) Make.Text("Page" + i, ui.TutorialPanel, "Tutorial page " + i).gameObject.SetActive(false);
		ui.TutorialPanel.gameObject.SetActive(false);

		// Starts inactive, with Restart Room as the first selection.
		DeathPanel death = Panel<DeathPanel>("DeathPanel", canvas, false);
		ui.deathPanel = death;
		death.faderPanel = fader;
		death.titleText = Make.Text("DeathTitle", death.transform);
		death.descriptionText = Make.Text("DeathDescription", death.transform);
		death.firstSelected = Make.Button("DeathRestartRoom", death.transform, "Restart Room", death.CallRestartRoom).gameObject;
		Make.Button("DeathRestartDay", death.transform, "Restart Day", death.CallRestartDay);
		Make.Button("DeathQuit", death.transform, "Quit", death.CallQuit);

		// Day complete: its box bounces in, then the unlocked item, today's cards (five cells, their children in the
		// order the code reads them) or the money panel, each with the continue button, from nothing.
		Image dayComplete = Make.Img("DayCompletePanel", canvas, new Color(0f, 0f, 0f, 0f));
		ui.DayCompletePanel = dayComplete.gameObject;
		Transform box = Make.Img("DayCompleteBox", dayComplete.transform).transform;
		Transform itemPanel = Make.Img("DayCompleteItemPanel", box).transform;
		Make.Img("DayCompleteItemIcon", itemPanel);
		Make.Text("UnlockedItemName", itemPanel);
		Transform cards = Make.List("MonstermonPanel", box, true);
		for (int i = 1; i <= 5; i++) {
			GameObject cell = Make.Go("Card" + i, cards, true);
			// ignoreLayout keeps the list's layout group from positioning the card cells.
			cell.AddComponent<LayoutElement>().ignoreLayout = true;
			Make.Img("Back", cell.transform);
			Make.Img("Icon", cell.transform);
			Make.Text("Name", cell.transform);
			Make.Img("Frame", cell.transform);
			Make.Text("New", cell.transform);
			// Cells start inactive, so only the cards that get turned on appear.
			cell.SetActive(false);
		}
		Transform money = Make.Img("MoneyEarnedPanel", box).transform;
		Transform next = Make.Img("DayCompleteContinueButton", box).transform;
		// Scale zero leaves all five invisible even while they are active, until each is scaled
		// up.
		foreach (Transform t in new[] { box, itemPanel, cards, money, next }) t.localScale = Vector3.zero;
		// The whole day-complete layer then starts inactive as well.
		dayComplete.gameObject.SetActive(false);
	}
}
