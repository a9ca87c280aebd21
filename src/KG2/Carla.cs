/*
 * Runs one non-player character's scripted part in the school day. CheckStatus reads world flags
 * and held items through EnvironmentController to pick this character's room, position, pose and
 * conversation for each time of day. The other methods are story steps that give or take items,
 * move this or other characters, and chain the next step through walk callbacks or through room
 * event managers (start actions, and next-room actions with an active and an inactive variant).
 * Many steps lock the player in AnimState first and hand back WalkState only in a final callback.
 * Coroutines handle timing: leaving the trampoline, the repeating gym basketball throw, and
 * waiting for a thrown ball to reach its target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using Rewired;

namespace KG2
{
    public class Carla : NPCBehavior
    {
        /// <summary>
        /// Set by ThrowBallAtTeacher and GoGetBall. ThrowBasketball reads this field and
        /// mBasketballRigidbody, and only GoGetBall sets the rigidbody, so the throw depends on
        /// GoGetBall having run first.
        /// </summary>
        private GameObject mBasketball;
        private Rigidbody2D mBasketballRigidbody;
        /// <summary>
        /// Sprites put back on the body and both arm renderers at support time once
        /// CarlaCompletedStudyHall is set.
        /// </summary>
        public Sprite baseOutfit;
        public Sprite baseArm;

        /// <summary>
        /// The gum expression is applied first and for every time of day. The switch then sets up
        /// only the listed times; any other TimeOfDay leaves the character as it is.
        /// </summary>
        public override void CheckStatus(TimeOfDay t)
        {
            if (EnvironmentController.Instance.ContainsFlag(Flag.TedStuckGum))
            {
                SetFacialExpression(FacialExpression.Gum);
            }
            switch(t)
            {
                case TimeOfDay.MorningTime:
                    if (EnvironmentController.Instance.ContainsFlag(Flag.CarlaCompletedSchoolyard))
                        SetCurrentConversation(10);
                    break;
                case TimeOfDay.LunchTime:
                    if (EnvironmentController.Instance.ContainsFlag(Flag.TeacherTalkedToMonty))
                        SetCurrentConversation(50);
                    // While the player holds the side-yard key at lunch, a cafeteria start action
                    // is queued that runs TakeKeyLunch.
                    if (EnvironmentController.Instance.HasItem(Item.SideyardKey))
                        EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddStartAction(delegate { TakeKeyLunch(); });
                    break;
                // Recess branches are checked in priority order: study hall, then the bomb, then
                // the trampoline. If BillyGaveCarlaBomb is set without BillyKilledApplegate, none
                // of the setups run and she does not go to the trampoline.
                case TimeOfDay.RecessTime:
                    if (EnvironmentController.Instance.ContainsFlag(Flag.CarlaHasStudyHall))
                    {
                        // This seat position is the same point that CarlaWalkBackToSeat later
                        // walks to.
                        EnvironmentController.Instance.SetCharacterRoom(transform, Room.DumbClassroom, new Vector3(1.111f, -0.479f));
                        SetDirection(true);
                        // Conversation 15 and the second position are used only when there was no
                        // food fight; otherwise she stays at the seat position set above.
                        if (!EnvironmentController.Instance.ContainsFlag(Flag.CarlaFoodFight))
                        {
                            SetCurrentConversation(15);
                            SetPosition(new Vector3(1.078f, -0.953f));
                        }
                    }
                    else if (EnvironmentController.Instance.ContainsFlag(Flag.BillyGaveCarlaBomb))
                    {
                        if (EnvironmentController.Instance.ContainsFlag(Flag.BillyKilledApplegate))
                        {
                            EnvironmentController.Instance.SetCharacterRoom(transform, Room.Dumpster, new Vector3(2.448f, 0.286f));
                            SetDirection(true);
                            // Keeps her facing the gate while the Pull animation plays.
                            // StopPulling ends the animation.
                            dontTurnAround = true;
                            SetAnimatorBool("Pull", true);
                            // GameObject.Find finds only active objects, so the Gate and the
                            // office trigger path must be active in the loaded scene.
                            // CarlaLeaveDumpster turns this trigger collider back on.
                            GameObject.Find("Gate").GetComponent<ObjectInteractable>().OpenGate();
                            GameObject.Find("Dumpster/Interactables/OfficeTrigger").GetComponent<BoxCollider2D>().enabled = false;
                        }
                    }
                    else
                    {
                        // The trampoline is the default recess spot. The flag added here is what
                        // CheckOnTrampoline tests, and GetOffTrampoline clears it.
                        StartJumping();
                        EnvironmentController.Instance.AddFlag(Flag.CarlaOnTrampoline);
                    }
                    break;
                case TimeOfDay.SupportTime:
                    if (EnvironmentController.Instance.ContainsFlag(Flag.CarlaCompletedStudyHall))
                    {
                        EnvironmentController.Instance.SetCharacterRoom(transform, Room.ScienceClassroom, new Vector3(-1.5f, -0.6f));
                        // These transform.Find paths are relative to this character's own
                        // hierarchy, so they need the CarlaRoot bone layout shown here.
                        transform.Find("CarlaRoot/bodyBone/body").GetComponent<SpriteRenderer>().sprite = baseOutfit;
                        transform.Find("CarlaRoot/bodyBone/armRightBone/armRight").GetComponent<SpriteRenderer>().sprite = baseArm;
                        transform.Find("CarlaRoot/bodyBone/armLeftBone/armLeft").GetComponent<SpriteRenderer>().sprite = baseArm;
                        SetCurrentConversation(100);
                    }
                    break;
            }
        }

        private void GetCoupon()
        {
            EnvironmentController.Instance.GetItem(Item.VendingMachineCoupon);
        }

        private void SmuggleLighter()
        {
            EnvironmentController.Instance.UseItem(Item.Lighter);
            // Handing over the lighter also clears Penny's stored conversation.
            GetNPC("Penny").ResetStoredConversation();
        }

        private void GetFirecracker()
        {
            EnvironmentController.Instance.GetItem(Item.Firecracker);
            GetNPC("Penny").SetCurrentConversation(20);
        }

        private void GiveLaser()
        {
            EnvironmentController.Instance.UseItem(Item.LaserCutter);
        }

        private void GetScrewdriver()
        {
            EnvironmentController.Instance.GetItem(Item.Screwdriver);
        }

        /// <summary>
        /// The player is frozen while she walks to Bob. Once she arrives, control returns,
        /// EndBobDistraction is queued for the next school-yard entry, and both characters switch
        /// to the conversations used during the distraction.
        /// </summary>
        private void DistractBob()
        {
            player.SetPlayerState(PlayerState.AnimState);
            WalkNearPoint(GetNPC("Bob").transform.localPosition, 0.1f, 0.0f, delegate
            {
                player.SetPlayerState(PlayerState.WalkState);
                EnvironmentController.Instance.GetRoomEventManager(Room.SchoolYard).AddNextRoomAction(face, EndBobDistraction, 0);
                SetCurrentConversation(75);
                GetNPC("Bob").SetCurrentConversation(70);
            });
        }

        /// <summary>
        /// After she walks back, the branch picks conversation 70 if the nugget bars were unscrewed
        /// and 71 if not. The player's WalkState is not restored in this method.
        /// </summary>
        public void EndBobDistraction()
        {
            player.SetPlayerState(PlayerState.AnimState);
            WalkToPoint(new Vector3(2.25f, -0.232f), 0f, delegate
            {
                if (EnvironmentController.Instance.ContainsFlag(Flag.UnscrewedNuggetBars))
                {
                    Interact(70);
                }
                else
                {
                    Interact(71);
                }
            });
        }

        private void GetSideyardKey()
        {
            EnvironmentController.Instance.GetItem(Item.SideyardKey);
            // Queues WalkToPlayerAfterAssessment as a science-classroom room action, so the walk
            // happens there rather than at once.
            EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).AddRoomAction(1, face, WalkToPlayerAfterAssessment);
        }

        /// <summary>
        /// Besides walking to the player into conversation 20, this enables both hallway triggers
        /// and queues the stair conversation for the downstairs start.
        /// </summary>
        private void WalkToPlayerAfterAssessment()
        {
            player.SetPlayerState(PlayerState.AnimState);
            WalkToPlayer(delegate { Interact(20); });
            GameObject.Find("CarlaHallMonitorTrigger").GetComponent<BoxCollider2D>().enabled = true;
            GameObject.Find("StevieCarlaTrigger").GetComponent<BoxCollider2D>().enabled = true;
            EnvironmentController.Instance.GetRoomEventManager(Room.Downstairs).AddStartAction(StartStairConversation, true);
        }

        private void StartStairConversation()
        {
            Interact(10);
        }

        public void StartStevieConversation()
        {
            // She stops following the player before the conversation begins, so she is not moving
            // while it runs.
            StopFollowingPlayer();
            Interact(0);
        }

        /// <summary>
        /// Both characters head for the same stair point, but only her walk's callback runs the
        /// follow-up steps. When she arrives, she is moved into the girls' bathroom and Stevie goes
        /// upstairs. Stevie's return is queued for the next downstairs entry in both an active and
        /// an inactive form.
        /// </summary>
        private void TakeCarlaBackUpstairs()
        {
            player.SetPlayerState(PlayerState.AnimState);
            GetNPC("Stevie").WalkToPoint(new Vector3(0f, 1.5f), 2.5f);
            SetCameraTarget();
            GameObject.Find("StevieCarlaTrigger").GetComponent<BoxCollider2D>().enabled = false;
            GetNPC("Stevie").SetCurrentConversation(75);
            WalkToPoint(new Vector3(0f, 1.5f), 2.5f, delegate
            {
                player.SetPlayerState(PlayerState.WalkState);
                ClearCameraTarget();
                EnvironmentController.Instance.SetCharacterRoom(transform, Room.BathroomGirl);
                EnvironmentController.Instance.SetCharacterRoom(GetNPC("Stevie").transform, Room.Upstairs, new Vector3(-0.196f, -0.746f));
                EnvironmentController.Instance.GetRoomEventManager(Room.Downstairs).AddNextRoomAction(GetNPC("Stevie").face, StevieReturnDownstairs, StevieReturnDownstairsInactive);
                // The room check skips Stevie's conversation 13 if Stevie is no longer upstairs
                // when the player enters.
                EnvironmentController.Instance.GetRoomEventManager(Room.Upstairs).AddStartAction(delegate { if (GetNPC("Stevie").GetCurrentRoom() == Room.Upstairs) GetNPC("Stevie").Interact(13); });
            });
        }

        /// <summary>
        /// Active variant, for when the player sees the return: Stevie is placed as if entering
        /// from Upstairs and then walks to the point. The player is held until that walk ends.
        /// </summary>
        private void StevieReturnDownstairs()
        {
            EnvironmentController.Instance.SetCharacterRoom(GetNPC("Stevie").transform, Room.Downstairs, Room.Upstairs);
            player.SetPlayerState(PlayerState.AnimState);
            GetNPC("Stevie").WalkToPoint(new Vector3(0f, -0.455f, 0f), 2f, delegate
            {
                player.SetPlayerState(PlayerState.WalkState);
            });
        }

        /// <summary>
        /// Inactive variant: Stevie is snapped to the same point the active walk ends at, so both
        /// paths leave Stevie in the same place.
        /// </summary>
        private void StevieReturnDownstairsInactive()
        {
            EnvironmentController.Instance.SetCharacterRoom(GetNPC("Stevie").transform, Room.Downstairs, new Vector3(0, -0.455f, 0));
        }

        /// <summary>
        /// CarlaHasStudyHall is added before the walk; CheckStatus reads it to seat her in the
        /// classroom at recess. The side-yard key is used up only when the science-classroom start
        /// action runs, along with conversation 30.
        /// </summary>
        private void CarlaGoBackUpstairs()
        {
            player.SetPlayerState(PlayerState.AnimState);
            dontTurnAround = false;
            EnvironmentController.Instance.AddFlag(Flag.CarlaHasStudyHall);
            WalkToPoint(new Vector3(0f, 1.5f), 2f, delegate
            {
                player.SetPlayerState(PlayerState.WalkState);
                ClearCameraTarget();
                EnvironmentController.Instance.SetCharacterRoom(transform, Room.ScienceClassroom, new Vector3(-1.422f, -1.17f));
                GetNPC("Stevie").Interact(76);
                EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).AddStartAction(delegate
                {
                    Interact(30);
                    EnvironmentController.Instance.UseItem(Item.SideyardKey);
                });
            });
        }

        /// <summary>
        /// Locks the player, sets an angry face and moves the camera to her before she walks over
        /// for conversation 8. WalkState is not restored here; ReturnToStartLunchKey does that.
        /// </summary>
        private void TakeKeyLunch()
        {
            player.SetPlayerState(PlayerState.AnimState);
            SetFacialExpression(FacialExpression.Angry);
            SetCameraTarget();
            WalkToPoint(new Vector3(1.469f, -1.127f), 0f, delegate { Interact(8); });
        }

        private void TakeKey()
        {
            EnvironmentController.Instance.UseItem(Item.SideyardKey);
        }

        /// <summary>
        /// Walks her back to pStartPos with the camera on her, then gives control back to the
        /// player.
        /// </summary>
        private void ReturnToStartLunchKey()
        {
            SetCameraTarget();
            player.SetPlayerState(PlayerState.AnimState);
            WalkToPoint(pStartPos, 0f, delegate
            {
                player.SetPlayerState(PlayerState.WalkState);
            });
        }

        private void GiveFirecrackerPopped()
        {
            EnvironmentController.Instance.UseItem(Item.FirecrackerPopped);
        }

        /// <summary>
        /// Stevie's collider is turned off so her approach is not blocked, and turned back on when
        /// she arrives. Both are then turned to face each other and locked with dontTurnAround.
        /// </summary>
        private void GetRidofStevie()
        {
            player.SetPlayerState(PlayerState.AnimState);
            FindObjectOfType<CameraController>().SetTargetNPC(transform);
            GetNPC("Stevie").SetCollider(false);
            WalkNearPoint(GetNPC("Stevie").transform.localPosition, 0.2f, 2f, delegate
            {
                Interact(10); SetDirection(false);
                dontTurnAround = true;
                GetNPC("Stevie").SetDirection(true);
                GetNPC("Stevie").SetCollider(true);
            });
        }

        /// <summary>
        /// Stevie turns away at once and again when she arrives. After Stevie's conversation 15 she
        /// is moved into Recess as if she came from the Cafeteria.
        /// </summary>
        private void RunOutside()
        {
            GetNPC("Stevie").SetDirection(false);
            player.SetPlayerState(PlayerState.AnimState);
            WalkToPoint(new Vector3(-2.34f, -0.46f, -0.52f), 0.5f, delegate
            {
                GetNPC("Stevie").Interact(15);
                GetNPC("Stevie").SetDirection(false);
                EnvironmentController.Instance.SetCharacterRoom(transform, Room.Recess, Room.Cafeteria);
            });
        }

        /// <summary>
        /// LunchLadyDistracted is added at once, before the walk ends. Both ending variants remove
        /// it. On arrival she jumps, the Lunch Lady faces her, and both are locked in place.
        /// </summary>
        private void DistractLunchLady()
        {
            SetCameraTarget();
            player.SetPlayerState(PlayerState.AnimState);
            EnvironmentController.Instance.AddFlag(Flag.LunchLadyDistracted);
            WalkToPoint(new Vector3(-1.54f, -0.138f), 1.5f, delegate
            {
                Interact(30);
                SetDirection(true);
                SetAnimatorBool("IsJumping", true);
                GetNPC("LunchLady").SetDirection(false);
                GetNPC("LunchLady").dontTurnAround = true;
                dontTurnAround = true;
                // The ending is queued for the next cafeteria entry. The active and inactive
                // variants both end with her at (0.76, -0.54) with the same conversations.
                EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddNextRoomAction(face, EndCafeteriaDistraction, EndCafeteriaDistractionInactive);
            });

        }

        private void EndCafeteriaDistraction()
        {
            SetCameraTarget();
            EnvironmentController.Instance.RemoveFlag(Flag.LunchLadyDistracted);
            player.SetPlayerState(PlayerState.AnimState);
            SetAnimatorBool("IsJumping", false);
            WalkToPoint(new Vector3(0.76f, -0.54f), 1.5f, delegate
            {
                player.SetPlayerState(PlayerState.WalkState);
                ClearCameraTarget();
                SetCurrentConversation(33);
                GetNPC("LunchLady").SetCurrentConversation(0);
            });
            // These two lines run straight away, not in the walk callback, so both characters can
            // turn again while she is still walking.
            GetNPC("LunchLady").dontTurnAround = false;
            dontTurnAround = false;
        }

        /// <summary>
        /// Snaps straight to the state the active ending reaches after its walk, with no animation
        /// and no change to the player's state.
        /// </summary>
        private void EndCafeteriaDistractionInactive()
        {
            GetNPC("LunchLady").dontTurnAround = false;
            dontTurnAround = false;
            SetAnimatorBool("IsJumping", false);
            SetPosition(new Vector3(0.76f, -0.54f));
            EnvironmentController.Instance.RemoveFlag(Flag.LunchLadyDistracted);
            SetCurrentConversation(33);
            GetNPC("LunchLady").SetCurrentConversation(0);
        }

        private void GetJanitorKey()
        {
            EnvironmentController.Instance.GetItem(Item.JanitorKey);
        }

        /// <summary>
        /// Starts conversation 0 only while CarlaOnTrampoline is set. After GetOffTrampoline clears
        /// the flag, later calls do nothing.
        /// </summary>
        public void CheckOnTrampoline()
        {
            if(EnvironmentController.Instance.ContainsFlag(Flag.CarlaOnTrampoline))
                Interact(0);
        }

        public void JumpOffTrampoline()
        {
            StartCoroutine(GetOffTrampoline());
        }

        /// <summary>
        /// The flag is cleared first so CheckOnTrampoline cannot restart this. The routine waits
        /// for the Kid_Jump state on animator layer 0 to finish and starts a walk without waiting
        /// for it to end. After 0.5 s it hands movement to a 0.3 s linear hop tween, waits 0.3 s
        /// plus 1 s, and then walks to the player for conversation 2.
        /// </summary>
        private IEnumerator GetOffTrampoline()
        {
            EnvironmentController.Instance.RemoveFlag(Flag.CarlaOnTrampoline);
            GetNPC("Cindy").SetCurrentConversation(11);
            SetAnimatorBool("IsJumping", false);
            player.SetPlayerState(PlayerState.AnimState);
            while (pAnimator.GetCurrentAnimatorStateInfo(0).IsName("Kid_Jump"))
            {
                yield return null;
            }
            WalkToPoint(new Vector3(-1.761f, 0.198f, 0.138f), 0.5f);
            yield return new WaitForSeconds(.5f);
            overrideMovementCode = true;
            // IsJumping is set, held for one frame and then cleared, so the animator sees it true
            // at least once.
            SetAnimatorBool("IsJumping", true);
            yield return null;
            transform.DOLocalMove(new Vector3(-1.510f, 0.123f, 0.063f), 0.3f).SetEase(Ease.Linear);
            SetAnimatorBool("IsJumping", false);
            yield return new WaitForSeconds(.3f);
            // Normal movement is given back only after the 0.3 s wait, which matches the tween
            // length.
            overrideMovementCode = false;
            yield return new WaitForSeconds(1f);
            WalkToPlayer(delegate { Interact(2); });
        }
        private void UnlockCoral()
        {
            EnvironmentController.Instance.UnlockMonstermon(7);
        }

        private void GetScrewdriverRecess()
        {
            EnvironmentController.Instance.GetItem(Item.Screwdriver);
            // Getting the screwdriver at recess also ends Ted's following of the player.
            GetNPC("Ted").StopFollowingPlayer();
        }

        /// <summary>
        /// The walk starts without waiting for it to finish. Ted's conversation 50 then starts
        /// after his 1 s wait, while the player stays locked.
        /// </summary>
        private void TriggerTedPlan()
        {
            WalkToPoint(new Vector3(-2.119f, -0.64f), 0f);
            player.SetPlayerState(PlayerState.AnimState);
            GetNPC("Ted").StartWaitToInteract(1f, 50);
        }

        private void GiveScissors()
        {
            EnvironmentController.Instance.UseItem(Item.Scissors);
        }

        /// <summary>
        /// Both room start actions are queued right away, not when the walk ends. Only the follow
        /// start and the player's release wait for her to arrive.
        /// </summary>
        private void WalkToFollowPointStudyHall()
        {
            player.SetPlayerState(PlayerState.AnimState);
            WalkToPoint(new Vector3(0.51f, -0.33f), 1f, delegate
            {
                StartFollowingPlayer();
                player.SetPlayerState(PlayerState.WalkState);
            });
            EnvironmentController.Instance.GetRoomEventManager(Room.BathroomGirl).AddStartAction(delegate { GetNPC("Janitor").Interact(50); }, true);
            EnvironmentController.Instance.GetRoomEventManager(Room.JanitorCloset).AddStartAction(delegate { Interact(); }, true);
        }

        /// <summary>
        /// Same walk as DeliverSprayBottle. This one leaves her in the boys' bathroom, then queues
        /// her return upstairs.
        /// </summary>
        private void DeliverToiletPaper()
        {
            StopFollowingPlayer();
            player.SetPlayerState(PlayerState.AnimState);
            WalkToPoint(new Vector3(0, -1.12f), 0, delegate
            {
                EnvironmentController.Instance.SetCharacterRoom(transform, Room.BathroomBoy, new Vector3(0, -0.754f));
                SetDirection(false);
                player.SetPlayerState(PlayerState.WalkState);
                SetCarlaReturnUpstairsEvents();
            });
        }

        private void DeliverSprayBottle()
        {
            StopFollowingPlayer();
            player.SetPlayerState(PlayerState.AnimState);
            WalkToPoint(new Vector3(0, -1.12f), 0, delegate
            {
                // The spray-bottle errand leaves her in the cafeteria at this point instead.
                EnvironmentController.Instance.SetCharacterRoom(transform, Room.Cafeteria, new Vector3(0.74f, -0.328f));
                SetDirection(false);
                player.SetPlayerState(PlayerState.WalkState);
                SetCarlaReturnUpstairsEvents();
            });
        }

        private void SetCarlaReturnUpstairsEvents()
        {
            // The active variant is used when the player is present upstairs and the inactive one
            // when not. Both end in conversation 3.
            EnvironmentController.Instance.GetRoomEventManager(Room.Upstairs).AddNextRoomAction(face, ReturnToGirlBathroomEntrance, ReturnToGirlBathroomEntranceInactive);
        }

        private void ReturnToGirlBathroomEntrance()
        {
            // She is placed as if coming from Downstairs and talks at once.
            EnvironmentController.Instance.SetCharacterRoom(transform, Room.Upstairs, Room.Downstairs);
            Interact(3);
        }

        /// <summary>
        /// She is snapped to the landing point, and conversation 3 is put off until the next
        /// upstairs start.
        /// </summary>
        private void ReturnToGirlBathroomEntranceInactive()
        {
            EnvironmentController.Instance.SetCharacterRoom(transform, Room.Upstairs, new Vector3(0, -0.5f));
            EnvironmentController.Instance.GetRoomEventManager(Room.Upstairs).AddStartAction(delegate { Interact(3); }, true);
        }

        private void CarlaReturnFromErrandDownstairs()
        {
            // The room she seems to come from is chosen by the CarlaSetSprayBottle flag.
            if(EnvironmentController.Instance.ContainsFlag(Flag.CarlaSetSprayBottle))
                EnvironmentController.Instance.SetCharacterRoom(transform, Room.Downstairs, Room.BathroomBoy);
            else
                EnvironmentController.Instance.SetCharacterRoom(transform, Room.Downstairs, Room.Cafeteria);
            SetCameraTarget();
            Interact(21);
        }

        /// <summary>
        /// Conversation 22 is used if the toilet paper was placed and 23 if not.
        /// </summary>
        private void WalkToPlayerDownstairsErrand()
        {
            player.SetPlayerState(PlayerState.AnimState);
            WalkToPlayer(delegate 
            {
                if (EnvironmentController.Instance.ContainsFlag(Flag.CarlaSetToiletPaper))
                {
                    Interact(22);
                }
                else
                {
                    Interact(23);
                }
                    
            });
        }

        /// <summary>
        /// The same flag test as above, but it starts a delayed interaction: 0.5 s wait, then
        /// conversation 5 or 4.
        /// </summary>
        private void WalkToPlayerAfterErrand()
        {
            player.SetPlayerState(PlayerState.AnimState);
            WalkToPlayer(delegate 
            {
                if (EnvironmentController.Instance.ContainsFlag(Flag.CarlaSetToiletPaper))
                {
                    StartWaitToInteract(0.5f, 5);
                }
                else
                {
                    StartWaitToInteract(0.5f, 4);
                }
                    
            });
        }

        /// <summary>
        /// The AddedClosetPoison flag stops the closet warning from being queued twice. The
        /// inactive variant clears the flag so the warning can be queued again.
        /// </summary>
        private void AddClosetPoisonEvent()
        {
            if(!EnvironmentController.Instance.ContainsFlag(Flag.AddedClosetPoison))
            {
                EnvironmentController.Instance.GetRoomEventManager(Room.JanitorCloset).AddNextRoomAction(null, WarnAboutPoison, WarnAboutPoisonInactive);
                EnvironmentController.Instance.AddFlag(Flag.AddedClosetPoison);
            }
        }

        private void WarnAboutPoison()
        {
            // If she is the current follower, she gives the warning and a second closet entry
            // poisons the player. Otherwise a scene object named PoisonWarning runs conversation
            // 35.
            if(EnvironmentController.Instance.GetFollowerName() == "Carla")
            {
                Interact(2);
                EnvironmentController.Instance.GetRoomEventManager(Room.JanitorCloset).AddNextRoomAction(null, PoisonPlayer);
            }
            else
            {
                GameObject.Find("PoisonWarning").GetComponent<ObjectInteractable>().Interact(35);
            }
        }

        private void PoisonPlayer()
        {
            player.GetPoisoned();
        }

        private void WarnAboutPoisonInactive()
        {
            EnvironmentController.Instance.RemoveFlag(Flag.AddedClosetPoison);
        }

        /// <summary>
        /// She stops following and walks back to her recess seat position while the player waits.
        /// </summary>
        private void CarlaWalkBackToSeat()
        {
            StopFollowingPlayer();
            player.SetPlayerState(PlayerState.AnimState);
            WalkToPoint(new Vector3(1.111f, -0.479f), 2f, delegate
            {
                player.SetPlayerState(PlayerState.WalkState);
            });
        }

        /// <summary>
        /// Undoes the gate-pull pose from the recess bomb setup: the animation stops, she turns,
        /// and her face goes back to neutral.
        /// </summary>
        private void StopPulling()
        {
            SetAnimatorBool("Pull", false);
            SetDirection(false);
            SetFacialExpression(FacialExpression.Neutral);
        }

        /// <summary>
        /// The trigger disabled in CheckStatus is re-enabled when she reaches the lounge.
        /// BlowUpWall is queued on the cafeteria start and both lounge variants. Its flag check
        /// makes only the first of these run the effects.
        /// </summary>
        private void CarlaLeaveDumpster()
        {
            player.SetPlayerState(PlayerState.AnimState);
            SetCameraTarget();
            WalkToPoint(new Vector3(0.065f, -1.168f), 0f, delegate
            {
                ClearCameraTarget();
                player.SetPlayerState(PlayerState.WalkState);
                EnvironmentController.Instance.SetCharacterRoom(transform, Room.Lounge, new Vector3(-0.637f, -0.4f));
                GameObject.Find("Dumpster/Interactables/OfficeTrigger").GetComponent<BoxCollider2D>().enabled = true;
            });
            EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddStartAction(BlowUpWall, true);
            EnvironmentController.Instance.GetRoomEventManager(Room.Lounge).AddNextRoomAction(null, BlowUpWall, BlowUpWall);
        }

        private void BlowUpWall()
        {
            // The flag is added before any effects, so a later queued call returns at once.
            if(!EnvironmentController.Instance.ContainsFlag(Flag.BillyCarlaOpenedWall))
            {
                EnvironmentController.Instance.AddFlag(Flag.BillyCarlaOpenedWall);
                AudioController.instance.PlaySound("Explosion");
                FindObjectOfType<CameraController>().CameraShake();
                player.SetPlayerState(PlayerState.AnimState);
                // The player stays in AnimState until her delayed conversation 0 starts 1 s later.
                StartWaitToInteract(1f, 0);
                GameObject.Find("LoungeParticles").GetComponent<ParticleSystem>().Play();
                GameObject.Find("LoungeScorchMark").GetComponent<SpriteRenderer>().enabled = true;
                GameObject.Find("ClosetScorchMark").GetComponent<SpriteRenderer>().enabled = true;
                // Each exploded/intact pair is swapped by renderer, and the two new triggers open
                // a path between the lounge and the janitor closet.
                GameObject.Find("JanitorClosetSideWalls").GetComponent<SpriteRenderer>().enabled = false;
                GameObject.Find("JanitorClosetSideWallsExploded").GetComponent<SpriteRenderer>().enabled = true;
                GameObject.Find("LoungeSideWallsExploded").GetComponent<SpriteRenderer>().enabled = true;
                GameObject.Find("LoungeSideWalls").GetComponent<SpriteRenderer>().enabled = false;
                GameObject.Find("ClosetTriggerFromLounge").GetComponent<BoxCollider2D>().enabled = true;
                GameObject.Find("LoungeTriggerFromCloset").GetComponent<BoxCollider2D>().enabled = true;
                // Moves the smog to y = 100, far from every position used in this class.
                GameObject.Find("GreenSmog").transform.position = new Vector3(0, 100, 0);
            }
        }
        
        /// <summary>
        /// The ball is found by name twice and pushed with a force of (200, 220), which is up and
        /// to the right. Both she and Jerome stop their Pull animation. This uses a local rigidbody
        /// and does not set mBasketballRigidbody.
        /// </summary>
        public void ThrowBallAtTeacher()
        {
            mBasketball = GameObject.Find("Basketball");
            Rigidbody2D basketballRigidbody = GameObject.Find("Basketball").GetComponent<Rigidbody2D>();
            mBasketball.GetComponent<CircleCollider2D>().enabled = true;
            basketballRigidbody.bodyType = RigidbodyType2D.Dynamic;
            basketballRigidbody.AddForce(new Vector2(200, 220));
            StartCoroutine(WaitTurnOnBallWall(basketballRigidbody.gameObject.transform));
            SetAnimatorBool("Pull", false);
            NPCManager.instance.GetNPC("Jerome").SetAnimatorBool("Pull", false);
        }

        /// <summary>
        /// The target collider is enabled first. The loop checks each frame until the ball is
        /// within 0.17 units in x and y (z is ignored), so it keeps waiting for as long as the ball
        /// stays farther away. On arrival it plays the hit sound, enables both floor colliders,
        /// gives depth back to the DepthPositioner and tells the Teacher it was hit.
        /// </summary>
        private IEnumerator WaitTurnOnBallWall(Transform bb)
        {
            Transform bt = GameObject.Find("BasketballTarget").transform;
            bt.GetComponent<BoxCollider2D>().enabled = true;
            while (Vector2.Distance(bb.position, bt.position) > 0.17f)
            {
                yield return null;
            }
            AudioController.instance.PlaySound("DodgeballHit");
            GameObject.Find("BasketballFloor").GetComponent<BoxCollider2D>().enabled = true;
            GameObject.Find("BasketballFloorMiddle").GetComponent<BoxCollider2D>().enabled = true;
            GameObject.Find("Basketball").GetComponent<DepthPositioner>().overrideDepth = false;
            FindObjectOfType<Teacher>().GetHitByBasketball();
        }

        /// <summary>
        /// Her collider is turned off and kept off. If Felix finished recess and Nugget gave the
        /// arm, Nugget's conversation 52 runs first and the ball fetch waits for it. If only Felix
        /// finished, Felix gets conversation 60 and the fetch starts at once. Otherwise the fetch
        /// starts at once.
        /// </summary>
        public void StartGoGetBall()
        {
            SetCollider(false);
            pOverrideCollider = true;
            dontTurnAround = false;
            if (EnvironmentController.Instance.ContainsFlag(Flag.FelixCompletedRecess))
            {
                if (EnvironmentController.Instance.ContainsFlag(Flag.NuggetGaveArm))
                {
                    player.SetPlayerState(PlayerState.AnimState);
                    GetNPC("Nugget").StartWaitToInteract(1f, 52);
                    GetNPC("Nugget").SetCameraTarget();
                    StartCoroutine(WaitStartGetBall());
                }
                else
                {
                    GetNPC("Felix").SetCurrentConversation(60);
                    GoGetBall();
                }
            }
            else
            {
                GoGetBall();
            }
        }

        /// <summary>
        /// Checks each frame and calls GoGetBall once the player is back in WalkState, which is
        /// after Nugget's interaction ends.
        /// </summary>
        private IEnumerator WaitStartGetBall()
        {
            while(player.GetPlayerState() != PlayerState.WalkState)
            {
                yield return null;
            }
            GoGetBall();
        }

        /// <summary>
        /// The ball is made kinematic with zero speed and spin, and the floor collider is turned
        /// off, so the ball stays still while she walks to it. The steps then run in order, each in
        /// the last one's callback: walk to the ball, pick it up, walk to the throw spot, face left
        /// and throw.
        /// </summary>
        public void GoGetBall()
        {
            mBasketball = GameObject.Find("Basketball");
            mBasketball.GetComponent<DepthPositioner>().overrideDepth = false;
            mBasketballRigidbody = mBasketball.GetComponent<Rigidbody2D>();
            mBasketballRigidbody.bodyType = RigidbodyType2D.Kinematic;
            mBasketballRigidbody.velocity = Vector2.zero;
            mBasketballRigidbody.angularVelocity = 0f;
            GameObject.Find("BasketballFloor").GetComponent<BoxCollider2D>().enabled = false;
            WalkNearPoint(mBasketball.transform.localPosition, 0.1f, 0f, delegate
            {
                PickUpItem(mBasketball, delegate
                {
                    WalkToPoint(new Vector3(-1.2f, -0.51f, -0.57f), 0f, delegate
                    {
                        SetDirection(false);
                        StartCoroutine(ThrowBasketball());
                    });
                });
            });
        }

        /// <summary>
        /// After 1 s the punch animation runs until the item is no longer held. Then the ball is
        /// moved to z = -1.6, made dynamic and given a random push. Integer Random.Range leaves out
        /// the upper bound, so x is from -60 to -41 and y from 210 to 229.
        /// </summary>
        private IEnumerator ThrowBasketball()
        {
            yield return new WaitForSeconds(1f);
            pAnimator.SetBool("IsPunching", true);
            while(pAnimationEvents.HoldingItem())
            {
                yield return null;
            }
            pAnimator.SetBool("IsPunching", false);
            Vector3 temp = mBasketball.transform.localPosition;
            temp = new Vector3(temp.x, temp.y, -1.6f);
            mBasketball.transform.localPosition = temp;
            mBasketballRigidbody.bodyType = RigidbodyType2D.Dynamic;
            mBasketballRigidbody.AddForce(new Vector2(Random.Range(-60, -40), Random.Range(210, 230)));

            // After 5 s, and only once the current room is the gym, she fetches the ball again.
            // The fetch and throw then repeat, and nothing in these methods ends the cycle.
            yield return new WaitForSeconds(5f);
            while(EnvironmentController.currentRoom != Room.Gym)
            {
                yield return null;
            }
            GoGetBall();
        }

        /// <summary>
        /// Conversation 50 starts and the hit trigger is fired right after.
        /// </summary>
        public void GetHitByDodgeball()
        {
            Interact(50);
            SetAnimatorTrigger("IsGettingHit");
        }

        /// <summary>
        /// On arrival Nugget starts conversation 15 after a 1 s wait. The middle dodgeball is
        /// stopped, made kinematic and its floor collider turned off before Buggs walks to it,
        /// picks it up and carries it to the opposing back spot.
        /// </summary>
        private void WalkToBack()
        {
            player.SetPlayerState(PlayerState.AnimState);
            WalkToPoint(new Vector3(2.2f, -0.8f, 0.0f), 1f, delegate
            {
                SetDirection(false);
                GetNPC("Nugget").StartWaitToInteract(1f, 15);
                GameObject.Find("DodgeballMiddle").GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                GameObject.Find("DodgeballMiddle").GetComponent<Dodgeball>().SetRigidbodyStatus(RigidbodyType2D.Kinematic);
                GameObject.Find("DodgeballFloorMid").GetComponent<BoxCollider2D>().enabled = false;
                GetNPC("Buggs").WalkNearPoint(GameObject.Find("DodgeballMiddle").transform.localPosition, 0.1f, 0.5f, delegate
                {
                    GetNPC("Buggs").PickUpItem("DodgeballMiddle", delegate
                    {
                        GetNPC("Buggs").WalkToPoint(GameObject.Find("OpposingSquareMidBack").transform.localPosition, 0.5f);
                    });
                });
            });
        }
        
        private void UnlockCarlaOutfit()
        {
            EnvironmentController.Instance.UnlockFullOutfit(4);
        }

        private void CindyWalkToCarlaGum()
        {
            // Uses up the gum and gives her the same gum face that CheckStatus sets when
            // TedStuckGum is present.
            EnvironmentController.Instance.UseItem(Item.Gum);
            SetFacialExpression(FacialExpression.Gum);
        }

        /// <summary>
        /// Sets the CindyBody object's conversation to 24, moves the camera to Cindy and uses up
        /// the bomb item. Cindy then picks up the bomb object, walks to the outlet and starts
        /// conversation 31. The science teacher is turned and locked facing her.
        /// </summary>
        private void CindyWalkToOutletBomb()
        {
            player.SetPlayerState(PlayerState.AnimState);
            GameObject.Find("CindyBody").GetComponent<ObjectInteractable>().SetCurrentConversation(24);
            GetNPC("Cindy").SetCameraTarget();
            EnvironmentController.Instance.UseItem(Item.JeromeBomb);
            GetNPC("Cindy").PickUpItem("JeromeBomb", delegate
            {
                GetNPC("Cindy").WalkToPoint(new Vector3(1.964f, -0.004f, -0.06f), 3f, delegate
                {
                    SetDirection(false);
                    GetNPC("ScienceTeacher").SetDirection(true);
                    GetNPC("ScienceTeacher").dontTurnAround = true;
                    GetNPC("Cindy").Interact(31);
                });
            });
        }

        private void GetCarlaBomb()
        {
            EnvironmentController.Instance.GetItem(Item.UltraBomb);
            // Besides adding the item, this records the bomb as the game's unlockedItem.
            EnvironmentController.Instance.unlockedItem = Item.UltraBomb;
        }

        /// <summary>
        /// When she reaches her point, the player starts a short walk and the end-of-day screen
        /// opens without waiting for that walk.
        /// </summary>
        private void WalkAwayEndDay()
        {
            player.SetPlayerState(PlayerState.AnimState);
            WalkToPoint(new Vector3(-0.5f, -1.5f), 0, delegate
            {
                player.WalkToPoint(new Vector3(0, -1.5f), 0);
                UI.OpenEndDay();
            });
        }

        private void UnlockTornado()
        {
            EnvironmentController.Instance.UnlockMonstermon(24);
        }

        public override void ActionInterrupt()
        {
            // Reads the time from the scene's WorldEventManager. Recess gives conversation 300,
            // and morning gives 305 with the side-yard key or 306 without it. Any other time does
            // nothing.
            TimeOfDay t = FindObjectOfType<WorldEventManager>().time;
            if (t == TimeOfDay.RecessTime)
            {
                Interact(300);
            }
            else if (t == TimeOfDay.MorningTime)
            {
                if (EnvironmentController.Instance.HasItem(Item.SideyardKey))
                    Interact(305);
                else
                    Interact(306);
            }
        }
    }
}
