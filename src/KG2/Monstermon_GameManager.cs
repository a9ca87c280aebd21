/*
 * Runs one match of a two-player card game against a computer opponent, driving the match through
 * chained coroutines where each stage starts the next. Setup loads two ten-card decks, shuffles
 * them, fills mana and three-card hands, and then alternates turns. On each turn the acting side
 * plays a card whose action moves to the centre, and the other side may answer with a reaction
 * that sets totalBlock. A Resolve…Action coroutine then applies damage and side effects, discards
 * the card, refills the emptied hand slots and starts the next turn or the result screen. Shared
 * flags such as isPlayerTurn, playerReacting, playingCard and passingTurn decide which button
 * presses count at each stage, and an eight-step tutorial can run before the first match.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Rewired;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using DG.Tweening;

namespace KG2{
    /// <summary>
    /// Holds the whole match state in fields. Hands are fixed arrays of three where a null entry
    /// marks an empty slot, decks are lists drawn from their last index, and each side's GameObject
    /// arrays are indexed in parallel with its hand and mana values.
    /// </summary>
    public class Monstermon_GameManager : MonoBehaviour
    {
        /// <summary>
        /// Input source for player 0. It is polled every frame for navigation axes and the Pause
        /// button.
        /// </summary>
        Player rewiredPlayer;
        public GameObject[] playerHandObj = new GameObject[3];
        public GameObject[] opponentHandObj = new GameObject[3];
        /// <summary>
        /// One orb object per mana point. Orb i is shown while that side's mana is greater than i,
        /// which makes the cap of five match the array length.
        /// </summary>
        public GameObject[] playerManaObj = new GameObject[5];
        public GameObject[] opponentManaObj = new GameObject[5];
        public GameObject bTutorialConfirm, menuQuit, bResume;
        /// <summary>
        /// Panel tints for the result screen: Defeat uses colorRed and Victory uses colorYellow.
        /// </summary>
        Color colorRed = new Color(111f/255f,37f/255f,52f/255f,1f);
        Color colorYellow = new Color(200f/255f,143f/255f,59f/255f,1f);
        List<Monstermon> playerDeck = new List<Monstermon>();
        List<Monstermon> opponentDeck = new List<Monstermon>();
        /// <summary>
        /// Card data behind the hand objects. A slot becomes null the moment its card is played and
        /// gets a value again only when DrawPlayerCard or DrawOpponentCard fills it from a
        /// non-empty deck.
        /// </summary>
        Monstermon[] playerHand = new Monstermon[3];
        Monstermon[] opponentHand = new Monstermon[3];

        public Image previewCard;
        public GameObject menuTutorial;
        public GameObject tutorialArrow;
        public TMP_Text txtTutorial, txtTutorialConfirm;
        public AudioClip audioBlock;
        public TMP_Text txtBlock;
        public GameObject blockObj, passManaObj;
        public TMP_Text txtPass;
        public Image panelResult;
        public GameObject bDone;
        /// <summary>
        /// Static, so the result is shared by every instance and outlives this component. It is set
        /// false when the board is set up and on defeat, and true on victory.
        /// </summary>
        public static bool monstermonVictory;
        public TMP_Text txtResultDesc, txtResult;
        public GameObject menuResult, damagePop;
        public TMP_Text txtDamagePop;
        public AudioClip audioHeal, audioPlayCard, audioAttack, audioMana, audioDrawCard;
        public TMP_Text txtAnnounceTurn;
        public GameObject announceTurnObj, buttonPass, opponentDiscardObj, playerDiscardObj;
        public EventSystem eventSystem;
        public GameObject playerHeart, opponentHeart;
        public Animation opponentHeartAnim, playerHeartAnim;
        public TMP_Text txtOpponentThinking;
        public GameObject opponentThinkingObj, playerDeckObj, opponentDeckObj, actionCardObj, reactionCardObj;
        public TMP_Text txtPlayerDeckCount, txtOpponentDeckCount, txtPlayerHP, txtOpponentHP;
        public Sprite cardBack;
        public Sprite[] cardSprite;

        /// <summary>
        /// Set true when the opponent commits a reaction and false when it declines.
        /// </summary>
        bool opponentReacting;
        /// <summary>
        /// playerDiscardCard and opponentDiscardCard are the top of each discard pile and are read
        /// by the discard-colour conditions. actionCard is the card in the centre being resolved,
        /// and reactionCard is the card answering it.
        /// </summary>
        Monstermon playerDiscardCard, opponentDiscardCard, actionCard, reactionCard;
        /// <summary>
        /// HP is kept within 0–10: heals cap at 10 and damage floors at 0. Mana gains cap at 5, and
        /// subtractions rely on callers having checked the cost first.
        /// </summary>
        int playerMana, opponentMana, playerHP, opponentHP;
        string opponentName;
        bool isPlayerTurn, playingCard;
        /// <summary>
        /// Hand slot each side last emptied, so the resolve coroutines know which slot to refill
        /// from the deck.
        /// </summary>
        int lastPlayerSlotPlayed, lastOpponentSlotPlayed;
        AudioSource audioSource;
        bool playerReacting;
        /// <summary>
        /// Result of the current reaction, read when an action resolves. 0 means no reaction, -1
        /// reflects the damage back at the card's owner, 99 blocks it completely and skips the
        /// swap, heal and mana-on-discard effects, and any other value is subtracted from the
        /// damage.
        /// </summary>
        int totalBlock;
        /// <summary>
        /// Guards the Pass button against a second press. It is set when a pass is accepted and
        /// cleared again in PlayerTurn2 and PlayerReaction.
        /// </summary>
        bool passingTurn;
        int tempCounter;
        int tutorialStep;
        bool playedTutorial;

        /// <summary>
        /// True while any of the three overlay menus is visible. Update uses it to send stick input
        /// to the menu instead of the hand.
        /// </summary>
        bool menuOpen { get { return menuTutorial.activeSelf || menuResult.activeSelf || menuQuit.activeSelf; } }

        /// <summary>
        /// Throttle for SelectCardInHand. It is set when Update calls that method and cleared 0.1 s
        /// later by EnableSelectCardInHand, so a held stick does not re-run the selection every
        /// frame.
        /// </summary>
        bool selectingCardInHand;

        /// <summary>
        /// Entry point of the scene. It binds input and the UI event system, then either starts the
        /// tutorial or loads the decks and sets up the board straight away.
        /// </summary>
        void Awake(){
            rewiredPlayer = ReInput.players.GetPlayer(0);
            Time.timeScale = 1f;

            audioSource = GetComponent<AudioSource>();
            // Both the static current event system and the field point at the object found by that
            // name, so every SetSelectedGameObject call in this class drives the same
            // controller-aware event system.
            EventSystem.current = GameObject.Find("Rewired Event System").GetComponent<EventSystem>();
            eventSystem = GameObject.Find("Rewired Event System").GetComponent<EventSystem>();

            if(AudioController.instance)
                GameObject.Find("MonstermonMusic").GetComponent<AudioSource>().volume = AudioController.instance.GetMusicVolume();

            // playedTutorial starts false and is read from the save file only when the environment
            // controller instance exists.
            if(EnvironmentController.Instance)
                playedTutorial = EnvironmentController.Instance.saveFile.playedMonstermonTutorial;

            if(!playedTutorial){
                // The save flag is written when the tutorial begins, not when it ends, so it is
                // recorded even if the eight steps are not completed.
                EnvironmentController.Instance.saveFile.SetPlayedMonstermonTutorial();
                tutorialStep = 1;

                menuTutorial.SetActive(true);
                // Pass stays unclickable during the tutorial. ConfirmTutorial makes it
                // interactable again after the last step.
                buttonPass.GetComponent<Button>().interactable = false;
                Tutorial();
            }
            else{
                LoadSampleGame();
                InitializeGameBoard();
            }
        }

        /// <summary>
        /// Shows the text for tutorialStep and points the arrow at one part of the preview card.
        /// Steps 2–5 move the arrow to the name, type, Action and Reaction areas in the order the
        /// texts describe them. Step 6 hides the arrow and the preview, and steps 7 and 8 keep the
        /// preview hidden.
        /// </summary>
        void Tutorial(){
            txtTutorial.text = GetTutorialText(tutorialStep);
            txtTutorialConfirm.text = GetTutorialConfirmText(tutorialStep);

            switch(tutorialStep){
                case 1:
                    previewCard.sprite = cardBack;
                    break;
                case 2:
                    tutorialArrow.GetComponent<RectTransform>().localPosition = new Vector3(-645,213,0);
                    tutorialArrow.SetActive(true);
                    // Card sprites are indexed by card id minus one everywhere in this class, so
                    // index 0 is the id-1 card that step 4's text describes.
                    previewCard.sprite = cardSprite[0];
                    break;
                case 3:
                    tutorialArrow.GetComponent<RectTransform>().localPosition = new Vector3(-623,173,0);
                    break;
                case 4:
                    tutorialArrow.GetComponent<RectTransform>().localPosition = new Vector3(-706,-120,0);
                    break;
                case 5:
                    tutorialArrow.GetComponent<RectTransform>().localPosition = new Vector3(-706,-201,0);
                    break;
                case 6:
                    tutorialArrow.SetActive(false);
                    previewCard.gameObject.SetActive(false);
                    break;
                case 7:
                    previewCard.gameObject.SetActive(false);
                    break;
                case 8:
                    previewCard.gameObject.SetActive(false);
                    break;
            }

            eventSystem.SetSelectedGameObject(bTutorialConfirm);
        }

        /// <summary>
        /// Called by the confirm button. It hides the button, plays a sound and advances one step.
        /// After step 8 it closes the tutorial and starts the real match; otherwise it shows the
        /// next step.
        /// </summary>
        public void ConfirmTutorial(){
            bTutorialConfirm.SetActive(false);
            audioSource.PlayOneShot(audioPlayCard);
            tutorialStep++;

            if(tutorialStep > 8){
                playedTutorial = true;
                menuTutorial.SetActive(false);

                buttonPass.GetComponent<Button>().interactable = true;
                LoadSampleGame();
                InitializeGameBoard();
            }
            else{
                Tutorial();
            }

            // The confirm button stays hidden for 0.4 s after every press, so presses during that
            // window cannot advance more than one step.
            StartCoroutine(EnableTutorialButton());
        }

        IEnumerator EnableTutorialButton(){
            yield return new WaitForSeconds(0.4f);
            bTutorialConfirm.SetActive(true);
            eventSystem.SetSelectedGameObject(bTutorialConfirm);
        }

        /// <summary>
        /// Maps a step number 1–8 to its explanation. Any other number returns an empty string.
        /// </summary>
        string GetTutorialText(int a){
            string s = "";

            switch(a){
                case 1:
                    s = "Monstermon is a simple and fast paced card game! Try to defeat your opponent by reducing their Health Points to 0.";
                    break;
                case 2:
                    s = "This is the Monstermon's name.";
                    break;
                case 3:
                    s = "This is the Monstermon's type. This doesn't have any effect in the game, it's just for flavor!";
                    break;
                case 4:
                    s = "This is the Monstermon's Action. For 1 Mana, Celestial Slug will deal 2 damage to your opponent!";
                    break;
                case 5:
                    s = "This is the Monstermon's Reaction. You may play Reactions when your opponent plays a Monstermon on their turn. Reactions also cost mana, so be careful!";
                    break;
                case 6:
                    s = "These blue orbs are your Mana, which you use to play Actions and Reactions. At the start of your turn, you will gain 1, but you can only have a max of 5.";
                    break;
                case 7:
                    s = "During your turn you may Pass instead of playing a card to gain 1 additional Mana for a future turn!";
                    break;
                case 8:
                    s = "Now it's time to play! There are many Monstermon with interesting Actions and Reactions to discover. Good luck!";
                    break;
            }

            return s;
        }

        /// <summary>
        /// Button caption for each tutorial step, paired with GetTutorialText by the same step
        /// number. Steps outside 1–8 give an empty caption.
        /// </summary>
        string GetTutorialConfirmText(int a){
            string s = "";

            switch(a){
                case 1:
                    s = "Okay.";
                    break;
                case 2:
                    s = "Got it.";
                    break;
                case 3:
                    s = "Neat!";
                    break;
                case 4:
                    s = "Okay.";
                    break;
                case 5:
                    s = "OKAY.";
                    break;
                case 6:
                    s = "YES.";
                    break;
                case 7:
                    s = "I UNDERSTAND!";
                    break;
                case 8:
                    s = "PLAY!";
                    break;
            }

            return s;
        }

        /// <summary>
        /// Per-frame input handling. Stick movement restores lost focus, either to the open menu's
        /// button or to the first card in hand, and Pause toggles the quit menu except while the
        /// tutorial or result menu is up.
        /// </summary>
        void Update(){

            if (rewiredPlayer.GetAxis("Horizontal") != 0 || rewiredPlayer.GetAxis("Vertical") != 0 ) {
                if(menuOpen){
                    // The quit menu is refocused only when focus is lost, so moving between its
                    // own buttons is not overridden. The tutorial has a single button and is
                    // refocused on every input.
                    if(menuQuit.activeSelf){
                        if(eventSystem.currentSelectedGameObject == null){
                            eventSystem.SetSelectedGameObject(bResume);
                        }
                    }
                    else if(menuTutorial.activeSelf){
                        eventSystem.SetSelectedGameObject(bTutorialConfirm);
                    }
                    else if(menuResult){
                        eventSystem.SetSelectedGameObject(bDone);
                    }
                }
                else{
                    // With no menu open and nothing focused, the first stick input focuses a hand
                    // card. The throttle flag stops repeats until 0.1 s have passed.
                    if(eventSystem.currentSelectedGameObject == null && !selectingCardInHand){
                        selectingCardInHand = true;
                        SelectCardInHand();
                    }
                }
            }

            if(rewiredPlayer.GetButtonDown("Pause")){
                if(!menuTutorial.activeSelf && !menuResult.activeSelf){
                    if(menuQuit.activeSelf){
                        ResumePlaying();
                    }
                    else{
                        menuQuit.SetActive(true);
                        eventSystem.SetSelectedGameObject(bResume);
                    }
                }
                else
                    print("no pausing during tutorial or result");
            }
        }

        void LoadGameData(){

        }

        /// <summary>
        /// Resets both sides to 10 HP and 5 mana, hides every board element and shuffles both
        /// decks, then starts the dealing animation. LoadSampleGame must run first, because
        /// ShuffleDeck removes ten cards from each deck list.
        /// </summary>
        public void InitializeGameBoard(){
            monstermonVictory = false;

            opponentThinkingObj.SetActive(false);
            playerHP = 10;
            opponentHP = 10;
            playerMana = 5;
            opponentMana = 5;

            // The counts are shown before shuffling. For a ten-card deck they stay the same, since
            // ShuffleDeck returns exactly ten cards.
            txtPlayerDeckCount.text = playerDeck.Count.ToString();
            txtOpponentDeckCount.text = opponentDeck.Count.ToString();

            damagePop.SetActive(false);
            actionCardObj.SetActive(false);
            reactionCardObj.SetActive(false);
            playerDiscardObj.SetActive(false);
            opponentDiscardObj.SetActive(false);
            buttonPass.SetActive(false);

            ShufflePlayerDeck();
            ShuffleOpponentDeck();

            // One loop covers the five mana orbs, and the i < 3 check reuses it for the three hand
            // slots.
            for(int i = 0; i < 5; i++){
                playerManaObj[i].SetActive(false);
                opponentManaObj[i].SetActive(false);
                if(i < 3){
                    playerHandObj[i].SetActive(false);
                    opponentHandObj[i].SetActive(false);
                }
            }

            txtPlayerHP.text = playerHP.ToString();
            txtOpponentHP.text = opponentHP.ToString();

            StartCoroutine(ShowStartingHands());
        }

        /// <summary>
        /// Deals the opening state with short pauses: five mana orbs for both sides, three player
        /// cards, then three opponent cards. It always hands the first turn to the player. Both
        /// sides start at full mana, so PlayerTurn2 gives no mana on the first turn and does not
        /// show Pass.
        /// </summary>
        IEnumerator ShowStartingHands(){
            yield return new WaitForSeconds(0.2f);
            for(int i = 0; i < 5; i++){
                audioSource.PlayOneShot(audioMana);
                playerManaObj[i].SetActive(true);
                opponentManaObj[i].SetActive(true);
                yield return new WaitForSeconds(0.15f);
            }
            for(int i = 0; i < 3; i++){
                DrawPlayerCard(i);
                yield return new WaitForSeconds(0.15f);
            }
            for(int i = 0; i < 3; i++){
                DrawOpponentCard(i);
                yield return new WaitForSeconds(0.15f);
            }

            PlayerTurn();
        }

        /// <summary>
        /// Slides a drawn card to its hand slot by up to 50 units every 0.01 s. MoveTowards lands
        /// exactly on the target on the last step, so the equality test ends the loop. For example,
        /// a card 460 units away takes ten steps: nine of 50 and a final one of 10.
        /// </summary>
        IEnumerator MovePlayerCardToHand(GameObject obj, int i){
            Vector3[] handPos = new Vector3[]{
                new Vector3(-230,0,0),
                new Vector3(0,0,0),
                new Vector3(230,0,0)
            };

            while(obj.transform.localPosition != handPos[i]){
                obj.transform.localPosition = Vector3.MoveTowards(obj.transform.localPosition, handPos[i], 50f);
                yield return new WaitForSeconds(0.01f);
            }
        }

        /// <summary>
        /// Same slide for the opponent's hand, with slots 215 units apart and 20 units lower than
        /// the player's.
        /// </summary>
        IEnumerator MoveOpponentCardToHand(GameObject obj, int i){
            Vector3[] handPos = new Vector3[]{
                new Vector3(-215,-20,0),
                new Vector3(0,-20,0),
                new Vector3(215,-20,0)
            };

            while(obj.transform.localPosition != handPos[i]){
                obj.transform.localPosition = Vector3.MoveTowards(obj.transform.localPosition, handPos[i], 50f);
                yield return new WaitForSeconds(0.01f);
            }
        }

        /// <summary>
        /// Starts the player's turn, or ends the match as a defeat when all three player slots are
        /// empty and the player has nothing to play. The turn banner shows at once, and PlayerTurn2
        /// continues after a short delay.
        /// </summary>
        void PlayerTurn(){

            int emptyCount = 0;
            for(int i =0; i < 3; i++){
                if(playerHand[i] == null)
                    emptyCount++;
            }

            if(emptyCount == 3){
                StartCoroutine(Defeat());
            }
            else{
                print("PlayerTurn");
                announceTurnObj.SetActive(true);
                announceTurnObj.GetComponent<Animation>().Play();
                txtAnnounceTurn.text = "Your Turn";

                StartCoroutine(PlayerTurn2());
            }
        }

        /// <summary>
        /// Plays the heal sound, adds HP and caps it at 10. For example, 7 HP healed by 4 becomes
        /// 10, not 11.
        /// </summary>
        void HealPlayerHP(int a){
            audioSource.PlayOneShot(audioHeal);
            playerHP += a;
            if(playerHP > 10){
                playerHP = 10;
            }

            RefreshPlayerHP();
        }

        void HealOpponentHP(int a){
            audioSource.PlayOneShot(audioHeal);
            opponentHP += a;
            if(opponentHP > 10){
                opponentHP = 10;
            }

            RefreshOpponentHP();
        }

        void RefreshPlayerHP(){
            txtPlayerHP.text = playerHP.ToString();
        }

        void RefreshOpponentHP(){
            txtOpponentHP.text = opponentHP.ToString();
        }

        /// <summary>
        /// Adds mana, caps it at 5 and redraws the orbs. For example, 3 mana plus the 3 from a
        /// mana-on-discard effect gives 5.
        /// </summary>
        void GainPlayerMana(int a){
            audioSource.PlayOneShot(audioMana);
            playerMana += a;
            if(playerMana > 5){
                playerMana = 5;
            }

            RefreshPlayerMana();
        }

        void GainOpponentMana(int a){
            audioSource.PlayOneShot(audioMana);
            opponentMana += a;
            if(opponentMana > 5){
                opponentMana = 5;
            }

            RefreshOpponentMana();
        }

        /// <summary>
        /// Focuses the leftmost visible hand card, but only when nothing is focused and the player
        /// may act, either on their own turn or while reacting. It always schedules the throttle
        /// reset, even when it selects nothing.
        /// </summary>
        void SelectCardInHand(){
            print("SelectCardInHand");
            

            if(eventSystem.currentSelectedGameObject == null){
                if(isPlayerTurn || playerReacting){
                    for(int i = 0; i < 3; i++){
                        if(playerHandObj[i].activeSelf){
                            eventSystem.SetSelectedGameObject(playerHandObj[i]);
                            break;
                        }
                    }
                }
            }

            StartCoroutine(EnableSelectCardInHand());
        }

        IEnumerator EnableSelectCardInHand(){
            yield return new WaitForSeconds(0.1f);
            selectingCardInHand = false;
        }

        /// <summary>
        /// Opens the player's turn after a 0.4 s pause and releases the playingCard and passingTurn
        /// locks. Below full mana the player gains one mana and Pass is shown and focused. At full
        /// mana Pass is not shown here, and focus goes to a hand card instead.
        /// </summary>
        IEnumerator PlayerTurn2(){
            yield return new WaitForSeconds(0.4f);
            isPlayerTurn = true;
            playingCard = false;
            passingTurn = false;

            if(playerMana < 5){
                GainPlayerMana(1);

                print("it's on");
                buttonPass.SetActive(true);
                eventSystem.SetSelectedGameObject(buttonPass);

                txtPass.text = "Pass +1";
                passManaObj.SetActive(true);
            }
            else{
                eventSystem.SetSelectedGameObject(null);

                SelectCardInHand();
            }
        }

        /// <summary>
        /// Runs the computer's turn. It ends the match as a victory if the opponent's hand is
        /// empty. Otherwise the opponent gains a mana below 5 and then tries to play an affordable
        /// card, starting from a random slot and vetoing situational cards by simple rules. It
        /// passes if nothing qualifies and it is not at full mana; at full mana it must play
        /// something.
        /// </summary>
        IEnumerator OpponentTurn(){
            int emptyCount = 0;
            for(int i =0; i < 3; i++){
                if(opponentHand[i] == null)
                    emptyCount++;
            }

            if(emptyCount == 3){
                StartCoroutine(Victory());
            }
            else{
                print("OpponentTurn");
                opponentThinkingObj.SetActive(false);
                announceTurnObj.SetActive(true);
                announceTurnObj.GetComponent<Animation>().Play();
                txtAnnounceTurn.text = opponentName+"'s Turn";

                yield return new WaitForSeconds(0.4f);

                if(opponentMana < 5){
                    GainOpponentMana(1);
                }

                isPlayerTurn = false;
                playingCard = false;

                yield return new WaitForSeconds(1f);
                opponentThinkingObj.SetActive(false);

                // Local counter of slots tried. It hides the field of the same name inside this
                // method.
                int tempCounter = 0;
                // The integer overload excludes the upper bound, so the starting slot is 0, 1 or
                // 2.
                int randomCard = Random.Range(0,3);
                bool willUseCard = false;

                while(tempCounter < 3){
                    tempCounter++;

                    // A slot is considered only if it holds a card whose action costs no more than
                    // the opponent's current mana. The rules below can still veto it.
                    if(opponentHand[randomCard] != null && opponentHand[randomCard].action.cost <= opponentMana){
                        willUseCard = true;
                        //exceptions
                        if(opponentHand[randomCard].action.condition != null){
                            // A HP swap is only worth it when behind. For example, opponent 4 HP
                            // against player 9 HP allows the play, while 6 against 6 vetoes it.
                            if(opponentHand[randomCard].action.condition[0] == "SwapHP" && opponentHP >= playerHP){
                                willUseCard = false;
                            }

                            else if(opponentHand[randomCard].action.condition[0] == "SwapMana" && opponentMana >= playerMana){
                                willUseCard = false;
                            }

                            else if(opponentHand[randomCard].action.condition[0] == "Mana_Discard"){
                                if(opponentMana >= 4){
                                    willUseCard = false;
                                }

                                if(opponentDiscardCard == null)
                                    willUseCard = false;
                                else if(opponentHand[randomCard].action.id == 24){
                                    if(opponentDiscardCard.color != "Red")
                                        willUseCard = false;
                                }
                                else if(opponentHand[randomCard].action.id == 25){
                                    if(opponentDiscardCard.color != "Blue")
                                        willUseCard = false;
                                }
                                else if(opponentHand[randomCard].action.id == 26){
                                    if(opponentDiscardCard.color != "Green")
                                        willUseCard = false;
                                }
                            }
                            else if(opponentHand[randomCard].action.condition[0] == "Heal"){
                                if(opponentHP >= 8){
                                    willUseCard = false;
                                }
                                if(opponentDiscardCard == null)
                                    willUseCard = false;
                                else if(opponentHand[randomCard].action.id == 18){
                                    if(opponentDiscardCard.color != "Red")
                                        willUseCard = false;
                                }
                                else if(opponentHand[randomCard].action.id == 19){
                                    if(opponentDiscardCard.color != "Blue")
                                        willUseCard = false;
                                }
                                else if(opponentHand[randomCard].action.id == 20){
                                    if(opponentDiscardCard.color != "Green")
                                        willUseCard = false;
                                }
                            }

                        }

                        print("willUseCard: "+willUseCard);
                        print("opponentHand[randomCard]: "+opponentHand[randomCard].name);

                        if(willUseCard){
                            if(opponentHand[randomCard] == null){
                                willUseCard = false;
                            }
                        }

                        if(willUseCard){
                            // Commits the play: it pays the cost, records the slot and moves the
                            // card into the centre. It then hands control to PlayerReaction and
                            // leaves the loop, and this coroutine ends while the flow waits for
                            // SelectCard or PassTurn.
                            SubtractOpponentMana(opponentHand[randomCard].action.cost);

                            lastOpponentSlotPlayed = randomCard;
                            actionCard = opponentHand[randomCard];
                            // The centre card is parked far off-screen while it is activated and
                            // filled with the new card's data, and then placed over the hand slot
                            // it leaves.
                            actionCardObj.transform.position = new Vector3(9999,9999,9999);
                            actionCardObj.SetActive(true);
                            // RefreshCardInfo is sent by name with the card and its sprite. The
                            // sprite comes from index id - 1, so ids 1–50 use sprites 0–49.
                            actionCardObj.SendMessage("RefreshCardInfo", new MonstermonInfo(actionCard, cardSprite[actionCard.id-1]));
                            actionCardObj.transform.position = opponentHandObj[randomCard].transform.position;
                            opponentHandObj[randomCard].SetActive(false);
                            opponentHand[randomCard] = null;

                            audioSource.PlayOneShot(audioPlayCard);

                            while(actionCardObj.transform.localPosition != new Vector3(0,78,0)){
                                actionCardObj.transform.localPosition = Vector3.MoveTowards(
                                    actionCardObj.transform.localPosition, 
                                    new Vector3(0,78,0), 
                                    30
                                );
                                yield return new WaitForSeconds(0.01f);
                            }

                            StartCoroutine(PlayerReaction());

                            break;
                        }

                        else{
                            print("Will Not Use Card.");
                        }
                    }


                    // Wraps around the three slots. For example, a random start at 1 checks slots
                    // 1, 2, then 0.
                    randomCard++;
                    if(randomCard > 2)
                        randomCard = 0;
                }


                // tempCounter reaches 3 even when the third slot tried is played, so willUseCard
                // is what tells a real decline apart from a play on the last try.
                if(tempCounter == 3 && !willUseCard){
                    print("Opponent Preferred to not play a card.");

                    // Passing grants mana, so the opponent passes only below full mana. At 5 mana
                    // it is forced to play.
                    if(opponentMana < 5){
                        OpponentPassTurn();
                    }
                    else{
                        // Forced play scans from slot 0 and takes the first real card (id not 0).
                        // Costs are not checked here; at 5 mana every action built by GetAction
                        // costs 5 or less. The card rests slightly lower, at (0,54), than a normal
                        // play.
                        print("OPPONENT FORCED to play a card.");

                        randomCard = 0;

                        while(true){
                            // With no deck and no hand left, the opponent cannot play, and the
                            // player is awarded the victory.
                            if(opponentDeck.Count == 0 &&
                                opponentHand[0] == null && opponentHand[1] == null && opponentHand[2] == null        
                            ){
                                StartCoroutine(Victory());
                                break;
                            }
                            else if(opponentHand[randomCard] != null &&
                                opponentHand[randomCard].id != 0
                            ){
                                print("Will Use Card! tempCounter: "+tempCounter);
                                SubtractOpponentMana(opponentHand[randomCard].action.cost);

                                lastOpponentSlotPlayed = randomCard;
                                actionCard = opponentHand[randomCard];
                                actionCardObj.transform.position = new Vector3(9999,9999,9999);
                                actionCardObj.SetActive(true);
                                actionCardObj.SendMessage("RefreshCardInfo", new MonstermonInfo(actionCard, cardSprite[actionCard.id-1]));
                                actionCardObj.transform.position = opponentHandObj[randomCard].transform.position;
                                opponentHandObj[randomCard].SetActive(false);
                                opponentHand[randomCard] = null;

                                audioSource.PlayOneShot(audioPlayCard);

                                while(actionCardObj.transform.localPosition != new Vector3(0,54,0)){
                                    actionCardObj.transform.localPosition = Vector3.MoveTowards(
                                        actionCardObj.transform.localPosition, 
                                        new Vector3(0,54,0), 
                                        30
                                    );
                                    yield return new WaitForSeconds(0.01f);
                                }

                                StartCoroutine(PlayerReaction());
                                break;
                            }

                            randomCard++;
                            if(randomCard > 2)
                                randomCard = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The opponent gains one more mana on top of the one gained at the start of its turn, and
        /// the turn returns to the player with no reaction pending. For example, 3 mana at the
        /// start of its turn becomes 4, and passing brings it to 5.
        /// </summary>
        void OpponentPassTurn(){
            print("OpponentPassTurn");

            GainOpponentMana(1);
            playerReacting = false;
            totalBlock = 0;
            
            PlayerTurn();
        }

        void ShufflePlayerDeck(){
            playerDeck = ShuffleDeck(playerDeck);
        }

        void ShuffleOpponentDeck(){
            opponentDeck = ShuffleDeck(opponentDeck);
        }

        /// <summary>
        /// Builds a new list by taking ten random cards out of deck, removing each one from the
        /// input list. The input must hold at least ten cards; with exactly ten it ends up empty.
        /// With more than ten, the leftovers stay in the input list and are not in the result.
        /// </summary>
        public List<Monstermon> ShuffleDeck(List<Monstermon> deck){
            List<Monstermon> tempDeck = new List<Monstermon>();

            for(int i = 0; i < 10; i++){
                // The integer Random.Range excludes the upper bound, so every index from 0 to
                // Count - 1 can be chosen.
                int randomCard = Random.Range(0,deck.Count);
                tempDeck.Add(deck[randomCard]);
                deck.RemoveAt(randomCard);
            }

            return tempDeck;
        }

        /// <summary>
        /// Handler for the single Pass button, whose meaning depends on the phase. On the player's
        /// own turn below 5 mana it gains a mana and starts the opponent's turn. While a reaction
        /// is being offered it declines, leaving totalBlock at 0, and resolves the opponent's
        /// action. passingTurn ignores extra presses until the next phase clears it.
        /// </summary>
        public void PassTurn(){
            if(isPlayerTurn){
                if(playerMana < 5 && !passingTurn){
                    print("PlayerPassTurn");

                    passingTurn = true;
                    isPlayerTurn = false;
                    GainPlayerMana(1);

                    buttonPass.SetActive(false);

                    StartCoroutine(OpponentTurn());
                }
            }
            else if(playerReacting && !passingTurn){
                print("No Player Reaction");

                passingTurn = true;
                playerReacting = false;
                totalBlock = 0;

                buttonPass.SetActive(false);

                StartCoroutine(ResolveOpponentAction());
            }
        }

        /// <summary>
        /// Moves the last card of the player deck into the given slot, shows it and slides it from
        /// the deck pile to the hand. When the deck is empty it does nothing, so the slot stays
        /// null. This is how PlayerTurn eventually detects a defeat.
        /// </summary>
        void DrawPlayerCard(int slot){
            if(playerDeck.Count > 0){
                print("Drawing Player Card. Deck Count: "+playerDeck.Count);
                audioSource.PlayOneShot(audioDrawCard);

                // The object is kept off-screen and scaled while it is activated and refreshed,
                // and then placed on the deck pile before it slides in.
                playerHandObj[slot].transform.position = new Vector3(999,999,999);

                playerHandObj[slot].transform.localScale = new Vector3(2.5f,2.5f,1);
                playerHandObj[slot].SetActive(true);
                playerHandObj[slot].transform.localScale = new Vector3(2.5f,2.5f,1);

                playerHand[slot] = playerDeck[playerDeck.Count-1];
                playerHandObj[slot].SendMessage("RefreshCardInfo", new MonstermonInfo(playerHand[slot], cardSprite[playerHand[slot].id-1]));
                playerHandObj[slot].transform.position = playerDeckObj.transform.position;

                playerDeck.RemoveAt(playerDeck.Count-1);

                StartCoroutine(MovePlayerCardToHand(playerHandObj[slot], slot));

                txtPlayerDeckCount.text = playerDeck.Count.ToString();
            }
        }

        /// <summary>
        /// Opponent version of DrawPlayerCard. It takes the last card of the opponent deck into the
        /// slot, or leaves the slot empty when the deck is used up.
        /// </summary>
        void DrawOpponentCard(int slot){
            if(opponentDeck.Count > 0){
                print("Drawing Opponent Card.");
                audioSource.PlayOneShot(audioDrawCard);

                opponentHandObj[slot].transform.position = new Vector3(999,999,999);
                opponentHandObj[slot].transform.localScale = new Vector3(2.5f,2.5f,1);

                opponentHandObj[slot].SetActive(true);
                opponentHandObj[slot].transform.localScale = new Vector3(2.5f,2.5f,1);

                opponentHand[slot] = opponentDeck[opponentDeck.Count-1];
                opponentHandObj[slot].SendMessage("RefreshCardInfo", new MonstermonInfo(opponentHand[slot], cardSprite[opponentHand[slot].id-1]));

                opponentHandObj[slot].transform.position = opponentDeckObj.transform.position;

                opponentDeck.RemoveAt(opponentDeck.Count-1);

                StartCoroutine(MoveOpponentCardToHand(opponentHandObj[slot], slot));

                txtOpponentDeckCount.text = opponentDeck.Count.ToString();
            }
        }

        void DealDamageToPlayer(int dmg){

        }

        void DealDamageToOpponent(int dmg){

        }

        /// <summary>
        /// Pointer-exit handler. It clears focus only if the card being left is the focused one, so
        /// it never steals focus that has already moved to another card.
        /// </summary>
        public void LeaveCard(GameObject g){
            if(eventSystem.currentSelectedGameObject == g){
                eventSystem.SetSelectedGameObject(null);
            }
        }

        /// <summary>
        /// Pointer-enter handler. Hovering a card focuses it, so mouse and controller share the
        /// same single selection.
        /// </summary>
        public void HoverCard(GameObject g){
            eventSystem.SetSelectedGameObject(g);
        }

        /// <summary>
        /// Click or submit on hand slot a. While reacting it plays that card's reaction, and only
        /// if the player can afford it, it legally answers actionCard and no card is already being
        /// played. On the player's turn it plays the card's action if affordable. In both cases it
        /// pays up front, sets playingCard and starts the matching animation, which continues the
        /// chain.
        /// </summary>
        public void SelectCard(int a){
            print("SelectCard "+playerHand[a].name+" playingCard: "+playingCard+" isPlayerTurn: "+isPlayerTurn+" playerReacting: "+playerReacting);

            if(playerReacting){
                if(playerMana >= playerHand[a].reaction.cost && IsValidReaction(actionCard, playerHand[a].reaction) && !playingCard){
                    playingCard = true;

                    //animate card reaction
                    audioSource.PlayOneShot(audioPlayCard);
                    SubtractPlayerMana(playerHand[a].reaction.cost);

                    playerReacting = true;

                    buttonPass.SetActive(false);

                    StartCoroutine(AnimatePlayerCardReaction(a)); //get ResolveReaction at end of it
                }
            }
            else{
                if(playerMana >= playerHand[a].action.cost && !playingCard && isPlayerTurn){
                    buttonPass.SetActive(false);

                    playingCard = true;

                    audioSource.PlayOneShot(audioPlayCard);
                    SubtractPlayerMana(playerHand[a].action.cost);
                    StartCoroutine(AnimatePlayerCard(a)); //then call OpponentReaction at end of it
                }
            }
        }

        /// <summary>
        /// A reaction fits when one of its colours equals the action card's colour, or when its
        /// colour is "All" and the action deals base damage. For example, an "All" reaction cannot
        /// answer a 0-damage swap card, but a Red-only reaction can answer a Red card with 0
        /// damage.
        /// </summary>
        bool IsValidReaction(Monstermon monstermon, CardReaction reaction){
            bool ok = false;
            print("isValidReaction()");

            for(int i = 0; i < reaction.blockColor.Length; i++){
                if(reaction.blockColor[i] == "All"){
                    if(monstermon.action.damage > 0){
                        ok = true;
                        break;
                    }
                }
                else{
                    if(reaction.blockColor[i] == monstermon.color){
                        ok = true;
                        break;
                    }
                }
            }
            
            return ok;
        }

        /// <summary>
        /// Moves the opponent's reacting card from slot a to the reaction spot and records that
        /// slot, so ResolvePlayerAction refills it later. It then continues with
        /// ResolveOpponentReaction.
        /// </summary>
        IEnumerator AnimateOpponentCardReaction(int a){
            lastOpponentSlotPlayed = a;
            reactionCard = opponentHand[a];
            reactionCardObj.transform.position = new Vector3(9999,9999,9999);
            reactionCardObj.SetActive(true);
            reactionCardObj.SendMessage("RefreshCardInfo", new MonstermonInfo(reactionCard, cardSprite[reactionCard.id-1]));
            reactionCardObj.transform.position = opponentHandObj[a].transform.position;
            opponentHandObj[a].SetActive(false);
            opponentHand[a] = null;

            while(reactionCardObj.transform.localPosition != new Vector3(-24,76,0)){
                reactionCardObj.transform.localPosition = Vector3.MoveTowards(
                    reactionCardObj.transform.localPosition, 
                    new Vector3(-24,76,0), 
                    30
                );
                yield return new WaitForSeconds(0.01f);
            }

            StartCoroutine(ResolveOpponentReaction());
        }

        /// <summary>
        /// Turns the opponent's reaction into totalBlock, shows the matching label and plays the
        /// block effect. It then tweens the card into the opponent's discard pile and makes it the
        /// new top discard, then resolves the player's pending action against that block.
        /// </summary>
        IEnumerator ResolveOpponentReaction(){
            print("ResolveOpponentReaction");

            if(reactionCard.reaction.blockValue == -1){
                totalBlock = -1;
                txtBlock.text = "Reflected!";
            }
            else if(reactionCard.reaction.blockValue == 99){
                totalBlock = 99;
                txtBlock.text = "Blocked!";
            }
            else{
                totalBlock = reactionCard.reaction.blockValue;
                txtBlock.text = "-"+totalBlock+" Damage!";
            }

            yield return new WaitForSeconds(0.5f);

            audioSource.PlayOneShot(audioBlock);
            blockObj.SetActive(true);

            yield return new WaitForSeconds(1.25f);

            // DOTween moves and shrinks the card to discard size over 0.5 s. The wait after it
            // lets the tween finish before the real discard object is shown.
            reactionCardObj.transform.DOLocalMove(opponentDiscardObj.transform.localPosition, 0.5f);
            reactionCardObj.GetComponent<RectTransform>().DOSizeDelta(new Vector2(76,106), 0.5f);

            yield return new WaitForSeconds(0.5f);

            //set discard stuff
            opponentDiscardCard = reactionCard;
            opponentDiscardObj.SetActive(true);
            opponentDiscardObj.SendMessage("RefreshCardInfo", new MonstermonInfo(opponentDiscardCard, cardSprite[opponentDiscardCard.id-1]));
            // The reaction object is set back to full card size while hidden, so its next use does
            // not start at discard size.
            reactionCardObj.GetComponent<RectTransform>().sizeDelta = new Vector2(105,146.5f);
            reactionCardObj.SetActive(false);

            yield return new WaitForSeconds(0.5f);

            //resolve
            blockObj.SetActive(false);
            StartCoroutine(ResolvePlayerAction());
        }

        /// <summary>
        /// Player version of AnimateOpponentCardReaction. It removes the card from slot a, records
        /// the slot for refilling and slides the card to the reaction spot before
        /// ResolvePlayerReaction.
        /// </summary>
        IEnumerator AnimatePlayerCardReaction(int a){
            print("AnimatePlayerCardReaction");

            lastPlayerSlotPlayed = a;
            reactionCard = playerHand[a];
            reactionCardObj.transform.position = new Vector3(9999,9999,9999);
            reactionCardObj.SetActive(true);
            reactionCardObj.SendMessage("RefreshCardInfo", new MonstermonInfo(reactionCard, cardSprite[reactionCard.id-1]));
            reactionCardObj.transform.position = playerHandObj[a].transform.position;
            playerHandObj[a].SetActive(false);
            playerHand[a] = null;

            while(reactionCardObj.transform.localPosition != new Vector3(-24,76,0)){
                reactionCardObj.transform.localPosition = Vector3.MoveTowards(
                    reactionCardObj.transform.localPosition, 
                    new Vector3(-24,76,0), 
                    30
                );
                yield return new WaitForSeconds(0.01f);
            }

            StartCoroutine(ResolvePlayerReaction());
        }

        /// <summary>
        /// Same blockValue rules as ResolveOpponentReaction, but the card goes to the player's
        /// discard pile and the opponent's pending action is resolved next.
        /// </summary>
        IEnumerator ResolvePlayerReaction(){
            print("ResolvePlayerReaction");

            if(reactionCard.reaction.blockValue == -1){
                totalBlock = -1;
                txtBlock.text = "Reflected!";
            }
            else if(reactionCard.reaction.blockValue == 99){
                totalBlock = 99;
                txtBlock.text = "Blocked!";
            }
            else{
                totalBlock = reactionCard.reaction.blockValue;
                txtBlock.text = "-"+totalBlock+" Damage!";
            }

            

            yield return new WaitForSeconds(0.5f);

            audioSource.PlayOneShot(audioBlock);
            blockObj.SetActive(true);

            yield return new WaitForSeconds(1.25f);

            reactionCardObj.transform.DOLocalMove(playerDiscardObj.transform.localPosition, 0.5f);
            reactionCardObj.GetComponent<RectTransform>().DOSizeDelta(new Vector2(76,106), 0.5f);

            yield return new WaitForSeconds(0.5f);

            //set discard stuff
            playerDiscardCard = reactionCard;
            playerDiscardObj.SetActive(true);
            playerDiscardObj.SendMessage("RefreshCardInfo", new MonstermonInfo(playerDiscardCard, cardSprite[playerDiscardCard.id-1]));
            reactionCardObj.GetComponent<RectTransform>().sizeDelta = new Vector2(105,146.5f);
            reactionCardObj.SetActive(false);

            //resolve
            blockObj.SetActive(false);
            StartCoroutine(ResolveOpponentAction());
        }

        /// <summary>
        /// Moves the chosen card from slot a into the centre as actionCard and empties that slot.
        /// It then lets the opponent decide on a reaction.
        /// </summary>
        IEnumerator AnimatePlayerCard(int a){ //after this is opponent reacting
            lastPlayerSlotPlayed = a;
            actionCard = playerHand[a];
            print("AnimatePlayerCard() actioncard: "+actionCard.name + "  color: "+actionCard.color +" actionDesc: "+actionCard.action.description +"  dmg: "+actionCard.action.damage);
            actionCardObj.transform.position = new Vector3(9999,9999,9999);
            actionCardObj.SetActive(true);
            actionCardObj.SendMessage("RefreshCardInfo", new MonstermonInfo(actionCard, cardSprite[actionCard.id-1]));
            actionCardObj.transform.position = playerHandObj[a].transform.position;
            playerHandObj[a].SetActive(false);
            playerHand[a] = null;

            print("ANIMATEPLAEYRCARD 0");
            while(actionCardObj.transform.localPosition != new Vector3(0,78,0)){
                actionCardObj.transform.localPosition = Vector3.MoveTowards(
                    actionCardObj.transform.localPosition, 
                    new Vector3(0,78,0), 
                    30
                );
                yield return new WaitForSeconds(0.01f);
            }

            print("ANIMATEPLAEYRCARD 1");
            
            StartCoroutine(OpponentReaction());
        }

        /// <summary>
        /// Shows the opponent thinking, then checks whether any opponent hand card has a reaction
        /// that fits actionCard. That check ignores mana; OpponentPlayReaction tests cost
        /// afterwards. If nothing fits, the opponent declines, totalBlock is reset to 0 and the
        /// action resolves unblocked.
        /// </summary>
        IEnumerator OpponentReaction(){
            print("OpponentReaction");

            yield return new WaitForSeconds(0.5f);

            opponentThinkingObj.SetActive(true);
            txtOpponentThinking.text = opponentName+ " is thinking...";

            yield return new WaitForSeconds(1f);

            if(OpponentCanPlayReaction()){
                StartCoroutine(OpponentPlayReaction());
            }
            else{
                opponentReacting = false;
                totalBlock = 0;

                opponentThinkingObj.GetComponent<Animation>().Play("Thinking_Shake");
                yield return new WaitForSeconds(0.1f);
                txtOpponentThinking.text = opponentName + " chooses not to play a Reaction!";

                yield return new WaitForSeconds(0.5f);

                //Resolve the Action. 
                StartCoroutine(ResolvePlayerAction());
            }
        }

        /// <summary>
        /// Offers the player a reaction to the opponent's card. After 0.2 s playerReacting switches
        /// SelectCard to its reaction branch, and Pass is relabelled as declining with its mana orb
        /// hidden. Nothing continues until SelectCard or PassTurn is called.
        /// </summary>
        IEnumerator PlayerReaction(){
            print("PlayerReaction");

            opponentThinkingObj.SetActive(true);
            txtOpponentThinking.text = "Will you play a Reaction?";

            yield return new WaitForSeconds(0.2f);
            playerReacting = true;
            passingTurn = false;

            //show pass button
            txtPass.text = "No Reaction";
            passManaObj.SetActive(false);
            buttonPass.SetActive(true);
        }

        /// <summary>
        /// Applies the player's action. It starts from base damage and applies the condition effect
        /// when the card has a bonus. It then sends the damage at the opponent, or back at the
        /// player when reflected, after any reduction or full block. Finally it discards the card,
        /// refills emptied slots and either ends the match or starts the opponent's turn.
        /// </summary>
        IEnumerator ResolvePlayerAction(){ //after this is opponent turn
            print("ResolvePlayerAction");

            //wiggle effect

            actionCardObj.GetComponent<Animation>().Play();
            audioSource.PlayOneShot(audioAttack);

            yield return new WaitForSeconds(0.3f);
            print("Resolving Action Card. actionCard: "+actionCard.name);

            int dmg = actionCard.action.damage;

            // Every conditional action built by GetAction has a bonus of at least 1, so this gate
            // is what lets swap, heal and mana effects run too.
            if(actionCard.action.bonusDamage > 0){
                // Discard condition: it adds the bonus when the player's top discard has the named
                // colour. For example, a 2-damage card with a +2 Red condition and a Red discard
                // deals 4.
                if(actionCard.action.condition[0] == "Discard"){
                    if(playerDiscardCard != null && playerDiscardCard.color == actionCard.action.condition[1]){
                        dmg+= actionCard.action.bonusDamage;
                    }
                }
                else if(actionCard.action.condition[0] == "Hand"){
                    print("HANDDDDDDDDDDD");
                    // Hand condition: every card still in hand must have the named colour. Empty
                    // slots are skipped, and the played card's slot is already empty. For example,
                    // a 3+3 Red card with two Red cards left deals 6, and an empty hand also
                    // counts as matching.
                    bool ok = true;
                    for(int i = 0; i < 3; i++){
                        if(playerHand[i] != null)
                            if(playerHand[i].color != actionCard.action.condition[1]){
                                ok = false;
                                break;
                            }
                    }
                    print("can: "+ok);
                    if(ok){
                        dmg += actionCard.action.bonusDamage;
                        print("dmg: "+dmg+" bonusdamage: "+actionCard.action.bonusDamage);
                    }
                }
                else if(actionCard.action.condition[0] == "Mana"){
                    // The mana effect grants one mana even when the action is blocked or
                    // reflected. The amount is fixed here, and condition[1] is not read.
                    GainPlayerMana(1);
                }
                else if(actionCard.action.condition[0] == "LessHP"){
                    if(playerHP < opponentHP){
                        dmg += actionCard.action.bonusDamage;
                    }
                }
                else if(actionCard.action.condition[0] == "SwapHP"){
                    // Swaps are skipped only on a full block, so a reduction or a reflect still
                    // swaps. For example, player 3 HP against opponent 9 HP becomes 9 against 3,
                    // and the card deals 0 damage.
                    if(totalBlock != 99)
                        SwapHP();
                }
                else if(actionCard.action.condition[0] == "SwapMana"){
                    if(totalBlock != 99)
                        SwapMana();
                }
                else if(actionCard.action.condition[0] == "Heal"){
                    // The heal is a fixed 4 HP, capped at 10 by HealPlayerHP, and needs an
                    // unblocked card and a top discard of the named colour.
                    if(totalBlock != 99 && playerDiscardCard != null && playerDiscardCard.color == actionCard.action.condition[1]){
                        HealPlayerHP(4);
                    }
                }
                else if(actionCard.action.condition[0] == "Mana_Discard"){
                    // The colour that grants the mana is chosen by action id (24 Red, 25 Blue, 26
                    // Green) rather than by condition[1]. The +3 is still capped at 5 by
                    // GainPlayerMana.
                    if(playerDiscardCard != null && totalBlock != 99){
                        if(actionCard.action.id == 24 && playerDiscardCard.color == "Red"){
                            GainPlayerMana(3);
                        }
                        else if(actionCard.action.id == 25 && playerDiscardCard.color == "Blue"){
                            GainPlayerMana(3);
                        }
                        else if(actionCard.action.id == 26 && playerDiscardCard.color == "Green"){
                            GainPlayerMana(3);
                        }
                    }
                }
            }

            //if landed
            if(totalBlock == -1){
                damagePop.SetActive(true);
                txtDamagePop.text = "-"+dmg;
                damagePop.GetComponent<Animation>().Play("DamagePlayer");
                playerHeartAnim.Play();
                playerHP -= dmg;

                if(playerHP < 0){
                    playerHP = 0;
                }

                txtPlayerHP.text = playerHP.ToString();
            }
            else{
                // A full block zeroes the damage; otherwise the reduction is subtracted and
                // floored at 0. For example, 6 damage with a 3-point reduction deals 3, and 2
                // damage with the same reduction deals 0.
                if(totalBlock == 99){
                    dmg = 0;
                }
                else{
                    dmg -= totalBlock;
                    if(dmg < 0){
                        dmg = 0;
                    }
                }

                opponentHeartAnim.Play();
                opponentHP -= dmg;
                if(opponentHP < 0){
                    opponentHP = 0;
                }

                txtOpponentHP.text = opponentHP.ToString();
                
                damagePop.SetActive(true);
                // Zero is shown without a minus sign.
                if(dmg == 0)
                    txtDamagePop.text = dmg.ToString();
                else
                    txtDamagePop.text = "-"+dmg;

                damagePop.GetComponent<Animation>().Play("DamageOpponent");

            }

            yield return new WaitForSeconds(0.5f);

            actionCardObj.transform.DOLocalMove(playerDiscardObj.transform.localPosition, 0.5f);
            actionCardObj.GetComponent<RectTransform>().DOSizeDelta(new Vector2(76,106), 0.5f);
            
            yield return new WaitForSeconds(0.5f);

            yield return new WaitForSeconds(0.2f);

            //make discard and unactivate
            playerDiscardCard = actionCard;
            playerDiscardObj.SetActive(true);
            playerDiscardObj.SendMessage("RefreshCardInfo", new MonstermonInfo(playerDiscardCard, cardSprite[playerDiscardCard.id-1]));

            actionCardObj.GetComponent<RectTransform>().sizeDelta = new Vector2(105,145.5f);
            actionCardObj.SetActive(false);
            // Cleared so no stale card is left in the centre before the next turn picks a new one.
            actionCard = null;

            //draw to reset hand
            eventSystem.SetSelectedGameObject(null);
            // Refills the slot the player emptied. The opponent's recorded slot is refilled only
            // if its object is hidden, that is, emptied by a reaction this exchange, and only
            // while the opponent deck still has cards.
            DrawPlayerCard(lastPlayerSlotPlayed);
            if(opponentDeck.Count > 0)
                if(!opponentHandObj[lastOpponentSlotPlayed].activeSelf)
                    DrawOpponentCard(lastOpponentSlotPlayed);

            yield return new WaitForSeconds(0.4f);

            // The opponent's HP is checked first, so if both sides end at 0 after a swap or
            // reflect, the player wins.
            if(opponentHP <= 0){
                //player wins
                StartCoroutine(Victory());
            }
            else if(playerHP <= 0){
                //opponent wins
                StartCoroutine(Defeat());
            }
            else{
                //Start OpponentTurn
                StartCoroutine(OpponentTurn());
            }
        }

        /// <summary>
        /// Exchanges the two HP totals and updates both labels without touching the hearts or
        /// damage pop.
        /// </summary>
        void SwapHP(){
            print("SwapHP");

            int temp = playerHP;
            playerHP = opponentHP;
            opponentHP = temp;

            txtPlayerHP.text = playerHP.ToString();
            txtOpponentHP.text = opponentHP.ToString();
        }

        /// <summary>
        /// Exchanges the mana totals after the card's cost has been paid. For example, a player at
        /// 5 mana paying 1 for a swap against an opponent at 2 ends with 2 mana, and the opponent
        /// has 4.
        /// </summary>
        void SwapMana(){
            print("SwapMana");

            int temp = playerMana;
            playerMana = opponentMana;
            opponentMana = temp;

            RefreshPlayerMana();
            RefreshOpponentMana();
        }

        

        /// <summary>
        /// Mirror of ResolvePlayerAction for the opponent's card. Condition effects use the
        /// opponent's discard and hand, a reflect hits the opponent and other outcomes hit the
        /// player. Afterwards the card joins the opponent's discard pile and the turn passes to the
        /// player unless someone reached 0 HP.
        /// </summary>
        IEnumerator ResolveOpponentAction(){
            print("ResolveOpponentAction");
            opponentThinkingObj.SetActive(false);
            //wiggle effect
            actionCardObj.GetComponent<Animation>().Play("Opponent_Attack");
            audioSource.PlayOneShot(audioAttack);
            // The reaction offer is closed before the first wait, so SelectCard can no longer
            // start a reaction during resolution.
            playerReacting = false;

            yield return new WaitForSeconds(0.3f);

            int dmg = actionCard.action.damage;

            print("dmg: "+dmg);

            if(actionCard.action.bonusDamage > 0){
                if(actionCard.action.condition[0] == "Discard"){
                    if(opponentDiscardCard != null && opponentDiscardCard.color == actionCard.action.condition[1]){
                        dmg+= actionCard.action.bonusDamage;
                    }
                }
                else if(actionCard.action.condition[0] == "Hand"){
                    bool ok = true;
                    for(int i = 0; i < 3; i++){
                        if(opponentHand[i] != null)
                            if(opponentHand[i].color != actionCard.action.condition[1]){
                                ok = false;
                                break;
                            }
                    }
                    if(ok){
                        dmg += actionCard.action.bonusDamage;
                    }
                }
                else if(actionCard.action.condition[0] == "Mana"){
                    GainOpponentMana(1);
                }
                else if(actionCard.action.condition[0] == "LessHP"){
                    if(opponentHP < playerHP){
                        dmg += actionCard.action.bonusDamage;
                    }
                }
                else if(actionCard.action.condition[0] == "SwapHP"){
                    if(totalBlock != 99)
                        SwapHP();
                }
                else if(actionCard.action.condition[0] == "SwapMana"){
                    if(totalBlock != 99)
                        SwapMana();
                }
                else if(actionCard.action.condition[0] == "Heal"){
                    if(totalBlock != 99 && opponentDiscardCard != null && opponentDiscardCard.color == actionCard.action.condition[1]){
                        HealOpponentHP(4);
                    }
                }
                else if(actionCard.action.condition[0] == "Mana_Discard"){
                    if(opponentDiscardCard != null && totalBlock != 99){
                        if(actionCard.action.id == 24 && opponentDiscardCard.color == "Red"){
                            GainOpponentMana(3);
                        }
                        else if(actionCard.action.id == 25 && opponentDiscardCard.color == "Blue"){
                            GainOpponentMana(3);
                        }
                        else if(actionCard.action.id == 26 && opponentDiscardCard.color == "Green"){
                            GainOpponentMana(3);
                        }
                    }
                }
            }

            //if landed
            if(totalBlock == -1){
                // A reflected opponent card deals its full damage to the opponent, floored at 0,
                // and the pop uses the opponent-side animation.
                opponentHeartAnim.Play();
                opponentHP -= dmg;
                if(opponentHP < 0){
                    opponentHP = 0;
                }

                txtOpponentHP.text = opponentHP.ToString();
                
                damagePop.SetActive(true);
                if(dmg == 0)
                    txtDamagePop.text = dmg.ToString();
                else
                    txtDamagePop.text = "-"+dmg;
                damagePop.GetComponent<Animation>().Play("DamageOpponent");
            }
            else{
                // A full block zeroes the damage; otherwise the player's reduction is subtracted
                // and floored at 0. For example, 4 damage against a 1-point reduction hits the
                // player for 3.
                if(totalBlock == 99){
                    dmg = 0;
                }
                else{
                    dmg -= totalBlock;
                    if(dmg < 0){
                        dmg = 0;
                    }
                }
                damagePop.SetActive(true);
                if(dmg == 0)
                    txtDamagePop.text = dmg.ToString();
                else
                    txtDamagePop.text = "-"+dmg;
                damagePop.GetComponent<Animation>().Play("DamagePlayer");

                playerHeartAnim.Play();
                playerHP -= dmg;
                if(playerHP < 0){
                    playerHP = 0;
                }

                txtPlayerHP.text = playerHP.ToString();
            }

            yield return new WaitForSeconds(0.5f);

            actionCardObj.transform.DOLocalMove(opponentDiscardObj.transform.localPosition, 0.5f);
            actionCardObj.GetComponent<RectTransform>().DOSizeDelta(new Vector2(76,106), 0.5f);
            
            yield return new WaitForSeconds(0.5f);

            yield return new WaitForSeconds(0.2f);

            //make discard and unactivate
            opponentDiscardCard = actionCard;
            opponentDiscardObj.SetActive(true);
            opponentDiscardObj.SendMessage("RefreshCardInfo", new MonstermonInfo(opponentDiscardCard, cardSprite[opponentDiscardCard.id-1]));
            actionCardObj.GetComponent<RectTransform>().sizeDelta = new Vector2(105,145.5f);
            actionCardObj.SetActive(false);
            actionCard = null;

            //draw to reset hand
            eventSystem.SetSelectedGameObject(null);
            // Refills the opponent's played slot. The player's recorded slot is refilled only if
            // it was emptied by a reaction this exchange and the player deck is not empty.
            DrawOpponentCard(lastOpponentSlotPlayed);
            if(playerDeck.Count > 0)
                if(!playerHandObj[lastPlayerSlotPlayed].activeSelf)
                    DrawPlayerCard(lastPlayerSlotPlayed);

            yield return new WaitForSeconds(0.4f);
            // Reaction state is reset before the next turn, so a stale block value cannot carry
            // into the player's next action.
            playerReacting = false;
            totalBlock = 0;

            // As in ResolvePlayerAction, the opponent reaching 0 is checked first and gives the
            // player the win even if both are at 0.
            if(opponentHP <= 0){
                //player wins
                StartCoroutine(Victory());
            }
            else if(playerHP <= 0){
                //opponent wins
                StartCoroutine(Defeat());
            }
            else{
                //Start PlayerTurn
                PlayerTurn();
            }
        }

        /// <summary>
        /// True if any card in the opponent's hand has a reaction that fits actionCard. Cost is
        /// ignored here, so the chosen reaction may still turn out to be unaffordable.
        /// </summary>
        bool OpponentCanPlayReaction(){
            bool ok = false;

            for(int i = 0; i < 3; i++){
                if(opponentHand[i] != null){
                    if(IsValidReaction(actionCard, opponentHand[i].reaction)){
                        ok = true;
                        break;
                    }
                }
            }

            return ok;
        }

        /// <summary>
        /// Plays the first affordable reaction that fits, scanning slots left to right, and pays
        /// for it before animating. If none is affordable, it declines the same way
        /// OpponentReaction does and resolves the player's action unblocked.
        /// </summary>
        IEnumerator OpponentPlayReaction(){//after this is resolve action
            print("OpponentPlayReaction");

            bool ok = false;

            for(int i = 0; i < 3; i++){
                if(opponentHand[i] != null){
                    if(opponentMana >= opponentHand[i].reaction.cost && IsValidReaction(actionCard, opponentHand[i].reaction)){
                        //playReaction
                        //animate card reaction
                        audioSource.PlayOneShot(audioPlayCard);
                        SubtractOpponentMana(opponentHand[i].reaction.cost);
                        opponentReacting = true;
                        ok = true;

                        StartCoroutine(AnimateOpponentCardReaction(i)); //get ResolveReaction at end of it
                        break;
                    }
                }
            }

            if(!ok){
                opponentReacting = false;
                totalBlock = 0;

                opponentThinkingObj.GetComponent<Animation>().Play("Thinking_Shake");
                yield return new WaitForSeconds(0.1f);
                txtOpponentThinking.text = opponentName + " chooses not to play a Reaction!";

                yield return new WaitForSeconds(0.5f);

                //Resolve the Action. 
                StartCoroutine(ResolvePlayerAction());
            }
        }

        /// <summary>
        /// Subtracts without a lower bound. Every caller checks the cost against current mana
        /// first.
        /// </summary>
        void SubtractPlayerMana(int a){
            playerMana -= a;
            RefreshPlayerMana();
        }

        void SubtractOpponentMana(int a){
            opponentMana -= a;
            RefreshOpponentMana();
        }

        /// <summary>
        /// Redraws the orbs: orb i is shown while mana exceeds i. For example, 3 mana shows orbs 0,
        /// 1 and 2 and hides 3 and 4.
        /// </summary>
        void RefreshPlayerMana(){
            for(int i = 0; i < 5; i++){
                if(playerMana > i){
                    playerManaObj[i].SetActive(true);
                }
                else{
                    playerManaObj[i].SetActive(false);
                }
            }
        }

        void RefreshOpponentMana(){
            for(int i = 0; i < 5; i++){
                if(opponentMana > i){
                    opponentManaObj[i].SetActive(true);
                }
                else{
                    opponentManaObj[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Fills the two decks and the opponent name. When the NPC manager exists, the player's ten
        /// cards come from the save file and the opponent's deck is chosen by the current
        /// opponent's name. Without it, both decks are ten random cards and a fixed name is used.
        /// </summary>
        void LoadSampleGame(){
            MonstermonGame newGame;
            if(NPCManager.instance){
                //make player deck

                List<Monstermon> player = new List<Monstermon>();

                for(int i = 0; i < 10; i++){
                    // Adds 1 to each of the ten saved deck entries to get the card id passed to
                    // GetMonstermon, whose defined ids run from 1 to 50.
                    player.Add(GetMonstermon(
                        EnvironmentController.Instance.saveFile.deck[i]+1
                    ));
                }

                newGame = new MonstermonGame(
                    player,
                    GetOpponentDeck(NPCManager.instance.monstermonOpponent),
                    NPCManager.instance.monstermonOpponent
                );
            }
            else{
                List<Monstermon> x = new List<Monstermon>();
                x.Add(GetRandomCard());
                x.Add(GetRandomCard());
                x.Add(GetRandomCard());
                x.Add(GetRandomCard());
                x.Add(GetRandomCard());
                x.Add(GetRandomCard());
                x.Add(GetRandomCard());
                x.Add(GetRandomCard());
                x.Add(GetRandomCard());
                x.Add(GetRandomCard());

                List<Monstermon> y = new List<Monstermon>();
                y.Add(GetRandomCard());
                y.Add(GetRandomCard());
                y.Add(GetRandomCard());
                y.Add(GetRandomCard());
                y.Add(GetRandomCard());
                y.Add(GetRandomCard());
                y.Add(GetRandomCard());
                y.Add(GetRandomCard());
                y.Add(GetRandomCard());
                y.Add(GetRandomCard());

                newGame = new MonstermonGame(x, y, "Agnes");
            }
            
            playerDeck = newGame.playerDeck;
            opponentDeck = newGame.opponentDeck;
            opponentName = newGame.opponentName;
        }

        /// <summary>
        /// Returns a fixed ten-card list of ids for each known opponent name, and ten random cards
        /// for any other name. Every card is a new object, so repeated ids are separate cards.
        /// </summary>
        List<Monstermon> GetOpponentDeck(string x){
            switch(x){
                case "Jerome":
                    return GenerateMonstermonList(new int[]{
                        4,6,
                        13,14,18,20,
                        31,32,33,39
                    });
                case "Monty":
                    return GenerateMonstermonList(new int[]{
                        21, 22, 23,
                        25, 26,
                        29, 30,
                        35, 39,
                        45
                    });
                case "Agnes":
                    return GenerateMonstermonList(new int[]{
                        1, 9,
                        27, 28,
                        41, 43,
                        46, 47, 48, 50
                    });
                case "Cindy":
                    return GenerateMonstermonList(new int[]{
                        3, 7,
                        16, 18, 23, 24,
                        34, 38,
                        41, 43
                    });
                case "Ozzy":
                    return GenerateMonstermonList(new int[]{
                        3, 4,
                        6, 9,
                        11, 13, 16, 19,
                        36, 49
                    });
                case "Buggs":
                    return GenerateMonstermonList(new int[]{
                        2, 11, 16, 17,
                        27, 28,
                        35, 39,
                        42, 44
                    });
                case "Nugget":
                    return GenerateMonstermonList(new int[]{
                        11, 12, 14, 15,
                        17, 18, 20,
                        36, 38, 42
                    });
                case "Felix":
                    return GenerateMonstermonList(new int[]{
                        1, 5,
                        8, 10,
                        21,
                        26,
                        30, 37,
                        40, 46
                    });
                case "Carla":
                    return GenerateMonstermonList(new int[]{
                        1, 9,
                        13, 16,
                        23, 28,
                        32,
                        38,
                        41, 48
                    });
            }

            List<Monstermon> y = new List<Monstermon>();
            y.Add(GetRandomCard());
            y.Add(GetRandomCard());
            y.Add(GetRandomCard());
            y.Add(GetRandomCard());
            y.Add(GetRandomCard());
            y.Add(GetRandomCard());
            y.Add(GetRandomCard());
            y.Add(GetRandomCard());
            y.Add(GetRandomCard());
            y.Add(GetRandomCard());

            return y;
        }

        /// <summary>
        /// Builds cards from exactly the first ten ids. A shorter array throws an index error, and
        /// extra ids are ignored.
        /// </summary>
        List<Monstermon> GenerateMonstermonList(int[] x){
            List<Monstermon> y = new List<Monstermon>();

            for(int i = 0; i < 10; i++){
                y.Add(GetSpecificCard(x[i]));
            }

            return y;
        }

        /// <summary>
        /// The integer Random.Range excludes 51, so every defined id from 1 to 50 can come up and
        /// the placeholder never does.
        /// </summary>
        Monstermon GetRandomCard(){
            return GetMonstermon(Random.Range(1,51));
        }

        Monstermon GetSpecificCard(int id){
            return GetMonstermon(id);
        }

        /// <summary>
        /// Shows the victory panel at once and sets the static flag. After 0.5 s it sets the
        /// opponent's next conversation, unlocks an achievement and gives focus to Done. The NPC
        /// manager instance must exist by then.
        /// </summary>
        IEnumerator Victory(){
            txtResult.text = "VICTORY";
            txtResultDesc.text = "You defeated "+opponentName+" in a Monstermon battle!";
            panelResult.color = colorYellow;
            menuResult.SetActive(true);

            monstermonVictory = true;

            yield return new WaitForSeconds(0.5f);

            NPCManager.instance.GetNPC(opponentName).SetCurrentConversation(450);
            SteamScript.UnlockAchievement("FirstBattle");

            bDone.SetActive(true);
            eventSystem.SetSelectedGameObject(bDone);
        }

        /// <summary>
        /// Shows the defeat panel and sets the opponent's next conversation straight away, then
        /// reveals and focuses Done after 0.5 s.
        /// </summary>
        IEnumerator Defeat(){
            txtResult.text = "DEFEAT";
            txtResultDesc.text = "You lost to "+opponentName+".";
            panelResult.color = colorRed;
            menuResult.SetActive(true);

            monstermonVictory = false;

            NPCManager.instance.GetNPC(opponentName).SetCurrentConversation(445);
            
            yield return new WaitForSeconds(0.5f);

            bDone.SetActive(true);
            eventSystem.SetSelectedGameObject(bDone);
        }

        public void PausePlaying(){
            menuQuit.SetActive(true);
            eventSystem.SetSelectedGameObject(null);
        }

        /// <summary>
        /// Closes the quit menu and puts focus back on the hand, so controller input works again
        /// without moving the stick first.
        /// </summary>
        public void ResumePlaying(){
            menuQuit.SetActive(false);
            eventSystem.SetSelectedGameObject(null);

            SelectCardInHand();
        }

        /// <summary>
        /// Leaves the match at once without the result screen. It sets the same opponent
        /// conversation that Defeat sets.
        /// </summary>
        public void Forfeit(){
            NPCManager.instance.GetNPC(opponentName).SetCurrentConversation(445);
            StopPlayingMonstermon();
        }

        /// <summary>
        /// Returns to the calling game. It has the opponent wait 1 s before it can be interacted
        /// with again and unloads this scene asynchronously. It also re-enables the first
        /// EventSystem found and fades the music back in.
        /// </summary>
        public void StopPlayingMonstermon(){
            NPCManager.instance.GetNPC(opponentName).StartWaitToInteract(1f);
            SceneManager.UnloadSceneAsync("Monstermon");
            FindObjectOfType<EventSystem>().enabled = true;
            AudioController.instance.FadeInMusic();
        }

        /// <summary>
        /// Builds a new card for an id from 1 to 50. The values are the id, name, colour, type,
        /// action and reaction. Ids 1–10 are Blue, 11–20 Red, 21–30 Green, 31–40 Yellow and 41–50
        /// Purple. Any other id gives an id-0 placeholder, which forced opponent play skips.
        /// </summary>
        Monstermon GetMonstermon(int id){
            Monstermon m;

            switch(id){
                case 1:
                    m = new Monstermon(id, "Celestial Slug", "Blue", "Magical", GetAction(1), GetReaction(2));
                    break;
                case 2:
                    m = new Monstermon(id, "Hard Boogar", "Blue", "Beast", GetAction(13), GetReaction(1));
                    break;
                case 3:
                    m = new Monstermon(id, "Bucket O Water", "Blue", "Magical", GetAction(3), GetReaction(1));
                    break;
                case 4:
                    m = new Monstermon(id, "Pale Tuna", "Blue", "Fish", GetAction(1), GetReaction(2));
                    break;
                case 5:
                    m = new Monstermon(id, "Ultralodon", "Blue", "Fish", GetAction(14), GetReaction(0));
                    break;
                case 6:
                    m = new Monstermon(id, "Carnivorous Nimbus", "Blue", "Beast", GetAction(13), GetReaction(1));
                    break;
                case 7:
                    m = new Monstermon(id, "Tiny Squid", "Blue", "Fish", GetAction(1), GetReaction(2));
                    break;
                case 8:
                    m = new Monstermon(id, "Coral That Looks Like Hand", "Blue", "Odd Shape", GetAction(9), GetReaction(7));
                    break;
                case 9:
                    m = new Monstermon(id, "Hermit Frog", "Blue", "Beast", GetAction(7), GetReaction(16));
                    break;
                case 10:
                    m = new Monstermon(id, "Castle of Sand", "Blue", "Artifact", GetAction(15), GetReaction(16));
                    break;
                case 11:
                    m = new Monstermon(id, "Man on Fire", "Red", "Unfortunate", GetAction(2), GetReaction(1));
                    break;
                case 12:
                    m = new Monstermon(id, "Chair of Spikes", "Red", "Artifact", GetAction(13), GetReaction(1));
                    break;
                case 13:
                    m = new Monstermon(id, "Cigaretmon", "Red", "Magical", GetAction(1), GetReaction(4));
                    break;
                case 14:
                    m = new Monstermon(id, "Dune Worm", "Red", "Beast", GetAction(14), GetReaction(0));
                    break;
                case 15:
                    m = new Monstermon(id, "Stressed Llama", "Red", "Beast", GetAction(1), GetReaction(4));
                    break;
                case 16:
                    m = new Monstermon(id, "Cyclops Duckling", "Red", "Beast", GetAction(7), GetReaction(18));
                    break;
                case 17:
                    m = new Monstermon(id, "Teenage Mutant Zombie", "Red", "Humanoid", GetAction(1), GetReaction(4));
                    break;
                case 18:
                    m = new Monstermon(id, "Lonely Dragon", "Red", "Beast", GetAction(13), GetReaction(1));
                    break;
                case 19:
                    m = new Monstermon(id, "Million-Head Hydra", "Red", "Beast", GetAction(8), GetReaction(9));
                    break;
                case 20:
                    m = new Monstermon(id, "Dab Hero", "Red", "Humanoid", GetAction(15), GetReaction(18));
                    break;
                case 21:
                    m = new Monstermon(id, "Monstrous Flytrap", "Green", "Plant", GetAction(1), GetReaction(3));
                    break;
                case 22:
                    m = new Monstermon(id, "The Tallest Tree", "Green", "Plant", GetAction(10), GetReaction(8));
                    break;
                case 23:
                    m = new Monstermon(id, "Chill Stump", "Green", "Plant", GetAction(1), GetReaction(3));
                    break;
                case 24:
                    m = new Monstermon(id, "Gnome of Garden", "Green", "Magical", GetAction(13), GetReaction(1));
                    break;
                case 25:
                    m = new Monstermon(id, "Ofaka Tornado", "Green", "Magical", GetAction(4), GetReaction(1));
                    break;
                case 26:
                    m = new Monstermon(id, "Literally Grass", "Green", "Nothing Special", GetAction(1), GetReaction(3));
                    break;
                case 27:
                    m = new Monstermon(id, "Doodoo Bug", "Green", "Insect", GetAction(15), GetReaction(17));
                    break;
                case 28:
                    m = new Monstermon(id, "Mystical Tomato", "Green", "Vegetable", GetAction(7), GetReaction(17));
                    break;
                case 29:
                    m = new Monstermon(id, "Hissing Fauna", "Green", "Beast", GetAction(13), GetReaction(1));
                    break;
                case 30:
                    m = new Monstermon(id, "Legendary Sword", "Green", "Artifact", GetAction(14), GetReaction(0));
                    break;
                case 31:
                    m = new Monstermon(id, "Golden Dewdrop", "Yellow", "Magical", GetAction(19), GetReaction(11));
                    break;
                case 32:
                    m = new Monstermon(id, "Zen Octopus", "Yellow", "Humanoid", GetAction(1), GetReaction(11));
                    break;
                case 33:
                    m = new Monstermon(id, "Forbidden Book", "Yellow", "Artifact", GetAction(17), GetReaction(11));
                    break;
                case 34:
                    m = new Monstermon(id, "Marshmallow", "Yellow", "Magical", GetAction(16), GetReaction(11));
                    break;
                case 35:
                    m = new Monstermon(id, "Pot of Grease", "Yellow", "Artifact", GetAction(20), GetReaction(11));
                    break;
                case 36:
                    m = new Monstermon(id, "Lamb With Cleaver", "Yellow", "Beast", GetAction(24), GetReaction(11));
                    break;
                case 37:
                    m = new Monstermon(id, "Treasure Chest", "Yellow", "Artifact", GetAction(25), GetReaction(11));
                    break;
                case 38:
                    m = new Monstermon(id, "Mr. Nice Guy", "Yellow", "Humanoid", GetAction(18), GetReaction(11));
                    break;
                case 39:
                    m = new Monstermon(id, "The Slurper", "Yellow", "Disgusting", GetAction(27), GetReaction(11));
                    break;
                case 40:
                    m = new Monstermon(id, "Rare Jewel", "Yellow", "Artifact", GetAction(26), GetReaction(11));
                    break;
                case 41:
                    m = new Monstermon(id, "Onion", "Purple", "Vegetable", GetAction(1), GetReaction(10));
                    break;
                case 42:
                    m = new Monstermon(id, "Killer Eye", "Purple", "Organ", GetAction(8), GetReaction(10));
                    break;
                case 43:
                    m = new Monstermon(id, "Purple Plush", "Purple", "Magical", GetAction(16), GetReaction(10));
                    break;
                case 44:
                    m = new Monstermon(id, "Spiky Flim Flam", "Purple", "Beast", GetAction(24), GetReaction(10));
                    break;
                case 45:
                    m = new Monstermon(id, "Monster Ghost", "Purple", "Beast", GetAction(10), GetReaction(10));
                    break;
                case 46:
                    m = new Monstermon(id, "Knight Who Turned Evil", "Purple", "Humanoid", GetAction(25), GetReaction(10));
                    break;
                case 47:
                    m = new Monstermon(id, "Evil Thwarter", "Purple", "Beast", GetAction(26), GetReaction(10));
                    break;
                case 48:
                    m = new Monstermon(id, "Mysterious Package", "Purple", "Artifact", GetAction(17), GetReaction(10));
                    break;
                case 49:
                    m = new Monstermon(id, "Oglebop Ogre", "Purple", "Beast", GetAction(9), GetReaction(10));
                    break;
                case 50:
                    m = new Monstermon(id, "Dank Magician", "Purple", "Magical", GetAction(27), GetReaction(10));
                    break;

                default:
                    m = new Monstermon(0, "<NULL>", "Blue", "Beast", GetAction(1), GetReaction(2));
                    break;
            }

            return m;
        }

        /// <summary>
        /// Builds an action by id. Judging by the descriptions, the arguments are the id, mana
        /// cost, text, base damage, then a bonus amount and a condition array. condition[0] names
        /// the rule that the resolve methods and the opponent logic match on, and condition[1]
        /// usually holds the colour.
        /// </summary>
        CardAction GetAction(int id){
            CardAction ca;

            switch(id){
                case 1:
                    ca = new CardAction(id, 1, "Deal 2 damage.", 2);
                    break;
                case 2:
                    ca = new CardAction(id, 1, "Deal 2 damage, +2 if your top discard is Red.", 2, 2, new string[]{"Discard", "Red"});
                    break;
                case 3:
                    ca = new CardAction(id, 1, "Deal 2 damage, +2 if your top discard is Blue.", 2, 2, new string[]{"Discard", "Blue"});
                    break;
                case 4:
                    ca = new CardAction(id, 1, "Deal 2 damage, +2 if your top discard is Green.", 2, 2, new string[]{"Discard", "Green"});
                    break;
                case 5:
                    ca = new CardAction(id, 1, "Deal 2 damage, +2 if your top discard is Yellow.", 2, 2, new string[]{"Discard", "Red"});
                    break;
                case 6:
                    ca = new CardAction(id, 1, "Deal 2 damage, +2 if your top discard is Purple.", 2, 2, new string[]{"Discard", "Red"});
                    break;
                case 7:
                    ca = new CardAction(id, 0, "Deal 1 damage. Gain 1 Mana.",1, 1, new string[]{"Mana", "1"});
                    break;
                case 8:
                    ca = new CardAction(id, 2, "Deal 3 damage, +3 if your hand is all Red.",3, 3, new string[]{"Hand", "Red"});
                    break;
                case 9:
                    ca = new CardAction(id, 2, "Deal 3 damage, +3 if your hand is all Blue.",3, 3, new string[]{"Hand", "Blue"});
                    break;
                case 10:
                    ca = new CardAction(id, 2, "Deal 3 damage, +3 if your hand is all Green.",3, 3, new string[]{"Hand", "Green"});
                    break;
                case 11:
                    ca = new CardAction(id, 2, "Deal 3 damage, +3 if your hand is Yellow.",3, 3, new string[]{"Hand", "Yellow"});
                    break;
                case 12:
                    ca = new CardAction(id, 2, "Deal 3 damage, +3 if yo ur hand is Purple.",3, 3, new string[]{"Hand", "Purple"});
                    break;
                case 13:
                    ca = new CardAction(id, 2, "Deal 4 damage.", 4);
                    break;
                case 14:
                    ca = new CardAction(id, 3, "Deal 6 damage.", 6);
                    break;
                case 15:
                    ca = new CardAction(id, 2, "Deal 3 damage. +2 if you have less HP.", 3, 2, new string[]{"LessHP"});
                    break;
                case 16:
                    ca = new CardAction(id, 3, "Swap HP with your opponent.", 0, 1, new string[]{"SwapHP"});
                    break;
                case 17:
                    ca = new CardAction(id, 1, "Swap Mana with your opponent.", 0, 1, new string[]{"SwapMana"});
                    break;
                case 18:
                    ca = new CardAction(id, 2, "Heal 4 HP if your discard is Red", 0, 1, new string[]{"Heal", "Red"});
                    break;
                case 19:
                    ca = new CardAction(id, 2, "Heal 4 HP if your discard is Blue", 0, 1, new string[]{"Heal", "Blue"});
                    break;
                case 20:
                    ca = new CardAction(id, 2, "Heal 4 HP if your discard is Green", 0, 1, new string[]{"Heal", "Green"});
                    break;
                case 21:
                    ca = new CardAction(id, 3, "Deal 1 damage. Reduce Opponent's Mana by 1.", 1, 1, new string[]{"Reduce_Mana", "1"});
                    break;
                case 22:
                    ca = new CardAction(id, 2, "Copy your discard's Action.", 0, 1, new string[]{"Copy", "Me"});
                    break;
                case 23:
                    ca = new CardAction(id, 2, "Copy Opponent's discard's Action.", 0, 1, new string[]{"Copy", "Opponent"});
                    break;
                case 24:
                    ca = new CardAction(id, 1, "Gain 3 Mana if your discard is Red", 0, 1, new string[]{"Mana_Discard", "Red"});
                    break;
                case 25:
                    ca = new CardAction(id, 1, "Gain 3 Mana if your discard is Blue", 0, 1, new string[]{"Mana_Discard", "Blue"});
                    break;
                case 26:
                    ca = new CardAction(id, 1, "Gain 3 Mana if your discard is Green", 0, 1, new string[]{"Mana_Discard", "Green"});
                    break;
                case 27:
                    ca = new CardAction(id, 5, "Deal 8 damage.", 8);
                    break;
                default:
                    ca = new CardAction(id, 0, "", 0);
                    break;
            }

            return ca;
        }

        /// <summary>
        /// Builds a reaction by id from its mana cost, text, blockValue and the colours it can
        /// answer. A blockValue of 99 blocks fully, -1 reflects and any other value reduces damage.
        /// The default carries one empty colour, which matches no card colour.
        /// </summary>
        CardReaction GetReaction(int id){
            CardReaction cr;
            switch(id){
                case 1:
                    cr = new CardReaction(1, "Reduce a Monstermon's damage by 1.", 1, new string[]{"All"});
                    break;
                case 2:
                    cr = new CardReaction(1, "Reduce a Red Monstermon's damage by 3.",  3, new string[]{"Red"});
                    break;
                case 3:
                    cr = new CardReaction(1, "Reduce a Blue Monstermon's damage by 3.",  3, new string[]{"Blue"});
                    break;
                case 4:
                    cr = new CardReaction(1, "Reduce a Green Monstermon's damage by 3.",  3, new string[]{"Green"});
                    break;
                case 5:
                    cr = new CardReaction(1, "Reduce a Yellow Monstermon's damage by 3.",  3, new string[]{"Yellow"});
                    break;
                case 6:
                    cr = new CardReaction(1, "Reduce a Purple Monstermon's damage by 3.",  3, new string[]{"Purple"});
                    break;
                case 7:
                    cr = new CardReaction(2, "Block a Red Monstermon.",  99, new string[]{"Red"});
                    break;
                case 8:
                    cr = new CardReaction(2, "Block a Blue Monstermon.",  99, new string[]{"Blue"});
                    break;
                case 9:
                    cr = new CardReaction(2, "Block a Green Monstermon.",  99, new string[]{"Green"});
                    break;
                case 10:
                    cr = new CardReaction(1, "Block a Yellow Monstermon.",  99, new string[]{"Yellow"});
                    break;
                case 11:
                    cr = new CardReaction(1, "Block a Purple Monstermon.",  99, new string[]{"Purple"});
                    break;
                case 12:
                    cr = new CardReaction(2, "Reduce a Red or Blue Monstermon's damage by 3.",  3, new string[]{"Red", "Blue"});
                    break;
                case 13:
                    cr = new CardReaction(2, "Reduce a Red or Green Monstermon's damage by 3.",  3, new string[]{"Red", "Green"});
                    break;
                case 14:
                    cr = new CardReaction(2, "Reduce a Blue or Green Monstermon's damage by 3.",  3, new string[]{"Blue", "Green"});
                    break;
                case 15:
                    cr = new CardReaction(2, "Reduce a Yellow or Purple Monstermon's damage by 3.",  3, new string[]{"Yellow", "Purple"});
                    break;
                case 16:
                    cr = new CardReaction(3, "Reflect a Red Monstermon.",  -1, new string[]{"Red"});
                    break;
                case 17:
                    cr = new CardReaction(3, "Reflect a Blue Monstermon.",  -1, new string[]{"Blue"});
                    break;
                case 18:
                    cr = new CardReaction(3, "Reflect a Green Monstermon.",  -1, new string[]{"Green"});
                    break;
                case 19:
                    cr = new CardReaction(3, "Reflect a Yellow Monstermon.",  -1, new string[]{"Yellow"});
                    break;
                case 20:
                    cr = new CardReaction(3, "Reflect a Purple Monstermon.",  -1, new string[]{"Purple"});
                    break;
                default:
                    cr = new CardReaction(0, "", 0, new string[]{""});
                    break;
            }
            return cr;
        }
    }
}
