/*
 * Scripts one non-player character's scenes across the school day, driven by flags, room events
 * and dialogue indices. CheckStatus runs with a time of day. It reads flags from
 * EnvironmentController to pick a conversation index, a position or a room, and it queues
 * callbacks on room event managers that run when a room is entered later. The other methods are
 * cutscene steps that pass control through walk, throw and pick-up callbacks. Most of them lock
 * the player in AnimState first, then end by calling Interact or StartWaitToInteract with a
 * dialogue index, or by returning the player to WalkState. The cafeteria food fight runs from
 * LunchLadyLeave through BeginFullFoodFight and two coroutines to ThrowInFoodFight, which repeats
 * while the current room stays Cafeteria.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine;

namespace KG2
{
    /// <summary>
    /// Inherits its movement, dialogue and camera helpers (Interact, WalkToPoint,
    /// StartWaitToInteract, SetCurrentConversation, player, face) from NPCBehavior, since none of
    /// them are declared here.
    /// </summary>
    public class Buggs : NPCBehavior
    {
        /// <summary>
        /// Only four times of day are handled; any other value leaves position and conversation
        /// unchanged. Within a case, later assignments override earlier ones, so the order of the
        /// flag checks decides which conversation wins.
        /// </summary>
        public override void CheckStatus(TimeOfDay t)
        {
            switch (t)
            {
                case TimeOfDay.MorningTime:
                    // Nothing is set in the morning until the schoolyard flag exists, so the
                    // conversation from an earlier state stays in place.
                    if (EnvironmentController.Instance.ContainsFlag(Flag.BuggsCompletedSchoolYardTime))
                    {
                        if (EnvironmentController.Instance.ContainsFlag(Flag.StartInSmartClass))
                        {
                            // Places Buggs at a fixed spot and sets conversation 60. Interact is
                            // then queued as a start action for DumbClassroom, so the talk runs
                            // when that room begins.
                            SetPosition(-1.256f, -1.193f, 0);
                            SetCurrentConversation(60);
                            EnvironmentController.Instance.GetRoomEventManager(Room.DumbClassroom).AddStartAction(Interact, true);
                        }
                        else
                        {
                            SetCurrentConversation(68);
                        }
                    }
                    break;
                case TimeOfDay.LunchTime:
                    if (EnvironmentController.Instance.ContainsFlag(Flag.BuggsReconPenny))
                    {
                        // The recon branch is checked first, so when both lunch flags are set,
                        // this scene wins and Buggs does not move to the girls' bathroom. The
                        // player is locked before the walk starts so input cannot interrupt it,
                        // and conversation 1 opens only when Buggs reaches the player.
                        EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddStartAction(delegate
                        {
                            player.SetPlayerState(PlayerState.AnimState);
                            WalkToPlayer(delegate
                            {
                                Interact(1);
                            });
                        }, true);
                    }
                    else if (EnvironmentController.Instance.ContainsFlag(Flag.BillyRecruitedBuggs))
                    {
                        EnvironmentController.Instance.SetCharacterRoom(transform, Room.BathroomGirl);
                    }
                    break;
                case TimeOfDay.RecessTime:
                    // Conversation 70 is the default. Example: without BillyKilledApplegate, with
                    // CarlaStartedFoodFight and BuggsCompletedLunchTime, it becomes 69 and then
                    // 75, because the lunch check runs last. With BillyKilledApplegate only the
                    // room moves, and the conversation stays 70.
                    SetCurrentConversation(70);
                    if (!EnvironmentController.Instance.ContainsFlag(Flag.BillyKilledApplegate))
                    {
                        if (EnvironmentController.Instance.ContainsFlag(Flag.CarlaStartedFoodFight))
                        {
                            SetFacialExpression(FacialExpression.FoodFight);
                            SetCurrentConversation(69);
                        }

                        if (EnvironmentController.Instance.ContainsFlag(Flag.BuggsCompletedLunchTime))
                        {
                            SetCurrentConversation(75);
                        }
                    }
                    else
                    {
                        EnvironmentController.Instance.SetCharacterRoom(transform, Room.Recess, new Vector3(1, -0.96f, 0));
                    }
                    break;
                case TimeOfDay.SupportTime:
                    // Both flags are needed. Without either, nothing is queued for support time.
                    if (EnvironmentController.Instance.ContainsFlag(Flag.PaidLabFee) && EnvironmentController.Instance.ContainsFlag(Flag.BuggsCompletedLunchTime))
                    {
                        if (EnvironmentController.Instance.ContainsFlag(Flag.ChangeToMagnets))
                        {
                            // The same handler is registered on two rooms, Upstairs and
                            // ScienceClassroom, each with index 0 and this character's face.
                            EnvironmentController.Instance.GetRoomEventManager(Room.Upstairs).AddRoomAction(0, face, CarlaBuggsWalkToLocker);
                            EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).AddRoomAction(0, face, CarlaBuggsWalkToLockerInScience);
                        }
                        else
                        {
                            // Without ChangeToMagnets, entering the science classroom only starts
                            // WaitForWalk, which decides when the scene begins.
                            EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).AddStartAction(delegate
                            {
                                StartCoroutine(WaitForWalk());
                            });
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Camera and player lock are set before the walk, and both are undone only in the arrival
        /// callback, so control returns after Buggs reaches the fixed point.
        /// </summary>
        private void ReturnToStartPosition()
        {
            SetCameraTarget();
            player.SetPlayerState(PlayerState.AnimState);
            WalkToPoint(new Vector3(-1.6f, -0.75f), 0, delegate
            {
                player.SetPlayerState(PlayerState.WalkState);
                ClearCameraTarget();
            });
        }

        /// <summary>
        /// Penny is summoned to DumbClassroom from Downstairs, and the camera is put on her. The
        /// flag makes the first summon use dialogue 3 and every later one use 315. The player is
        /// left in AnimState, and nothing here sets it back.
        /// </summary>
        private void SummonPennyDumbClass()
        {
            NPCBehavior penny = GetNPC("Penny");
            EnvironmentController.Instance.SetCharacterRoom(penny.transform, Room.DumbClassroom, Room.Downstairs);
            penny.SetCameraTarget();
            penny.SetDirection(true);

            if (EnvironmentController.Instance.ContainsFlag(Flag.PennySummonedDumbclass))
            {
                StartWaitToInteract(1, 315);
            }
            else
            {
                StartWaitToInteract(1, 3);
                EnvironmentController.Instance.AddFlag(Flag.PennySummonedDumbclass);
            }

            player.SetPlayerState(PlayerState.AnimState);
        }

        /// <summary>
        /// Penny walks first. Buggs's dialogue 6 and the camera release wait for her arrival.
        /// </summary>
        private void PennyWalkToBuggsDumbClass()
        {
            player.SetPlayerState(PlayerState.AnimState);

            GetNPC("Penny").WalkToPoint(new Vector3(0.84f, -0.868f), 0, delegate
            {
                Interact(6);
                ClearCameraTarget();
            });
        }

        /// <summary>
        /// Adds both Knife and Lighter to the inventory in one step.
        /// </summary>
        private void GetAllContraband()
        {
            EnvironmentController.Instance.GetItem(Item.Knife);
            EnvironmentController.Instance.GetItem(Item.Lighter);
        }

        /// <summary>
        /// Penny is moved Upstairs only after she reaches the exit point. The follow-up dialogue
        /// then depends on PennyGaveUpContraband: 915 if it is set, 918 if not.
        /// </summary>
        private void PennyLeaveDumbclass()
        {
            player.SetPlayerState(PlayerState.AnimState);
            GetNPC("Penny").WalkToPoint(new Vector3(-1.786f, -1.27f), 0, delegate
            {
                EnvironmentController.Instance.SetCharacterRoom(GetNPC("Penny").transform, Room.Upstairs);
                if (EnvironmentController.Instance.ContainsFlag(Flag.PennyGaveUpContraband))
                {
                    Interact(915);
                }
                else
                {
                    Interact(918);
                }
            });
        }

        private void GiveKnife()
        {
            EnvironmentController.Instance.UseItem(Item.Knife);
        }

        /// <summary>
        /// Buggs is shot first, then PlayerShotByPenny runs with 68.
        /// </summary>
        private void ShootBuggs()
        {
            GetShot();
            PlayerShotByPenny(68);
        }

        /// <summary>
        /// Defers BailFoodFight until the next time the cafeteria room action fires, instead of
        /// running it now.
        /// </summary>
        private void AddBailFoodFight()
        {
            EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddNextRoomAction(face, BailFoodFight);
        }

        private void BailFoodFight()
        {
            player.SetPlayerState(PlayerState.AnimState);
            SetCameraTarget();
            // BuggsFoodFight is cleared before the walk, so the flag is already gone by the time
            // dialogue 60 opens on arrival.
            EnvironmentController.Instance.RemoveFlag(Flag.BuggsFoodFight);
            WalkToPlayer(delegate
            {
                Interact(60);
            });
        }

        private void WalkBackToStart()
        {
            player.SetPlayerState(PlayerState.AnimState);
            // Returns to pStartPos, a value held by the base class, and only then gives control
            // back.
            WalkToPoint(pStartPos, 0, delegate
            {
                player.SetPlayerState(PlayerState.WalkState);
            });
        }

        /// <summary>
        /// Pairs with GetWalkieTalkie. Turning is disabled here and re-enabled there, so Buggs
        /// keeps facing the same way between the two steps.
        /// </summary>
        private void GiveDocument()
        {
            SetDirection(false);
            DisableTurnAround();
            EnvironmentController.Instance.UseItem(Item.PennyDocument);
        }

        private void GetWalkieTalkie()
        {
            EnableTurnAround();
            SetDirection(true);
            EnvironmentController.Instance.GetItem(Item.WalkieTalkie);
        }

        /// <summary>
        /// The stall sprite is swapped before Cindy walks out. Her sprite order is raised to 1 for
        /// the walk and dropped back to 0 on arrival, and only then does Buggs's dialogue 1 run.
        /// </summary>
        private void CindyLeaveStall()
        {
            GameObject.Find("GirlStall3Open").GetComponent<ObjectInteractable>().SwapSprites();
            player.SetPlayerState(PlayerState.AnimState);
            GetNPC("Cindy").SetSpriteOrder(1);
            GetNPC("Cindy").WalkToPoint(new Vector3(0.505f, -0.392f), 1, delegate
            {
                GetNPC("Cindy").SetSpriteOrder(0);
                Interact(1);
            });
        }

        /// <summary>
        /// The bell plays, the hall monitor enters the girls' bathroom from Upstairs, and the
        /// camera follows the hall monitor, who starts dialogue 15 after the wait.
        /// </summary>
        private void EnterHallMonitorDeadTeacher()
        {
            AudioController.instance.PlaySound("Bell");
            EnvironmentController.Instance.SetCharacterRoom(GetNPC("HallMonitor").transform, Room.BathroomGirl, Room.Upstairs);
            player.SetPlayerState(PlayerState.AnimState);
            GetNPC("HallMonitor").SetCameraTarget();
            GetNPC("HallMonitor").StartWaitToInteract(1, 15);
        }

        private void GiveBurger()
        {
            EnvironmentController.Instance.UseItem(Item.BurgerMeal);
        }

        /// <summary>
        /// The player's walk has no callback, so it runs at the same time as Buggs picking up the
        /// burger. Dialogue 30 waits only on the pickup, after Buggs's facing is fixed with
        /// dontTurnAround.
        /// </summary>
        private void StartFoodFight()
        {
            player.SetPlayerState(PlayerState.AnimState);
            player.WalkToPoint(new Vector3(1.913f, -1.12f), 0);

            PickUpItem("Burger1FoodFight", delegate
            {
                SetDirection(false);
                dontTurnAround = true;
                Interact(30);
            });
        }

        private void ThrowBurger1()
        {
            player.SetPlayerState(PlayerState.AnimState);
            // When the throw lands, the burger's Rigidbody2D is switched to Dynamic so physics
            // carries it on with velocity (0.5, 1) and a spin. Nugget plays the hit animation, and
            // Ozzy turns angry.
            ThrowItem(new Vector2(-0.718f, -0.793f), 0.75f, delegate
            {
                Rigidbody2D rigidBody = GameObject.Find("Burger1FoodFight").GetComponent<Rigidbody2D>();
                rigidBody.bodyType = RigidbodyType2D.Dynamic;
                rigidBody.velocity = new Vector2(0.5f, 1);
                rigidBody.AddTorque(-1f);
                GetNPC("Nugget").SetAnimatorTrigger("IsGettingHit");
                GetNPC("Nugget").SetFacialExpression(FacialExpression.FoodFight);
                GetNPC("Ozzy").SetFacialExpression(FacialExpression.Angry);
                AudioController.instance.PlaySound("BasicHit");
            });

            // Called right after ThrowItem rather than inside its callback, so the wait toward
            // dialogue 33 starts while the burger is still in flight.
            StartWaitToInteract(1, 33);
        }

        private void ThrowBurger2()
        {
            player.SetPlayerState(PlayerState.AnimState);
            // Pickup, then throw, then hit are nested, so dialogue 36 opens only after the second
            // burger lands on Ozzy.
            PickUpItem("Burger2FoodFight", delegate
            {
                ThrowItem(new Vector2(0.458f, -0.793f), 0.5f, delegate
                {
                    Rigidbody2D rigidBody = GameObject.Find("Burger2FoodFight").GetComponent<Rigidbody2D>();
                    AudioController.instance.PlaySound("BasicHit");
                    rigidBody.bodyType = RigidbodyType2D.Dynamic;
                    rigidBody.velocity = new Vector2(0.5f, 1);
                    rigidBody.AddTorque(-1f);
                    GetNPC("Ozzy").SetAnimatorTrigger("IsGettingHit");
                    GetNPC("Ozzy").SetFacialExpression(FacialExpression.FoodFight);
                    Interact(36);
                });
            });
        }

        private void OzzyFaceNugget()
        {
            // set facing left
            GetNPC("Ozzy").SetDirection(false);
            // Keeps Ozzy facing that way through later steps until NuggetAndOzzyThrowBack clears
            // the lock.
            GetNPC("Ozzy").dontTurnAround = true;
        }

        /// <summary>
        /// Cindy's facing is locked, and Ozzy's lock is released so he can turn to throw. The two
        /// throws start together; only Nugget's landing calls dialogue 40, so Ozzy's hit on Buggs
        /// may land before or after that.
        /// </summary>
        private void NuggetAndOzzyThrowBack()
        {
            player.SetPlayerState(PlayerState.AnimState);
            GetNPC("Cindy").SetDirection(false);
            GetNPC("Cindy").dontTurnAround = true;
            GetNPC("Ozzy").dontTurnAround = false;
            GetNPC("Ozzy").SetDirection(true);

            GetNPC("Ozzy").PickUpItem("SlopOzzy", delegate
            {
                GetNPC("Ozzy").ThrowItem(new Vector2(1.8f, -0.77f), 0.5f, delegate
                {
                    AudioController.instance.PlaySound("BasicHit");
                    // The slop is moved far away instead of destroyed, so later GameObject.Find
                    // calls on "SlopOzzy" and "SlopNugget" still find it for the full food fight.
                    GameObject.Find("SlopOzzy").transform.position = new Vector3(1000, 1000);
                    SetAnimatorTrigger("IsGettingHit");
                    SetFacialExpression(FacialExpression.FoodFight);
                });
            });

            GetNPC("Nugget").PickUpAndThrow("SlopNugget", new Vector2(1.453f, -0.461f), 0.5f, delegate
            {
                GameObject.Find("SlopNugget").transform.position = new Vector3(1000, 1000);
                GetNPC("Cindy").SetAnimatorTrigger("IsGettingHit");
                GetNPC("Cindy").SetFacialExpression(FacialExpression.FoodFight);
                Interact(40);
            });
        }

        private void RunFoodFight()
        {
        }

        /// <summary>
        /// All four throws start in the same frame toward the lunch lady's side. Only Cindy's
        /// landing plays the hit sound, calls LunchLady.GetHitByFood and queues dialogue 43.
        /// </summary>
        private void LunchLadyGetHit()
        {
            player.SetPlayerState(PlayerState.AnimState);

            GetNPC("Nugget").SetDirection(false);
            GetNPC("Nugget").PickUpAndThrow("SlopNugget", new Vector2(-0.932f, 0f), 0.5f, delegate
            {
                GameObject.Find("SlopNugget").transform.position = new Vector3(1000, 1000);
            });

            GetNPC("Ozzy").SetDirection(false);
            GetNPC("Ozzy").PickUpAndThrow("SlopOzzy", new Vector2(-0.865f, 0f), 0.5f, delegate
            {
                GameObject.Find("SlopOzzy").transform.position = new Vector3(1000, 1000);
            });

            GetNPC("Buggs").SetDirection(false);
            GetNPC("Buggs").PickUpAndThrow("SlopBuggs", new Vector2(-0.89f, 0.029f), 0.5f, delegate
            {
                GameObject.Find("SlopBuggs").transform.position = new Vector3(1000, 1000);
            });

            GetNPC("Cindy").SetDirection(false);
            GetNPC("Cindy").PickUpAndThrow("SlopCindy", new Vector2(-0.857f, 0.1f), 0.5f, delegate
            {
                GameObject.Find("SlopCindy").transform.position = new Vector3(1000, 1000);
                AudioController.instance.PlaySound("BasicHit");

                FindObjectOfType<LunchLady>().GetHitByFood();
                StartWaitToInteract(1, 43);
            });
        }

        /// <summary>
        /// The counter trigger is turned off before the lunch lady moves. Her exit has two legs:
        /// the door's collider and sprite are disabled between them so she can pass.
        /// </summary>
        private void LunchLadyLeave()
        {
            GameObject.Find("LunchCounterTrigger").GetComponent<BoxCollider2D>().enabled = false;
            player.SetPlayerState(PlayerState.AnimState);
            GetNPC("LunchLady").SetCameraTarget();
            GetNPC("LunchLady").WalkToX(-0.04f, 1f, delegate
            {
                GameObject door = GameObject.Find("CafeteriaCounterDoor");
                door.GetComponent<BoxCollider2D>().enabled = false;
                door.GetComponent<SpriteRenderer>().enabled = false;
                GetNPC("LunchLady").WalkToPoint(new Vector3(1.9f, -1.286f), 0, delegate
                {
                    // After she leaves, the full food fight starts. She is moved to the Office,
                    // and the hall monitor is placed just inside the cafeteria. The player is
                    // given control back and HallMonitorTrigger is turned off only when the hall
                    // monitor reaches his post.
                    BeginFullFoodFight();
                    ClearCameraTarget();
                    EnvironmentController.Instance.SetCharacterRoom(GetNPC("LunchLady").transform, Room.Office);
                    EnvironmentController.Instance.SetCharacterRoom(GetNPC("HallMonitor").transform, Room.Cafeteria, new Vector3(2.2f, -1.286f));
                    GetNPC("HallMonitor").WalkToPoint(new Vector3(2.04f, -0.857f), 1, delegate
                    {
                        player.SetPlayerState(PlayerState.WalkState);
                        GameObject.Find("HallMonitorTrigger").GetComponent<BoxCollider2D>().enabled = false;
                    });
                });
            });
        }

        // Move to every monster in cafeteria and start them in a food fight
        private void BeginFullFoodFight()
        {
            // A coroutine is needed because the setup yields between frames.
            StartCoroutine(DelayPathFindingFoodFight());
        }

        /// <summary>
        /// Locks the facing of Buggs, Nugget and Ozzy. Then it starts each walk one frame after the
        /// previous one (Carla, Penny, Ted, Monty, Stevie). Carla gets conversation 500 at once;
        /// Penny, Ted, Felix, Monty and Stevie get it only when their walk ends.
        /// </summary>
        private IEnumerator DelayPathFindingFoodFight()
        {
            dontTurnAround = true;
            GetNPC("Nugget").SetDirection(true);
            GetNPC("Nugget").dontTurnAround = true;
            GetNPC("Ozzy").SetDirection(true);
            GetNPC("Ozzy").dontTurnAround = true;

            GetNPC("Carla").WalkToPoint(new Vector3(2.42f, -0.12f), 0, delegate
            {
                GetNPC("Carla").SetDirection(false);
            });

            GetNPC("Carla").SetCurrentConversation(500);

            yield return null;

            GetNPC("Penny").WalkToPoint(new Vector3(-0.55f, -0.32f), 0, delegate
            {
                GetNPC("Penny").SetDirection(true);
                GetNPC("Penny").SetCurrentConversation(500);
            });

            yield return null;

            GetNPC("Ted").WalkToPoint(new Vector3(-1.69f, -0.878f), 0, delegate
            {
                GetNPC("Ted").SetDirection(true);
                GetNPC("Ted").SetCurrentConversation(500);
                GetNPC("Felix").SetCurrentConversation(500);
            });

            yield return null;

            GetNPC("Monty").WalkToPoint(new Vector3(-2.29f, -0.11f), 0, delegate
            {
                GetNPC("Monty").SetDirection(true);
                GetNPC("Monty").SetCurrentConversation(500);
            });

            yield return null;

            GetNPC("Stevie").WalkToPoint(new Vector3(-1, -0.87f), 0, delegate
            {
                // LoungeTrigger is enabled only once Stevie reaches his spot.
                GameObject.Find("LoungeTrigger").GetComponent<BoxCollider2D>().enabled = true;
                GetNPC("Stevie").dontTurnAround = true;
                GetNPC("Stevie").SetCurrentConversation(500);
            });

            SetCurrentConversation(500);
            GetNPC("Cindy").SetCurrentConversation(500);
            GetNPC("Ozzy").SetCurrentConversation(500);
            GetNPC("Nugget").SetCurrentConversation(500);
            // The throw loop starts without waiting for the walks above to finish.
            StartCoroutine(RunFullFoodFight(EnvironmentController.Instance.currentActions));
            // The principal's entrance is queued for the next cafeteria room action, not run now.
            EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddNextRoomAction(GetNPC("Principal").face, PrincipalEnterCafeteria);
        }

        private IEnumerator RunFullFoodFight(int actions)
        {
            // dests and targets line up by index: each position is where the matching character
            // gets hit, as in the scripted throws above. For example, index 1 (1.8, -0.77) is
            // where Ozzy's slop hit Buggs.
            Vector2 nu = new Vector2(1.453f, -0.461f);
            Vector2 o = new Vector2(1.8f, -0.77f);
            Vector2 ci = new Vector2(0.458f, -0.793f);
            Vector2 b = new Vector2(-0.718f, -0.793f);
            Vector2 t = new Vector2(-1.62f, -0.8f);
            Vector2[] dests = { nu, o, ci, b, t };
            string[] targets = { "Cindy", "Buggs", "Ozzy", "Nugget", "Ted" };

            int dest = 0;

            // The room is checked only at the top of each round. A round is four throws with three
            // 1.5 s waits, about 4.5 s, and there is no wait between Ozzy's throw and Buggs's next
            // one.
            while (EnvironmentController.currentRoom == Room.Cafeteria)
            {
                //Buggs goes first
                dest = Random.Range(2, 5);
                ThrowInFoodFight("Buggs", dests[dest], targets[dest], true);
                yield return new WaitForSeconds(1.5f);

                dest = Random.Range(2, 5);
                ThrowInFoodFight("Cindy", dests[dest], targets[dest], true);
                yield return new WaitForSeconds(1.5f);

                //Swap teams for NuggOzz
                dest = Random.Range(0, 2);
                ThrowInFoodFight("Nugget", dests[dest], targets[dest], true);
                yield return new WaitForSeconds(1.5f);

                dest = Random.Range(0, 2);
                ThrowInFoodFight("Ozzy", dests[dest], targets[dest], true);
            }
            // After leaving the cafeteria, DOKill with complete set to false stops any DOTween
            // tweens still running on the four slop transforms without jumping them to their end.
            DG.Tweening.ShortcutExtensions.DOKill(GameObject.Find("SlopBuggs").transform, false);
            DG.Tweening.ShortcutExtensions.DOKill(GameObject.Find("SlopCindy").transform, false);
            DG.Tweening.ShortcutExtensions.DOKill(GameObject.Find("SlopNugget").transform, false);
            DG.Tweening.ShortcutExtensions.DOKill(GameObject.Find("SlopOzzy").transform, false);
        }

        /// <summary>
        /// The slop object is named "Slop" plus the thrower, e.g. "SlopCindy" for x = "Cindy".
        /// Nothing is thrown while the room is changing, so each throw waits until the scene
        /// objects exist.
        /// </summary>
        private void ThrowInFoodFight(string x, Vector2 targetDest, string target, bool canFlinch)
        {
            if (EnvironmentController.currentRoom == Room.Cafeteria && !EnvironmentController.Instance.changing) //wait until the objects exist :)
            {
                GetNPC(x).PickUpAndThrow("Slop" + x, targetDest, 0.5f, delegate
                {
                    AudioController.instance.PlaySound("BasicHit");

                    if (canFlinch)
                    {
                        GetNPC(target).SetAnimatorTrigger("IsGettingHit");

                        // Every target plays the hit animation, but only Ted also changes his
                        // facial expression.
                        if (target == "Ted")
                        {
                            GetNPC("Ted").SetFacialExpression(FacialExpression.FoodFight);
                        }
                    }

                    // The slop is parked at (100, 100) after each hit, so the next round can pick
                    // up the same object again.
                    GameObject.Find("Slop" + x).transform.position = new Vector3(100, 100);
                });
            }
        }

        /// <summary>
        /// Brings the principal in from Downstairs looking angry. The camera goes to Buggs, and
        /// after the wait the principal's scene opens with Buggs's dialogue 0.
        /// </summary>
        private void PrincipalEnterCafeteria()
        {
            EnvironmentController.Instance.SetCharacterRoom(GetNPC("Principal").transform, Room.Cafeteria, Room.Downstairs);
            GetNPC("Principal").SetFacialExpression(FacialExpression.Angry);
            SetCameraTarget();
            player.SetPlayerState(PlayerState.AnimState);
            StartWaitToInteract(1, 0);
        }

        private void MoveUpstairs()
        {
            EnvironmentController.Instance.SetCharacterRoom(transform, Room.Upstairs, Room.ScienceClassroom);
            // Existing Upstairs start actions are removed first, so only BuggsTalkPrincipal runs
            // on the next Upstairs entry.
            EnvironmentController.Instance.GetRoomEventManager(Room.Upstairs).RemoveAllStartActions();
            EnvironmentController.Instance.GetRoomEventManager(Room.Upstairs).AddStartAction(BuggsTalkPrincipal, true);
            SetDirection(false);
            GetNPC("Principal").SetPosition(new Vector3(1.45f, -0.05f));
            GetNPC("Principal").dontTurnAround = true;
        }

        private void BuggsTalkPrincipal()
        {
            // Gets the camera by type search on each call, instead of keeping a reference.
            FindObjectOfType<CameraController>().SetTargetNPC(transform);
            Interact(0);
        }

        private void WalkToDownstairs()
        {
            player.SetPlayerState(PlayerState.AnimState);
            GetNPC("Principal").dontTurnAround = false;
            // The player's x position picks the branch. Left of -1, both characters leave toward
            // (-0.047, -1); otherwise the principal comes to the player and Buggs steps aside.
            if (player.transform.position.x < -1)
            {
                GetNPC("Principal").WalkToPoint(new Vector3(-0.047f, -1), 2, delegate
                {
                    // The principal's dialogue is deferred to the Downstairs start action because
                    // he has already been moved out of this room.
                    EnvironmentController.Instance.SetCharacterRoom(GetNPC("Principal").transform, Room.Downstairs, new Vector3(0, 0));
                    EnvironmentController.Instance.GetRoomEventManager(Room.Downstairs).AddStartAction(delegate
                    {
                        GetNPC("Principal").Interact();
                    });
                });
                WalkToPoint(new Vector3(-0.047f, -1), 2.5f, delegate
                 {
                     FindObjectOfType<CameraController>().ClearTarget();
                     // Buggs reappears in DumbClassroom at a fixed point, with dialogue 51 after
                     // the wait and a walkie-talkie sound.
                     EnvironmentController.Instance.SetCharacterRoom(transform, Room.DumbClassroom, new Vector3(1.04f, -0.88f));
                     StartWaitToInteract(1, 51);
                     AudioController.instance.PlaySound("WalkieTalkie");
                 });
            }
            else
            {
                GetNPC("Principal").WalkToPlayer(delegate
                 {
                     GetNPC("Principal").Interact(0);
                 });
                GetNPC("Buggs").WalkToPoint(new Vector3(0.428f, -0.74f), 0);
            }
        }

        private void UnlockFlimFlam()
        {
            EnvironmentController.Instance.UnlockMonstermon(43);
        }

        /// <summary>
        /// The HallMonitor conversation is set to 400. Buggs and Carla enter Upstairs from
        /// Downstairs and walk at the same time. Buggs's arrival opens dialogue 7, locks his facing
        /// and enables CarlaBuggsTrigger.
        /// </summary>
        private void CarlaBuggsWalkToLocker()
        {
            GetNPC("HallMonitor").SetCurrentConversation(400);
            player.SetPlayerState(PlayerState.AnimState);
            EnvironmentController.Instance.SetCharacterRoom(transform, Room.Upstairs, Room.Downstairs);
            EnvironmentController.Instance.SetCharacterRoom(GetNPC("Carla").transform, Room.Upstairs, Room.Downstairs);
            SetCameraTarget();
            WalkToPoint(new Vector3(0.146f, -0.015f), 1, delegate
            {
                Interact(7);
                SetDirection(false);
                dontTurnAround = true;
                GameObject.Find("CarlaBuggsTrigger").GetComponent<BoxCollider2D>().enabled = true;
            });

            GetNPC("Carla").WalkToPoint(new Vector3(0, -.015f), 1.5f, delegate
            {
                // This call runs inside Carla's callback but sets Buggs's own direction, and it
                // also releases the camera.
                SetDirection(true);
                ClearCameraTarget();
            });

            // Queues Penny's next actions for two rooms. Whichever room the player enters next,
            // ScienceClassroom or Upstairs, decides which Penny scene runs.
            EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).AddNextRoomAction(GetNPC("Penny").face, FindObjectOfType<Penny>().TryToStopBuggs);
            EnvironmentController.Instance.GetRoomEventManager(Room.Upstairs).AddNextRoomAction(GetNPC("Penny").face, StartPennyKillEveryone);
        }

        /// <summary>
        /// The science-room version of CarlaBuggsWalkToLocker. It places both characters directly
        /// at their final spots without walking and opens dialogue 7004 at once.
        /// </summary>
        private void CarlaBuggsWalkToLockerInScience()
        {
            GetNPC("HallMonitor").SetCurrentConversation(400);
            EnvironmentController.Instance.SetCharacterRoom(transform, Room.Upstairs, new Vector3(0.146f, -0.015f));
            EnvironmentController.Instance.SetCharacterRoom(GetNPC("Carla").transform, Room.Upstairs, new Vector3(0, -0.015f));
            
            GameObject.Find("CarlaBuggsTrigger").GetComponent<BoxCollider2D>().enabled = true;
            Interact(7004);
            AudioController.instance.PlaySound("WalkieTalkie");

            EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).AddNextRoomAction(GetNPC("Penny").face, FindObjectOfType<Penny>().TryToStopBuggs);
            EnvironmentController.Instance.GetRoomEventManager(Room.Upstairs).AddNextRoomAction(GetNPC("Penny").face, StartPennyKillEveryone);
        }

        /// <summary>
        /// The lights go off before dialogue 20 starts.
        /// </summary>
        private void StartPennyKillEveryone()
        {
            TurnOffLights();
            Interact(20);
        }

        /// <summary>
        /// Three outcomes. With the flag and the Gear item, dialogue 34; with the flag and no Gear,
        /// 30; without the flag, 35 whatever the inventory holds.
        /// </summary>
        public void CarlaBuggsTrigger()
        {
            if (EnvironmentController.Instance.ContainsFlag(Flag.BuggsStopPennyFromKilling))
            {
                if (EnvironmentController.Instance.HasItem(Item.Gear))
                {
                    Interact(34);
                }
                else
                {
                    Interact(30);
                }
            }
            else
            {
                Interact(35);
            }
        }

        private void GetGear()
        {
            EnvironmentController.Instance.GetItem(Item.Gear);
        }

        /// <summary>
        /// Both characters are shot at once. The ray gun sound is scheduled twice, at 0.5 s and 1
        /// s, before the player's own shot with 35.
        /// </summary>
        private void PennyFireLasers()
        {
            GetShot();
            GetNPC("Carla").GetShot();
            AudioController.instance.PlaySoundOnDelay("RayGun", 0.5f);
            AudioController.instance.PlaySoundOnDelay("RayGun", 1f);
            PlayerShotByPenny(35);
        }

        public void EnterScienceToCollectParts()
        {
            SetCameraTarget();
            EnvironmentController.Instance.SetCharacterRoom(transform, Room.ScienceClassroom, Room.Upstairs);
            AudioController.instance.PlaySound("Bell");
            // Buggs walks toward Penny's local position until within 0.1, and dialogue 0 starts on
            // arrival.
            WalkNearPoint(GetNPC("Penny").transform.localPosition, 0.1f, 2, delegate
            {
                Interact(0);
            });
        }

        private void EndSupportBuggs()
        {
            EnvironmentController.Instance.FadeOutScene("EndTime");
        }

        /// <summary>
        /// Waits one second, then polls every frame until the player is back in WalkState, so this
        /// scene does not take over while another scene holds the player. If that state never
        /// returns, the coroutine keeps waiting.
        /// </summary>
        IEnumerator WaitForWalk()
        {
            yield return new WaitForSeconds(1);

            while (player.GetPlayerState() != PlayerState.WalkState)
            {
                yield return null;
            }

            player.SetPlayerState(PlayerState.AnimState);
            AudioController.instance.PlaySound("WalkieTalkie");

            // One more second passes between the walkie-talkie sound and dialogue 60.
            yield return new WaitForSeconds(1);

            Interact(60);
        }

        /// <summary>
        /// Uses up the red soda and unlocks monstermon 5 in one step.
        /// </summary>
        private void GiveSoda()
        {
            EnvironmentController.Instance.UseItem(Item.SodaRed);
            EnvironmentController.Instance.UnlockMonstermon(5);
        }

        private void UnlockBuggsOutfit()
        {
            EnvironmentController.Instance.UnlockFullOutfit(12);
        }

        private void GetParts()
        {
            EnvironmentController.Instance.GetItem(Item.LaserCutter);
        }

        private void UnlockEye()
        {
            EnvironmentController.Instance.UnlockMonstermon(41);
        }

        /// <summary>
        /// The laser cutter is marked unlocked before the walk. On arrival the player's own walk
        /// has no callback, so the end-of-day UI opens while the player is still moving.
        /// </summary>
        private void CompleteBuggs()
        {
            EnvironmentController.Instance.SetUnlockedItem(Item.LaserCutter);
            player.SetPlayerState(PlayerState.AnimState);
            WalkToPoint(new Vector3(-.5f, -1.5f, 0), 0, delegate
            {
                player.WalkToPoint(new Vector3(0, -1.5f), 0);
                UI.OpenEndDay();
            });
        }
    }
}
