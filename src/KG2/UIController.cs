/*
 * Runs the game's on-screen interface: the screen fades and scene or room changes, the inventory,
 * money and action-apple displays, the pause-style menus and death screens, and the talking-head
 * dialogue box with its six reply options. Start caches the child widgets by hierarchy path, and
 * RefreshUI later fills the displays and finds the player, whose state the menus, dialogue and
 * death calls all switch. Dialogue is typed out one character at a time by a stored coroutine,
 * which CancelDialogue or the skip path can stop so the full text and options appear at once. Once
 * typing ends, ShowOptions and HideOptions bring the option slots in and out, keyed off the
 * options array given to UpdateOptionsPanel.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using Rewired;


namespace KG2 {
    public class UIController : MonoBehaviour {
        public bool                         transitioning;

        // PRIVATE MEMBERS
        // UI STUFF
        private RectTransform               mDialoguePanel;
        private TextMeshProUGUI             mDialogueText;
        private Image                       mDialogueFace;
        /// <summary>
        /// Index of the option slot last reported through SetCurrentOption while options were out;
        /// ShakeOption shakes the slot at this index.
        /// </summary>
        public  int                          currentOption;
        /// <summary>
        /// Assigned only in RefreshUI, so the menu, dialogue, option and death methods that change
        /// the player's state need RefreshUI to have run first.
        /// </summary>
        private PlayerController            mPlayer;

        // DIALOGUE RUNNING STUFFS
        private IEnumerator                 mDialogueCoroutine;

        /// <summary>
        /// Expected to hold five children, one per action; SetActionsLeft, RefreshApplePanel and
        /// HideAllApples each address children 0 to 4 directly.
        /// </summary>
        public Transform                    applePanel;

        /// <summary>
        /// Dim overlay shown behind menus (black at half alpha) and behind death screens (red at
        /// half alpha); HideBackgroundPanel fades it back to transparent.
        /// </summary>
        public Image                        fadeBackgroundPanel;
        /// <summary>
        /// Full-screen fader: tweened to alpha 1 before a room or scene change and back to 0 by
        /// FadeIn. The menu openers also turn on its raycast target so clicks cannot reach the
        /// world behind them.
        /// </summary>
        public Image                        faderPanel;
        /// <summary>
        /// Fixed at six slots, filled in Start from children Option1 to Option6; every options loop
        /// in this class runs over exactly these six.
        /// </summary>
        private OptionBehavior[]            mOptions = new OptionBehavior[6];
        private Transform                   mItemPanel;

        /// <summary>
        /// True when the current node's options array is empty, set by UpdateOptionsPanel. When the
        /// text finishes, such a node goes straight to OptionState instead of showing the option
        /// slots.
        /// </summary>
        private bool                        mInJumpNode;
        /// <summary>
        /// Options of the current dialogue node, as passed to UpdateOptionsPanel; RefreshOptions
        /// maps index i of this array to slot i.
        /// </summary>
        private DialogueTreeKG2.DialogueOption[]    mDialogueOptions;

        private Text                        mMoneyText;

        /// <summary>
        /// True from the end of ShowOptions until a non-closing HideOptions finishes; Update,
        /// ResetOptionSelectable and SetCurrentOption act only while it is set.
        /// </summary>
        private bool                        mOptionsOut;
        /// <summary>
        /// Length of the raw dialogue string, used by CancelDialogue to reveal the whole text.
        /// Markers and tildes count toward it but display nothing, so it covers every visible
        /// character.
        /// </summary>
        private int                         mDialogueChars;
        /// <summary>
        /// Closed-mouth face restored when typing is cancelled, so the portrait never stays stuck
        /// on an open-mouth frame.
        /// </summary>
        private Sprite                      mBaseFace;
        /// <summary>
        /// True only while the character-reveal loop of RunDialogue is going; cleared when it ends,
        /// on cancel and on skip.
        /// </summary>
        public  bool                        dialogueRunning;

        public Sprite                       moneyIcon;
        /// <summary>
        /// Fixed to en-US so the "c2" format always gives a dollar sign and two decimals whatever
        /// the machine's locale, e.g. 12.5 becomes "$12.50".
        /// </summary>
        CultureInfo                         ci = CultureInfo.CreateSpecificCulture("en-US");

        // MENUS
        public PausePanel                   pausePanel;
        public UnlockableItemsPanel         unlockableItemsPanel;
        public WardrobePanel                wardrobePanel;
        public MonstermonPanel              monstermonPanel;
        public DeathPanel                   deathPanel;
        public RestartFromOtherPanel        restartPanel;
        public AssignmentsPanel             assignmentsPanel;
        public MissionMapPanel              missionMapPanel;
        public GameObject                   tuesdayPanel;
        public GameObject                   endDayPanel;

        /// <summary>
        /// Set by StartDialogue so the first SetCurrentOption call after it stays silent and only
        /// clears the flag.
        /// </summary>
        bool mFirstPop;

        Rewired.Player                      mInput;

        public GameObject                    Aspect219;

        // Use this for initialization
        void Start() {
            // Rewired player 0 supplies the vertical axis that Update watches.
            mInput = ReInput.players.GetPlayer(0);

            mDialoguePanel = transform.Find("DialoguePanel").GetComponent<RectTransform>();
            mDialogueText = mDialoguePanel.GetComponentInChildren<TextMeshProUGUI>();
            mDialogueFace = mDialoguePanel.Find("Face").GetComponent<Image>();
            // A zero scale marks the dialogue box as closed; RunDialogue tests for exactly this
            // value to decide whether to pop the box open or just swap the face.
            mDialoguePanel.localScale = Vector3.zero;

            mItemPanel = transform.Find("Inventory/ItemsPanel");

            mMoneyText = GameObject.Find("MoneyText").GetComponent<Text>();

            // Slot i takes child "Option" + (i + 1), so the panel must contain Option1 through
            // Option6.
            for (int i = 0; i < 6; i++) {
                Transform t = transform.Find("DialogueOptionsPanel").Find("Option" + (i + 1).ToString());
                mOptions[i] = t.GetComponent<OptionBehavior>();
            }

            faderPanel.gameObject.SetActive(true);

            // At BedroomTime the tuesdayPanel is shown at start; RefreshUI also hides the apples
            // for this time of day.
            if (Object.FindObjectOfType<WorldEventManager>().time == TimeOfDay.BedroomTime) {
                tuesdayPanel.SetActive(true);
            }
        }

        void Update() {
            // If options are on screen but the event system has no selected object, any vertical
            // input puts the selection back on the first interactable option so a controller can
            // navigate again.
            if (mOptionsOut == true && EventSystem.current.currentSelectedGameObject == null && mInput.GetAxisRaw("Vertical") != 0) {
                ResetOptionSelectable();
            }
        }

        // --- ENV FUNCTIONS ---
        #region Environment
        public void FadeOutToRoom(Room r) {
            // Fades the fader to opaque over 0.75 seconds, linearly, and changes room only once
            // the screen is fully covered.
            faderPanel.DOFade(1f, 0.75f).SetEase(Ease.Linear).OnComplete(() => {
                EnvironmentController.Instance.ChangeRoom(r);
            });
        }

        public void FadeOutToRoom(Room r, TweenCallback x) {
            // Same fade, but the extra callback is added to the tween's onComplete after the
            // room-change lambda, so x runs after the room has been changed.
            faderPanel.DOFade(1f, 0.75f).SetEase(Ease.Linear).OnComplete(() => {
                EnvironmentController.Instance.ChangeRoom(r);
            }).onComplete += x;
        }

        public void FadeOutToScene(string s) {
            // The dim overlay is faded out first so it does not stay on top when the next scene
            // starts.
            HideBackgroundPanel();
            faderPanel.DOFade(1f, 0.75f).SetEase(Ease.Linear).OnComplete(() => {
                EnvironmentController.Instance.ChangeScene(s);
            });
        }

        public void FadeIn() {
            faderPanel.gameObject.SetActive(true);
            // The fader is activated before fading to alpha 0, and StartScene is called only once
            // the screen is fully clear.
            faderPanel.DOFade(0f, 0.75f).SetEase(Ease.Linear).OnComplete(() => {
                EnvironmentController.Instance.StartScene();
            });
        }

        public void SetActionsLeft(int x) {
            // Shrinks the first 5 - x apples and shows the rest at full size. Example x = 3:
            // children 0 and 1 tween to zero over 0.5 seconds, children 2, 3 and 4 snap to scale
            // 1.
            for (int i = 0; i < 5; i++) {
                if (i < (5 - x)) {
                    applePanel.GetChild(i).DOScale(Vector3.zero, 0.5f);
                } else {
                    applePanel.GetChild(i).localScale = Vector3.one;
                }
            }
        }

        public void RefreshUI(List<Item> i, float f) {
            // The money text is looked up again if the cached reference is gone before the total
            // is written.
            if (!mMoneyText) 
                mMoneyText = GameObject.Find("MoneyText").GetComponent<Text>();
            // Formats the amount as currency with two decimals, e.g. 3 gives "$3.00".
            mMoneyText.text = f.ToString("c2", ci);

            // ITEMS STUFF
            int z = 0;
            // Every slot is hidden first so slots left over from an earlier, longer list do not
            // stay visible.
            foreach (Transform c in mItemPanel) {
                c.gameObject.SetActive(false);
            }
            // Items fill slots in list order from child 0, each set to full 77x77 size with its
            // sprite in the slot's second child, so the list must not be longer than the number of
            // slots.
            foreach (Item j in i) {
                mItemPanel.GetChild(z).gameObject.SetActive(true);
                mItemPanel.GetChild(z).GetComponent<RectTransform>().sizeDelta = new Vector2(77, 77);
                mItemPanel.GetChild(z).GetChild(1).GetComponent<Image>().sprite = EnvironmentController.Instance.GetItemSprite(j);
                z++;
            }

            TimeOfDay time = Object.FindObjectOfType<WorldEventManager>().time;
            // No apples at EndTime or BedroomTime; at any other time they are rebuilt from the
            // current room's actions.
            if (time == TimeOfDay.EndTime || time == TimeOfDay.BedroomTime) {
                HideAllApples();
            } else {
                RefreshApplePanel();
            }

            // The player is found here before FadeIn; FadeIn's completion then starts the scene.
            mPlayer = Object.FindObjectOfType<PlayerController>(); 
            FadeIn();
        }

        public void RefreshApplePanel() {
            // Child 4 - i and RoomAction[4 - i] are paired, so actions fill the apples from the
            // last child backwards. Example: with currentActions = 2, children 4 and 3 are shown
            // with their action icons and children 2, 1 and 0 are scaled to zero.
            RoomEventManager rEM = EnvironmentController.Instance.GetCurrentRoomEventManager();

            for (int i = 0; i < 5; i++) {
                if (i < EnvironmentController.Instance.currentActions) {
                    applePanel.GetChild(4 - i).localScale = Vector3.one;
                    // An action with no icon still shows its apple but disables the icon image, so
                    // no stale sprite from an earlier room is shown.
                    if (rEM.RoomAction[4 - i].icon) {
                        applePanel.GetChild(4 - i).GetChild(0).GetComponent<Image>().enabled = true;
                        applePanel.GetChild(4 - i).GetChild(0).GetComponent<Image>().sprite = rEM.RoomAction[4 - i].icon;
                    } else {
                        applePanel.GetChild(4 - i).GetChild(0).GetComponent<Image>().enabled = false;
                    }
                } else {
                    applePanel.GetChild(4 - i).localScale = Vector3.zero;
                }
            }
        }

        public void HideAllApples() {
            for (int i = 0; i < 5; i++) {
                applePanel.GetChild(i).localScale = Vector3.zero;
            }
        }

        public void AddItem(Sprite i) {
            // The sound plays even when every slot is full, in which case no slot changes.
            PlaySoundEffect("GetItem");

            foreach (Transform c in mItemPanel) {
                RectTransform rt = c.GetComponent<RectTransform>();
                // The first inactive slot gets the new sprite and grows from its current size to
                // 77x77. Slots freed by UseItem are moved to the end, so new items append after
                // the held ones.
                if (!rt.gameObject.activeSelf) {
                    rt.gameObject.SetActive(true);
                    rt.GetChild(1).GetComponent<Image>().sprite = i;
                    rt.DOSizeDelta(new Vector2(77, 77), 0.2f).SetEase(Ease.InOutQuint);
                    return;
                }
            }
        }
        #endregion

        // --- SFX FUNCTIONS ---
        #region Sound Effects
        public void PlaySoundEffect(string s) {
            AudioController.instance.PlaySound(s);
        }

        public void PlaySoundEffectInterrupt(string s) {
            AudioController.instance.PlaySoundInterrupt(s);
        }
        #endregion

        #region VFX
        public void ShakeOption() {
            // Shakes the selected slot for half a second, and only then plays the "Failed" sound
            // and gives the player back OptionState.
            mOptions[currentOption].rectTransform.DOShakePosition(0.5f, 12f, 20, 10f).OnComplete(() => {
                AudioController.instance.PlaySound("Failed");
                mPlayer.SetPlayerState(PlayerState.OptionState);
            });
        }
        #endregion

        // --- FUNCTIONS FOR CHANNELS ---
        #region Channels
        public void UseItem(string i) {
            // Matches on the sprite's asset name against the string, and only the first active
            // match is used.
            foreach (RectTransform rt in mItemPanel) {
                if (rt.gameObject.activeSelf) {
                    Sprite str = rt.GetChild(1).GetComponent<Image>().sprite;
                    if (str != null && str.name == i) {
                        PlaySoundEffect("UseItem");
                        // The slot shrinks to zero over 0.2 seconds, then is moved to the end and
                        // deactivated, so the remaining items close the gap and AddItem's
                        // first-inactive search finds free slots after them.
                        rt.DOSizeDelta(new Vector2(0f, 0f), 0.2f).OnComplete(() => {
                            rt.transform.SetAsLastSibling();
                            rt.gameObject.SetActive(false);
                        });
                        return;
                    }
                }
            }
        }

        public void UpdateMoney(float x, bool useEffects) {
            if (useEffects) 
                PlaySoundEffect("ChaChing");
            // Only the sound is optional; the text is always rewritten with the en-US currency
            // format.
            mMoneyText.text = x.ToString("c2", ci);
        }

        public void FadeOutWorld() {
            // The music fade and the one-second screen fade run together. When the fader is
            // opaque, the master scene is loaded alone with BedroomTime added on top, unless the
            // unlocked item is Deck, which loads the credits instead.
            faderPanel.DOFade(1f, 1f).OnComplete(() => {
                // Single-mode LoadScene replaces every loaded scene, so the additive BedroomTime
                // load has to come after it.
                if (EnvironmentController.Instance.unlockedItem != Item.Deck) {
                    SceneManager.LoadScene("MasterScene");
                    SceneManager.LoadSceneAsync("BedroomTime", LoadSceneMode.Additive);
                } else {
                    SceneManager.LoadScene("CreditsSceneKG2");
                }
            });
            AudioController.instance.FadeOutMusic();
        }

        public void FadeOutWorld(int x) {
            // Same flow as FadeOutWorld with a 3-second fade.
            faderPanel.DOFade(1f, 3f).OnComplete(() => {
                if (EnvironmentController.Instance.unlockedItem != Item.Deck) {
                    SceneManager.LoadScene("MasterScene");
                    SceneManager.LoadSceneAsync("BedroomTime", LoadSceneMode.Additive);
                } else {
                    SceneManager.LoadScene("CreditsSceneKG2");
                }
            });
            AudioController.instance.FadeOutMusic();
        }

        public void FadeOutWorldQuit() {
            // Goes to the title screen after a one-second fade, with no check of the unlocked
            // item.
            faderPanel.DOFade(1f, 1f).OnComplete(() => {
                SceneManager.LoadScene("TitleScreenKG2");
            });
            AudioController.instance.FadeOutMusic();
        }

        public void FadeOutWorldFinal() {
            // Same flow and timing as FadeOutWorld.
            faderPanel.DOFade(1f, 1f).OnComplete(() => {
                if (EnvironmentController.Instance.unlockedItem != Item.Deck) {
                    SceneManager.LoadScene("MasterScene");
                    SceneManager.LoadSceneAsync("BedroomTime", LoadSceneMode.Additive);
                } else {
                    SceneManager.LoadScene("CreditsSceneKG2");
                }
            });
            AudioController.instance.FadeOutMusic();
        }
        #endregion

        // --- COLLECTOR FUNCTIONS ---
        public void OpenEndDay() {
            // Switches to the end-of-day theme and shows the end-day panel; the player state is
            // left as it is.
            AudioController.instance.ChangeMusic(AudioController.instance.endDayTheme, true);
            endDayPanel.SetActive(true);
        }

        #region Collector (Item, Pause, Monstermon, Wardrobe)
        public void OpenUnlockables() {
            // Every menu opener follows this order: the fader catches clicks, the black overlay
            // dims to half alpha in 0.1 seconds, the player's state is stored and set to
            // PauseState, then the panel is activated and told to open.
            faderPanel.GetComponent<Image>().raycastTarget = true;
            fadeBackgroundPanel.color = Color.black;
            fadeBackgroundPanel.gameObject.SetActive(true);
            fadeBackgroundPanel.DOFade(0.5f, 0.1f);

            // Stored before switching to PauseState so the state from before the menu opened can
            // be restored.
            mPlayer.StorePlayerState();
            mPlayer.SetPlayerState(PlayerState.PauseState);
            unlockableItemsPanel.gameObject.SetActive(true);
            unlockableItemsPanel.CallOpen();
        }

        public void OpenWardrobe() {
            // Same sequence as OpenUnlockables for the wardrobe panel.
            faderPanel.GetComponent<Image>().raycastTarget = true;
            fadeBackgroundPanel.color = Color.black;
            fadeBackgroundPanel.gameObject.SetActive(true);
            fadeBackgroundPanel.DOFade(0.5f, 0.1f);

            mPlayer.StorePlayerState();
            mPlayer.SetPlayerState(PlayerState.PauseState);
            wardrobePanel.gameObject.SetActive(true);
            wardrobePanel.CallOpen();
        }

        public void OpenMissionMap() {
            // Same sequence as OpenUnlockables for the mission map panel.
            faderPanel.GetComponent<Image>().raycastTarget = true;
            fadeBackgroundPanel.color = Color.black;
            fadeBackgroundPanel.gameObject.SetActive(true);
            fadeBackgroundPanel.DOFade(0.5f, 0.1f);

            mPlayer.StorePlayerState();
            mPlayer.SetPlayerState(PlayerState.PauseState);
            missionMapPanel.gameObject.SetActive(true);
            missionMapPanel.CallOpen();
        }

        public void OpenMonstermon() {
            // Same sequence as OpenUnlockables; the monstermon panel's CallOpen is passed true.
            faderPanel.GetComponent<Image>().raycastTarget = true;
            fadeBackgroundPanel.color = Color.black;
            fadeBackgroundPanel.gameObject.SetActive(true);
            fadeBackgroundPanel.DOFade(0.5f, 0.1f);

            mPlayer.StorePlayerState();
            mPlayer.SetPlayerState(PlayerState.PauseState);
            monstermonPanel.gameObject.SetActive(true);
            monstermonPanel.CallOpen(true);
        }

        public void OpenPausePanel() {
            // Unlike the other menu openers, the player's state is neither stored nor set to
            // PauseState here.
            faderPanel.GetComponent<Image>().raycastTarget = true;
            fadeBackgroundPanel.color = Color.black;
            fadeBackgroundPanel.gameObject.SetActive(true);
            fadeBackgroundPanel.DOFade(0.5f, 0.1f);

            pausePanel.gameObject.SetActive(true);
            pausePanel.CallOpen();
        }
        #endregion

        #region Assignment
        public void OpenAssignmentsPanel() {
            // Dims the background and opens the panel without enabling the fader's raycast target
            // or changing the player's state.
            fadeBackgroundPanel.color = Color.black;
            fadeBackgroundPanel.gameObject.SetActive(true);
            fadeBackgroundPanel.DOFade(0.5f, 0.1f);
            assignmentsPanel.gameObject.SetActive(true);
            assignmentsPanel.CallOpen();
        }

        public void CloseAssignmentsPanel() {
            // The overlay fades out together with the panel's close.
            HideBackgroundPanel();
           assignmentsPanel.CallClose();
        }

        public void HideBackgroundPanel() {
            // Fades the overlay to transparent but leaves it active, and lets clicks through the
            // fader again; the menu openers reactivate and recolour the overlay each time.
            fadeBackgroundPanel.DOFade(0f, 0.1f);
            faderPanel.GetComponent<Image>().raycastTarget = false;
        }

        #endregion

        // --- MISC FUNCTIONS (DEATH, BILLY) ---
        public void CallDeath(int x) {
            // Music fades and the player is set to DeadState at once. The overlay becomes
            // transparent red and fades to half alpha over one second, and only then is the death
            // panel shown with message x and the first-death achievement unlocked.
            AudioController.instance.FadeOutMusic();
            mPlayer.SetPlayerState(PlayerState.DeadState);
            // Alpha starts at 0 so the fade visibly grows from nothing to 0.5.
            fadeBackgroundPanel.color = new Color(1, 0, 0, 0);
            fadeBackgroundPanel.DOFade(0.5f, 1.0f).SetEase(Ease.Linear).OnComplete(
                () => {
                    deathPanel.gameObject.SetActive(true);
                    deathPanel.SetDeathMessage(x);
                    deathPanel.CallOpen();
                    SteamScript.UnlockAchievement("FirstDeath");
                });
        }

        public void CallLilyDeath(int x) {
            // Same red fade as CallDeath but with the Lily death message and no achievement.
            AudioController.instance.FadeOutMusic();
            mPlayer.SetPlayerState(PlayerState.DeadState);
            fadeBackgroundPanel.color = new Color(1, 0, 0, 0);
            fadeBackgroundPanel.DOFade(0.5f, 1.0f).SetEase(Ease.Linear).OnComplete(
                () => {
                    deathPanel.gameObject.SetActive(true);
                    deathPanel.SetLilyDeath(x);
                    deathPanel.CallOpen();
                });
        }

        public void CallBillyDeath(int x, float s) {
            // Starts the Billy death after s seconds; the player state is not changed until the
            // delay has passed.
            StartCoroutine(WaitCallBillyDeath(x, s));
        }
        IEnumerator WaitCallBillyDeath(int x, float s) {
            yield return new WaitForSeconds(s);
            CallBillyDeath(x);
        }
        public void CallBillyDeath(int x) {
            // Same red fade as CallDeath with the Billy death message and no achievement.
            AudioController.instance.FadeOutMusic();
            mPlayer.SetPlayerState(PlayerState.DeadState);
            fadeBackgroundPanel.color = new Color(1, 0, 0, 0);
            fadeBackgroundPanel.DOFade(0.5f, 1.0f).SetEase(Ease.Linear).OnComplete(
                () => {
                    deathPanel.gameObject.SetActive(true);
                    deathPanel.SetBillyDeath(x);
                    deathPanel.CallOpen();
                });
        }

        public void CallDeath(int x, float s) {
            // Delayed form of CallDeath(x).
            StartCoroutine(WaitCallDeath(x, s));
        }
        private IEnumerator WaitCallDeath(int x, float s) {
            // Set to DeadState before the wait, so the player cannot act during the delay;
            // CallDeath sets it again afterwards.
            mPlayer.SetPlayerState(PlayerState.DeadState);

            yield return new WaitForSeconds(s);
            CallDeath(x);
        }

        // MISSION FUNCTIONS
        #region Mission

        public void AddMission(Mission m, NPCBehavior n, Room r) {
        }

        public void CompleteMission(Mission m) {
        }

        public void FailMission(Mission m) {
        }
        #endregion

        #region Dialogue
        public void StartDialogue(string s, Sprite f1, Sprite f2, Color c) {
            // Both overloads begin a line of dialogue the same way: tint the box, remember the raw
            // length and closed face for cancelling, put the player in DialogueState, and start
            // and keep the typing coroutine.
            mFirstPop = true;

            mDialoguePanel.GetComponent<Image>().DOColor(c, 0.25f);

            // Raw length, markers and tildes included; see mDialogueChars.
            mDialogueChars = s.Length;
            mBaseFace = f1;

            mPlayer.SetPlayerState(PlayerState.DialogueState);
            // Kept in a field so CancelDialogue and SetFinalSkipNode can stop this run.
            mDialogueCoroutine = RunDialogue(s, f1, f2);
            StartCoroutine(mDialogueCoroutine);
        }
        public void StartDialogue(string s, NPCBehavior n) {
            // NPC form: colour and faces come from the NPC, and RunDialogue uses its face and
            // faceMO as closed and open mouth.
            mFirstPop = true;

            mDialoguePanel.GetComponent<Image>().DOColor(n.dialogueColor, 0.25f);

            mDialogueChars = s.Length;
            mBaseFace = n.face;

            mPlayer.SetPlayerState(PlayerState.DialogueState);
            mDialogueCoroutine = RunDialogue(s, n);
            StartCoroutine(mDialogueCoroutine);
        }
        private IEnumerator RunDialogue(string dialogue, NPCBehavior n) {
            // Holds indices where the typing stops for half a second, taken from the '~'
            // characters in the text.
            List<int> pauses = new List<int>();

            // THIS IS PERSONAL DIALOGUE SPECIFIC
            // GETTING RID OF THE VAR TO LET USER KNOW TO USE THOSE SYMBOL BECAUSE IT WON'T BE SET ALUP
            dialogue = dialogue.Replace("*hl*", "<color=yellow>");
            // With the line above, the highlight markers become TextMeshPro colour tags, e.g.
            // "*hl*Key*hle*" becomes "<color=yellow>Key</color>"; the "*b*" pair becomes size
            // tags.
            dialogue = dialogue.Replace("*hle*", "</color>");
            dialogue = dialogue.Replace("*b*", "<size=100>");
            dialogue = dialogue.Replace("*be*", "</size>");

            // Each '~' is recorded and removed, so each recorded index is the tilde's position in
            // the string after removal. Example: "a~b~c" records 1, becomes "ab~c", then records 2
            // and becomes "abc".
            for (int i = 0; i < dialogue.Length; i++) {
                if (dialogue[i] == '~') {
                    pauses.Add(i);
                    dialogue = dialogue.Remove(i, 1);
                }
            }

            // The whole text is set at once but hidden; the reveal works only by raising
            // maxVisibleCharacters.
            mDialogueText.SetText(dialogue);
            mDialogueText.maxVisibleCharacters = 0;

            bool mouthOpen = false;
            // A closed box shows the new face and pops open over 0.3 seconds. An open box with a
            // different face shrinks the face, swaps the sprite and bounces it back, 0.1 seconds
            // each way.
            if (mDialoguePanel.localScale == Vector3.zero) {
                mDialogueFace.sprite = n.face;
                mDialoguePanel.DOScale(1, 0.3f).SetEase(Ease.OutBack);
                yield return new WaitForSeconds(0.3f);
            } else {
                if (mDialogueFace.sprite != n.face) {
                    mDialogueFace.transform.DOScale(new Vector3(0, 0, 0), 0.1f);
                    yield return new WaitForSeconds(0.1f);
                    mDialogueFace.sprite = n.face;
                    mDialogueFace.transform.DOScale(new Vector3(1, 1, 1), 0.1f).SetEase(Ease.OutBounce);
                    yield return new WaitForSeconds(0.1f);
                }
                yield return null;
            }

            // INCASE IT CHANGES MID WAY THROUGH DIALOGUE
            mBaseFace = n.face;

            // Read after the preceding yields, once the new text has been through at least one
            // frame.
            int characterCount = mDialogueText.textInfo.characterCount;
            yield return null;
            dialogueRunning = true;
            // Runs up to characterCount inclusive so the last pass makes every character visible;
            // each step waits at least two frames.
            for (int i = 0; i <= characterCount; i++) {
                // Typing halts while the player is in PauseState and picks up at the same
                // character afterwards.
                while (mPlayer.GetPlayerState() == PlayerState.PauseState) { yield return null; }
                // THIS FIXES A WEIRD BUG WHERE THE FIST CHARACTER IN THE STRING WOULD BE THE LAST TO CHANGE
                for (int x = 0; x < 2; x++) {
                    yield return null;
                }
                mDialogueText.maxVisibleCharacters = i;

                // At a pause index the mouth closes, the face straightens and typing waits 0.5
                // seconds, with no pop sound for that step.
                if (pauses.Contains(i)) {
                    mouthOpen = false;
                    mDialogueFace.transform.DORotate(new Vector3(0, 0, 0), 0.1f);
                    mDialogueFace.sprite = n.face;
                    yield return new WaitForSeconds(0.5f);
                } else {
                    AudioController.instance.PlaySoundNoInterrupt("DialoguePop");
                    // Every third character flips the mouth. mouthOpen starts false, so at i = 0
                    // the closed face tilts 3 degrees, at i = 3 the open face shows upright, at i
                    // = 6 closed again, and so on.
                    if (i % 3 == 0) {
                        if (mouthOpen) {
                            mDialogueFace.transform.DORotate(new Vector3(0, 0, 0), 0.1f);
                            mDialogueFace.sprite = n.faceMO;
                        } else {
                            mDialogueFace.transform.DORotate(new Vector3(0, 0, 3), 0.1f);
                            mDialogueFace.sprite = n.face;
                        }
                        mouthOpen = !mouthOpen;
                    }
                }
            }
            // Any running face tweens are killed so the closed, upright face is final.
            dialogueRunning = false;
            mDialogueFace.transform.DOKill();
            mDialogueFace.transform.DORotate(new Vector3(0, 0, 0), 0.1f);
            mDialogueFace.sprite = n.face;

            // With options, they appear after half a second; a node without options only moves the
            // player from DialogueState to OptionState, and leaves any other state the player is
            // in untouched.
            if (mInJumpNode == false) {
                yield return new WaitForSeconds(0.5f);
                StartCoroutine(ShowOptions());
            } else {
                if (mPlayer.GetPlayerState() == PlayerState.DialogueState) {
                    mPlayer.SetPlayerState(PlayerState.OptionState);
                }
            }
        }

        /// <summary>
        /// Sprite form of RunDialogue: f1 is the closed-mouth face and f2 the open one, with the
        /// same markers, pauses and mouth timing. Unlike the NPC form it does not reset mBaseFace.
        /// </summary>
        private IEnumerator RunDialogue(string dialogue, Sprite f1, Sprite f2) {
            List<int> pauses = new List<int>();

            // THIS IS PERSONAL DIALOGUE SPECIFIC
            // GETTING RID OF THE VAR TO LET USER KNOW TO USE THOSE SYMBOL BECAUSE IT WON'T BE SET ALUP
            dialogue = dialogue.Replace("*hl*", "<color=yellow>");
            dialogue = dialogue.Replace("*hle*", "</color>");
            dialogue = dialogue.Replace("*b*", "<size=100>");
            dialogue = dialogue.Replace("*be*", "</size>");

            for (int i = 0; i < dialogue.Length; i++) {
                if (dialogue[i] == '~') {
                    pauses.Add(i);
                    dialogue = dialogue.Remove(i, 1);
                }
            }

            mDialogueText.SetText(dialogue);
            mDialogueText.maxVisibleCharacters = 0;

            bool mouthOpen = false;
            if (mDialoguePanel.localScale == Vector3.zero) {
                mDialogueFace.sprite = f1;
                mDialoguePanel.DOScale(1, 0.3f).SetEase(Ease.OutBack);
                yield return new WaitForSeconds(0.3f);
            } else {
                if (mDialogueFace.sprite != f1) {
                    mDialogueFace.transform.DOScale(new Vector3(0, 0, 0), 0.1f);
                    yield return new WaitForSeconds(0.1f);
                    mDialogueFace.sprite = f1;
                    mDialogueFace.transform.DOScale(new Vector3(1, 1, 1), 0.1f).SetEase(Ease.OutBounce);
                    yield return new WaitForSeconds(0.1f);
                }
                yield return null;
            }

            int characterCount = mDialogueText.textInfo.characterCount;
            yield return null;
            dialogueRunning = true;
            for (int i = 0; i <= characterCount; i++) {
                while (mPlayer.GetPlayerState() == PlayerState.PauseState) { yield return null; }
                // THIS FIXES A WEIRD BUG WHERE THE FIST CHARACTER IN THE STRING WOULD BE THE LAST TO CHANGE
                for (int x = 0; x < 2; x++) {
                    yield return null;
                }

                mDialogueText.maxVisibleCharacters = i;

                if (pauses.Contains(i)) {
                    mouthOpen = false;
                    mDialogueFace.transform.DORotate(new Vector3(0, 0, 0), 0.1f);
                    mDialogueFace.sprite = f1;
                    yield return new WaitForSeconds(0.5f);
                } else {
                    AudioController.instance.PlaySoundNoInterrupt("DialoguePop");
                    if (i % 3 == 0) {
                        if (mouthOpen) {
                            mDialogueFace.transform.DORotate(new Vector3(0, 0, 0), 0.1f);
                            mDialogueFace.sprite = f2;
                        } else {
                            mDialogueFace.transform.DORotate(new Vector3(0, 0, 3), 0.1f);
                            mDialogueFace.sprite = f1;
                        }
                        mouthOpen = !mouthOpen;
                    }
                }
            }
            dialogueRunning = false;
            mDialogueFace.transform.DOKill();
            mDialogueFace.transform.DORotate(new Vector3(0, 0, 0), 0.1f);
            mDialogueFace.sprite = f1;

            // Same end of typing as the NPC form: options after half a second, or OptionState for
            // a node with no options.
            if (mInJumpNode == false) {
                yield return new WaitForSeconds(0.5f);
                StartCoroutine(ShowOptions());
            } else {
                if (mPlayer.GetPlayerState() == PlayerState.DialogueState) {
                    mPlayer.SetPlayerState(PlayerState.OptionState);
                }
            }
        }

        public void CancelDialogue() {
            // Stops the stored typing coroutine and shows the whole text at once, then resets the
            // face to its closed, upright, full-size look.
            StopCoroutine(mDialogueCoroutine);
            dialogueRunning = false;

            mDialogueText.maxVisibleCharacters = mDialogueChars;
            mDialogueFace.transform.DOKill();
            mDialogueFace.transform.localScale = Vector3.one;
            mDialogueFace.transform.DORotate(new Vector3(0, 0, 0), 0.1f);
            mDialogueFace.sprite = mBaseFace;

            // Unlike the end of RunDialogue, the options are shown here without the half-second
            // wait, and a node without options goes to OptionState whatever the current state.
            if (mInJumpNode == false) {
                mPlayer.SetPlayerState(PlayerState.NullState);
                StartCoroutine(ShowOptions());
            } else {
                mPlayer.SetPlayerState(PlayerState.OptionState);
            }
        }

        public void RunSkipFunction(NPCBehavior i) {
            // Skipping walks forward from the current node through every step that needs no choice
            // and lands on the first node that does.
            DialogueTreeKG2.DialogueNode startNode = i.GetCurrentConversation();
            GetFinalNode(startNode, i);
        }

        void GetFinalNode(DialogueTreeKG2.DialogueNode n, NPCBehavior i) {
            // Recursive walk. A node with JumpNode of -1 or more and no function call either stops
            // at -1 or follows its JumpNode; a function call stops the walk there. Example: node 0
            // with JumpNode 3, then node 3 with JumpNode -1, stops at node 3.
            if (n.JumpNode > -2) {
                // NODE HAS JUMPNODE GREATER OR EQUAL TO -1, MEANING WE ARE IN AN INBEWTENE NODE
                if (string.IsNullOrEmpty(n.FunctionCall)) {
                    if (n.JumpNode == -1) {
                        // SET THE PROPER CONVO, THEN CANCEL DIALOGUE TO PICK UP THERE
                        SetFinalSkipNode(n, i);
                    } else {
                        GetFinalNode(i.GetNodeAtIndex(n.JumpNode), i);
                    }
                } else {
                    // SET THE PROPER CONVO, THEN CANCEL DIALOGUE TO PICK UP THERE
                    SetFinalSkipNode(n, i);
                }
            } else {
                // Nodes with JumpNode below -1 are decided by their options: more than one stops
                // the walk, and a single option is followed through.
                if (n.Options.Count > 1) {
                    // MEANING NODE HAS MORE THAN ONE OPTION, SO WE WILL JUST STOP HERE
                    SetFinalSkipNode(n, i);
                } else {
                    // ONLY ONE OPTION FOUND, FOLLOW THROUGH WITH DIALOGUE TO GET TO FINAL NODE
                    if (string.IsNullOrEmpty(n.Options[0].FunctionCall)) {
                        // The single option's flag is applied while skipping, as picking it would
                        // have done, before its destination is followed; a destination of -1 stops
                        // at this node.
                        if (n.Options[0].SetFlag != Flag.None) {
                            EnvironmentController.Instance.AddFlag(n.Options[0].SetFlag);
                        }

                        if (n.Options[0].DestinationID != -1) {
                            GetFinalNode(i.GetNodeAtIndex(n.Options[0].DestinationID), i);
                        } else {
                            SetFinalSkipNode(n, i);
                        }
                    } else {
                        // SET THE PROPER CONVO, THEN CANCEL DIALOGUE TO PICK UP THERE
                        SetFinalSkipNode(n, i);
                    }
                }
            }
        }

        // this will reset the display dialogue/options to the starting dialogue
        void SetFinalSkipNode(DialogueTreeKG2.DialogueNode n, NPCBehavior i) {
            // Makes the reached node the NPC's current conversation and shows it as finished text,
            // stopping the typing coroutine first so it cannot overwrite what is set here.
            i.SetCurrentConversation(n.NodeID);
            StopCoroutine(mDialogueCoroutine);
            dialogueRunning = false;

            // display text in boxes
            mDialogueFace.transform.DOKill();
            mDialogueFace.transform.localScale = Vector3.one;
            mDialogueFace.transform.DORotate(new Vector3(0, 0, 0), 0.1f);

            // The node's NPC field picks the speaker: empty means the NPC being skipped, "Player"
            // means the player's face on a white box, and any other name is looked up in the NPC
            // manager.
            if (string.IsNullOrEmpty(n.NPC)) {
                // IF EMPTY, SET TO NPC THAT CALLED
                mDialogueFace.sprite = i.face;
                mDialoguePanel.GetComponent<Image>().color = i.dialogueColor;
            } else if (n.NPC != "Player") {
                // if not empty and not player, set appropriate NPC
                mDialogueFace.sprite = NPCManager.instance.GetNPC(n.NPC).face;
                mDialoguePanel.GetComponent<Image>().color = NPCManager.instance.GetNPC(n.NPC).dialogueColor;
            } else {
                // if not empty and is the player, set player
                mDialogueFace.sprite = Object.FindObjectOfType<PlayerController>().face;
                mDialoguePanel.GetComponent<Image>().color = Color.white;
            }
            // Options are loaded and refreshed here, which also sets mInJumpNode for the branch at
            // the end.
            UpdateOptionsPanel(n.Options.ToArray());
            RefreshOptions();

            string dialogue = n.DialogueText;

            // THIS IS PERSONAL DIALOGUE SPECIFIC
            // GETTING RID OF THE VAR TO LET USER KNOW TO USE THOSE SYMBOL BECAUSE IT WON'T BE SET ALUP
            dialogue = dialogue.Replace("*hl*", "<color=yellow>");
            dialogue = dialogue.Replace("*hle*", "</color>");
            dialogue = dialogue.Replace("*b*", "<size=100>");
            dialogue = dialogue.Replace("*be*", "</size>");

            // Tildes are only stripped, since no typing happens on this path and so no pauses are
            // needed.
            for (int i2 = 0; i2 < dialogue.Length; i2++) {
                if (dialogue[i2] == '~') {
                    // THIS WILL REMOVE THE TILDE PAUSES
                    dialogue = dialogue.Remove(i2, 1);
                }
            }

            mDialogueText.SetText(dialogue);
            // The full string length, tags included, is never less than the visible character
            // count, so everything shows.
            mDialogueText.maxVisibleCharacters = dialogue.Length;

            // final npc so replace where if necessary
            if (string.IsNullOrEmpty(n.NPC)) {
                // Only when the calling NPC speaks are the cancel length and closed face updated
                // to this node; for other speakers they keep their earlier values.
                mDialoguePanel.GetComponent<Image>().DOColor(i.dialogueColor, 0.25f);
                mDialogueChars = n.DialogueText.Length;
                mBaseFace = i.face;
            }

            // check for options, if none exist, set state to continue typing, if not, then update colors and options list
            if (mInJumpNode == false) {
                // Same ending as CancelDialogue: options straight away, or OptionState for a node
                // with none.
                mPlayer.SetPlayerState(PlayerState.NullState);
                StartCoroutine(ShowOptions());
            } else {
                mPlayer.SetPlayerState(PlayerState.OptionState);
            }
        }
        #endregion

        #region Options
        public void UpdateOptionsPanel(DialogueTreeKG2.DialogueOption[] o) {
            // Just stores the array and flags a node with no options; RefreshOptions does the
            // drawing.
            mDialogueOptions = o;
            if (o.Length == 0) {
                mInJumpNode = true;
            } else {
                mInJumpNode = false;
            }
        }

        public void RefreshOptions() {
            // Slot i shows option i when it exists and passes its checks, with the box colour,
            // action icon, text and any money cost. Slots that fail a check or have no option get
            // empty text.
            for (int i = 0; i < 6; i++) {
                if (i < mDialogueOptions.Length) {
                    // Selectable only if the required flag is held, the blocking flag is not, and
                    // the item is owned. Because && short-circuits, CheckOptionItem and its icon
                    // update run only when both flag checks pass.
                    mOptions[i].SetSelectable(CheckOptionFlag(mDialogueOptions[i].Flag) && CheckOptionBlockFlag(mDialogueOptions[i].BlockFlag) && CheckOptionItem(i, mDialogueOptions[i].ItemToUse));
                    if (mOptions[i].selectable.interactable) {
                        mOptions[i].SetColor(mDialoguePanel.GetComponent<Image>().color);
                        // Called after CheckOptionItem, so for an option that has a money cost the
                        // money icon replaces any item icon.
                        CheckOptionMoney(i);
                        mOptions[i].actionIcon.enabled = mDialogueOptions[i].UsesAction;
                        mOptions[i].optionText.text = mDialogueOptions[i].OptionText;
                        // A cost is appended to the text, e.g. MoneyLock 5 gives "Pay (-$5.00)"
                        // for the text "Pay".
                        if (mDialogueOptions[i].MoneyLock > 0) {
                            mOptions[i].optionText.text += " (-" + mDialogueOptions[i].MoneyLock.ToString("c2", ci) + ")";
                        }
                    } else {
                        mOptions[i].optionText.text = "";
                    }
                } else {
                    // Slots beyond the options array are disabled and blank.
                    mOptions[i].selectable.interactable = false;
                    mOptions[i].optionText.text = "";
                }
            }
        }

        private void CheckOptionMoney(int x) {
            // Shows the money icon only for a positive cost; otherwise the icon is left as
            // CheckOptionItem set it.
            if (mDialogueOptions[x].MoneyLock > 0) {
                mOptions[x].itemIcon.enabled = true;
                mOptions[x].itemIcon.sprite = moneyIcon;
            }
        }

        private bool CheckOptionFlag(Flag flag) {
            // IF THE FLAG IS NONE OR THE PLAYER HAS THE FLAG, RETURN TRUE, IF THEY DONT HAVE THE FLAG AND THERE IS A FLAG, RETURN FALSE
            if (flag == Flag.None || EnvironmentController.Instance.ContainsFlag(flag)) {
                return true;
            } else {
                return false;
            }
        }

        private bool CheckOptionBlockFlag(Flag flag) {
            // IF THE FLAG IS NONE OR THE PLAYER DOESNT HAVE THE FLAG, RETURN TRUE, IF THEY HAVE THE FLAG, RETURN FALSE
            if (flag == Flag.None || !EnvironmentController.Instance.ContainsFlag(flag)) {
                return true;
            } else {
                return false;
            }
        }

        private bool CheckOptionItem(int x, Item i) {
            // Also sets the slot's item icon: hidden when no item is needed or the item is
            // missing, and the item's sprite when it is held.
            if (i == Item.None) {
                mOptions[x].itemIcon.enabled = false;
                return true;
            } else {
                bool flag1 = EnvironmentController.Instance.HasItem(i);
                if (flag1) {
                    mOptions[x].itemIcon.enabled = true;
                    mOptions[x].itemIcon.sprite = EnvironmentController.Instance.GetItemSprite(i);
                    return flag1; 
                } else {
                    mOptions[x].itemIcon.enabled = false;
                    return flag1;
                }
            }
        }

        public void CollapseDialogue() {
            // Runs HideOptions with the dialogue box closed as well.
            StartCoroutine(HideOptions(true));
        }

        public IEnumerator ShowOptions() {
            // Waits only while options are already out and the box is not at full scale; otherwise
            // it goes on at once.
            while (mDialoguePanel.localScale != Vector3.one && mOptionsOut == true) {
                yield return null;
            }

            RefreshOptions();

            // NullState for the 0.15-second gap so input does nothing until the options are marked
            // out and selectable.
            mPlayer.SetPlayerState(PlayerState.NullState);
            yield return new WaitForSeconds(0.15f);
            
            mOptionsOut = true;

            // Run after mOptionsOut is set, because ResetOptionSelectable does nothing while it is
            // false.
            ResetOptionSelectable();
            mOptions[0].transform.parent.GetComponent<CanvasGroup>().blocksRaycasts = true;
            mPlayer.SetPlayerState(PlayerState.OptionState);
        }

        public void ResetOptionSelectable() {
            if (mOptionsOut == true) {
                // Selects the first interactable slot; setting i to 7 ends the loop after that
                // one.
                for (int i = 0; i < 6; i++) {
                    if (mOptions[i].selectable.interactable == true) {
                        EventSystem.current.SetSelectedGameObject(mOptions[i].gameObject);
                        i = 7;
                   }
                }
            }
        }

        public IEnumerator HideOptions(bool closeDialogue) {
            // Raycasts are blocked and all six slots disabled at once, so no second choice can be
            // made while they hide.
            mOptions[0].transform.parent.GetComponent<CanvasGroup>().blocksRaycasts = false;
            PlaySoundEffect("Confirm");
            for (int i = 5; i >= 0; i--) {
                mOptions[i].selectable.interactable = false;
            }

            // Closing shrinks the box over 0.2 seconds and after 0.25 seconds returns the player
            // to WalkState, unless the player is animating, dead, or a room change is under way.
            if (closeDialogue) {
                mDialoguePanel.DOScale(0f, 0.2f).SetEase(Ease.InBack);
                yield return new WaitForSeconds(0.25f);
                if (mPlayer.GetPlayerState() != PlayerState.AnimState && mPlayer.GetPlayerState() != PlayerState.DeadState && !EnvironmentController.Instance.changing) {
                    mPlayer.SetPlayerState(PlayerState.WalkState);
                }
            } else {
                // Without closing, only the options go away: after 0.2 seconds they are marked as
                // no longer out, which stops the selection handling in Update.
                yield return new WaitForSeconds(0.2f);
                mOptionsOut = false;
            }
        }

        // if the player is open or spams escape, it's why I need this, as an in-between or something
        public void CloseAllForReset() {
            // Stops every coroutine on this component, including typing, option display and
            // delayed deaths, then shrinks every slot and the dialogue box to zero. The zero scale
            // makes the next dialogue pop the box open again.
            StopAllCoroutines();
            for (int i = 5; i >= 0; i--) {
                mOptions[i].selectable.interactable = false;
                mOptions[i].rectTransform.DOKill();
                mOptions[i].rectTransform.DOScale(0f, 0.2f).SetEase(Ease.InBack);
            }
            mDialoguePanel.DOScale(0f, 0.2f).SetEase(Ease.InBack);
        }

        public void SetCurrentOption(int x) {
            // only do shit if the options are out andw e are selecting other options
            if (mOptionsOut == true) {
                // Ignored unless options are out, so selection changes while they are hidden move
                // nothing.
                currentOption = x;
                // The first call after StartDialogue only clears mFirstPop without a sound; later
                // calls play the pop.
                if (mFirstPop == false) {
                    PlaySoundEffect("DialoguePop");
                } else {
                    mFirstPop = (false);
                }
            }
        }
        #endregion
    }
}
