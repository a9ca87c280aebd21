/*
 * Runs the game's on-screen interface. A UIState value gates the dialogue flow: DisplayDialogue
 * reveals text a few characters at a time, InterruptDialogue can jump straight to the end, and
 * both hand off to ShowOptions, which shows up to six choices supplied earlier through
 * UpdateOptionsPanel. Missions are tracked in a dictionary of planner entries whose status answers
 * every mission query, and planner and hint popups take turns through one shared busy flag. The
 * class also mirrors the inventory bar and plays the day-opening and day-complete sequences. The
 * next scene is preloaded in Start with activation held back, and LoadKG1 only releases it.
 * StoreUI must run before ResetUI, because ResetUI removes every mission that is missing from the
 * snapshot.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;

using System;
using System.Reflection;
using System.ComponentModel;

namespace KG1 {
	public class UIController : MonoBehaviour {
		/// <summary>
		/// Set by the first instance's Awake; any later instance removes itself, so this keeps
		/// pointing at the first one.
		/// </summary>
		public static UIController instance;

		/// <summary>
		/// Async load handle, assigned one frame after Start; LoadKG1 dereferences it, so it must
		/// not be called before that.
		/// </summary>
		private UnityEngine.AsyncOperation loadKG1;
		/// <summary>
		/// Fixed en-US culture, so "c2" formatting always yields dollar amounts such as 1.5 -&gt;
		/// "$1.50", whatever the machine's locale.
		/// </summary>
		private System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");

		/// <summary>
		/// Every mission received, mapped to its planner entry; the entry's status is the single
		/// source read by IsMissionActive, IsMissionComplete, IsMissionFailed and the option
		/// checks.
		/// </summary>
		private Dictionary<Mission, MissionUIBehavior> mMissionObjects = new Dictionary<Mission,MissionUIBehavior>();
		/// <summary>
		/// Snapshot of mission statuses written by StoreUI and read by ResetUI; only its keys and
		/// the Active status matter there.
		/// </summary>
		private Dictionary<Mission, MissionUIBehavior.MissionStatus> mStoredMissionStatus = new Dictionary<Mission,MissionUIBehavior.MissionStatus>();

		//Set Font Assets
		public TMP_FontAsset crayawn;
		public TMP_FontAsset gamer;

		//Dialogue Option Reference
		private OptionBehavior[] mOptions = new OptionBehavior[6];		//Keep this array for easier access to option panels and blocking raycasts
		public RectTransform mDialoguePanel;						//Reference to dialogue bouncing panel
		public TextMeshProUGUI mDialogueText;						//Reference to dialogue text
		[HideInInspector] public RectTransform optionsPanel;		//Reference to the parent option panel
		/// <summary>
		/// Kept so InterruptDialogue and ForceResetUI can stop the exact DisplayDialogue instance
		/// that is currently running.
		/// </summary>
		[HideInInspector] private IEnumerator mDialogueCoroutine;	//Routine for dialogue text scrolling

		//Planner References
		//Image for changing the planner tint based on the time of day
		public Image plannerBG;

		//Planner Update Notifications
		public RectTransform plannerUpdatedPanel;		//Reference to the planner update popup
		public Text plannerUpdatedTitle;				//Text for planner update title
		public Text plannerUpdatedText;					//Text for planner update description

		public RectTransform hintUnlockedPanel;			//Reference to the planner unlocked popup

		public Transform actionsPanel;

		//Reference Money Counter
		public Text moneyText;

		//Dialogue Screen Face Reference
		public Image face;

		private int mOptionCount;
		/// <summary>
		/// Written by SetOption(int) while options are running; ShakeOption uses it to choose which
		/// option panel to shake.
		/// </summary>
		[HideInInspector] public int currentOption;		//index of current option selected

		//Inventory bar reference
		public Transform inventoryBar;

		/// <summary>
		/// Length checked by ShowOptions to decide between showing options and
		/// DialogueFinishedNoOptions; UpdateOptionsPanel must set it before a dialogue finishes, or
		/// that check has no array to read.
		/// </summary>
		DialogueTreeKG1.DialogueOption[] mCurrentOptions;		//Array of options to display.

		public GameObject missionPrefab;

		public DeathPanel deathPanel;

		//Day Complete References
		public GameObject DayCompletePanel;

		//Variables and References for the dialogue with the counselor
		private NPCBehavior mLastUsedChar;
		public Sprite computerFace, computerFaceMO;
		public CanvasGroup mondayPanel;
		public Text mondayText;
		public Text mondayAgainText;

		/// <summary>
		/// Loaded from the save file's Day in Start and incremented by CompleteDay, which writes it
		/// back into the save.
		/// </summary>
		private int mDaysComplete;

		public Transform TutorialPanel;
		///////////////////////
		public enum UIState
		{
			/// <summary>
			/// Normal dialogue cycle: None -&gt; DialogueIn -&gt; DialogueRunning -&gt;
			/// DialogueFinished -&gt; OptionsIn -&gt; OptionsRunning -&gt; OptionsOut -&gt;
			/// DialogueOut -&gt; None, with DialogueFinishedNoOptions replacing the option states
			/// when there are no choices.
			/// </summary>
			None,
			DialogueIn,
			DialogueRunning,
			DialogueFinished,
			DialogueFinishedNoOptions,
			OptionsIn,
			OptionsRunning,
			OptionsOut,
			DialogueOut,
			Dead,
			ShowAndTell,
			EndDay}
		;
		
		public Transform switchTutorialPanel;

		private UIState mUIState;
		/// <summary>
		/// Holds only the state from before the most recent SetUIState call; it is a single slot,
		/// not a stack.
		/// </summary>
		private UIState mStoredState;
		private AudioSource mDialoguePop;
		/// <summary>
		/// Same array as mCurrentOptions once UpdateOptionsPanel runs; RefreshOptions reads each
		/// slot's data from it.
		/// </summary>
		private DialogueTreeKG1.DialogueOption[] mDialogueOptions;	//Current DialogueOptions on display.
		public Sprite moneyIcon;
		private Sprite mBaseFace;
		/// <summary>
		/// Set at the start of each dialogue so the first SetOption afterwards makes no pop sound;
		/// later option changes do play it.
		/// </summary>
		private bool mFirstPop;

		public PauseMenu pausePanel;		
		public PlannerPanel plannerPanel;
		
		public Text UIStateText;		//Used for testing, to see which UIState we are in.

		public GameObject Aspect219;

		/// <summary>
		/// Busy flag shared by ShowUpdatePlanner and ShowUnlockHint; a waiting popup checks it
		/// every frame, so only one slides in at a time.
		/// </summary>
		private bool mShowingPlannerUpdate;
		private bool mReturnHome;

		
		/// <summary>
		/// Example: None -&gt; DialogueIn stores None; a following DialogueIn -&gt; DialogueRunning
		/// overwrites the stored value with DialogueIn, so ResetUIState can undo only the last
		/// change.
		/// </summary>
		public void SetUIState( UIState u)
		{
			mStoredState = mUIState;					//Store old UIState
			UIStateText.text = "UI State: " + u.ToString();		//Update text for debugging
			mUIState = u;						//Update current UIState
		}

		/// <summary>
		/// Leaves mStoredState as it is, so calling this twice in a row restores the same state
		/// both times.
		/// </summary>
		public void ResetUIState()
		{
			mUIState = mStoredState;
			UIStateText.text = "UI State: " + mUIState.ToString();
			print("restored ui to "+ mUIState.ToString());
		}

		public UIState GetUIState( ) 
		{ 
			return mUIState;			//Returns UIState, useful for setting rewired playerstate after dialogue ends
		}

		/// <summary>
		/// Destroy(this) removes only this component; the duplicate's GameObject and its other
		/// components stay in the scene.
		/// </summary>
		private void Awake() 
		{
			//Something like a singleton
			if (instance != null){
				Destroy(this);		//If there is already a uiController, delete this one
				return;}
			instance = this;
		}

		private void Start() 
		{
			// Checks the display's current resolution, not the window: 2560x1080 gives about 2.37
			// and turns the ultrawide object on, while 1920x1080 gives 1.78 and leaves it off.
			if( (float)Screen.currentResolution.width / (float)Screen.currentResolution.height > 2f){
				Aspect219.gameObject.SetActive(true);
			}

			//Initialize dialogue panel to invisible size
			mDialoguePanel.localScale = Vector3.zero;
			//Inialize money text to first day amount
			UpdateMoneyText(false);
			//Initialize OptionBehavior components
			OptionBehavior[] children = optionsPanel.GetComponentsInChildren<OptionBehavior>();
			// Takes the first six OptionBehavior components under optionsPanel in hierarchy order;
			// fewer than six children throws IndexOutOfRangeException here.
			for(int i = 0; i < 6; i++){
				mOptions[i] = children[i];
			}
			
			// The day count also decides the "(again)" wording in FadeMonday.
			mDaysComplete = EnvironmentController.Instance.saveFile.Day;
			//Only fade this on day start, presents that the next day is starting
			if( EnvironmentController.currentRoom == Room.Bedroom){
				StartCoroutine(FadeMonday(mDaysComplete));
			}

			// An empty array, so RefreshOptions clears all six slots now instead of reading
			// options that have not been set.
			mDialogueOptions = new DialogueTreeKG1.DialogueOption[0];
			RefreshOptions();

			// Found by GameObject name; Start fails here if no object with that exact name is in
			// the scene.
			mDialoguePop = GameObject.Find("DialoguePopQuiet3").GetComponent<AudioSource>();

			StartCoroutine(LoadKG1Async());
		}

		/// <summary>
		/// Waits one frame before starting the load. With allowSceneActivation false, Unity loads
		/// the scene but holds it before activation until LoadKG1 sets the flag to true.
		/// </summary>
		IEnumerator LoadKG1Async(){
			yield return null;

			loadKG1 = SceneManager.LoadSceneAsync("Kindergarten");
			loadKG1.allowSceneActivation = false;
		}

		#region TutorialMethods
		public void StartTutorial( bool fromLily ){
			StartCoroutine(RunTutorial( fromLily ));
		}

		/// <summary>
		/// The flag decides both the player state during the tutorial and where control goes
		/// afterwards: straight back to walking, or into the pause menu.
		/// </summary>
		private IEnumerator RunTutorial( bool fromLily ){
			//If it is from lily, then set the player state to null state
				//otherwise, set it to tutorial state - the tutorial no longer shows questlog
			
			if (fromLily){
				PlayerController.instance.SetPlayerState(PlayerState.NullState);
			}
			else {
				PlayerController.instance.SetPlayerState(PlayerState.TutorialState);
			}

			TutorialPanel.gameObject.SetActive(true);
			TutorialPanel.GetComponent<CanvasGroup>().DOFade(1f, 0.5f);

			// Collects every child panel, but the loop below steps through only the first five,
			// each waiting for an interact press.
			Transform[] panels = new Transform[TutorialPanel.childCount];
			for(int i = 0; i < TutorialPanel.childCount; i++){
				panels[i] = TutorialPanel.GetChild(i);
			}

			yield return null;

			//Tutorial Panels no longer count so this for loop starts at 0 and ends at 5, without the warning
			for(int i = 0; i < 5; i++){
				//if we are not on the first tutorial panel, animate the closing of the previous panel
				if( i > 0 ){
					// The two-step squash used across this class: stretch to (0.2, 1.3) over
					// 0.15s, then scale to 0 after a 0.15s delay. The 0.3s wait covers both tweens
					// before the panel is deactivated.
					panels[i-1].DOScale(new Vector3(0.2f, 1.3f, 1f), 0.15f);
					panels[i-1].DOScale(0f, 0.1f).SetDelay(0.15f);
					yield return new WaitForSeconds(0.3f);
					panels[i-1].gameObject.SetActive(false);
				}

				//Show, animate the pop-in of the next panel
				panels[i].gameObject.SetActive(true);
				panels[i].DOScale(new Vector3(0.2f, 1.3f, 1f), 0.15f);
				panels[i].DOScale(1f, 0.1f).SetDelay(0.15f);
				// Polled once per frame, so the panel stays up until interact is pressed, with no
				// timeout.
				while( !InputManager.Instance.IsInteractPressed()){
					yield return null;
				}
				SFXManager.Instance.PlaySound("Confirm");
			}

			//End Tutorial, fade out tutorial panel
			panels[panels.Length-1].DOScale(new Vector3(0.2f, 1.3f,1f), 0.15f);
			panels[panels.Length-1].DOScale(0f, 0.1f).SetDelay(0.15f);
			yield return new WaitForSeconds(0.3f);
			panels[panels.Length-1].gameObject.SetActive(false);
			TutorialPanel.GetComponent<CanvasGroup>().DOFade(0,0.5f);
			yield return new WaitForSeconds(0.5f);
			TutorialPanel.gameObject.SetActive(false);

			//Return to play, or open the pause menu after the tutorial
			if (fromLily){
				SetUIState(UIState.None);
				PlayerController.instance.SetPlayerState(PlayerState.WalkState);
			} else {
				// This pause-menu flag is cleared before the menu opens, and the player is put
				// into PauseState right after opening it.
				pausePanel.mTutorial = false;	
				OpenPausePanel();
				PlayerController.instance.SetPlayerState(PlayerState.PauseState);
			}
		}
		#endregion

		#region MondayMethods
		//Day fading logic
		private IEnumerator FadeMonday( int x ){
			PlayerController.instance.SetPlayerState(PlayerState.AnimState);
			mondayPanel.alpha = 1;

			// When the save's Tuesday flag is set, the other branch plays once and clears the flag
			// at once, so the next start shows the normal screen.
			if(!EnvironmentController.Instance.saveFile.Tuesday){
				if(x != 1){
					if (x == 2){
						if( EnvironmentController.Instance.isSpanish){
							mondayAgainText.text = "(de nuevo)";
						}
						else{
							mondayAgainText.text = "(again)";
						}
					}
					else{
						if (EnvironmentController.Instance.isSpanish){
							mondayAgainText.text = "(de nuevo x " + (x-1) + ")";
						}
						else{
							mondayAgainText.text = "(again x " + (x-1) + ")";
						}
					}
					
					// The extra line fades in over 2s after a 1s delay, so it ends together with
					// the 3s title fade.
					mondayAgainText.DOFade(1,2).SetEase(Ease.Linear).SetDelay(1f);
				}
				mondayText.DOFade(1,3).SetEase(Ease.Linear);
				yield return new WaitForSeconds(3f);
				mondayPanel.DOFade(0,1);
				yield return new WaitForSeconds(1f);
				//Fade back into game, move to actual day.
				PlayerController.instance.SetPlayerState(PlayerState.WalkState);
			}
			else{
				EnvironmentController.Instance.saveFile.Tuesday = false;
				if(EnvironmentController.Instance.isSpanish){
					mondayText.text = "Martes";
					mondayAgainText.text = "Estoy bromeando. Siempre es lunes.";
				}
				else{
					mondayText.text = "Tuesday";
					mondayAgainText.text = "Just kidding. Go play Kindergarten 2.";
				}
				mondayText.DOFade(1,3).SetEase(Ease.Linear);
				yield return new WaitForSeconds(3f);
				mondayAgainText.DOFade(1,2).SetEase(Ease.Linear);
				yield return new WaitForSeconds(5f);
				//Fade back into game, move to actual planner day.
				PlayerController.instance.SetPlayerState(PlayerState.WalkState);
				// In this branch the player gets WalkState back before the 1s panel fade-out
				// starts; the other branch waits for the fade to finish.
				mondayPanel.DOFade(0,1);
			}
		}

		#endregion
		//Run every frame
		void Update() 
		{
			//This should refresh the option selectable when moving controller joystick
			if( GetUIState() == UIState.OptionsRunning && EventSystem.current.currentSelectedGameObject == null )
			{
				// While options are showing but nothing is selected, any vertical input reselects
				// the first usable option, so controller navigation always has a starting point.
				if(InputManager.Instance.GetYAxis() != 0f)
				{
					ResetOptionSelectable();
				}
			}
		}

		//Open or close a pause panel, altering other uis to be interactable
		public void OpenPausePanel() 
		{
			pausePanel.gameObject.SetActive(true);
			pausePanel.OpenPauseMenu();
			// Options stop taking input while the pause menu is open; ResetOptionsAfterPause turns
			// this back on.
			optionsPanel.GetComponent<CanvasGroup>().interactable = false;
		}

		//Dialogue Systems
		//Start displaying dialogue, run the coroutine dialogue
		public void StartDialogue( string dialogue ) 
		{		
			//Loads a string and prints one letter at a time
			PlayerController.instance.SetPlayerState(PlayerState.DialogueState);
			// This overload has no state guard and passes no NPC, so DisplayDialogue uses the
			// player's face and the default font.
			mDialogueCoroutine = DisplayDialogue(dialogue, null, false);
			StartCoroutine(mDialogueCoroutine);
		}

		// Show dialogue of an NPC
		public void StartDialogue( string dialogue, NPCBehavior t) 
		{		
			PlayerController.instance.SetPlayerState(PlayerState.DialogueState);
			// Refuses to start while a dialogue is bouncing in or typing out. The player state is
			// still set to DialogueState when the dialogue is refused.
			if(GetUIState() != UIState.DialogueRunning && GetUIState() != UIState.DialogueIn) 
			{
				mDialogueCoroutine = DisplayDialogue(dialogue, t, false);
				StartCoroutine(mDialogueCoroutine);
			} else {
				Debug.LogError("Tried to run dialogue : " + dialogue);
			}
		}

		// Show dialogue of an NPC
		public void YieldStartDialogue( string dialogue, NPCBehavior t ){
			StartCoroutine(YieldStartDialogueCoroutine( dialogue, t ));
		}

		/// <summary>
		/// Waits one frame, then replaces the passed text with the NPC's current conversation text,
		/// so a conversation switched during the same frame is the one shown. t must not be null.
		/// </summary>
		private IEnumerator YieldStartDialogueCoroutine( string dialogue, NPCBehavior t){
			yield return null;
			dialogue = t.GetCurrentConversation().DialogueText;

			PlayerController.instance.SetPlayerState(PlayerState.DialogueState);
			if(GetUIState() != UIState.DialogueRunning && GetUIState() != UIState.DialogueIn) 
			{
				mDialogueCoroutine = DisplayDialogue(dialogue, t, false);
				StartCoroutine(mDialogueCoroutine);
			} else {
				Debug.LogError("Tried to run dialogue : " + dialogue);
			}
		}

		// Show dialogue of a computer ;P
		public void StartDialogue( string dialogue, NPCBehavior t, bool cpu ) 
		{		
			PlayerController.instance.SetPlayerState(PlayerState.DialogueState);
			if(GetUIState() != UIState.DialogueRunning && GetUIState() != UIState.DialogueIn) 
			{
				mDialogueCoroutine = DisplayDialogue(dialogue, t, cpu);
				StartCoroutine(mDialogueCoroutine);
			} else {
				// Same guard as the NPC overload, but a refused call is only printed, not logged
				// as an error.
				print("Tried to run dialogue : " + dialogue);
			}
		}
		private void SetDefaultFont(){

			mDialogueText.color = Color.black;
			// Both font setters assign color, font, size and line spacing together, so switching
			// speakers fully replaces the previous style.
			mDialogueText.font = crayawn;
			mDialogueText.fontSize = 50f;
			mDialogueText.lineSpacing = -33.35f;
		}

		private void SetComputerFont(){
			mDialogueText.color = Color.cyan;
			mDialogueText.font = gamer;
			mDialogueText.fontSize = 50f;
			mDialogueText.lineSpacing = -5f;
		}

		//Gradually display dialogue, allow player to override with interact pressed
		private IEnumerator DisplayDialogue(string dialogue, NPCBehavior t, bool cpu) 
		{
			//First time sound
			mFirstPop = true;

			//Set dialogue based on npc, including text and face
			Sprite tFace;
			Sprite tFaceMO;
			// Speaker priority: an NPC wins, then the computer flag, then the player. Each choice
			// sets the face pair, the font and the bubble color.
			if(t != null) 
			{
				tFace = t.face;
				tFaceMO = t.faceMO;
				SetDefaultFont();
				mDialoguePanel.GetComponent<Image>().color = t.dialogueColor;
			}
			else if(cpu) {
				tFace = computerFace;
				tFaceMO = computerFaceMO;
				SetComputerFont();
				mDialoguePanel.GetComponent<Image>().color = new Color(0, 0, 0, 1);
			}
			else {
				tFace = PlayerController.instance.face;
				tFaceMO = PlayerController.instance.faceMO;
				
				SetDefaultFont();
				mDialoguePanel.GetComponent<Image>().color = new Color(0.8f, 0.8f, 0.8f, 1);
			}
			
			List<int> pauses = new List<int>();

			//Get set up in charadcter replacing to help setting dialogue color / size
			dialogue = dialogue.Replace("\\h", "<color=yellow>");
			// Shorthand markers become TextMeshPro rich text: "\h" opens yellow text and "/h"
			// closes it; "\b" opens size 100 and "/b" closes it.
			dialogue = dialogue.Replace("/h", "</color>");
			dialogue = dialogue.Replace("\\b", "<size=100>");
			dialogue = dialogue.Replace("/b", "</size>");

			//Remove pause markers from string, listing index of pauses relative to the string with them removed
			for(int i = 0; i < dialogue.Length; i++)
			{
				// Each recorded index is a position in the already shortened string. Example: "Hi~
				// there" becomes "Hi there" with a pause at 2, so the reveal holds for 0.5s when 2
				// characters ("Hi") are showing.
				if(dialogue[i] == '~')
				{
					pauses.Add(i);
					dialogue = dialogue.Remove(i, 1);
				}
			}

			//set dialogue text
			mDialogueText.SetText(dialogue);

			//Initialize the banner holders and mouth open bool
			mDialogueText.maxVisibleCharacters = 0;
			bool mouthOpen = false;

			//If so, bring panel out, delay, start new dialogue, else, just shake picture
			if(GetUIState() == UIState.None || GetUIState() == UIState.DialogueOut)
			{
				//Guard
				SetUIState(UIState.DialogueIn);

				// A fresh open from None or DialogueOut sets the face directly and bounces the
				// panel in; otherwise the panel is already up and only the face changes, with a
				// squash if it is a different sprite.
				face.sprite = tFace;

				//Bounce dem bubbles out
				mDialoguePanel.DOScale(1, 0.3f).SetEase(Ease.OutBack);

				// Matches the 0.3s bounce, so typing does not start while the panel is still
				// growing.
				yield return new WaitForSeconds(0.3f);

			} else {
				//Only shake picture if new face
				if(face.sprite != tFace) 
				{
					// Shrinks the old face to zero, swaps the sprite while it is invisible, then
					// pops it back with an elastic ease.
					face.transform.DOScale(new Vector3(0, 0, 0), 0.1f);
					yield return new WaitForSeconds(0.1f);
					face.sprite = tFace;
					face.transform.DOScale(new Vector3(1, 1, 1), 0.1f).SetEase(Ease.OutElastic);
					yield return new WaitForSeconds(0.1f);
				}

				yield return null;
			}

			//Reset tranform of face from animations
			face.transform.localScale = Vector3.one;

			//Guard dialogue start 
			mBaseFace = tFace;

			// TextMeshPro's visible character count, tags excluded. The loop runs up to and
			// including this count, so its last pass shows the whole line.
			int max_character_count = mDialogueText.textInfo.characterCount;
			yield return null;
			// DialogueRunning is entered only after the intro animation, so InterruptDialogue
			// cannot skip during the bounce, and the StartDialogue guards block any overlapping
			// dialogue from here on.
			SetUIState(UIState.DialogueRunning);
			
			// Runs beside the reveal loop and stops it on an interact press; it ends by itself
			// once the state leaves DialogueRunning.
			StartCoroutine(InterruptDialogue(dialogue, tFace, t));

			// Each character waits two frames, so about 30 characters a second at 60 fps; the
			// reveal freezes while the pause menu is open.
			for(int i = 0; i <= max_character_count; i++) 
			{
				while(pausePanel.IsOpen){
					yield return null;
				}
				
				for(int j = 0; j < 2; j++) {
					//Wait for 1 frame
					yield return null;
				}

				mDialogueText.maxVisibleCharacters = i;

				//If the current character is a pause marker, handle it
				if(pauses.Contains(i))
				{

					// At a pause marker the mouth closes and the face straightens for the 0.5s
					// hold.
					mouthOpen = false;
					face.transform.DORotate(new Vector3(0, 0, 0), 0.1f);
					if (t) {
						face.sprite = t.face;
					} else {
						face.sprite = tFace;
					}

					//Hold this state for half a second
					yield return new WaitForSeconds(0.5f);
				}
				//Else play the wobbles
				else 
				{
					//Starting nonpause sound
					if(!mDialoguePop.isPlaying){
						// The pop sound starts only while the mDialoguePop source is not already
						// playing.
						SFXManager.Instance.PlaySound("DialoguePopQuiet3");
					}

					//Wobble the face every 3 letters
					if(i % 3 == 0) {
						// The mouth toggles on every third index. From closed: i = 0 tilts 3
						// degrees with the closed sprite, i = 3 straightens with the open sprite,
						// i = 6 closes again. Each pose lasts three characters.
						if(mouthOpen) {
							face.transform.DORotate(new Vector3(0, 0, 0), 0.1f);
							if (t) {
								face.sprite = t.faceMO;
							} else {
								face.sprite = tFaceMO;
							}
						} else {
							face.transform.DORotate(new Vector3(0, 0, 3), 0.1f);
							if (t) {
								face.sprite = t.face;
							} else {
								face.sprite = tFace;
							}
						}					
						
						mouthOpen = !mouthOpen;
					}
				}

				
			}

			//Set done dialogue state
			SetUIState(UIState.DialogueFinished);

			// Kills any wobble still running before straightening, so a late tilt cannot leave the
			// face rotated.
			face.transform.DOKill();
			face.transform.DORotate(new Vector3(0, 0, 0), 0.1f);
			if (t) {
				face.sprite = t.face;
			} else {
				face.sprite = tFace;
			}

			//End manual blurb
			yield return new WaitForSeconds(0.5f);

			//Start displaying options
			StartCoroutine(ShowOptions());
		}

		//Displays the current set mOptions, overwriting empty mOptions with blank text.
		public IEnumerator ShowOptions() {			
			// Both DisplayDialogue and InterruptDialogue start this coroutine; it waits until the
			// dialogue is marked finished.
			while(GetUIState() != UIState.DialogueFinished){
				yield return null;
			}

			//If there are options, then well, show them.
			if (mCurrentOptions.Length != 0){
				// Rebuilds the six option panels from mDialogueOptions before they appear.
				RefreshOptions();
				SetUIState(UIState.OptionsIn);

				// Short OptionsIn window. The dialogue can be collapsed during it, so the length
				// and state checks below guard against that.
				yield return new WaitForSeconds(0.15f);

				if (mCurrentOptions.Length != 0){
					SetUIState(UIState.OptionsRunning);
					//Set initial selectable
					ResetOptionSelectable();
				}
				//Raycast blockers are the actual image for options, must send to front.
				mOptions[0].transform.parent.GetComponent<CanvasGroup>().blocksRaycasts = true;

				//If clause because the dialogue might end before options come into play - Fail or Success
				if (mUIState == UIState.OptionsRunning){
					// The player enters OptionState only if options are really running, which
					// keeps a dialogue closed in the meantime from locking movement.
					PlayerController.instance.SetPlayerState(PlayerState.OptionState);
				}
			}
			else{
				ShowOptions(false);
				// No choices: the state records a finished dialogue with nothing to pick.
				SetUIState(UIState.DialogueFinishedNoOptions);
			}
		}

		//SHOULD NEVER BE CALLED, ENFORCES NO OPTIONS, AND BY THEN? UNNEEDED. 
		public IEnumerator ShowOptions(bool show) {
			// Acts only when mOptionCount is zero: disables every option, stops the options panel
			// from blocking raycasts, and plays the confirm sound.
			if (mOptionCount == 0){
				SetUIState(UIState.DialogueFinishedNoOptions);
				foreach( OptionBehavior o in mOptions){
					o.selectable.interactable = false;
				}

				optionsPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
				SFXManager.Instance.PlaySound("Confirm");

				yield break;
			}

			yield break;
		}

		//Read current options, make selectable what is needs to be
		public void ResetOptionSelectable() {
			// Selects the lowest-index interactable option, and only while options are running.
			if(GetUIState() == UIState.OptionsRunning) {
				for(int i = 0; i < mOptions.Length; i++) {
					if(mOptions[i].selectable.interactable) {
						//Update new currently selected with eventsystem
						EventSystem.current.SetSelectedGameObject(mOptions[i].gameObject);
						//Get out of loop early
						return;
					}
				}
			}
		}

		/// <summary>
		/// Undoes OpenPausePanel's lock and reselects an option, so a controller has a selection
		/// again after closing the menu.
		/// </summary>
		public void ResetOptionsAfterPause(){
			optionsPanel.GetComponent<CanvasGroup>().interactable = true;
			ResetOptionSelectable();
		}

		public void RefreshOptions() {

			// Walks all six slots. Those past the given options are blanked and disabled. The rest
			// are enabled only if IsOptionAvailable passes; an unavailable option keeps its slot
			// but shows no text.
			for(int i = 0; i < 6; i++) {
				//In mOptions, disable options that are unavailable
				if(i < mDialogueOptions.Length) {
					//Set selectable based on if option is valid to choose
					mOptions[i].SetSelectable(IsOptionAvailable(mDialogueOptions[i]));

					//If selectable, set things up
					//Only appears if options are still valid
					if(mOptions[i].selectable.interactable) {
						//Set option panel color to bounce color
						mOptions[i].SetColor(mDialoguePanel.GetComponent<Image>().color);

						//Check for Money or neither
						CheckOptionMoney(i);

						//if uses an action, show dat icon
						//Clock face needed here
						mOptions[i].actionIcon.enabled = mDialogueOptions[i].UsesAction;

						mOptions[i].optionText.text = mDialogueOptions[i].OptionText;

						// Appends the cost: an option priced 1.5 reads "<option text> (-$1.50)".
						if( mDialogueOptions[i].MoneyLock > 0 ){
							mOptions[i].optionText.text += " (-" + mDialogueOptions[i].MoneyLock.ToString("c2", ci) + ")";
						}
						
					} else {
						mOptions[i].optionText.text = "";
					}
				} else {
					//Not even apart of the dialogue options, better should be set to not active through options panel
					mOptions[i].selectable.interactable = false;
					mOptions[i].optionText.text = "";
				}
			}
		}

		//Coroutine to interrupt dialogue, needs to be outside of DisplayDialogue so it can still work after showoptions
		private IEnumerator InterruptDialogue(string d, Sprite t, NPCBehavior npc) {
			// The loop exits once typing ends normally, because DisplayDialogue moves the state
			// out of DialogueRunning.
			while(GetUIState() == UIState.DialogueRunning) {
				yield return null;

				//If interact pressed, show whole string
				if(InputManager.Instance.IsInteractPressed() && PlayerController.instance.GetPlayerState() == PlayerState.DialogueState ) {
					//Stop interruptable bit of code
					StopCoroutine(mDialogueCoroutine);
					SetUIState(UIState.DialogueFinished);

					// The tildes were already stripped before this coroutine got the string. Using
					// the full string length, tags included, is at least the visible count, so
					// everything shows.
					d  = d.Replace("~", "");
					mDialogueText.text = d;
					mDialogueText.maxVisibleCharacters = d.Length;

					if (!npc){
						SetFace(t);
					}
					else{
						SetFace(npc.face);
					}

					face.transform.DORotate(Vector3.zero, 0.1f);

					//End manual blurb
					yield return new WaitForSeconds(0.5f);

					//Start displaying options
					StartCoroutine(ShowOptions());
				}
			}
		}

		//Enforce the current symbol
		public void SetFace(Sprite s) {

			face.sprite = s;
		}

		//Set the options to display for the current dialogue
		public void UpdateOptionsPanel(DialogueTreeKG1.DialogueOption[] options ) {
		
			// Both fields point to the same array: one drives the length check in ShowOptions, the
			// other the slot contents in RefreshOptions.
			mCurrentOptions = options;
			mDialogueOptions = options;
			
		}

		//See if the option is available based on the new triple checks
		private bool IsOptionAvailable(DialogueTreeKG1.DialogueOption o) {
			// An option is offered only if it is not completed, is flagged available, the player
			// holds its item, and its required mission (if any) is active.
			return !o.isComplete &&
				o.IsAvailable &&
				PlayerController.instance.HasItem(o.ItemToUse) && IsMissionActiveForOptions(o.MissionLock);
		}

		//Money, Item, or Neither icon setter
		private void CheckOptionMoney(int x) {
			//If money, display that img
			if( mDialogueOptions[x].MoneyLock > 0f){
				mOptions[x].itemIcon.enabled = true;
				mOptions[x].itemIcon.sprite = moneyIcon;
			}
			//Else if the dialogue options need an item, set that item to the icon
			else if( mDialogueOptions[x].ItemToUse != Item.None){
				mOptions[x].itemIcon.enabled = true;

				// The sprite is loaded by the item's enum name under Resources/KG1/Items; if
				// nothing is found, the load gives null and the icon shows empty.
				mOptions[x].itemIcon.sprite = Resources.Load("KG1/Items/" + mDialogueOptions[x].ItemToUse.ToString(), typeof(Sprite)) as Sprite;
			}
			//Else, disable the icon image so it does not appear
			else{
				mOptions[x].itemIcon.enabled = false;
			}
		}

		//Update which option is currently selected
		public void SetOption(int x) {
			//Guard
			if(GetUIState() == UIState.OptionsRunning)
			{
				// Ignored outside OptionsRunning, so selection events during other states neither
				// change the choice nor play a sound.
				currentOption = x;

				//Play sound unless first time, to avoid	
				if(!mFirstPop){
					mDialoguePop.Play();
				} else {
					mFirstPop = false;
				}
			}
			
			
		}

		public void ShakeOption(){
			SFXManager.Instance.PlaySound("Failed");
			// After the 0.5s shake the player is put back into OptionState, so the choice can be
			// made again.
			mOptions[currentOption].rectTransform.DOShakePosition(0.5f, 12f, 20, 10, false, true).OnComplete(delegate{
				PlayerController.instance.SetPlayerState(PlayerState.OptionState);
			});
		}

		//Set the option selected by UI navigation
		public void SetOption() {
			// Scans from slot 0 for the first active option and gives up once the index reaches
			// the options panel's child count.
			print("shoudl never be called?");
			int i = 0;
			
			//Get available option
			if(!mOptions[i].gameObject.activeSelf) {
				while(!mOptions[i].gameObject.activeSelf) {
					//If there are no more active options, stop here
					i++;
					if(i >= optionsPanel.childCount) {
						return;
					}
				}
			}

			//Set current option, yellow color, & if not enough money, grey out color
			currentOption = i;
			mOptions[currentOption].GetComponent<Image>().color = Color.yellow;
			// Half-transparent yellow marks an option the player cannot afford yet.
			if (mCurrentOptions[currentOption].MoneyLock > PlayerController.instance.money){
				mOptions[currentOption].GetComponent<Image>().color = new Color(1, 1, 0, 0.5f);
			}
		}

		//Close the dialogue panel
		public void CollapseDialogue() {
			//Coroutine to finish closing dialogue based on animations
			StartCoroutine(CloseDialogue());

			//End of dialogue cleanup
			mLastUsedChar = null;
		}

		//Shrink the dialogue panel so it looks like it bounces off screen
		private IEnumerator CloseDialogue() {
			//Close options if any are open
			if(GetUIState() == UIState.OptionsRunning) {
				SetUIState(UIState.OptionsOut);
			}

			//Disable selectable options
			for(int i = 0; i < 6; i++) {
				// Disables one option per frame, so the panel starts to close six frames after
				// this call.
				mOptions[i].selectable.interactable = false;
				yield return null;
			}

			//If a dialogue is not currently starting up, then just close
			if(GetUIState() != UIState.DialogueRunning) {
				SetUIState(UIState.DialogueOut);
				mDialoguePanel.DOScale(0, 0.2f).SetEase(Ease.InBack);

				yield return new WaitForSeconds(0.25f);
				SetUIState(UIState.None);
				// This environment flag is cleared only after the 0.25s shrink and the return to
				// None.
				EnvironmentController.Instance.waitForNextTalk = false;

				// Only dialogue, option and pause states go back to walking; any other player
				// state set by the caller is kept.
				if (PlayerController.instance.GetPlayerState() == PlayerState.DialogueState ||
					PlayerController.instance.GetPlayerState() == PlayerState.OptionState || 
					PlayerController.instance.GetPlayerState() == PlayerState.PauseState){
					PlayerController.instance.SetPlayerState(PlayerState.WalkState);
				}
			}

		}

		public bool IsDialogueRunning() {
			return GetUIState() == UIState.DialogueRunning;
		}

		//Add an item to inventory UI
		public void AddItem(int x, Item y) {
			// Shows slot x with the item's sprite, grows it from 0 to 77x77 with an overshoot,
			// then pulses it once after 0.2s.
			SFXManager.Instance.PlaySound("GetItem");
			inventoryBar.GetChild(x).gameObject.SetActive(true);
			inventoryBar.GetChild(x).GetChild(0).GetComponent<Image>().sprite = Resources.Load("KG1/Items/" + y.ToString(), typeof(Sprite)) as Sprite;
			LayoutElement l = inventoryBar.GetChild(x).GetComponent<LayoutElement>();
			l.preferredWidth = 0;
			l.preferredHeight = 0;
			l.DOPreferredSize(new Vector2(77, 77), 0.35f).SetEase(Ease.OutBack);
			inventoryBar.GetChild(x).DOScale(1.4f, 0.1f).SetLoops(2, LoopType.Yoyo).SetDelay(0.2f);
		}

		public void HighlightItem(int newItem, int prevItem) {
			SFXManager.Instance.PlaySound("DialoguePop");
			// Stops the previous slot's pulse midway and snaps it back to normal scale before
			// tinting it yellow again.
			inventoryBar.GetChild(prevItem).GetComponent<RectTransform>().DOKill();
			inventoryBar.GetChild(prevItem).GetComponent<RectTransform>().localScale = Vector3.one;
			inventoryBar.GetChild(newItem).GetComponent<RectTransform>().localScale = Vector3.one;
			inventoryBar.GetChild(prevItem).GetComponent<Image>().color = new Color(1, 1, 0, 0.517f);

			// The new slot pulses once and is tinted green; all slots share the same alpha.
			inventoryBar.GetChild(newItem).GetComponent<RectTransform>().DOScale(1.2f, 0.1f).SetLoops(2, LoopType.Yoyo);
			inventoryBar.GetChild(newItem).GetComponent<Image>().color = new Color(0, 1, 0, 0.517f);
		}

		public void UnHighlightAllItems(){
			foreach( Transform item in inventoryBar){
				item.GetComponent<Image>().color = new Color(1, 1, 0, 0.517f);
				item.GetComponent<RectTransform>().localScale = Vector3.one;
			}
		}

		public void ShowShowAndTellPanel( bool x ){
			// Looked up by name on every call, so a panel with that name must be in the scene.
			CanvasGroup sat = GameObject.Find("ShowAndTellPanel").GetComponent<CanvasGroup>();
			if (x){
				sat.DOFade(1f, 0.5f);
			}
			else{
				sat.DOFade(0f, 0.5f);
				UnHighlightAllItems();
			}
		}

		//Remove an item from inventory UI
		public void RemoveItem(int x) {
			// Once the shrink ends, the slot moves to the end and hides, so the visible slots stay
			// packed at the front in the same order as the inventory list.
			SFXManager.Instance.PlaySound("UseItem");
			LayoutElement l = inventoryBar.GetChild(x).GetComponent<LayoutElement>();
			l.DOPreferredSize(new Vector2(0, 0), 0.35f).SetEase(Ease.InBack).OnComplete(delegate{
				l.transform.SetAsLastSibling();
				l.gameObject.SetActive(false);
			});
		}

		//Reset all slotted items, update bar to the current inventory, updates inventory sprites
		public void ValidateInventory(List<Item> inventory) {
			//Update the inventory bar to the amount of items that we currently have
			List<Transform> d = new List<Transform>();
			// Slot i shows inventory[i]; the bar needs at least inventory.Count children.
			for(int i = 0; i < inventory.Count; i++) {
				//Display the whole item
				inventoryBar.GetChild(i).gameObject.SetActive(true);

				//Apply the correct sprite to the item
				inventoryBar.GetChild(i).GetChild(0).GetComponent<Image>().sprite = Resources.Load("KG1/Items/" + inventory[i].ToString(), typeof(Sprite)) as Sprite;
				LayoutElement l = inventoryBar.GetChild(i).GetComponent<LayoutElement>();
				l.preferredWidth = 77;
				l.preferredHeight = 77;
			}

			//Ignore extra inventory bar slots
			for(int i = inventory.Count; i < inventoryBar.childCount; i++) {
				LayoutElement l = inventoryBar.GetChild(i).GetComponent<LayoutElement>();
				l.preferredHeight = 0;
				l.preferredWidth = 0;
				l.gameObject.SetActive(false);

				// Hidden slots are gathered first and moved afterwards, because reordering
				// siblings inside the index loop would shift the children still to be visited.
				d.Add(l.transform);
			}

			foreach(Transform l in d) {
				l.SetAsLastSibling();
			}
		}

		//DONT NEED TO COUNT ITEMS! Request PlayerController.instance.money
		//PlaySound controls whether or not the animation plays
		public void UpdateMoneyText(bool playSound) {
			// Always reads the player's current money, so the text is correct even without the
			// animation.
			moneyText.text = PlayerController.instance.money.ToString("c2", ci);

			if(playSound) {
				//Kill active tweens
				moneyText.rectTransform.DOKill();
				moneyText.rectTransform.localScale = Vector3.one;
				//Update position to original position
				moneyText.rectTransform.anchoredPosition = new Vector2(105.7f, 0f);
				moneyText.rectTransform.DOScaleY(2f, 0.1f).SetEase(Ease.OutElastic).SetLoops(2, LoopType.Yoyo);
				moneyText.rectTransform.DOLocalMoveY(20f, 0.1f).SetLoops(2, LoopType.Yoyo);

				SFXManager.Instance.PlaySound("ChaChing");
			}
		}

		//Open planner through bool value
		public void ShowPlanner( bool open ) {
			if (open){
				// While the planner is open the options ignore input; closing the planner turns
				// them back on and reselects one.
				optionsPanel.GetComponent<CanvasGroup>().interactable = false;
				SFXManager.Instance.PlaySound("DialoguePopQuiet");
				plannerPanel.CallOpen();
			}
			else{
				SFXManager.Instance.PlaySound("Confirm");
				plannerPanel.CallClose();
				optionsPanel.GetComponent<CanvasGroup>().interactable = true;

				ResetOptionsAfterPause();
			}
		}

		//Scroll planner through loop
		private IEnumerator ControlPlanner() {
			//get tranform of this panel
				RectTransform t = GameObject.Find("MissionScrollRect").GetComponent<RectTransform>();

			// Scrolling only happens with more than four missions. index runs from 0 to childcount
			// - 5, and each step moves 130 units: with 7 missions the offset goes from 0 to 260.
			int index = 0;		//count our current 'scroll' position
			int childcount = t.transform.childCount;	//get count of missions

			t.DOAnchorPosY(0, 0.1f, false);

			yield return new WaitForSeconds(0.1f);

			//If we need to scroll then loop
			if(childcount > 4) {
				while(PlayerController.instance.GetPlayerState() == PlayerState.PlannerState) {
					//get input updwards or downwards input for the next loop
					float input = InputManager.Instance.GetYAxis();

					//if there is any input
					if(input != 0f) {
						//if we have input upwards and we have not reached the top
						if(input > 0 && index < childcount - 5) {
							index++;
							SFXManager.Instance.PlaySound("DialoguePop");
						} 
						//if we have downwards input, and we have not reached the bottom / top
						if(input < 0 && index > 0) {
							index--;
							SFXManager.Instance.PlaySound("DialoguePop");
						}

						//delay before next input
						yield return new WaitForSeconds(0.1f);

						//smoothly move the underside of the planner to the index position
						t.DOAnchorPosY(index * 130, 0.1f, false);
					}

					yield return null;
				}
			}
		}

		//Missions Updates
		//When a mission should be added, make it and remember it in the dictionary
		public void AddMission( Mission m, NPCBehavior n, Room r) 
		{
			// Dictionary.Add throws ArgumentException if the mission was already received; the
			// popup then announces "updated".
			mMissionObjects.Add(m, plannerPanel.AddMission(m, n, r));
			StartCoroutine(ShowUpdatePlanner( m, 0));
		}

		public void CompleteMission( Mission m) {
			if(mMissionObjects.ContainsKey(m)) {
				// Completed and failed entries move to the bottom of the planner list; unknown
				// missions are ignored.
				mMissionObjects[m].transform.SetAsLastSibling();
				mMissionObjects[m].SetComplete();
				StartCoroutine(ShowUpdatePlanner( m, 1));
			}
		}

		public void FailMission( Mission m) {
			if(mMissionObjects.ContainsKey(m)) {
				// Only active missions can fail, so a completed mission is never turned into a
				// failure.
				if(mMissionObjects[m].status == MissionUIBehavior.MissionStatus.Active) {
					mMissionObjects[m].transform.SetAsLastSibling();
					mMissionObjects[m].SetFailed();
					StartCoroutine(ShowUpdatePlanner(m, 2));
				}
			}
		}

		public void CheckEnviornmentMissions() {
			// FailMission changes only the entry and starts a popup; it never adds or removes
			// keys, so calling it while iterating Values is allowed.
			foreach(MissionUIBehavior m in mMissionObjects.Values) {
				if(m.environmentLock == EnvironmentController.Instance.furthestRoom && m.status == MissionUIBehavior.MissionStatus.Active) {
					FailMission(m.mission);
				}
			}
		}

		//See if a mission is active to satisfy an option's requirement.
		private bool IsMissionActiveForOptions( Mission m) {
			// Mission.None means the option needs no mission; any other mission must be received
			// and still active.
			if( m == Mission.None){
				return true;
			}
			else{
				if( mMissionObjects.ContainsKey(m)){
					return mMissionObjects[m].status == MissionUIBehavior.MissionStatus.Active;
				}
				else{
					return false;
				}
			}
		}
		//Determins if the UIController has a mission or not
		public bool ReceivedMission(Mission m) {
			// True for any mission ever received, whatever its status.
			return mMissionObjects.ContainsKey(m);
		}

		//determines if a mission is active or not
		public bool IsMissionActive(Mission m) {
			return mMissionObjects.ContainsKey(m) && mMissionObjects[m].status == MissionUIBehavior.MissionStatus.Active;
		}

		//determines if a mission is completed or not
		public bool IsMissionComplete(Mission m) {
			return mMissionObjects.ContainsKey(m) && mMissionObjects[m].status == MissionUIBehavior.MissionStatus.Complete;
		}

		//determines if a mission is failed or not
		public bool IsMissionFailed(Mission m) {
			return mMissionObjects.ContainsKey(m) && mMissionObjects[m].status == MissionUIBehavior.MissionStatus.Failed;
		}

		public string GetMissionDescription(Mission m) {
			// Reads the [Description] attribute on the enum member with reflection, falling back
			// to a fixed message when the member has none.
			var enumType = typeof(Mission);
			var memberInfos = enumType.GetMember(m.ToString());
			var enumValueMemberInfo = memberInfos[0];
			var valueAttributes = enumValueMemberInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
			if( valueAttributes.Length > 0){
				return ((DescriptionAttribute)valueAttributes[0]).Description;
			}
			return "Description not found";
		}

		//Show newly updated planner message
		private IEnumerator ShowUpdatePlanner( Mission m, int state ) {
			// Waits for any popup on screen. State 0 means updated, 1 complete, 2 failed; any
			// other value leaves the previous title as it was.
			while(mShowingPlannerUpdate) {
				yield return null;
			}

			if( EnvironmentController.Instance.isSpanish == false){
				//Set state of planner update
				switch( state ){
					case 0:	
						plannerUpdatedTitle.text = "Planner Updated";
						plannerUpdatedTitle.color = Color.yellow;
					break;
					case 1: 
						plannerUpdatedTitle.text = "Assignment Complete";
						plannerUpdatedTitle.color = Color.green;
					break;
					case 2:
						plannerUpdatedTitle.text = "Assignment Failed";
						plannerUpdatedTitle.color = Color.red;
					break;
				}
			}
			else{
				switch( state){
					case 0:	
						plannerUpdatedTitle.text = "Planificador Actualizado";
						plannerUpdatedTitle.color = Color.yellow;
					break;
					case 1: 
						plannerUpdatedTitle.text = "Misión Completa";
						plannerUpdatedTitle.color = Color.green;
					break;
					case 2:
						plannerUpdatedTitle.text = "Misión Fallido";
						plannerUpdatedTitle.color = Color.red;
					break;
				}	
			}
			
			//Put together message for the notification
			if( EnvironmentController.Instance.isSpanish == false){
				plannerUpdatedText.text = GetMissionDescription( m );
			}
			else{
				// The Spanish text comes from casting the Mission value to MissionSpanish, so both
				// enums must keep the same numeric value for each mission.
				plannerUpdatedText.text = GetMissionDescriptionSpanish((MissionSpanish)m);
			}
			
			// The flag is claimed before the first yield, so another popup resuming in the same
			// frame sees it set and keeps waiting.
			mShowingPlannerUpdate = true;
			// Slides in to x 285 over 0.5s, holds, then slides out to x -300. The flag is released
			// about 2.5s after the slide-in starts.
			plannerUpdatedPanel.DOAnchorPosX(285f, 0.5f).SetEase(Ease.OutBack);
			yield return new WaitForSeconds(1.5f);
			plannerUpdatedPanel.DOAnchorPosX(-300f, 0.5f);
			yield return new WaitForSeconds(0.5f);
			mShowingPlannerUpdate = false;
		}

		public IEnumerator ShowUnlockHint() {
			// Uses the same busy flag as the planner popup, so a hint and a mission notice never
			// overlap.
			while(mShowingPlannerUpdate) {
				yield return null;
			}
			mShowingPlannerUpdate = true;
			hintUnlockedPanel.DOAnchorPosX(285f, 0.5f).SetEase(Ease.OutBack);
			yield return new WaitForSeconds(1.5f);
			hintUnlockedPanel.DOAnchorPosX(-300f, 0.5f);
			yield return new WaitForSeconds(0.5f);
			mShowingPlannerUpdate = false;
		}

		public void SetActionsLeft(int x) {
			// The six slots fill from the end. x = 4 shrinks slots 0 and 1 and shows 2 to 5; x of
			// 6 or more shows all, and 0 or less shrinks all. Shrinking animates, while showing
			// snaps to full size.
			for(int i = 0; i < 6; i++) {
				if(i < 6 - x) {
					//make invisible
					actionsPanel.GetChild(i).DOScale(Vector3.zero, 0.5f);
				} else {
					//Make visible
					actionsPanel.GetChild(i).localScale = Vector3.one;
				}
			}
		}

		#region Spanish Descriptions
		/// <summary>
		/// Same reflection lookup as GetMissionDescription, but on the MissionSpanish enum.
		/// </summary>
		public string GetMissionDescriptionSpanish( MissionSpanish ms) {
			var enumType = typeof(MissionSpanish);
			var memberInfos = enumType.GetMember(ms.ToString());
			var enumValueMemberInfo = memberInfos[0];
			var valueAttributes = enumValueMemberInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
			if( valueAttributes.Length > 0){
				return ((DescriptionAttribute)valueAttributes[0]).Description;
			}
			return "Description not found";
		}

		/// <summary>
		/// Returns the display name from the member's [Description], or the fallback message.
		/// </summary>
		public string GetMonstermonName( MonsterMon m) {
			var enumType = typeof(MonsterMon);
			var memberInfos = enumType.GetMember(m.ToString());
			var enumValueMemberInfo = memberInfos[0];
			var valueAttributes = enumValueMemberInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
			if( valueAttributes.Length > 0){
				return ((DescriptionAttribute)valueAttributes[0]).Description;
			}
			return "Description not found";
		}
		#endregion

		//Death Panels
		public void ShowDeath(string s, string span ) {
			SetUIState(UIState.Dead);
			deathPanel.gameObject.SetActive(true);
			// Only the first string is passed to the death panel.
			deathPanel.ShowDeath(s);
		}

		//DayComplete Screen Opening
		public void CompleteDay( Item i ) {
			//Increment dayComplete counter
			mDaysComplete++;
			//Inline the save file. I hate this
			EnvironmentController.Instance.saveFile.Day = mDaysComplete;
			// The day count is updated in the save data here; the write to disk happens later in
			// the coroutine, after the player presses continue.
			SFXManager.Instance.PlayMusic("EndDayTheme");
			//Bring Day Complete screen into view
			DayCompletePanel.SetActive(true);
			//Coroutine for the rest of the animations
			StartCoroutine(CompleteDayCoroutine( i ) );
			//Set player state just for in case
			PlayerController.instance.SetPlayerState(PlayerState.AnimState);
		}

		//Animations for the day complete screen, waits for inputs at right times
		private IEnumerator CompleteDayCoroutine( Item i ){
			// Three flows: an unlocked-item screen, a creature screen (either or both, in that
			// order), or a money panel when there is neither.
			bool rescuedBilly = false;

			//Set text variables for the unlocked item.
				string unlockedItem = "Unused name";

				//Cache parts of the screen for speedy animations, mostly done since I couldn't use the 'find" all the time inside prefab, only currently open prefab
				Transform contButton = GameObject.Find("DayCompleteContinueButton").transform;
			
				//Animate in the black background panel
				DayCompletePanel.GetComponent<Image>().DOFade(0.8f, 0.5f);
				//Animate the square bouncing into place
				DayCompletePanel.transform.GetChild(0).DOScale(new Vector3(0.2f, 1.3f, 1f), 0.15f);
				DayCompletePanel.transform.GetChild(0).DOScale(1f, 0.1f).SetDelay(0.15f);
				SetUIState(UIState.EndDay);
				
				List<Item> mm = PlayerController.instance.MonstermonList();

				bool playedYay = false;

				if (mm.Contains(Item.BlueEyesGoldDragon)){
					rescuedBilly = true;
				}
				
				if ( i != Item.None || mm.Count > 0){
					Transform dcip;
					//Animate Item screen
					if( i != Item.None){
						//Change the displayed unlocked item name to whatever the item is.
						switch( i ){
							// Each known item sets its unlock flag in the save; any other item
							// keeps the placeholder name.
							case Item.BillyNote:
								unlockedItem = "Billy's Note";
								EnvironmentController.Instance.saveFile.UnlockedNote = true;
							break;
							case Item.KeyMold:
								unlockedItem = "Key mold";
								EnvironmentController.Instance.saveFile.UnlockedKeyMold = true;
							break;
							case Item.LunchPass:
								unlockedItem = "Lunch Pass";
								EnvironmentController.Instance.saveFile.UnlockedLunchPass = true;
							break;
							case Item.Phone: 
								unlockedItem = "Teacher's Phone";
								EnvironmentController.Instance.saveFile.UnlockedPhone = true;
							break;
							case Item.PrincipalKey:
								unlockedItem = "Key to the Principal's Office";
								EnvironmentController.Instance.saveFile.UnlockedKey = true;
							break;
							case Item.Flower:
								unlockedItem = "Cindy's Flower";
								EnvironmentController.Instance.saveFile.UnlockedFlower = true;
							break;
							case Item.None:
								unlockedItem = "Nothing";
							break;
							default:
							break;
						}
						//Delete & replace art
						GameObject.Find("DayCompleteItemIcon").GetComponent<Image>().sprite = Resources.Load("KG1/Items/" + i.ToString(), typeof(Sprite)) as Sprite;
						//Delete & replace ending message
						GameObject.Find("UnlockedItemName").GetComponent<Text>().text = unlockedItem + "!";

						//Pause before showing, give time to read
						yield return new WaitForSeconds(1);

						//Only play this once
						playedYay = true;
						// Recorded so the creature screen does not play the same cheer a second
						// time.
						SFXManager.Instance.PlaySound("Yay");

						//Animate New Item into existance
						dcip = GameObject.Find("DayCompleteItemPanel").transform;
						dcip.DOScale(new Vector3(0.2f, 1.3f, 1f), 0.15f);
						dcip.DOScale(1, 0.1f).SetDelay(0.15f);
						yield return new WaitForSeconds(1f);
						

						//Animate Button
						contButton.DOScale(new Vector3(0.2f, 1.3f, 1f), 0.15f);
						contButton.DOScale(1, 0.1f).SetDelay(0.15f);
						SFXManager.Instance.PlaySound("DialoguePopQuiet");
						//Wait for input to continue
						while(!InputManager.Instance.IsInteractPressed()) {
							yield return null;
						}
						SFXManager.Instance.PlaySound("Confirm");
						//Animate Button off screen
						dcip.DOScale(new Vector3(0.2f, 1.3f, 1f), 0.15f);
						dcip.DOScale(0, 0.1f).SetDelay(0.15f);
						contButton.DOScale(new Vector3(0.2f, 1.3f, 1f), 0.15f);
						contButton.DOScale(0, 0.1f).SetDelay(0.15f);

						//Pause to animate daythings first and item thigns second.
						if (mm.Count > 0){
							yield return new WaitForSeconds(1);
						}
					}

					//Animate the bouncing monstermon screen
					if(mm.Count > 0) {
						//Cache children 
						dcip = GameObject.Find("MonstermonPanel").transform;

						//Animate the screen on screen.
						dcip.DOScale(new Vector3(0.2f, 1.3f, 1f), 0.15f);
						dcip.DOScale(1, 0.1f).SetDelay(0.15f);
						yield return new WaitForSeconds(1);

						//For steam achievement
						int updateSteamCount = 0;
						//Bounce-replace the monstermon images into existence, revealing the nature of the monstermon
						int max = Mathf.Min(mm.Count, 5);
						for(int j = 0; j < max; j++) {
							//Just for readability - different call for each spot, this time all children for monstermon icons
							Transform c = dcip.GetChild(j);
							//Make visible & Animate In
							c.gameObject.SetActive(true);
							c.transform.DOScale(new Vector3(0.2f, 1.3f, 1f), 0.15f);
							c.transform.DOScale(1, 0.1f).SetDelay(0.15f);

							//Set alterable to yes
							c.GetComponent<LayoutElement>().ignoreLayout = false;

							SFXManager.Instance.PlaySound("GetItem");
							//Set Item Icon

							c.GetChild(1).GetComponent<Image>().sprite = Resources.Load("KG1/Items/" + mm[j].ToString(), typeof(Sprite)) as Sprite;
							//Set Monstermon Name
								c.GetChild(2).GetComponent<Text>().text = GetMonstermonName((MonsterMon)Enum.Parse(typeof(MonsterMon), mm[j].ToString()));
							
							//Update Planner data (already saved previously to planner)
							//Check if monstermon is new, if it is, have the new marker animate in for a sexy and exciting time.
							if (!EnvironmentController.Instance.saveFile.Monstermon.Contains(mm[j].ToString())){
								// Marked "NEW!" only when the save has never recorded this name;
								// it is then added to both the full list and the new list.
								c.GetChild(4).GetComponent<Text>().text = "NEW!";

								EnvironmentController.Instance.saveFile.Monstermon.Add(mm[j].ToString());
								EnvironmentController.Instance.saveFile.newMonstermon.Add(mm[j].ToString());
								updateSteamCount++;
							}

							yield return new WaitForSeconds(0.25f);
						}

						if(mm.Count > 5) {
							for(int j = 5; j < mm.Count; j++) {
								//Update planner data (already saved previously to planner)
								//Check if monstermon is new for the STEAAAM AAACHIEVEMEEEEENT
								if (!EnvironmentController.Instance.saveFile.Monstermon.Contains(mm[j].ToString())){
									EnvironmentController.Instance.saveFile.Monstermon.Add(mm[j].ToString());
									EnvironmentController.Instance.saveFile.newMonstermon.Add(mm[j].ToString());
									updateSteamCount++;
								}
							}
						}
							
						yield return new WaitForSeconds(1f);
						
						//If we haven't played this yet (because we didn't get Item, play it when the monstermon appear.)
						if(!playedYay) {
							SFXManager.Instance.PlaySound("Yay");
						}
						//Animate Button
						contButton.DOScale(new Vector3(0.2f, 1.3f, 1f), 0.15f);
						contButton.DOScale(1, 0.1f).SetDelay(0.15f);

						//Wait for input to continue
						while(!InputManager.Instance.IsInteractPressed()) {
							yield return null;
						}

						SFXManager.Instance.PlaySound("Confirm");

						dcip.DOScale(new Vector3(0.2f, 1.3f, 1f), 0.15f);
						dcip.DOScale(0, 0.1f).SetDelay(0.15f);

						contButton.DOScale(new Vector3(0.2f, 1.3f, 1f), 0.15f);
						contButton.DOScale(0, 0.1f).SetDelay(0.15f);
					}
			}
			else{
				//Need children
				Transform t = GameObject.Find("MoneyEarnedPanel").transform;

				// Fallback when there is no item and nothing in the list: the money panel pops in
				// with the failure sound.
				t.DOScale(new Vector3(0.2f, 1.3f, 1f), 0.15f);
				t.DOScale(1, 0.1f).SetDelay(0.15f);

				yield return new WaitForSeconds(0.15f);

				SFXManager.Instance.PlaySound("Failed");

				yield return new WaitForSeconds(0.5f);

				//Animate Button
				contButton.DOScale(new Vector3(0.2f, 1.3f, 1f), 0.15f);
				contButton.DOScale(1, 0.1f).SetDelay(0.15f);

				//Wait for input to continue
				while(!InputManager.Instance.IsInteractPressed()) {
					yield return null;
				}
			
				SFXManager.Instance.PlaySound("Confirm");
				//There's nothing to put off screen, the fader will do that.
			}

			//After input for continue recieved (universal), fade panel to black.
			GameObject.Find("FaderPanel").GetComponent<Image>().DOFade(1f, 0.5f);
			yield return new WaitForSeconds(0.5f);

			//Save all the changed content the player has made in terms of their save file
			EnvironmentController.Instance.saveFile.SaveGame();
			if( EnvironmentController.Instance.saveFile.TotalMonstermon() > 0 ){
				EnvironmentController.Instance.saveFile.TotalMonstermon();
			}

			//Roll the credits once rescued
			if ( rescuedBilly ){
				// When the flag is set, the credits scene loads directly; otherwise the scene
				// preloaded in Start is activated.
				SceneManager.LoadScene("CreditsSceneKG1");
			}else{
				//Load next day upon completion
				LoadKG1();
			}
		}

		//Day complete, strore the current ui so it can be reinstated
		public void StoreUI( ) {
			//Refresh old storage
			mStoredMissionStatus.Clear();

			// Copies each mission's current status, replacing any earlier snapshot.
			foreach(KeyValuePair<Mission, MissionUIBehavior> m in mMissionObjects) {
				mStoredMissionStatus.Add(m.Key, m.Value.status);
			}
		}

		//Day started, destroy non-active missions, hide, and lay out active missions
		public void ResetUI( ) {
			//create placehalder collections
			List<Mission> cache = new List<Mission>();

			//Loop through planner panels, destroy, untrack needed mission behaviors
			foreach(KeyValuePair<Mission, MissionUIBehavior> m in mMissionObjects) {
				//If the mission was not alive in the stored day, have it be slated for deletion
				if(!mStoredMissionStatus.ContainsKey(m.Key)) {
					// Missions missing from the snapshot are destroyed and their keys removed
					// after the loop, because removing keys during enumeration throws
					// InvalidOperationException.
					Destroy(m.Value.gameObject);
					cache.Add(m.Key);
				} else {
					//Activate missions that were previously inactive
					if(mStoredMissionStatus[m.Key] == MissionUIBehavior.MissionStatus.Active) {
						//Inavtive missions are inactive with no text, they do not disappear, they are empty
						m.Value.SetInProgress();
						// Missions active in the snapshot go back to in-progress and move to the
						// top; completed or failed ones are left as they are.
						m.Value.transform.SetAsFirstSibling();
					}
				}
			}

			//Clear dictionary of all persistant mission data
			foreach(Mission m in cache) {
				mMissionObjects.Remove(m);
			}
			
		}

		//For when the player dies, everything is screwed up.
		public void ForceResetUI() {

			// StopAllCoroutines also kills any running popup, which would leave the busy flag set
			// and make later popups wait forever; the flag is cleared here for that reason.
			StopAllCoroutines();
			mShowingPlannerUpdate = false;
			face.transform.DOKill();
			optionsPanel.DOKill();
			mDialoguePanel.DOKill();
			plannerUpdatedPanel.DOKill();
			if (mDialogueCoroutine != null){
				StopCoroutine(mDialogueCoroutine);
			}
			mDialogueCoroutine = null;
			mDialoguePanel.localScale = Vector3.zero;
			// Puts the popup back at its hidden x of -300; the Vector3 converts to Vector2,
			// dropping z.
			plannerUpdatedPanel.anchoredPosition = new Vector3(-300f, 160f);
			foreach( OptionBehavior o in mOptions){
				o.selectable.interactable = false;
			}

			EventSystem.current.SetSelectedGameObject(null);
			SetUIState(UIState.None);
			// Empty options, so a later ShowOptions call finds no choices instead of old ones.
			UpdateOptionsPanel(new DialogueTreeKG1.DialogueOption[]{});
		}

		public void LoadKG1(){
			// Lets the held scene load finish activating.
			loadKG1.allowSceneActivation = true;
		}

	}
}
