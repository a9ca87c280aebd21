/*
 * Drives one school-day character from global story flags held by the EnvironmentController
 * singleton. CheckStatus runs with a TimeOfDay, picks the conversation node this NPC (and
 * sometimes Ted) starts from, and queues room start actions that stage a scene when a room opens.
 * The other methods are single scripted steps: give or use an item, move characters, or play a
 * timed coroutine. Scripted movement first puts the player in AnimState and hands control back in
 * a completion callback as WalkState or OptionState. Ted, Penny, Nugget, Buggs and scene objects
 * are looked up by name on every call.
 */
namespace KG2 {
    using System.Collections;
    using UnityEngine;
    using DG.Tweening;
    
    public class Felix : NPCBehavior {
        /// <summary>
        /// Within one case, a later SetCurrentConversation call replaces an earlier one. At
        /// RecessTime with both FelixGaveVeganMeal and FelixStartedLunch set, the node ends up 40,
        /// but StartRecess is still queued for the Recess room.
        /// </summary>
        public override void CheckStatus(TimeOfDay t) {
            switch (t) {
                case TimeOfDay.SchoolYardTime:
                    // Only the turn-around flag changes at school-yard time; EnableTurnAround2
                    // clears it again and faces the player.
                    this.dontTurnAround = true;
                    break;
                case TimeOfDay.MorningTime:
                    // Nothing changes in the morning unless FelixStarted is set; then the node is
                    // 30 or 11, depending on FelixToldCompletedSchoolYard.
                    if (EnvironmentController.Instance.ContainsFlag(Flag.FelixStarted)) {
                        if (EnvironmentController.Instance.ContainsFlag(Flag.FelixToldCompletedSchoolYard)) {
                            this.SetCurrentConversation(30);
                        }
                        else {
                            this.SetCurrentConversation(11);
                        }
                    }
                    break;
                case TimeOfDay.LunchTime:
                    // The single & evaluates both ContainsFlag calls, but the result is the same
                    // as with &&. This branch queues the cafeteria walk-up and moves Ted to node 1
                    // only once, before FelixTalkAboutVegan is set.
                    if (
                        (EnvironmentController.Instance.ContainsFlag(Flag.DeliveredLoveLetter) & 
                            !EnvironmentController.Instance.ContainsFlag(Flag.FelixTalkAboutVegan))) {
                        EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddStartAction(this.WalkToPlayerTalkAboutVegan, true);
                        GetNPC("Ted").SetCurrentConversation(1);
                    }
                    // This check is independent of the one above, so Felix's own lunch node is
                    // decided here: 30 without TedInOnIt, 60 with it.
                    if (EnvironmentController.Instance.ContainsFlag(Flag.FelixStartedMorningTime)) {
                        if (!EnvironmentController.Instance.ContainsFlag(Flag.TedInOnIt)) {
                            this.SetCurrentConversation(30);
                        }
                        else {
                            this.SetCurrentConversation(60);
                        }
                    }
                    break;
                case TimeOfDay.RecessTime:
                    // FelixGaveVeganMeal is checked before FelixTalkAboutVegan, so a player with
                    // both flags gets node 10 and the recess start action, not node 1.
                    if (EnvironmentController.Instance.ContainsFlag(Flag.FelixGaveVeganMeal)) {
                        this.SetCurrentConversation(10);
                        EnvironmentController.Instance.GetRoomEventManager(Room.Recess).AddStartAction(this.StartRecess, true);
                    }
                    else if (EnvironmentController.Instance.ContainsFlag(Flag.FelixTalkAboutVegan)) {
                        this.SetCurrentConversation(1);
                    }
                    if (EnvironmentController.Instance.ContainsFlag(Flag.FelixStartedLunch)) {
                        this.SetCurrentConversation(40);
                    }
                    break;
                case TimeOfDay.SupportTime:
                    // A Ted flag, not a Felix flag, decides Felix's support-time node.
                    if (EnvironmentController.Instance.ContainsFlag(Flag.TedStartedMorningTime)) {
                        this.SetCurrentConversation(5);
                    }
                    break;
            }
        }
        
        private void GetOrders() {
            EnvironmentController.Instance.GetItem(Item.OzzyOrders);
        }
        
        private void EnableTurnAround2() {
            this.dontTurnAround = false;
            this.FacePlayer();
        }
        
        private void GetFive() {
            EnvironmentController.Instance.GetMoney(5);
        }
        
        private void GiveLoveLetter() {
            EnvironmentController.Instance.UseItem(Item.LoveLetter);
        }
        
        private void GetNickel() {
            EnvironmentController.Instance.GetMoney(3);
        }
        
        private void SignContract() {
            EnvironmentController.Instance.GetItem(Item.FelixContract);
        }
        
        /// <summary>
        /// HasItem keeps repeated calls from granting a second contract. The camera is then pointed
        /// at the scene object named SpiderJar.
        /// </summary>
        private void FocusOnSpiders() {
            if ((EnvironmentController.Instance.HasItem(Item.FelixContract) == false)) {
                this.SignContract();
            }
            Object.FindObjectOfType<CameraController>().SetTargetNPC(GameObject.Find("SpiderJar").transform);
        }
        
        /// <summary>
        /// Queued as the Cafeteria start action at lunch. It sets the camera on Felix and puts the
        /// player in AnimState, then walks Felix up and opens node 10 on arrival.
        /// </summary>
        public void WalkToPlayerTalkAboutVegan() {
            this.SetCameraTarget();
            this.player.SetPlayerState(PlayerState.AnimState);
            this.WalkToPlayer(2f, () => {
                this.Interact(10);
            });
        }
        
        /// <summary>
        /// Undoes WalkToPlayerTalkAboutVegan: it walks back to pStartPos, turns, restores WalkState
        /// and clears the camera target set there.
        /// </summary>
        private void WalkBackToCindyLunch() {
            this.player.SetPlayerState(PlayerState.AnimState);
            this.WalkToPoint(this.pStartPos, 2f, () => {
                this.SetDirection(true);
                this.player.SetPlayerState(PlayerState.WalkState);
                this.ClearCameraTarget();
            });
        }
        
        private void GiveVeganMeal() {
            EnvironmentController.Instance.UseItem(Item.VeganMeal);
        }
        
        private void ShowVeganMeal() {
            // Reveals the meal sprite, then turns Felix and Cindy in opposite directions so they
            // face each other across it.
            GameObject.Find("VeganMealSprite").GetComponent<SpriteRenderer>().enabled = true;
            this.SetDirection(true);
            GetNPC("Cindy").SetDirection(false);
        }
        
        private void GetPassbook() {
            EnvironmentController.Instance.GetItem(Item.PassBook);
        }
        
        private void TurnToFaceTed() {
            this.SetDirection(true);
        }
        
        /// <summary>
        /// Felix's own node becomes 7 only after Ted reaches the counter point; Ted then opens node
        /// 100. Nothing here returns the player to WalkState.
        /// </summary>
        private void SendTedToGetBurger() {
            this.player.SetPlayerState(PlayerState.AnimState);
            GetNPC("Ted").WalkToPoint(new Vector3(-0.941f, -0.277f), 1.5f, () => {
                this.SetCurrentConversation(7);
                GetNPC("Ted").Interact(100);
            });
        }
        
        /// <summary>
        /// Felix and the player walk at once to points on the same row (x -0.39 and -0.2). The
        /// player's walk has no callback, so only Felix's arrival opens node 40.
        /// </summary>
        public void FelixWalkToPrivateConversation() {
            this.StopFollowingPlayer();
            this.player.SetPlayerState(PlayerState.AnimState);
            this.WalkToPoint(new Vector3(-0.39f, -1.11f), 0f, () => {
                this.Interact(40);
                this.SetDirection(true);                
            });
            this.player.WalkToPoint(new Vector3(-0.2f, -1.11f), 0f);
        }
        
        private void WalkBackToTable() {
            this.player.SetPlayerState(PlayerState.AnimState);
            // Unlike WalkBackToCindyLunch, this return neither turns Felix nor clears the camera.
            this.WalkToPoint(this.pStartPos, 0f, () => {
                this.player.SetPlayerState(PlayerState.WalkState);
            });
        }
        
        private void GetBurger() {
            EnvironmentController.Instance.GetItem(Item.BurgerMeal);
        }
        
        /// <summary>
        /// Queued by CheckStatus at recess once the vegan meal was given: Felix walks up to the
        /// player and opens node 10.
        /// </summary>
        private void StartRecess() {
            this.player.SetPlayerState(PlayerState.AnimState);
            this.WalkToPlayer(() => {
                this.Interact(10);
            });
        }
        
        /// <summary>
        /// Besides giving the bag, this queues WalkToPennyRecess as the next Recess room action,
        /// keyed by this NPC's face.
        /// </summary>
        private void GetWeed() {
            EnvironmentController.Instance.GetItem(Item.BagOfWeed);
            EnvironmentController.Instance.GetRoomEventManager(Room.Recess).AddNextRoomAction(this.face,this.WalkToPennyRecess);

        }
        
        private void WalkTowardRockWall() {
            this.player.SetPlayerState(PlayerState.AnimState);
            this.WalkToPoint(this.pStartPos, 0f, () => {
                this.SetDirection(true);
                this.player.SetPlayerState(PlayerState.WalkState);
            });
        }
        
        /// <summary>
        /// Penny's dontTurnAround is set before the approach and cleared again in PennyWalkToTree.
        /// Felix stops within 0.2 of her local position, opens node 16, and she turns to face him.
        /// </summary>
        private void WalkToPennyRecess() {
            GetNPC("Penny").dontTurnAround = true;
            this.player.SetPlayerState(PlayerState.AnimState);
            this.WalkNearPoint(GetNPC("Penny").transform.localPosition, 0.2f, 0f, () => {
                this.Interact(16);
                GetNPC("Penny").SetDirection(false);
            });
        }
        
        /// <summary>
        /// The outcome depends on FelixPlantedContraband. If it is set, PennyUnderTree is added and
        /// Penny opens node 10; otherwise she opens node 15.
        /// </summary>
        private void PennyWalkToTree() {
            GetNPC("Penny").dontTurnAround = false;
            this.player.SetPlayerState(PlayerState.AnimState);
            GetNPC("Penny").WalkToPoint(new Vector3(1.5f, -0.152f), 0f, () => {
                if (EnvironmentController.Instance.ContainsFlag(Flag.FelixPlantedContraband)) {
                    EnvironmentController.Instance.AddFlag(Flag.PennyUnderTree);
                    GetNPC("Penny").Interact(10);
                }
                else {
                    GetNPC("Penny").Interact(15);
                }
            });
        }
        
        /// <summary>
        /// The player and Felix walk at the same time to neighbouring points. Only Felix's arrival
        /// clears the camera and opens node 25.
        /// </summary>
        public void WalkToPlayerAfterBees() {
            this.player.SetPlayerState(PlayerState.AnimState);
            this.player.WalkToPoint(new Vector3(1.27f, -0.39f), 0f);
            this.WalkToPoint(new Vector3(1.05f, -0.391f), 0f, () => {
                this.ClearCameraTarget();
                this.Interact(25);
            });
        }
        
        private void CindyWalkToPlayerAfterBees() {
            Object.FindObjectOfType<Cindy>().WalkToPlayerForFlower();
        }
        
        private void WalkToMonty() {
            this.player.SetPlayerState(PlayerState.AnimState);
            // Felix stops within 0.15 of Monty's current local position, so the target follows
            // wherever Monty stands.
            this.WalkNearPoint(GetNPC("Monty").transform.localPosition, 0.15f, 0f, () => {
                this.Interact(55);
            });
        }
        
        /// <summary>
        /// Monty's roll and Felix's walk home start together; node 56 opens when Felix reaches
        /// pStartPos, whether or not Monty is done.
        /// </summary>
        private void WalkBackToPlayerRecess() {
            this.player.SetPlayerState(PlayerState.AnimState);
            Object.FindObjectOfType<Monty>().RollToCafeteria();
            this.WalkToPoint(this.pStartPos, 0f, () => {
                this.Interact(56);
            });
        }
        
        private void UnlockJewel() {
            EnvironmentController.Instance.UnlockMonstermon(39);
        }
        
        private void TurnAroundGym() {
            this.SetDirection(true);
        }
        
        public void GetHitByDodgeball() {
            // The conversation is opened before the hit animation is triggered, so both start in
            // the same frame.
            this.Interact(50);
            this.SetAnimatorTrigger("IsGettingHit");
        }
        
        /// <summary>
        /// Felix's walk has no callback, so only Ted's arrival opens Nugget's node 18 and enables
        /// the DodgeballMiddle collider.
        /// </summary>
        private void TwinsWalkOff() {
            this.player.SetPlayerState(PlayerState.AnimState);
            this.WalkToPoint(new Vector3(2f, -0.925f, -0.0098f), 0f);
            GetNPC("Ted").WalkToPoint(new Vector3(1.778f, -0.986f, -0.01f), 0f, () => {
                GetNPC("Nugget").Interact(18);
                GetNPC("Nugget").SetDirection(true);
                this.player.SetDirection(true);
                GameObject.Find("DodgeballMiddle").GetComponent<CircleCollider2D>().enabled = true;
            });
        }
        
        private void SetFailNodeGym() {
            // Points Ted at node 9.
            GetNPC("Ted").SetCurrentConversation(9);
        }
        
        /// <summary>
        /// The follow-up waits on the player's walk, not Felix's. It opens node 110 with TedInOnIt,
        /// else node 10.
        /// </summary>
        private void FelixWalkWithPlayer() {
            this.player.SetPlayerState(PlayerState.AnimState);
            this.WalkToPoint(new Vector3(0.31f, -1f, -1.05f), 0f);
            this.player.WalkToPoint(new Vector3(0f, -0.92f), 0f, () => {
                if (EnvironmentController.Instance.ContainsFlag(Flag.TedInOnIt)) {
                    this.Interact(110);
                }
                else {
                    this.Interact(10);
                }
            });
        }
        
        /// <summary>
        /// Without TedInOnIt, Ted walks straight to the gym exit (2.441, -0.53) and is moved into
        /// Recess at (-0.663, -0.657). With it, he first stops beside Buggs and WaitForBuggsNod
        /// does the same exit steps; both copies must stay in step.
        /// </summary>
        private void TedLeaveGym() {
            this.player.SetPlayerState(PlayerState.AnimState);
            GetNPC("Ted").SetCameraTarget();
            if ((EnvironmentController.Instance.ContainsFlag(Flag.TedInOnIt) == false)) {
                GetNPC("Ted").WalkToPoint(new Vector3(2.441f, -0.53f), 2f, () => {
                    EnvironmentController.Instance.SetCharacterRoom(GetNPC("Ted").transform, Room.Recess, new Vector3(-0.663f, -0.657f));
                    this.Interact(13);
                    this.ClearCameraTarget();
                });
            }
            else {
                GetNPC("Ted").WalkToPoint(new Vector3(2.193f, -0.098f), 0f, () => {
                    GetNPC("Ted").SetDirection(false);
                    this.StartCoroutine(this.WaitForBuggsNod());
                });
            }
        }
        
        /// <summary>
        /// Two one-second pauses, turning Buggs and then his nod, come before Ted leaves, for about
        /// 2 seconds in all.
        /// </summary>
        private IEnumerator WaitForBuggsNod() {
            GetNPC("Buggs").SetDirection(true);
            yield return new WaitForSeconds(1f);
            GetNPC("Buggs").SetAnimatorTrigger("Nod");
            yield return new WaitForSeconds(1f);
            GetNPC("Ted").WalkToPoint(new Vector3(2.441f, -0.53f), 0f, () => {
                EnvironmentController.Instance.SetCharacterRoom(GetNPC("Ted").transform, Room.Recess, new Vector3(-0.663f, -0.657f));
                this.Interact(13);
                this.ClearCameraTarget();
            });
        }
        
        /// <summary>
        /// Felix is placed in Recess at x -0.18 on the same row as Ted. Room action 4 is registered
        /// at once, not on arrival, and PushFelixInHole swaps it for Ted's ending.
        /// </summary>
        private void FelixLeaveGym() {
            this.WalkToPoint(new Vector3(2.441f, -0.53f), 0f, () => {
                EnvironmentController.Instance.SetCharacterRoom(this.transform, Room.Recess, new Vector3(-0.18f, -0.657f));
                this.SetCurrentConversation(70);
                EnvironmentController.Instance.AddFlag(Flag.FelixAllowPlayerToLeaveGym);
                GameObject.Find("FelixRecessTrigger").GetComponent<BoxCollider2D>().enabled = true;
            });
            EnvironmentController.Instance.GetRoomEventManager(Room.Recess).AddRoomAction(4, this.face, this.FelixEndKillTedScene);
        }
        
        private void PlayerWalkBackRecess() {
            this.player.SetPlayerState(PlayerState.AnimState);
            this.player.SetDirection(true);
            // Slides the player left along x to 0.65 in half a second on a linear ease; control
            // returns when the tween completes.
            this.player.transform.DOLocalMoveX(0.65f, 0.5f).SetEase(Ease.Linear).OnComplete(() => {
                this.player.SetPlayerState(PlayerState.WalkState);
            });
        }
        
        private void GiveFelixMop() {
            // Switches off the recess trigger enabled in FelixLeaveGym before taking the mop.
            // PickUpItem gets the scene object name that FelixBackUp and both fall coroutines
            // later hide.
            GameObject.Find("FelixRecessTrigger").GetComponent<BoxCollider2D>().enabled = false;
            EnvironmentController.Instance.UseItem(Item.BobMop);
            this.PickUpItem("BobMopRecess");
        }
        
        private void GiveFelixStick() {
            // Same as GiveFelixMop, for the stick object.
            GameObject.Find("FelixRecessTrigger").GetComponent<BoxCollider2D>().enabled = false;
            EnvironmentController.Instance.UseItem(Item.TeacherStick);
            this.PickUpItem("TeacherStickRecess");
        }
        
        /// <summary>
        /// Felix keeps facing one way at the hole. After a 1-second wait he opens node 175 with
        /// TedInOnIt, else 75; the Ted-in-on-it nodes here sit 100 above the others (192/92 in
        /// WaitDropSpiders).
        /// </summary>
        private void WalkToTedHole() {
            this.player.SetPlayerState(PlayerState.AnimState);
            this.WalkToPoint(new Vector3(-0.5f, -0.657f), 0f, () => {
                this.dontTurnAround = true;
                if (EnvironmentController.Instance.ContainsFlag(Flag.TedInOnIt)) {
                    this.StartWaitToInteract(1f, 175);
                }
                else {
                    this.StartWaitToInteract(1f, 75);
                }
            });
        }
        
        /// <summary>
        /// This overload of SetCharacterRoom takes two rooms instead of a position. dontTurnAround
        /// is cleared only around SetDirection(true) and set again right after, and Felix's
        /// collider is turned off.
        /// </summary>
        private void EnterBuggs() {
            EnvironmentController.Instance.SetCharacterRoom(GetNPC("Buggs").transform, Room.Recess, Room.Cafeteria);
            GetNPC("Buggs").SetCurrentConversation(1);
            GetNPC("Ted").SetCurrentConversation(75);
            GetNPC("Buggs").SetCameraTarget();
            GetNPC("Buggs").SetDirection(false);
            GetNPC("Buggs").dontTurnAround = true;
            this.dontTurnAround = false;
            this.SetDirection(true);
            this.dontTurnAround = true;
            this.SetCollider(false);
        }
        
        private void BuggsWalkToFelix() {
            this.player.SetPlayerState(PlayerState.AnimState);
            // Buggs walks in a straight line to the hole row (y -0.657); node 184 opens on
            // arrival.
            GetNPC("Buggs").WalkStraightLine(new Vector3(0f, -0.657f), 0f, () => {
                this.Interact(184);
            });
        }
        
        /// <summary>
        /// Hides both held-item sprites, then starts three walks at once. Each character turns in
        /// its own callback, so they may finish in any order.
        /// </summary>
        private void FelixBackUp() {
            GameObject.Find("BobMopRecess").GetComponent<SpriteRenderer>().enabled = false;
            GameObject.Find("TeacherStickRecess").GetComponent<SpriteRenderer>().enabled = false;
            GetNPC("Ted").WalkToPoint(new Vector3(-0.634f, -0.543f), 0f, () => {
                GetNPC("Ted").SetDirection(false);
                GetNPC("Ted").dontTurnAround = true;
            });
            this.WalkToPoint(new Vector3(-0.73f, -0.7f), 0f, () => {
                this.SetDirection(true);
            });
            GetNPC("Buggs").WalkStraightLine(new Vector3(-0.57f, -0.7f), 0f, () => {
                GetNPC("Buggs").SetDirection(false);
            });
        }
        
        /// <summary>
        /// The punch bool is set and then cleared with a 0.1-second delay. The coroutine runs up to
        /// its first yield before the escape triggers, NuggetHole node 20 and the flags are set,
        /// all in the same frame.
        /// </summary>
        private void KnockTedIntoHole() {
            this.SetAnimatorBool("IsPunching", true);
            this.SetAnimatorBool("IsPunching", false, 0.1f);
            this.StartCoroutine(this.WaitForTedFall());
            GameObject.Find("FelixBlockRecessEscapeTriggerHorizontal").GetComponent<BoxCollider2D>().enabled = true;
            GameObject.Find("FelixBlockRecessEscapeTriggerVertical").GetComponent<BoxCollider2D>().enabled = true;
            GameObject.Find("NuggetHole").GetComponent<ObjectInteractable>().SetCurrentConversation(20);

            EnvironmentController.Instance.AddFlag(Flag.FelixPushedTedInHole);
            EnvironmentController.Instance.AddFlag(Flag.TedDead);
        }
        
        /// <summary>
        /// RemoveRoomAction must name the same slot 4 and method that FelixLeaveGym added.
        /// Otherwise both endings could stay queued. The hole is then set to node 21 instead of 20.
        /// </summary>
        private void PushFelixInHole() {
            EnvironmentController.Instance.GetRoomEventManager(Room.Recess).RemoveRoomAction(4,
                this.FelixEndKillTedScene);
            EnvironmentController.Instance.GetRoomEventManager(Room.Recess).AddRoomAction(4, GetNPC("Ted").face,
                this.TedEndKillFelixScene);
            GetNPC("Buggs").SetAnimatorBool("IsPunching", true);
            GetNPC("Buggs").SetAnimatorBool("IsPunching", false, 0.1f);
            this.StartCoroutine(this.WaitForFelixFall());
            GameObject.Find("NuggetHole").GetComponent<ObjectInteractable>().SetCurrentConversation(21);
        }
        
        /// <summary>
        /// Timeline: 0.2 s pause, FallDown trigger and a 0.4 s slide to the hole mouth (-0.925,
        /// -0.66), masks on, then a drop to y -1.7. The thud comes 3.1 s after start, once the 2.5
        /// s wait ends, and the player gets OptionState.
        /// </summary>
        private IEnumerator WaitForFelixFall() {
            this.player.SetPlayerState(PlayerState.AnimState);
            GameObject.Find("NuggetHoleSpriteMask").GetComponent<SpriteMask>().enabled = true;
            yield return new WaitForSeconds(0.2f);
            this.overrideMovementCode = true;
            this.SetAnimatorTrigger("FallDown");
            this.transform.DOLocalMove(new Vector3(-0.925f, -0.66f), 0.4f).SetEase(Ease.Linear);
            yield return new WaitForSeconds(0.4f);
            this.EnableSpriteMasks();
            this.transform.DOLocalMoveY(-1.7f, 0.5f).SetEase(Ease.Linear);
            yield return new WaitForSeconds(2.5f);
            AudioController.instance.PlaySound("Thud");
            Object.FindObjectOfType<CameraController>().CameraShake(0.25f);
            this.player.SetPlayerState(PlayerState.OptionState);
            GameObject.Find("NuggetHoleSpriteMask").GetComponent<SpriteMask>().enabled = false;
            GameObject.Find("BobMopRecess").GetComponent<SpriteRenderer>().enabled = false;
            GameObject.Find("TeacherStickRecess").GetComponent<SpriteRenderer>().enabled = false;
        }
        
        /// <summary>
        /// Same 3.1-second timing as WaitForFelixFall, applied to Ted. Ted's sprite masks are
        /// enabled before the first pause, not after the slide.
        /// </summary>
        private IEnumerator WaitForTedFall() {
            this.player.SetPlayerState(PlayerState.AnimState);
            GameObject.Find("NuggetHoleSpriteMask").GetComponent<SpriteMask>().enabled = true;
            GetNPC("Ted").EnableSpriteMasks();
            yield return new WaitForSeconds(0.2f);
            GetNPC("Ted").overrideMovementCode = true;
            GetNPC("Ted").SetAnimatorTrigger("FallDown");
            GetNPC("Ted").transform.DOLocalMove(new Vector3(-0.925f, -0.66f), 0.4f).SetEase(Ease.Linear);
            yield return new WaitForSeconds(0.4f);
            GetNPC("Ted").transform.DOLocalMoveY(-1.7f, 0.5f).SetEase(Ease.Linear);
            yield return new WaitForSeconds(2.5f);
            AudioController.instance.PlaySound("Thud");
            Object.FindObjectOfType<CameraController>().CameraShake(0.25f);
            this.player.SetPlayerState(PlayerState.OptionState);
            GameObject.Find("NuggetHoleSpriteMask").GetComponent<SpriteMask>().enabled = false;
            GameObject.Find("BobMopRecess").GetComponent<SpriteRenderer>().enabled = false;
            GameObject.Find("TeacherStickRecess").GetComponent<SpriteRenderer>().enabled = false;
        }
        
        private void WalkBackToSandboxHorizontal() {
            this.player.SetPlayerState(PlayerState.AnimState);
            this.player.SetDirection(false);
            // Same as PlayerWalkBackRecess, but facing the other way and stopping at x 0.64.
            this.player.transform.DOLocalMoveX(0.64f, 0.5f).SetEase(Ease.Linear).OnComplete(() => {
                this.player.SetPlayerState(PlayerState.WalkState);
            });
        }
        
        /// <summary>
        /// Pushes the player back along y to -0.1 in half a second, then returns WalkState.
        /// </summary>
        private void WalkBackToSandboxVertical() {
            this.player.SetPlayerState(PlayerState.AnimState);
            this.player.transform.DOLocalMoveY(-0.1f, 0.5f).SetEase(Ease.Linear).OnComplete(() => {
                this.player.SetPlayerState(PlayerState.WalkState);
            });
        }
        
        /// <summary>
        /// FelixDumpedSpiders is what FelixEndKillTedScene checks first. With TedInOnIt, Felix gets
        /// the spider face and outfit 6 is unlocked; otherwise Ted gets it and outfit 3 is
        /// unlocked.
        /// </summary>
        public void DropSpiders() {
            EnvironmentController.Instance.UseItem(Item.SpiderJar);
            this.player.SetPlayerState(PlayerState.AnimState);
            EnvironmentController.Instance.AddFlag(Flag.FelixDumpedSpiders);
            GameObject.Find("SpiderJarRecessSprite").GetComponent<SpriteRenderer>().enabled = true;
            GameObject.Find("SpiderParticles").GetComponent<ParticleSystem>().Play();
            GameObject.Find("NuggetHoleSpriteMask").GetComponent<SpriteMask>().enabled = true;
            if (EnvironmentController.Instance.ContainsFlag(Flag.TedInOnIt)) {
                this.SetFacialExpression(FacialExpression.Spiders);
                EnvironmentController.Instance.UnlockFullOutfit(6);
            }
            else {
                GetNPC("Ted").SetFacialExpression(FacialExpression.Spiders);
                EnvironmentController.Instance.UnlockFullOutfit(3);
            }
            StartCoroutine(WaitDropSpiders());
        }

        /// <summary>
        /// The jar sprite drops after 3 s (to y -1 over 0.25 s). The node, 192 with TedInOnIt or 92
        /// without, opens 3 s later, about 6 s after DropSpiders.
        /// </summary>
        private IEnumerator WaitDropSpiders(){
            yield return new WaitForSeconds(3f);

            GameObject.Find("SpiderJarRecessSprite").transform.DOLocalMoveY(-1f, 0.25f).SetEase(Ease.Linear);
            
            yield return new WaitForSeconds(3f);

            if (EnvironmentController.Instance.ContainsFlag(Flag.TedInOnIt)) {
                Interact(192);
            }
            else {
                Interact(92);
            }
        }
        
        /// <summary>
        /// Flags are checked in priority order: spiders, then a pushed Ted, then neither. With both
        /// FelixDumpedSpiders and FelixPushedTedInHole set, the result is node 125 and
        /// CompletedFelix; with only the push, it is node 115.
        /// </summary>
        public void FelixEndKillTedScene() {
            AudioController.instance.PlaySound("Bell");
            this.player.SetPlayerState(PlayerState.AnimState);
            if (EnvironmentController.Instance.ContainsFlag(Flag.FelixDumpedSpiders)) {
                EnvironmentController.Instance.AddFlag(Flag.CompletedFelix);
                this.StartWaitToInteract(1f, 125);
            }                     
            else if (EnvironmentController.Instance.ContainsFlag(Flag.FelixPushedTedInHole)) {
                this.StartWaitToInteract(1f, 115);
            }
            else {
                this.StartWaitToInteract(1f, 110);
            }
        }
        
        /// <summary>
        /// Ted's ending, swapped in by PushFelixInHole. It opens node 215 after a 1-second wait.
        /// </summary>
        public void TedEndKillFelixScene() {
            AudioController.instance.PlaySound("Bell");
            this.player.SetPlayerState(PlayerState.AnimState);
            this.StartWaitToInteract(1f, 215);
        }
        
        /// <summary>
        /// Nugget walks in two legs: the jump animation is switched on between them, and the second
        /// leg passes 0.25. Then he sinks to y -2 over 1.75 s while NuggetWaitJumpedInHole runs.
        /// </summary>
        private void NuggetJumpIntoHole() {
            NPCBehavior nugget = GetNPC("Nugget");
            this.player.SetPlayerState(PlayerState.AnimState);
            nugget.WalkToPoint(new Vector3(-1.162f, -0.68f), 0f, () => {
                nugget.SetAnimatorBool("IsJumping", true);
                nugget.WalkToPoint(new Vector3(-0.943f, -0.68f), 0.25f, () => {
                    nugget.EnableSpriteMasks();
                    GameObject.Find("NuggetHoleSpriteMask").GetComponent<SpriteMask>().enabled = true;
                    nugget.transform.DOLocalMoveY(-2f, 1.75f);
                    this.StartCoroutine(this.NuggetWaitJumpedInHole());
                });
            });
        }
        
        private void PunchFelix() {
            Object.FindObjectOfType<CameraController>().CameraShake(0.25f);
            AudioController.instance.PlaySound("BasicHit");
        }
        
        /// <summary>
        /// The 4-second wait outlasts the 1.75-second sink before the thud; the bell and node 202
        /// follow 1 s later.
        /// </summary>
        private IEnumerator NuggetWaitJumpedInHole() {
            yield return new WaitForSeconds(4f);
            AudioController.instance.PlaySound("Thud");
            Object.FindObjectOfType<CameraController>().CameraShake(0.25f);
            yield return new WaitForSeconds(1f);
            AudioController.instance.PlaySound("Bell");
            this.Interact(202);
        }
        
        private void ChangeToEndTime() {
            EnvironmentController.Instance.FadeOutScene("EndTime");
        }
        
        /// <summary>
        /// UI.OpenEndDay is called as soon as Felix reaches the exit, without waiting for the
        /// player's walk to finish.
        /// </summary>
        private void EndDayTed() {
            this.player.SetPlayerState(PlayerState.AnimState);
            this.WalkToPoint(new Vector3(-1.36f, -2f), 0f, () => {
                this.player.WalkToPoint(new Vector3(0f, -1.5f), 0f);
                UI.OpenEndDay();
            });
        }
        
        private void GetChemical() {
            EnvironmentController.Instance.GetItem(Item.Chemical);
        }
        
        private void UnlockChest() {
            // A different Monstermon index (36) from UnlockJewel's 39.
            EnvironmentController.Instance.UnlockMonstermon(36);
        }
        
        /// <summary>
        /// The camera follows Nugget, and node 1006 opens on Felix when Nugget arrives.
        /// </summary>
        private void FocusNugget() {
            GetNPC("Nugget").SetCameraTarget();
            this.player.SetPlayerState(PlayerState.AnimState);
            GetNPC("Nugget").WalkToPoint(new Vector3(-1.26f, -0.8f), 3f, () => {
                this.Interact(1006);
            });
        }
        
        private void FelixWalkOff() {
            // The same exit point used by EndDayTed and EndDayFelix.
            this.WalkToPoint(new Vector3(-1.36f, -2f), 0f);
        }
        
        /// <summary>
        /// Chemical is marked unlocked before Nugget walks. The rest matches EndDayTed, with
        /// Nugget's arrival opening the end-of-day UI.
        /// </summary>
        private void EndDayFelix() {
            this.player.SetPlayerState(PlayerState.AnimState);
            EnvironmentController.Instance.SetUnlockedItem(Item.Chemical);
            GetNPC("Nugget").WalkToPoint(new Vector3(-1.36f, -2f), 0f, () => {
                this.player.WalkToPoint(new Vector3(0f, -1.5f), 0f);
                UI.OpenEndDay();
            });
        }
    }
}
