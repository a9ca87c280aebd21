/*
 * Scripts one teacher NPC through each time of day of a school level. CheckStatus receives the
 * current TimeOfDay, reads flags and items from the EnvironmentController singleton, and registers
 * callbacks on per-room event managers as start actions, numbered room actions or next-room
 * actions. Those callbacks and the small private methods below move characters between rooms and
 * walk them to fixed local coordinates. They also steer the camera and player state, hand out
 * items and flags, and open dialogue by passing a number to Interact or SetCurrentConversation.
 * Flags set by one step are read by later ones; for example, ChangeToStudyHall sets
 * ForceToStudyHall before the recess scene loads, and CheckStatus and CheckStudyHall then read it.
 * Player control is usually locked with AnimState before a scripted move and returned with
 * WalkState in that move's completion callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

namespace KG2
{
    public class ScienceTeacher : NPCBehavior
    {
        /// <summary>
        /// Body sprite that PutOnJetPack swaps onto the Body renderer of the teacher's rig.
        /// </summary>
        public Sprite jetPack;
        public Sprite sleepingBody;
        public Sprite angryBody;

        /// <summary>
        /// Registers the teacher's events for the given time of day; any TimeOfDay outside these
        /// four cases registers nothing, since the switch has no default. Each case only queues
        /// callbacks and sets conversations, so its effects happen later, when the player enters
        /// the rooms involved.
        /// </summary>
        public override void CheckStatus(TimeOfDay t)
        {
            switch(t)
            {
                case TimeOfDay.MorningTime:
                    {
                        // If the player starts in the science room, slot 4 of that room ends class
                        // through EndSmartClass. Otherwise the kick-out trigger collider is
                        // switched on and each entry into the room arms AddKickOutEvent.
                        if (EnvironmentController.Instance.ContainsFlag(Flag.StartInSmartClass))
                        {
                            EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).AddRoomAction(4, this.face, EndSmartClass);
                        }
                        else
                        {
                            GameObject.Find("DannerKickOutTrigger").GetComponent<BoxCollider2D>().enabled = true;
                            EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).AddStartAction(AddKickOutEvent, true);
                        }
                        // Registered in both branches: slot 0 of the science room gets
                        // CarlaStartAssessment, with CarlaStartAssessmentInactive passed as the
                        // second callback.
                        EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).AddRoomAction(0, GetNPC("Carla").face, CarlaStartAssessment, CarlaStartAssessmentInactive);
                        break;
                    }
                case TimeOfDay.LunchTime:
                    {
                        // This lounge start action is removed again by WalkThroughCafeteria, which
                        // is registered on slot 2 of the cafeteria just below.
                        EnvironmentController.Instance.GetRoomEventManager(Room.Lounge).AddStartAction(Interact);
                        if(EnvironmentController.Instance.ContainsFlag(Flag.DannerStartedMission))
                        {
                            // Conversation 10 is set only once the mission flag exists; without it
                            // the current conversation is left untouched.
                            SetCurrentConversation(10);
                        }
                        EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddRoomAction(2, this.face, WalkThroughCafeteria);
                        break;
                    }
                case TimeOfDay.RecessTime:
                    {
                        // Holding the yellow flower hides the lounge copy of it; SupportTime
                        // repeats the same check.
                        if(EnvironmentController.Instance.HasItem(Item.YellowFlower))
                        {
                            GameObject.Find("LoungeFlower").GetComponent<SpriteRenderer>().enabled = false;
                        }

                        // There are two separate recess layouts. One is the normal study-hall
                        // flow. The other, once BillyKilledDanner is set, is a static scene with
                        // the teacher moved away and the dead-scene objects switched on.
                        if (!EnvironmentController.Instance.ContainsFlag(Flag.BillyKilledDanner))
                        {
                            // ChangeToStudyHall adds ForceToStudyHall just before fading into
                            // recess, so this branch follows the forced study hall, and
                            // CheckStudyHall seats the player for it.
                            if (EnvironmentController.Instance.ContainsFlag(Flag.ForceToStudyHall))
                            {

                                EnvironmentController.Instance.GetRoomEventManager(Room.DumbClassroom).AddStartAction(StartStudyHall, true);
                                // EnterScienceRecess waits on slot 4 of the science room during
                                // the forced recess.
                                EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).AddRoomAction(4, this.face, EnterScienceRecess);
                            }
                            else
                            {
                                // Without the forced study hall, slot 0 of the study room sends
                                // the teacher to the boys' bathroom, through LeaveStudyHall or
                                // LeaveStudyHallInactive. CheckNoAction runs as the room's start
                                // action.
                                EnvironmentController.Instance.GetRoomEventManager(Room.DumbClassroom).AddRoomAction(0, this.face, LeaveStudyHall, LeaveStudyHallInactive);
                                EnvironmentController.Instance.GetRoomEventManager(Room.DumbClassroom).AddStartAction(CheckNoAction, true);
                            }

                            // The next room action in the study room opens dialogue 5, or the
                            // sleep conversation once the food fight flag is set; StartStudyHall
                            // makes the matching split between 0 and 10.
                            if (!EnvironmentController.Instance.ContainsFlag(Flag.CarlaStartedFoodFight))
                            {
                                EnvironmentController.Instance.GetRoomEventManager(Room.DumbClassroom).AddNextRoomAction(this.face, delegate { Interact(5); });
                            }
                            else
                            {
                                EnvironmentController.Instance.GetRoomEventManager(Room.DumbClassroom).AddNextRoomAction(this.face, BeginSleepConversation);
                            }
                        }
                        else
                        {
                            // Moves the teacher to (0, 100, 0) and replaces the intact lounge
                            // table sprite with the destroyed one.
                            SetPosition(0f, 100f, 0f);
                            GameObject.Find("LoungeTableDestroyed").GetComponent<SpriteRenderer>().enabled = true;
                            GameObject.Find("LoungeTable").GetComponent<SpriteRenderer>().enabled = false;

                            // Every SpriteRenderer, ParticleSystem and BoxCollider2D under
                            // DeadDannerScene is enabled or played. GetComponentsInChildren is
                            // called without includeInactive, so children on inactive GameObjects
                            // are not reached.
                            Transform t2 = GameObject.Find("DeadDannerScene").transform;
                            SpriteRenderer[] rends = t2.GetComponentsInChildren<SpriteRenderer>();
                            ParticleSystem[] parts = t2.GetComponentsInChildren<ParticleSystem>();
                            BoxCollider2D[] boxes = t2.GetComponentsInChildren<BoxCollider2D>();

                            foreach(var v in rends)
                            {
                                v.enabled = true;
                            }
                            foreach(var v in parts)
                            {
                                v.Play();
                            }
                            foreach(var v in boxes)
                            {
                                v.enabled = true;
                            }
                        }

                        break;
                    }
                case TimeOfDay.SupportTime:
                    {
                        if (EnvironmentController.Instance.HasItem(Item.YellowFlower))
                        {
                            GameObject.Find("LoungeFlower").GetComponent<SpriteRenderer>().enabled = false;
                        }

                        // When MontyStuckUpstairs is set, nothing is registered for the science
                        // room at support time; only the flower check above still runs.
                        if (!EnvironmentController.Instance.ContainsFlag(Flag.MontyStuckUpstairs))
                        {
                            EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).AddStartAction(Interact, true);

                            // Slot 4 rings the end-of-lesson bell through EndScienceSupport;
                            // LeaveOnJetPack and LeaveToGetNotes remove this same action again.
                            EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).AddRoomAction(4, this.face, EndScienceSupport);
                            // Lesson flags are tested in the order magnets, chemistry, robotics,
                            // so if more than one is set the first one wins. Each variant moves
                            // PottedPlant to (0, 100, 0) and puts its own prop at local (-1.885,
                            // -0.64).
                            if (EnvironmentController.Instance.ContainsFlag(Flag.ChangeToMagnets))
                            {
                                GameObject.Find("PottedPlant").transform.position = new Vector3(0f, 100f, 0f);
                                GameObject.Find("MagnetBase").transform.localPosition = new Vector3(-1.885f, -0.64f, 0f);
                                SetCurrentConversation(600);
                            }
                            else if (EnvironmentController.Instance.ContainsFlag(Flag.ChangeToChemistry))
                            {
                                GameObject.Find("PottedPlant").transform.position = new Vector3(0f, 100f, 0f);
                                GameObject.Find("ChemistrySet").transform.localPosition = new Vector3(-1.885f, -0.64f, 0f);
                                // Conversation 700 is used only when neither the wheelchair flag
                                // nor the elevator-key flag is present; either one alone switches
                                // to 1700.
                                if (!EnvironmentController.Instance.ContainsFlag(Flag.UnscrewedMontyWheelchair) && !EnvironmentController.Instance.ContainsFlag(Flag.MontyGaveElevatorKey))
                                {
                                    SetCurrentConversation(700);
                                }
                                else
                                {
                                    SetCurrentConversation(1700);
                                }
                            }
                            else if (EnvironmentController.Instance.ContainsFlag(Flag.ChangeToRobotics))
                            {
                                GameObject.Find("PottedPlant").transform.position = new Vector3(0f, 100f, 0f);
                                GameObject.Find("HydraulicPress").transform.localPosition = new Vector3(-1.885f, -0.64f, 0f);
                                SetCurrentConversation(800);
                            }
                            else
                            {
                                // Default lesson. With the mission started, CheckFlowers runs
                                // before conversation 500 is set, so the all-flowers flag is
                                // already decided when 500 becomes current. Without the mission it
                                // is conversation 200.
                                if (EnvironmentController.Instance.ContainsFlag(Flag.DannerStartedMission))
                                {
                                    CheckFlowers();
                                    SetCurrentConversation(500);
                                }
                                else
                                {
                                    SetCurrentConversation(200);
                                }
                            }
                            
                        }
                        break;
                    }
            }
        }

        private void GetFlowerBook()
        {
            EnvironmentController.Instance.GetItem(Item.FlowerBook);
        }

        /// <summary>
        /// Does nothing without StartInSmartClass. Otherwise it puts the player in the science room
        /// at a fixed local spot, refreshes the apple panel and camera, and freezes the player with
        /// NullState. It then queues StartMorning as the room's start action, lights the science
        /// room and darkens the study room.
        /// </summary>
        public void CheckStartInSmartClass()
        {
            if(EnvironmentController.Instance.ContainsFlag(Flag.StartInSmartClass))
            {
                EnvironmentController.Instance.SetCharacterRoom(player.transform, Room.ScienceClassroom, new Vector3(0.07f, -0.80f, -0.008f));
                UI.RefreshApplePanel();
                FindObjectOfType<CameraController>().RefreshScreen(EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).transform);
                player.SetPlayerState(PlayerState.NullState);
                EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).AddStartAction(StartMorning, true);
                EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).SetLights(true);
                EnvironmentController.Instance.GetRoomEventManager(Room.DumbClassroom).SetLights(false);
            }
        }

        /// <summary>
        /// Start action armed by the morning branch when the player did not start in the science
        /// room. It sets conversation 50 and queues YellAtForEnteringScience as the next room
        /// action. The second callback, NullifyKickOutEvent, re-adds this start action, so the
        /// check stays armed for a later entry.
        /// </summary>
        private void AddKickOutEvent()
        {
            this.SetCurrentConversation(50);
            EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).AddNextRoomAction(this.face, YellAtForEnteringScience, NullifyKickOutEvent);
        }

        private void NullifyKickOutEvent()
        {
            EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).AddStartAction(AddKickOutEvent, true);
        }

        /// <summary>
        /// Targets the camera, then picks dialogue 53 when the controller's currentActions is 0,
        /// and 50 for any other count.
        /// </summary>
        public void YellAtForEnteringScience()
        {
            SetCameraTarget();
            if (EnvironmentController.Instance.currentActions == 0)
            {
                Interact(53);
            }
            else
            {
                Interact(50);
            }
        }

        /// <summary>
        /// Locks the player, rings the bell and opens dialogue 54 after one second.
        /// </summary>
        private void RingBellDuringKickOut()
        {
            player.SetPlayerState(PlayerState.AnimState);
            AudioController.instance.PlaySound("Bell");
            StartWaitToInteract(1f, 54);
        }

        /// <summary>
        /// Start action added by KickOutOfScience. On the next entry into the science room the
        /// teacher walks to (-0.96, -1.11) and opens dialogue 51 on arrival, with the player locked
        /// and the camera on him.
        /// </summary>
        private void ReenterScienceClass()
        {
            player.SetPlayerState(PlayerState.AnimState);
            this.SetCameraTarget();
            this.WalkToPoint(new Vector3(-0.96f, -1.11f), 1.5f, delegate { Interact(51); });
        }

        /// <summary>
        /// Releases the camera and fades the player to Upstairs, then arms ReenterScienceClass for
        /// the science room's next start.
        /// </summary>
        private void KickOutOfScience()
        {
            ClearCameraTarget();
            EnvironmentController.Instance.FadeOutRoom(Room.Upstairs);
            EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).AddStartAction(ReenterScienceClass);
        }

        private void ShootPlayerReenterScience()
        {
            Shoot("Player", 4);
        }

        /// <summary>
        /// Start action queued by CheckStartInSmartClass; it calls Interact without a number after
        /// taking the camera.
        /// </summary>
        public void StartMorning()
        {
            this.SetCameraTarget();
            Interact();
        }

        /// <summary>
        /// Handles the player leaving the science room. Off the smart-class route it simply fades
        /// to Upstairs. On the route, it opens dialogue 10 before the assessment and 76 once
        /// LeftScienceOnce is set. Otherwise it opens 15 with Carla following, or 12 without her.
        /// Only the Carla branch adds LeftScienceOnce, so leaving without her keeps producing 12.
        /// </summary>
        public void CheckLeaveSmartClassroom()
        {
            if(EnvironmentController.Instance.ContainsFlag(Flag.StartInSmartClass))
            {
                SetStoreConversation();
                SetCameraTarget();

                if(EnvironmentController.Instance.ContainsFlag(Flag.TookAssessment))
                {
                    if(!EnvironmentController.Instance.ContainsFlag(Flag.LeftScienceOnce))
                    {
                        if(EnvironmentController.Instance.GetFollowerName() == "Carla")
                        {

                            Interact(15);
                            EnvironmentController.Instance.AddFlag(Flag.LeftScienceOnce);
                        }
                        else
                        {
                            Interact(12);
                        }
                        
                    }
                    else
                    {
                        Interact(76);
                    }
                }
                else
                {
                    Interact(10);
                }
            }
            else
            {
                EnvironmentController.Instance.FadeOutRoom(Room.Upstairs);
            }
        }

        /// <summary>
        /// The camera target is cleared before the fade so it does not stay on the teacher.
        /// </summary>
        private void ChangeToUpstairs()
        {
                ClearCameraTarget();
                EnvironmentController.Instance.FadeOutRoom(Room.Upstairs);
        }

        /// <summary>
        /// Starts three walks at once. Only Felix's completion callback restores WalkState, so the
        /// player stays locked until Felix arrives, whatever the other two are doing.
        /// </summary>
        private void StartDailyAssessments()
        {
            ClearCameraTarget();
            player.SetPlayerState(PlayerState.AnimState);
            WalkToPoint(new Vector3(1.938f, -0.187f), 1f);
            GetNPC("Jerome").WalkToPoint(new Vector3(1.595f, -0.08f, 0f), 1f);
            GetNPC("Felix").WalkToPoint(new Vector3(1.091f, -0.08f), 1f, delegate { player.SetPlayerState(PlayerState.WalkState); });
        }

        /// <summary>
        /// Slot 0 morning action. Felix's conversation moves from node 0 to 1 only while it is
        /// still at 0, so a later node is kept. Jerome's walk callback then opens dialogue 20,
        /// turns Jerome, sends Carla forward and makes Jerome the camera target.
        /// </summary>
        private void CarlaStartAssessment()
        {
            player.SetPlayerState(PlayerState.AnimState);
            if(GetNPC("Felix").GetCurrentConversation().NodeID == 0)
            {
                GetNPC("Felix").SetCurrentConversation(1);
            }
            GetNPC("Felix").WalkToPoint(new Vector3(0.85f, -0.35f), 0.5f);
            GetNPC("Jerome").WalkToPoint(new Vector3(1.664f, -0.346f), 0.5f, delegate
            {
                Interact(20);
                GetNPC("Jerome").SetDirection(true);
                GetNPC("Carla").WalkToPoint(new Vector3(1.155f, -0.08f), 1f);
                GetNPC("Jerome").SetCameraTarget();
            });
        }

        /// <summary>
        /// Second callback for slot 0. It returns Jerome and Felix to their start positions and
        /// sets Felix to conversation 1 whatever node he was on.
        /// </summary>
        private void CarlaStartAssessmentInactive()
        {
            GetNPC("Jerome").ReturnToStartPos();
            GetNPC("Felix").ReturnToStartPos();
            GetNPC("Felix").SetCurrentConversation(1);
        }

        /// <summary>
        /// Once Jerome reaches (1.150, -0.357), the player is freed, the Computer2 collider is
        /// enabled and the camera is released.
        /// </summary>
        private void SendJeromeBack()
        {
            player.SetPlayerState(PlayerState.AnimState);
            GetNPC("Jerome").WalkToPoint(new Vector3(1.150f, -0.357f), 0.5f, delegate
            {
                player.SetPlayerState(PlayerState.WalkState);
                GameObject.Find("Computer2").GetComponent<BoxCollider2D>().enabled = true;
                this.ClearCameraTarget();
            });
        }

        private void GetToiletPaper()
        {
            EnvironmentController.Instance.GetItem(Item.ToiletPaper);
        }

        private void GetSprayBottle()
        {
            EnvironmentController.Instance.GetItem(Item.SprayBottle);
        }

        private void MontyAndPennyStartAssessment()
        {

        }

        /// <summary>
        /// Slot 4 action on the smart-class morning. It rings the bell, then one second later opens
        /// dialogue 31 if the player is on the top shelf, or 30 otherwise.
        /// </summary>
        private void EndSmartClass()
        {
            player.SetPlayerState(PlayerState.AnimState);
            AudioController.instance.PlaySound("Bell");
            if (EnvironmentController.Instance.ContainsFlag(Flag.OnScienceTopShelf))
            {
                StartWaitToInteract(1f, 31);
            }
            else
            {
                StartWaitToInteract(1f, 30);
            }

            
        }

        private void ChangeToLunch()
        {
            EnvironmentController.Instance.FadeOutScene(TimeOfDay.LunchTime);
            

        }

        /// <summary>
        /// Queues dialogue 15 as the lounge's next room action, so it fires on a later lounge event
        /// rather than now.
        /// </summary>
        private void AddKickOutOfLounge()
        {
            EnvironmentController.Instance.GetRoomEventManager(Room.Lounge).AddNextRoomAction(face, delegate { Interact(15); });
        }

        /// <summary>
        /// Fades the player to the cafeteria; the teacher is reset to pStartPos inside the fade
        /// callback, not before the fade.
        /// </summary>
        private void KickOutofLounge()
        {
            EnvironmentController.Instance.FadeOutRoom(Room.Cafeteria, delegate { SetPosition(pStartPos); });
        }

        /// <summary>
        /// Same as KickOutofLounge, but the fade callback also sets the player's local position to
        /// (-0.425, -1).
        /// </summary>
        private void KickOutofLoungeHole()
        {
            EnvironmentController.Instance.FadeOutRoom(Room.Cafeteria, delegate { SetPosition(pStartPos); player.transform.localPosition = new Vector3(-0.425f, -1f); });
        }

        private void GetScienceKey()
        {
            EnvironmentController.Instance.GetItem(Item.ScienceKey);
        }

        /// <summary>
        /// Slot 2 cafeteria action. It first removes the lounge start action, so the lounge no
        /// longer opens dialogue. It then moves the teacher into the cafeteria as if arriving from
        /// the lounge and walks him across. When the walk ends, the player is freed and the teacher
        /// is placed in the science room as if coming from Upstairs.
        /// </summary>
        public void WalkThroughCafeteria()
        {
            EnvironmentController.Instance.GetRoomEventManager(Room.Lounge).RemoveStartAction(Interact);
            player.SetPlayerState(PlayerState.AnimState);
            SetCameraTarget();
            EnvironmentController.Instance.SetCharacterRoom(transform, Room.Cafeteria, Room.Lounge);
            WalkToPoint(new Vector3(1.900f, -1.260f, -1.32f), 3f, delegate
            {
                ClearCameraTarget();
                player.SetPlayerState(PlayerState.WalkState);
                EnvironmentController.Instance.SetCharacterRoom(transform, Room.ScienceClassroom, Room.Upstairs);
            });
        }

        /// <summary>
        /// The teacher walks over only when the player's local x is above 0.5. For example, at x
        /// 0.7 he walks to (0.469, -0.718) and then opens dialogue 101; at x 0.3 he waits one
        /// second and opens 101 in place. The camera is cleared only on the walking path.
        /// </summary>
        private void WalkToPlayerScienceLunch()
        {
            player.SetPlayerState(PlayerState.AnimState);
            Vector3 v = new Vector3(0.469f, -0.718f);
            if(player.transform.localPosition.x > 0.5f)
            {
                WalkToPoint(v, 0f, delegate { Interact(101); ClearCameraTarget(); });
            }
            else
            {
                player.SetPlayerState(PlayerState.AnimState);
                StartWaitToInteract(1f, 101);
            }
        }

        /// <summary>
        /// Both flags are added before the fade, so the recess scene's CheckStatus and
        /// CheckStudyHall see ForceToStudyHall.
        /// </summary>
        private void ChangeToStudyHall()
        {
            EnvironmentController.Instance.AddFlag(Flag.ForceToStudyHall);
            EnvironmentController.Instance.AddFlag(Flag.JeromeHasStudyHall);
            EnvironmentController.Instance.FadeOutScene(TimeOfDay.RecessTime);
        }

        /// <summary>
        /// With ForceToStudyHall, it seats the frozen player at (0.564, -0.552) in the study room,
        /// lights that room and darkens recess. That point lies inside the seat box tested by
        /// ReturnToStudyHall and EndSleepStudyHall.
        /// </summary>
        public void CheckStudyHall()
        {
            
            if (EnvironmentController.Instance.ContainsFlag(Flag.ForceToStudyHall))
            {
                FindObjectOfType<CameraController>().RefreshScreen(EnvironmentController.Instance.GetRoomEventManager(Room.DumbClassroom).transform);
                player.SetPlayerState(PlayerState.NullState);
                EnvironmentController.Instance.SetCharacterRoom(player.transform, Room.DumbClassroom, new Vector3(0.564f, -0.552f, -0.611f));
                EnvironmentController.Instance.GetRoomEventManager(Room.DumbClassroom).SetLights(true);
                EnvironmentController.Instance.GetRoomEventManager(Room.Recess).SetLights(false);
                player.SetDirection(true);
                UI.RefreshApplePanel();
            }

            
        }

        /// <summary>
        /// Start action for the forced study hall: dialogue 0 normally, 10 once the food fight has
        /// started.
        /// </summary>
        public void StartStudyHall()
        {
            if(!EnvironmentController.Instance.ContainsFlag(Flag.CarlaStartedFoodFight))
            {
                Interact(0);
            }
            else
            {
                Interact(10);
            }
        }

        /// <summary>
        /// Sets tableBig's sorting order to -1 before the shot; ShootPlayerBrokeIntoStudyHall does
        /// the same before its own death entry.
        /// </summary>
        private void KillPlayerStudyHall()
        {
            GameObject.Find("tableBig").GetComponent<SpriteRenderer>().sortingOrder = -1;
            Shoot("Player", 15);
        }

        private void WaitForPlayerMovement()
        {
            StartCoroutine(PlayerMovementCoroutine());
        }

        /// <summary>
        /// Polls player 0's Rewired input once per frame while currentActions is 5 or the player is
        /// in NullState. The first frame with any nonzero raw horizontal or vertical axis, outside
        /// PauseState, opens dialogue 7 and ends the loop. If both loop conditions lapse first, the
        /// coroutine ends with no dialogue.
        /// </summary>
        IEnumerator PlayerMovementCoroutine()
        {
            Rewired.Player mInput = Rewired.ReInput.players.GetPlayer(0);
            while (EnvironmentController.Instance.currentActions == 5 || player.GetPlayerState() == PlayerState.NullState)
            {
                if (mInput.GetAxisRaw("Horizontal") != 0 || mInput.GetAxisRaw("Vertical") != 0)
                {
                    if(player.GetPlayerState() != PlayerState.PauseState)
                    {
                        Interact(7);
                        break;
                    }
                    
                }
                yield return null;
            }
        }

        /// <summary>
        /// Slot 0 study-room action. After the walk to (-1.9, -1.2), the teacher is put in the
        /// boys' bathroom with fixed facing, the left flag is set and ReturnToStudyHall waits on
        /// slot 4. Each StudyHallCatcher call names the room he appears in and the room he enters
        /// from, so slot 4 of any of those six rooms catches a wandering player.
        /// LeaveStudyHallInactive repeats the room, flag and slot-4 setup without the catchers or
        /// the janitor call.
        /// </summary>
        public void LeaveStudyHall()
        {
            player.SetPlayerState(PlayerState.AnimState);
            SetCameraTarget();
            WalkToPoint(new Vector3(-1.9f, -1.2f, -1.17f), 0f, delegate
            {
                dontTurnAround = true;
                EnvironmentController.Instance.SetCharacterRoom(transform, Room.BathroomBoy, new Vector3(0f, -0.75f));
                EnvironmentController.Instance.AddFlag(Flag.DannerLeftStudyHall);
                player.SetPlayerState(PlayerState.WalkState);
                ClearCameraTarget();
                EnvironmentController.Instance.GetRoomEventManager(Room.DumbClassroom).AddRoomAction(4, this.face, ReturnToStudyHall);
                EnvironmentController.Instance.GetRoomEventManager(Room.BathroomBoy).AddStartAction(StartYellAtMonitor, true);
                // The janitor's walkie-talkie dialogue 300 plays only when the chainsaw flag is
                // set.
                if(EnvironmentController.Instance.ContainsFlag(Flag.JanitorGaveChainsaw))
                {
                    AudioController.instance.PlaySound("WalkieTalkie");
                    GetNPC("Janitor").Interact(300);
                }
                EnvironmentController.Instance.GetRoomEventManager(Room.Downstairs).AddRoomAction(4, face, delegate { StudyHallCatcher(Room.Downstairs, Room.BathroomBoy); });
                EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddRoomAction(4, face, delegate { StudyHallCatcher(Room.Cafeteria, Room.Downstairs); });
                EnvironmentController.Instance.GetRoomEventManager(Room.Lounge).AddRoomAction(4, face, delegate { StudyHallCatcher(Room.Lounge, Room.Cafeteria); });
                EnvironmentController.Instance.GetRoomEventManager(Room.Upstairs).AddRoomAction(4, face, delegate { StudyHallCatcher(Room.Upstairs, Room.Downstairs); });
                EnvironmentController.Instance.GetRoomEventManager(Room.BathroomGirl).AddRoomAction(4, face, delegate { StudyHallCatcher(Room.BathroomGirl, Room.Upstairs); });
                EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).AddRoomAction(4, face, delegate { StudyHallCatcher(Room.ScienceClassroom, Room.Upstairs); });
            });
        }

        /// <summary>
        /// Start action when recess is not forced: opens dialogue 30 only if the teacher is still
        /// in the study room at that moment.
        /// </summary>
        private void CheckNoAction()
        {
            if(GetCurrentRoom() == Room.DumbClassroom)
            {
                SetCameraTarget();
                Interact(30);
            }
        }

        public void LeaveStudyHallInactive()
        {
            EnvironmentController.Instance.AddFlag(Flag.DannerLeftStudyHall);
            EnvironmentController.Instance.SetCharacterRoom(transform, Room.BathroomBoy, new Vector3(0f, -0.75f));
            EnvironmentController.Instance.GetRoomEventManager(Room.DumbClassroom).AddRoomAction(4, this.face, ReturnToStudyHall);
            EnvironmentController.Instance.GetRoomEventManager(Room.BathroomBoy).AddStartAction(StartYellAtMonitor, true);
        }

        /// <summary>
        /// Bathroom start action: dialogue 0 in the forced study hall, 5 otherwise.
        /// </summary>
        public void StartYellAtMonitor()
        {
            if(EnvironmentController.Instance.ContainsFlag(Flag.ForceToStudyHall))
            {
                Interact(0);
            }
            else
            {
                Interact(5);
            }
        }

        /// <summary>
        /// Clears the dontTurnAround set on leaving, then faces direction true.
        /// </summary>
        private void LookAtPlayer()
        {
            dontTurnAround = false;
            SetDirection(true);
        }

        /// <summary>
        /// Places the teacher in room to as if he arrived from room from, targets the camera and
        /// opens dialogue 900 after one second, with the player locked.
        /// </summary>
        private void StudyHallCatcher(Room to, Room from)
        {
            player.SetPlayerState(PlayerState.AnimState);
            EnvironmentController.Instance.SetCharacterRoom(transform, to, from);
            SetCameraTarget();
            StartWaitToInteract(1f, 900);
        }

        /// <summary>
        /// Turns to face the player before shooting with death entry 39.
        /// </summary>
        private void KillPlayerOutOfStudyHall()
        {
            ClearCameraTarget();
            player.SetPlayerState(PlayerState.AnimState);
            FacePlayer();
            Shoot("Player", 39);
        }

        /// <summary>
        /// Slot 4 action in the study room. In the forced case the player's local position is
        /// tested against the box 0.45 &lt; x &lt; 0.65 and -0.7 &lt; y &lt; -0.35, with bounds
        /// exclusive. The seat set by CheckStudyHall, (0.564, -0.552), passes and gives dialogue 8.
        /// Any spot outside gives dialogue 20 and the teacher walks to the player. Without the
        /// forced study hall it is dialogue 21.
        /// </summary>
        public void ReturnToStudyHall()
        {
            dontTurnAround = false;
            SetDirection(true);
            EnvironmentController.Instance.SetCharacterRoom(transform, Room.DumbClassroom, Room.Downstairs);
            SetCameraTarget();
            if (EnvironmentController.Instance.ContainsFlag(Flag.ForceToStudyHall))
            {
                // Where the player sat at the actual assessment
                if (player.transform.localPosition.x > 0.45f && player.transform.localPosition.x < 0.65f && player.transform.localPosition.y > -0.7f && player.transform.localPosition.y < -0.35f)
                {
                    Interact(8);
                }
                else
                {
                    Interact(20);
                    WalkToPlayer();
                }
            }
            else
            {
                Interact(21);
            }
        }

        private void ShootPlayerBrokeIntoStudyHall()
        {
            GameObject.Find("tableBig").GetComponent<SpriteRenderer>().sortingOrder = -1;
            Shoot("Player", 59);
        }

        private void BeginSleepConversation()
        {
            Interact(12);
        }

        /// <summary>
        /// Switches to the sleeping face, fixes the facing and queues EndSleepStudyHall on slot 4
        /// of the study room.
        /// </summary>
        private void StartSleeping()
        {
            SetFacialExpression(FacialExpression.Sleeping, "Sleeping");
            dontTurnAround = true;
            EnvironmentController.Instance.GetRoomEventManager(Room.DumbClassroom).AddRoomAction(4, face, EndSleepStudyHall);
        }

        /// <summary>
        /// Carla walks to (0.9, -0.56) and opens her dialogue 0 on arrival; the player stays locked
        /// meanwhile.
        /// </summary>
        private void StartCarlaStudyHall()
        {
            player.SetPlayerState(PlayerState.AnimState);
            GetNPC("Carla").WalkToPoint(new Vector3(0.9f, -0.56f), 1f, delegate { GetNPC("Carla").Interact(0); });
        }

        /// <summary>
        /// The bell and neutral face come first. The same seat box as ReturnToStudyHall then picks
        /// dialogue 15 inside or 16 outside, one second later.
        /// </summary>
        private void EndSleepStudyHall()
        {
            AudioController.instance.PlaySound("Bell");
            SetFacialExpression(FacialExpression.Neutral, "Neutral");
            player.SetPlayerState(PlayerState.AnimState);
            if (player.transform.localPosition.x > 0.45f && player.transform.localPosition.x < 0.65f && player.transform.localPosition.y > -0.7f && player.transform.localPosition.y < -0.35f)
            {
                // Where the player sat at the actual assessment
                StartWaitToInteract(1f, 15);
            }
            else
            {
                StartWaitToInteract(1f, 16);
            }

        }

        /// <summary>
        /// Bell, then dialogue 9 after one second.
        /// </summary>
        private void EndStudyHall()
        {
            AudioController.instance.PlaySound("Bell");
            StartWaitToInteract(1f, 9);
        }

        private void ShootPlayerBathroomBoy()
        {
            Shoot("Player", 16);
        }

        /// <summary>
        /// Passes the string SupportTime to FadeOutScene rather than a TimeOfDay value.
        /// </summary>
        private void ChangeToSupport()
        {
            EnvironmentController.Instance.FadeOutScene("SupportTime");
        }

        /// <summary>
        /// Slot 4 action in the forced recess: the teacher enters the science room from Upstairs,
        /// takes the camera and opens dialogue 103.
        /// </summary>
        private void EnterScienceRecess()
        {
            EnvironmentController.Instance.SetCharacterRoom(base.transform, Room.ScienceClassroom, Room.Upstairs);
            SetCameraTarget();
            Interact(103);

        }

        /// <summary>
        /// Dialogue 104 opens once the teacher reaches the player.
        /// </summary>
        private void WalkToPlayerScienceRecess()
        {
            player.SetPlayerState(PlayerState.AnimState);
            WalkToPlayer(delegate { Interact(104); });
        }

        private void ShootPlayerCaughtInScience()
        {
            Shoot("Player", 17);
        }

        /// <summary>
        /// On reaching (-1.146, -0.25), calls SwapSprites(0) on BoysStall2 and turns its collider
        /// from a trigger into a solid collider. It then sets the stall's conversation to 18,
        /// lowers the teacher's sprite order to -9 and moves the hall monitor to conversation 25.
        /// </summary>
        private void WalkToStall()
        {
            WalkToPoint(new Vector3(-1.146f, -0.25f), 0, delegate {
                GameObject s = GameObject.Find("BoysStall2");
                s.GetComponent<ObjectInteractable>().SwapSprites(0);
                s.GetComponent<BoxCollider2D>().isTrigger = false;
                s.GetComponent<ObjectInteractable>().SetCurrentConversation(18);
                SetSpriteOrder(-9);
                GetNPC("HallMonitor").SetCurrentConversation(25);
                });
        }

        /// <summary>
        /// Adds DannerCollectedAllFlowers only when all five flower items are held together; with
        /// four of them nothing is added, and nothing here ever removes the flag.
        /// </summary>
        private void CheckFlowers()
        {
            if (EnvironmentController.Instance.HasItems(new Item[] {Item.BlueFlower, Item.GreenFlower, Item.PurpleFlower, Item.RedFlower, Item.YellowFlower}))
            {
                EnvironmentController.Instance.AddFlag(Flag.DannerCollectedAllFlowers);
            }
        }

        /// <summary>
        /// Shoot sets AnimState, so the DeadState set right after it is the state that remains.
        /// </summary>
        private void ShootPlayerFailedFlowers()
        {
            Shoot("Player", 3);
            player.SetPlayerState(PlayerState.DeadState);
        }

        /// <summary>
        /// Sets the microscope table's conversation to 57 and walks out to (-1.892, -1.271). There
        /// it moves to Upstairs, turns on the carrying animation and parents the
        /// PiranhaPlantBehavior object to the teacher at offset (0.155, 0.093).
        /// </summary>
        private void GoGetPlantMonster()
        {
            GameObject.Find("MicroscopeTable").GetComponent<ObjectInteractable>().SetCurrentConversation(57);
            player.SetPlayerState(PlayerState.AnimState);
            WalkToPoint(new Vector3(-1.892f, -1.271f), 0, delegate { 
                EnvironmentController.Instance.SetCharacterRoom(transform, Room.Upstairs);
                SetAnimatorBool("Carrying", true);
                SetDirection(false);
                FindObjectOfType<PiranhaPlantBehavior>().transform.SetParent(transform);
                FindObjectOfType<PiranhaPlantBehavior>().transform.localPosition = new Vector3(0.155f, 0.093f);
                StartCoroutine(WaitToComeBackWithPlant());
            });
        }

        /// <summary>
        /// Comes back after 1.5 seconds. The plant transform is looked up once and captured, then
        /// reparented under the science room's Props on arrival, with its depth override off.
        /// Dialogue 520 opens one second after the return walk starts, not after it ends, so it can
        /// open before the walk callback has run.
        /// </summary>
        IEnumerator WaitToComeBackWithPlant()
        {
            yield return new WaitForSeconds(1.5f);
            Transform pp = FindObjectOfType<PiranhaPlantBehavior>().transform;
            EnvironmentController.Instance.SetCharacterRoom(transform, Room.ScienceClassroom, Room.Upstairs);
            WalkToPoint(new Vector3(-0.13f, -0.81f), 0f, delegate
            {
                pp.SetParent(EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).transform.Find("Props"));
                pp.localPosition = new Vector3(-0.33f, -0.864f);
                pp.GetComponent<DepthPositioner>().overrideDepth = false;
                SetAnimatorBool("Carrying", false);
                dontTurnAround = false;
                SetDirection(false);
                GameObject.Find("PiranhaPlantTrigger").GetComponent<BoxCollider2D>().enabled = true;
                GetNPC("Cindy").SetDirection(true);
                GetNPC("Cindy").dontTurnAround = true;
                GetNPC("Ozzy").SetDirection(true);
                GetNPC("Ozzy").dontTurnAround = true;
            });
            yield return new WaitForSeconds(1f);
            Interact(520);
        }

        /// <summary>
        /// Replaces the slot-4 science action EndScienceSupport with ReturnWithNotes, so that slot
        /// no longer rings the bell. The teacher goes Underground, and an Upstairs start action
        /// opens the hall monitor's dialogue 85.
        /// </summary>
        private void LeaveToGetNotes()
        {
            player.SetPlayerState(PlayerState.AnimState);
            WalkToPoint(new Vector3(-1.892f, -1.271f), 0, delegate {
                EnvironmentController.Instance.SetCharacterRoom(transform, Room.Underground);
                EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).RemoveRoomAction(4, EndScienceSupport);
                EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).AddRoomAction(4, face, ReturnWithNotes);
                player.SetPlayerState(PlayerState.WalkState);
                EnvironmentController.Instance.GetRoomEventManager(Room.Upstairs).AddStartAction(delegate { GetNPC("HallMonitor").Interact(85); });
                GetNPC("Ozzy").dontTurnAround = false;
                GetNPC("Cindy").dontTurnAround = false;
            });
        }

        /// <summary>
        /// Re-enters from Upstairs facing true; one second later it opens dialogue 530 if the green
        /// flower was not fed, or 540 if it was.
        /// </summary>
        private void ReturnWithNotes()
        {
            player.SetPlayerState(PlayerState.AnimState);
            EnvironmentController.Instance.SetCharacterRoom(transform, Room.ScienceClassroom, Room.Upstairs);
            SetDirection(true);
            SetCameraTarget();
            if (!EnvironmentController.Instance.ContainsFlag(Flag.FedGreenFlower))
            {
                StartWaitToInteract(1f, 530);
            }
            else
            {
                StartWaitToInteract(1f, 540);
            }
        }

        private void RingBellFailedPlant()
        {
            player.SetPlayerState(PlayerState.AnimState);
            AudioController.instance.PlaySound("Bell");
            StartWaitToInteract(1f, 531);
        }

        private void RingBellFlowerPass()
        {
            player.SetPlayerState(PlayerState.AnimState);
            AudioController.instance.PlaySound("Bell");
            StartWaitToInteract(1f, 544);
        }

        /// <summary>
        /// Calls UnlockMonstermon(20), adds APlus to the inventory and marks APlus as unlocked.
        /// </summary>
        private void GetAPlus()
        {
            EnvironmentController.Instance.UnlockMonstermon(20);
            EnvironmentController.Instance.GetItem(Item.APlus);
            EnvironmentController.Instance.SetUnlockedItem(Item.APlus);
        }

        /// <summary>
        /// If the teacher is not in the science room, the player simply fades to Upstairs. Inside
        /// it, leaving is stopped with dialogue 250 unless the lights are out or
        /// AllowedOutOfScience is set.
        /// </summary>
        public void CheckStopPlayerLeavingScience()
        {
            if (GetCurrentRoom() != Room.ScienceClassroom)
            {
                EnvironmentController.Instance.FadeOutRoom(Room.Upstairs);
            }
            else
            {
                if (!EnvironmentController.Instance.ContainsFlag(Flag.LightsAreOut) && !EnvironmentController.Instance.ContainsFlag(Flag.AllowedOutOfScience))
                {
                    SetStoreConversation();
                    Interact(250);
                }
                else
                {
                    EnvironmentController.Instance.FadeOutRoom(Room.Upstairs);
                }
                
            }
             
            
        }

        /// <summary>
        /// Walks the player to (-0.988, -0.927) and sets its direction to false; the player's
        /// control state is not changed here.
        /// </summary>
        private void MovePlayerAwayFromOzzy()
        {
            player.WalkToPoint(new Vector3(-0.988f, -0.927f), 0);
            player.SetDirection(false);
        }

        /// <summary>
        /// The teacher walks out and is moved to Upstairs; WaitGetInhaler brings him back two
        /// seconds later.
        /// </summary>
        private void GoGetInhaler()
        {
            player.SetPlayerState(PlayerState.AnimState);
            WalkToPoint(new Vector3(-1.9f, -1.3f, -1.34f), 1f, delegate
            {
                EnvironmentController.Instance.SetCharacterRoom(transform, Room.Upstairs, Room.ScienceClassroom);
                StartCoroutine(WaitGetInhaler());
            });
        }

        /// <summary>
        /// Back in the science room, with fixed facing, he walks near Ozzy's current local
        /// position, passing 0.1 to WalkNearPoint. On arrival it opens dialogue 220 if the second
        /// inhaler was taken, or 230 otherwise.
        /// </summary>
        IEnumerator WaitGetInhaler()
        {
            yield return new WaitForSeconds(2f);
            EnvironmentController.Instance.SetCharacterRoom(transform, Room.ScienceClassroom, Room.Upstairs);
            dontTurnAround = true;
            WalkNearPoint(GetNPC("Ozzy").transform.localPosition, 0.1f, 0f, delegate
            {
                if(EnvironmentController.Instance.ContainsFlag(Flag.TookSecondInhaler))
                {
                    Interact(220);
                }
                else
                {
                    Interact(230);
                }
            });
        }

        /// <summary>
        /// Ozzy stops squirming at once. When the teacher reaches (-1, -0.6) he faces false and
        /// Ozzy turns angry and opens his dialogue 2. Ozzy's head sprite then tweens to opaque
        /// white over one second through DOTween.
        /// </summary>
        private void OzzyGetUp()
        {
            GetNPC("Ozzy").SetAnimatorBool("Squirm", false);
            player.SetPlayerState(PlayerState.AnimState);
            WalkToPoint(new Vector3(-1f, -0.6f, -0.6f), 0f, delegate { 
                dontTurnAround = false;
                SetDirection(false);
                GetNPC("Ozzy").SetFacialExpression(FacialExpression.Angry);
                GetNPC("Ozzy").Interact(2);
                GetNPC("Ozzy").ReturnHeadSprite().DOColor(new Color(1f, 1f, 1f, 1f), 1f);
            });
        }

        /// <summary>
        /// The flags and outfit unlock are applied immediately; the slowdown coroutine finishes
        /// about 100 frames later.
        /// </summary>
        private void StopOzzySquirming()
        {
            StartCoroutine(SlowlyStopSquirming());
            EnvironmentController.Instance.AddFlag(Flag.OzzyDead);
            EnvironmentController.Instance.AddFlag(Flag.CompletedTed);
            EnvironmentController.Instance.UnlockFullOutfit(7);
        }

        /// <summary>
        /// Lowers Ozzy's animator speed by 0.01 each frame for 100 frames, from 1 towards roughly
        /// 0, then sets the dead face and conversation 25. Float steps can leave a tiny remainder.
        /// The timing is frame-based, so the length depends on frame rate: about 1.7 seconds at 60
        /// fps.
        /// </summary>
        IEnumerator SlowlyStopSquirming()
        {
            float x = 1f;
            Animator a = GetNPC("Ozzy").GetAnimator();

            for(int i = 0; i < 100; i++)
            {
                x = x - 0.01f;
                a.speed = x;
                yield return null;
            }

            GetNPC("Ozzy").SetFacialExpression(FacialExpression.Dead);
            GetNPC("Ozzy").SetCurrentConversation(25);

        }

        private void ReturnToScieneStartPos()
        {
            player.SetPlayerState(PlayerState.AnimState);
            WalkToPoint(new Vector3(-1.141f, -0.58f), 0f, delegate
            {
                SetDirection(false);
                player.SetPlayerState(PlayerState.WalkState);
            });
        }

        /// <summary>
        /// dontTurnAround is reset first. The three slot-q actions, for the science room, Upstairs
        /// and the girls' bathroom, are registered only when currentActions is above 1; at 1 or 0
        /// none are added. The hall monitor is moved to the girls' bathroom in every case, which is
        /// where WaitForHallMonitorFromLightsOut later moves it out from.
        /// </summary>
        private void AddLightsOnEvent()
        {
            // The mapping from action count to slot reads top to bottom: 5 maps to 1, 4 maps to 2,
            // 3 maps to 3 and 2 maps to 4.
            // Any count above 5 keeps q at 0.
            dontTurnAround = false;
            if(EnvironmentController.Instance.currentActions > 1)
            {
                int q = 0;
                int z = EnvironmentController.Instance.currentActions;
                if(z == 5)
                {
                    q = 1;
                }
                if(z == 4)
                {
                    q = 2;
                }
                if(z == 3)
                {
                    q = 3;
                }
                if(z == 2)
                {
                    q = 4;
                }
                EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).AddRoomAction(q, face, TurnLightsBackOn, TurnLightsBackOnInactive);
                EnvironmentController.Instance.GetRoomEventManager(Room.Upstairs).AddRoomAction(q, GetNPC("HallMonitor").face, TurnLightsBackOnUpstairs);
                EnvironmentController.Instance.GetRoomEventManager(Room.BathroomGirl).AddRoomAction(q, GetNPC("HallMonitor").face, TurnLightsBackOnBathroomGirl);
            }
            EnvironmentController.Instance.SetCharacterRoom(GetNPC("HallMonitor").transform, Room.BathroomGirl, new Vector3(0f, -0.38f, -0.5f));
            // With the bomb deactivated, the player is locked and Carla opens her dialogue 111 one
            // second later.
            if(EnvironmentController.Instance.ContainsFlag(Flag.CarlaDeactivatedBomb))
            {
                player.SetPlayerState(PlayerState.AnimState);
                GetNPC("Carla").StartWaitToInteract(1f, 111);
            }
        }

        /// <summary>
        /// Clears LightsAreOut, lights the science room, plays the power-up sound and calls
        /// SwapSprites on both computers before dialogue 310.
        /// </summary>
        private void TurnLightsBackOn()
        {
            EnvironmentController.Instance.RemoveFlag(Flag.LightsAreOut);
            EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).SetLights(true);
            AudioController.instance.PlaySound("PowerUp");
            GameObject.Find("Computer1").GetComponent<ObjectInteractable>().SwapSprites();
            GameObject.Find("Computer2").GetComponent<ObjectInteractable>().SwapSprites();

            Interact(310);
        }

        /// <summary>
        /// Second callback for the science slot: it only calls SwapSprites on the two computers,
        /// leaving LightsAreOut and the room lights as they were.
        /// </summary>
        private void TurnLightsBackOnInactive()
        {
            GameObject.Find("Computer1").GetComponent<ObjectInteractable>().SwapSprites();
            GameObject.Find("Computer2").GetComponent<ObjectInteractable>().SwapSprites();
        }

        /// <summary>
        /// Makes the same flag and light change for Upstairs and locks the player; the coroutine
        /// brings the hall monitor in.
        /// </summary>
        private void TurnLightsBackOnUpstairs()
        {
            EnvironmentController.Instance.RemoveFlag(Flag.LightsAreOut);
            EnvironmentController.Instance.GetRoomEventManager(Room.Upstairs).SetLights(true);
            AudioController.instance.PlaySound("PowerUp");
            player.SetPlayerState(PlayerState.AnimState);
            StartCoroutine(WaitForHallMonitorFromLightsOut());
        }

        /// <summary>
        /// The hall monitor is already in the girls' bathroom here, so its dialogue 3 follows after
        /// one second.
        /// </summary>
        private void TurnLightsBackOnBathroomGirl()
        {
            EnvironmentController.Instance.RemoveFlag(Flag.LightsAreOut);
            EnvironmentController.Instance.GetRoomEventManager(Room.BathroomGirl).SetLights(true);
            AudioController.instance.PlaySound("PowerUp");
            player.SetPlayerState(PlayerState.AnimState);
            GetNPC("HallMonitor").StartWaitToInteract(1f, 3);
        }

        /// <summary>
        /// Waits one second, moves the hall monitor from the girls' bathroom to Upstairs, waits
        /// another second, then opens its dialogue 300.
        /// </summary>
        IEnumerator WaitForHallMonitorFromLightsOut()
        {
            yield return new WaitForSeconds(1f);
            EnvironmentController.Instance.SetCharacterRoom(GetNPC("HallMonitor").transform, Room.Upstairs, Room.BathroomGirl);
            yield return new WaitForSeconds(1f);
            GetNPC("HallMonitor").Interact(300);
        }

        private void ShootPlayerAfterBlackout()
        {
            Shoot("Player", 18);
        }

        private void ShootPlayerCaughtInDark()
        {
            Shoot("Player", 18);
        }

        private void UseGear()
        {
            EnvironmentController.Instance.UseItem(Item.Gear);
        }

        private void GetUpstairsPass()
        {
            EnvironmentController.Instance.GetItem(Item.HallPass);
        }

        /// <summary>
        /// Runs only once BuggsCompletedMorningTime is set; Penny walks to the player and opens her
        /// dialogue 41 one second after arriving.
        /// </summary>
        private void PennyWalkToPlayerScience()
        {
            if(EnvironmentController.Instance.ContainsFlag(Flag.BuggsCompletedMorningTime))
            {
                player.SetPlayerState(PlayerState.AnimState);
                GetNPC("Penny").WalkToPlayer(delegate { GetNPC("Penny").StartWaitToInteract(1f, 41); });
            }

        }

        /// <summary>
        /// Penny's dialogue 50 follows two seconds after the power-up sound.
        /// </summary>
        private void StartUpMagnet()
        {
            player.SetPlayerState(PlayerState.AnimState);
            AudioController.instance.PlaySound("PowerUp");
            GetNPC("Penny").StartWaitToInteract(2f, 50);
        }

        /// <summary>
        /// The paths are relative to the teacher's rig; Transform.Find returns null for a missing
        /// child, so a renamed bone makes these lines throw.
        /// </summary>
        private void PutOnJetPack()
        {
            transform.Find("ScienceTeacherRoot/Body_Bone/Body").GetComponent<SpriteRenderer>().sprite = jetPack;
            transform.Find("ScienceTeacherRoot/Arm_Left_Bone/Arm_Left").GetComponent<SpriteRenderer>().enabled = false;
            transform.Find("ScienceTeacherRoot/Arm_Right_Bone/Arm_Right").GetComponent<SpriteRenderer>().enabled = false;
        }

        /// <summary>
        /// Removes the slot-4 bell action, hides the shadow and turns on the depth and movement
        /// overrides. It then loops the jet-pack sound while tweening local Y to 2 over four
        /// seconds with an InCubic ease, which starts slow and ends fast. On completion the ceiling
        /// particles and crash sound play, the camera shakes by 0.5, the loop sound stops and
        /// WaitForBuggs starts.
        /// </summary>
        private void LeaveOnJetPack()
        {
            player.SetPlayerState(PlayerState.AnimState);
            SetCameraTarget();
            GameObject.Find("JetPackParticles").GetComponent<ParticleSystem>().Play();
            EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).RemoveRoomAction(4, EndScienceSupport);
            transform.Find("shadow").GetComponent<SpriteRenderer>().enabled = false;
            GetComponent<DepthPositioner>().overrideDepth = true;
            overrideMovementCode = true;
            AudioController.instance.PlaySoundLoop("JetPack");

            transform.DOLocalMoveY(2f, 4f).SetEase(Ease.InCubic).OnComplete(delegate 
            { 
                GameObject.Find("CeilingParticles").GetComponent<ParticleSystem>().Play();
                AudioController.instance.PlaySound("CeilingBreak");
                AudioController.instance.StopSound("JetPack"); 
                FindObjectOfType<CameraController>().CameraShake(0.5f);
                StartCoroutine(WaitForBuggs());
            });
        }

        /// <summary>
        /// Two seconds after the ceiling break, Buggs is told to enter the science room.
        /// </summary>
        IEnumerator WaitForBuggs()
        {
            yield return new WaitForSeconds(2f);
            FindObjectOfType<Buggs>().EnterScienceToCollectParts();
        }
        

        /// <summary>
        /// Slot 4 bell at the end of support time, followed by dialogue 450 after one second
        /// through the WaitToInteract coroutine.
        /// </summary>
        public void EndScienceSupport()
        {
            player.SetPlayerState(PlayerState.AnimState);
            AudioController.instance.PlaySound("Bell");
            StartCoroutine(WaitToInteract(1f, 450));
        }


        /// <summary>
        /// Sends Monty toward the chemistry set and registers slots 1, 2 and 3 of the science room
        /// for Ozzy, Cindy and Penny, in that order. SetChemistryOrder registers the same three
        /// slots without moving Monty. Each NPC is looked up twice: once for its face and once for
        /// the callback.
        /// </summary>
        private void MontyGoToChemistrySet()
        {
            GetNPC("Monty").WalkToPoint(new Vector3(-1.893f, -0.5f), 1f);
            NPCBehavior n = FindObjectOfType<Ozzy>();
            EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).AddRoomAction(1, n.face, FindObjectOfType<Ozzy>().TakeTurnAtChemistry);
            n = FindObjectOfType<Cindy>();
            EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).AddRoomAction(2, n.face, FindObjectOfType<Cindy>().TakeTurnAtChemistry);
            n = FindObjectOfType<Penny>();
            EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).AddRoomAction(3, n.face, FindObjectOfType<Penny>().TakeTurnAtChemistry);
            
        }

        private void SetChemistryOrder()
        {
            NPCBehavior n = FindObjectOfType<Ozzy>();
            EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).AddRoomAction(1, n.face, FindObjectOfType<Ozzy>().TakeTurnAtChemistry);
            n = FindObjectOfType<Cindy>();
            EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).AddRoomAction(2, n.face, FindObjectOfType<Cindy>().TakeTurnAtChemistry);
            n = FindObjectOfType<Penny>();
            EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).AddRoomAction(3, n.face, FindObjectOfType<Penny>().TakeTurnAtChemistry);
        }

        private void GoToEndDay()
        {
            EnvironmentController.Instance.FadeOutScene("EndTime");
        }

        /// <summary>
        /// x names the character the shot animation targets. y is the death entry passed to
        /// UI.CallDeath with 3 seconds, and the call is skipped when y is negative. The Shoot
        /// animator bool stays true until StopShooting clears it.
        /// </summary>
        public void Shoot(string x, int y)
        {
            player.SetPlayerState(PlayerState.AnimState);
            pAnimator.SetBool("Shoot", true);
            pAnimationEvents.SetTargetCharacter(x);
            if (y > -1)
            {
                UI.CallDeath(y, 3f);
            }
        }

        public void StopShooting()
        {
            pAnimator.SetBool("Shoot", false);
        }
    }
}
