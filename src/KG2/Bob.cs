/*
 * Controls the NPC Bob across the school-day scenes. CheckStatus runs with the current TimeOfDay
 * and reads flags on EnvironmentController to place and pose Bob, then registers his cutscene
 * callbacks with the room event managers. The other methods are cutscene steps. They move Bob, the
 * player and other NPCs, toggle scene objects looked up by name, and add flags. Each step then
 * hands control back to a numbered conversation through Interact or StartWaitToInteract. Most
 * steps put the player in AnimState first and put them back in WalkState inside a walk or tween
 * completion callback, so the player cannot move during the animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using KG2;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using Anima2D;

namespace KG2
{
	public class Bob : NPCBehavior
    {
        public Sprite flowerArm;
        public Sprite emptyArm;

        /// <summary>
        /// Registers AddClosetPoisonEvent before the BobDead and JanitorCompletedMorningTime check,
        /// so the closet poison hook is added at Recess and Support even when Bob is parked. Either
        /// of those two flags moves Bob to y 1000, far from every other position used here, and
        /// skips the per-time switch entirely.
        /// </summary>
        public override void CheckStatus(TimeOfDay t)
        {
            if (t == TimeOfDay.RecessTime || t == TimeOfDay.SupportTime)
            {
                EnvironmentController.Instance.GetRoomEventManager(Room.JanitorCloset).AddStartAction(AddClosetPoisonEvent);
            }

            if (EnvironmentController.Instance.ContainsFlag(Flag.BobDead) || EnvironmentController.Instance.ContainsFlag(Flag.JanitorCompletedMorningTime))
            {
                SetPosition(0, 1000, 0);
            }
            else
            {
                switch (t)
                {
                    case TimeOfDay.MorningTime:
                        // Every morning branch queues EndBathroomGirl as action 4 of the girls'
                        // bathroom. LeaveBathroom and BobLeaveForCloset remove this same action
                        // when Bob leaves early, so the bell scene does not play after he is gone.
                        EnvironmentController.Instance.GetRoomEventManager(Room.BathroomGirl).AddRoomAction(4, face, EndBathroomGirl);
                        // The flag checks run in priority order. A contract from the janitor means
                        // Bob mops with conversation 20. Felix having started puts Bob up the
                        // ladder fixing the vent. Otherwise Bob mops with a flushed face.
                        if (EnvironmentController.Instance.ContainsFlag(Flag.JanitorGaveContractToBob))
                        {
                            SetCurrentConversation(20);
                            SetAnimatorBool("IsMopping", true);
                            SetAnimatorBool("Arm_MopDown", true);
                        }
                        else if (EnvironmentController.Instance.ContainsFlag(Flag.FelixStarted))
                        {
                            // Ladder setup: Bob is posed on the ladder facing one way with turning
                            // locked. The ladder sprite, its trigger and the pole colliders are
                            // enabled, and the wall blocker is disabled. His shadow is hidden
                            // because he is off the floor.
                            SetPosition(2.027f, 0.419f, 0f);
                            SetAnimatorBool("IsFixing", true);
                            SetAnimatorTrigger("Arm_Empty", 1f);
                            SetDirection(true);
                            dontTurnAround = true;
                            GameObject.Find("BobLadderTrigger").GetComponent<BoxCollider2D>().enabled = true;
                            GameObject.Find("Ladder").GetComponent<SpriteRenderer>().enabled = true;
                            GameObject.Find("LadderPole1").GetComponent<BoxCollider2D>().enabled = true;
                            GameObject.Find("LadderPole2").GetComponent<BoxCollider2D>().enabled = true;
                            GameObject.Find("LadderWallBlocker").GetComponent<BoxCollider2D>().enabled = false;
                            transform.Find("shadow").GetComponent<SpriteRenderer>().enabled = false;
                            SetCurrentConversation(50);

                            // listen for end of bathroom girl encounter -----------------------------------------------
                            EnvironmentController.Instance.GetRoomEventManager(Room.BathroomGirl).AddRoomAction(2, face, BobFinishVent, BobFinishVentInactive);
                        }
                        else
                        {
                            SetAnimatorBool("IsMopping", true);
                            SetAnimatorBool("Arm_MopDown", true);
                            SetFacialExpression(FacialExpression.Flushed, "Flushed");
                        }
                        break;
                    case TimeOfDay.LunchTime:
                        // At lunch the closet entrance is queued only while Bob has not gone for
                        // flowers. With that flag set, he appears at recess instead.
                        if (!EnvironmentController.Instance.ContainsFlag(Flag.BobWentToGetFlowers))
                        {
                            EnvironmentController.Instance.GetRoomEventManager(Room.JanitorCloset).AddRoomAction(4, face, EnterClosetLunch);
                        }
                        break;
                    case TimeOfDay.RecessTime:
                        // With the flowers flag, Bob starts in the Recess room at y 1000 holding
                        // flowers. Action 1 then runs either GiveFlowersToApplegate when the
                        // player is present or GiveFlowersInactive otherwise. Both leave Bob and
                        // the Teacher kissing in the Lounge.
                        if (EnvironmentController.Instance.ContainsFlag(Flag.BobWentToGetFlowers))
                        {
                            EnvironmentController.Instance.SetCharacterRoom(transform, Room.Recess, new Vector3(0, 1000, 0));
                            SetAnimatorTrigger("Arm_Flowers");
                            SetFacialExpression(FacialExpression.Flushed, "Flushed");
                            EnvironmentController.Instance.GetRoomEventManager(Room.Recess).AddRoomAction(1, face, GiveFlowersToApplegate, GiveFlowersInactive);
                        }
                        else
                        {
                            SetFacialExpression(FacialExpression.Gassed, "Gassed");
                            SetAnimatorTrigger("Gassed", 1);
                            SetCurrentConversation(10);
                        }
                        break;
                    case TimeOfDay.SupportTime:
                        SetFacialExpression(FacialExpression.Gassed, "Gassed");
                        SetCurrentConversation(10);
                        break;
                    case TimeOfDay.EndTime:
                        // At EndTime Bob is only repositioned, axe in hand, once the game is
                        // beaten. In all other cases he keeps his scene defaults.
                        if (EnvironmentController.Instance.ContainsFlag(Flag.BeatTheGame))
                        {
                            SetPosition(new Vector3(0.752f, 0.288f));
                            GameObject.Find("BobAxeInHand").GetComponent<SpriteRenderer>().enabled = true;
                            SetAnimatorTrigger("Arm_Empty");
                        }
                        break;
                }
            }
        }

        void UseContract()
        {
            EnvironmentController.Instance.UseItem(Item.Contract);
        }

        void UseToolBelt()
        {
            EnvironmentController.Instance.UseItem(Item.ToolBelt);
        }

        /// <summary>
        /// Adds NuggetRescuedFromGrate and enables SideYardTrigger at the start of the walk, not on
        /// arrival, so both are already in place while Bob is still walking. On arrival Bob kneels
        /// facing left, Nugget is set to conversation 10, and conversation 100 starts.
        /// </summary>
        void WalkToNugget()
        {
            player.SetPlayerState(PlayerState.AnimState);
            GameObject.Find("SideYardTrigger").GetComponent<BoxCollider2D>().enabled = true;
            EnvironmentController.Instance.AddFlag(Flag.NuggetRescuedFromGrate);

            WalkToPoint(new Vector3(2.2f, -0.01f), 1, () =>
            {
                dontTurnAround = true;
                GetNPC("Nugget").SetCurrentConversation(10);
                Interact(100);
                SetDirection(false);
                SetAnimatorBool("Kneel", true);
                SetAnimatorTrigger("Arm_Empty");
            });
        }

        /// <summary>
        /// Bob and Nugget move in parallel. Nugget rises to local y 0.06 over 0.5 s. Only after
        /// that tween completes is Nugget's movement override cleared and its sprite mask removed,
        /// so it can then walk on its own. Bob's arrival makes both face each other, locks their
        /// turning, and starts conversation 110.
        /// </summary>
        void FreeNugget()
        {
            AudioController.instance.PlaySound("MetalClank");
            SetAnimatorBool("Kneel", false);
            dontTurnAround = false;
            // The side-yard trigger stays enabled only if Bob has already agreed to let the player
            // by. Otherwise WalkToNugget's temporary enable is undone here.
            GameObject.Find("SideYardTrigger").GetComponent<BoxCollider2D>().enabled = (EnvironmentController.Instance.ContainsFlag(Flag.BobLetsYouBy));
            GameObject.Find("NuggetGrate").GetComponent<ObjectInteractable>().SetObjectStatus(false);
            player.SetPlayerState(PlayerState.AnimState);
            SetCameraTarget();

            FindObjectOfType<Nugget>().RestoreNormalSortingOrder();
            GetNPC("Nugget").transform.DOLocalMoveY(0.06f, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
            {
                GetNPC("Nugget").overrideMovementCode = false;
                GameObject.Find("NuggetSpriteMask").GetComponent<SpriteMask>().enabled = false;
                GetNPC("Nugget").WalkStraightLine(new Vector3(1.747f, -0.118f), 0.5f);
            });

            WalkToPoint(new Vector3(2.25f, -0.132f), 1, () =>
            {
                GetNPC("Nugget").SetDirection(true);
                GetNPC("Nugget").dontTurnAround = true;
                SetDirection(false);
                dontTurnAround = true;
                Interact(110);
            });
        }

        /// <summary>
        /// Unlocks turning for both Bob and Nugget. Bob then walks back to the grate spot used in
        /// WalkToNugget, kneels, takes his mop back, and hands off to WaitReturnToGaurd.
        /// </summary>
        void ReturnToGaurd()
        {
            player.SetPlayerState(PlayerState.AnimState);
            dontTurnAround = false;
            GetNPC("Nugget").dontTurnAround = false;

            WalkStraightLine(new Vector3(2.2f, -0.01f), 0, () =>
            {
                SetAnimatorBool("Kneel", true);
                SetAnimatorBool("Kneel", false, 1f);
                SetAnimatorTrigger("Arm_Mop", 1f);
                StartCoroutine(WaitReturnToGaurd());
            });
        }

        /// <summary>
        /// After 2 s the grate sprite reappears. Bob walks to his guard post at y -0.841, or to y
        /// -0.66 if he already lets the player by, which is the same y that MoveBob uses.
        /// Conversation 120 is nested inside the player's own walk callback, so it starts only
        /// after both walks finish.
        /// </summary>
        IEnumerator WaitReturnToGaurd()
        {
            yield return new WaitForSeconds(2);

            GameObject.Find("NuggetGrate").GetComponent<SpriteRenderer>().enabled = true;
            Vector3 walkPoint = new Vector3(2.366f, -0.841f);
            if(EnvironmentController.Instance.ContainsFlag(Flag.BobLetsYouBy))
            {
                walkPoint = new Vector3(2.366f, -0.66f);
            }

            WalkToPoint(walkPoint, 1, () =>
            {
                ClearCameraTarget();
                player.WalkToPoint(new Vector3(1.944f, -0.85f), 0, () =>
                {
                    Interact(120);
                });
            });           
        }

        /// <summary>
        /// Uses GetNPC("Bob") rather than this instance. Conversation 160 and the side-yard trigger
        /// are set immediately; only the player's return to WalkState waits for the 0.5 s walk to y
        /// -0.66.
        /// </summary>
        void MoveBob()
        {
            player.SetPlayerState(PlayerState.AnimState);
            GetNPC("Bob").WalkToY(-0.66f, 0.5f, () =>
            {
                player.SetPlayerState(PlayerState.WalkState);
            });

            GetNPC("Bob").SetCurrentConversation(160);
            GameObject.Find("SchoolYard/Interactables/SideYardTrigger").GetComponent<BoxCollider2D>().enabled = true;
        }

        void StartMopping()
        {
            SetAnimatorBool("IsMopping", true);
            SetAnimatorBool("Arm_MopDown", true);
        }

        /// <summary>
        /// The removal and the HallMonitor call run right away, while the walk to the door is still
        /// in progress. When Bob arrives he is moved to x 1000 and the player gets control back.
        /// </summary>
        void LeaveBathroom()
        {
            player.SetPlayerState(PlayerState.AnimState);

            WalkToPoint(new Vector3(1.26f, -1.26f), 0, () =>
            {
                SetPosition(new Vector3(1000, 0, 0));
                player.SetPlayerState(PlayerState.WalkState);
            });

            EnvironmentController.Instance.GetRoomEventManager(Room.BathroomGirl).RemoveRoomAction(4, EndBathroomGirl);
            FindObjectOfType<HallMonitor>().AddEndGirlsRoom();
        }

        /// <summary>
        /// Bob walks to the door at (1.26, -1.26) and jumps to y -3. WaitBobReturn then waits 2 s,
        /// puts him back at the door, and walks him to his starting position pStartPos before
        /// conversation 22. The camera follows him throughout.
        /// </summary>
        void GoTalkToJanitor()
        {
            player.SetPlayerState(PlayerState.AnimState);
            SetCameraTarget();

            WalkToPoint(new Vector3(1.26f, -1.26f), 0, () =>
            {
                SetPosition(new Vector3(1.26f, -3));
                StartCoroutine(WaitBobReturn());
            });             
        }

        IEnumerator WaitBobReturn()
        {
            yield return new WaitForSeconds(2);
            SetPosition(new Vector3(1.26f, -1.26f));
            WalkToPoint(pStartPos, 0, () =>
            {
                ClearCameraTarget();
                Interact(22);
            });
        }

        void UnlockNiceGuy()
        {
            EnvironmentController.Instance.UnlockMonstermon(37);
        }

        /// <summary>
        /// Public because it is passed to the girls' bathroom event manager by CheckStatus and
        /// removed by LeaveBathroom and BobLeaveForCloset. It locks the player, rings the bell, and
        /// starts conversation 30 after 1 s.
        /// </summary>
        public void EndBathroomGirl()
        {
            player.SetPlayerState(PlayerState.AnimState);
            AudioController.instance.PlaySound("Bell");
            StartCoroutine(WaitToInteract(1f, 30));
        }

        void ChangeToLunchTime()
        {
            EnvironmentController.Instance.FadeOutScene("LunchTime");
        }

        void GetJanitorKey()
        {
            EnvironmentController.Instance.GetItem(Item.JanitorKey);
        }

        /// <summary>
        /// The active form of the vent finish, registered with BobFinishVentInactive as action 2.
        /// It plays out with the camera on Bob and conversation 61 after 1 s. Both forms add
        /// BobFinishedVent, swap the vent sprites, make the ladder trigger fire on touch and
        /// re-enable turning.
        /// </summary>
        void BobFinishVent()
        {
            SetCameraTarget();
            SetAnimatorBool("IsFixing", false, 1);
            GameObject.Find("AirVentHigh").GetComponent<ObjectInteractable>().SwapSprites();
            player.SetPlayerState(PlayerState.AnimState);
            StartWaitToInteract(1, 61);
            EnableTurnAround();
            GameObject.Find("BobLadderTrigger").GetComponent<ObjectInteractable>().activateOnTouch = true;
            EnvironmentController.Instance.AddFlag(Flag.BobFinishedVent);
        }

        /// <summary>
        /// Jumps straight to the state GetOffLadder would reach: Bob on the floor at (2.2, -0.89)
        /// with conversation 60, and no animation or camera work.
        /// </summary>
        void BobFinishVentInactive()
        {
            EnvironmentController.Instance.AddFlag(Flag.BobFinishedVent);
            SetAnimatorBool("IsFixing", false);
            GameObject.Find("AirVentHigh").GetComponent<ObjectInteractable>().SwapSprites();
            GameObject.Find("BobLadderTrigger").GetComponent<ObjectInteractable>().activateOnTouch = true;
            EnableTurnAround();
            SetCurrentConversation(60);
            SetPosition(2.2f, -0.89f, 0f);
        }

        void GetOffLadder()
        {
            player.SetPlayerState(PlayerState.AnimState);
            WalkToPoint(new Vector3(2.2f, -0.89f), 0, () =>
            {
                transform.Find("shadow").GetComponent<SpriteRenderer>().enabled = false;
                SetAnimatorTrigger("Arm_Mop");
                ClearCameraTarget();
                player.SetPlayerState(PlayerState.WalkState);
                SetCurrentConversation(60);
                SetDirection(false);
            });
        }

        /// <summary>
        /// CheckBobOnLadder reads BobFinishedVent, which the vent-finish methods set. Before the
        /// vent is done, the default Interact() runs; after that, conversation 53 runs.
        /// </summary>
        public void CheckBobOnLadder()
        {
			if(!EnvironmentController.Instance.ContainsFlag(Flag.BobFinishedVent))
			{
                Interact();
			}
			else
			{
                Interact(53);
			}
        }

        /// <summary>
        /// Tweens the player to local y -0.4, which is an absolute target and not an offset, over
        /// 0.25 s at a linear ease. Control returns on completion.
        /// </summary>
        void KickOffLadder()
        {
            player.SetPlayerState(PlayerState.AnimState);
            player.transform.DOLocalMoveY(-0.4f, 0.25f).SetEase(Ease.Linear).OnComplete(() =>
            {
                player.SetPlayerState(PlayerState.WalkState);
            });
        }

        /// <summary>
        /// Disables the ladder trigger collider so the ladder no longer reacts once Bob leaves. As
        /// in LeaveBathroom, the pending bell action is removed and the hall monitor's end event is
        /// added immediately, before the walk finishes.
        /// </summary>
        void BobLeaveForCloset()
        {
            SetAnimatorBool("IsFixing", false);
            dontTurnAround = false;
            GameObject.Find("BobLadderTrigger").GetComponent<BoxCollider2D>().enabled = false;

            player.SetPlayerState(PlayerState.AnimState);
            WalkToPoint(new Vector3(1.26f, -1.26f, -1.3f), 0, () =>
            {
                EnvironmentController.Instance.SetCharacterRoom(transform, Room.JanitorCloset);
                player.SetPlayerState(PlayerState.WalkState);
            });

            EnvironmentController.Instance.GetRoomEventManager(Room.BathroomGirl).RemoveRoomAction(4, EndBathroomGirl);
            FindObjectOfType<HallMonitor>().AddEndGirlsRoom();
        }

        /// <summary>
        /// Moves Bob into the janitor closet using the girls' bathroom room as the second argument,
        /// then starts conversation 0 at once, with no walk.
        /// </summary>
        void EnterClosetLunch()
        {
            EnvironmentController.Instance.SetCharacterRoom(transform, Room.JanitorCloset, Room.BathroomBoy);
            Interact(0);
        }

        void WalkToPlayerCloset()
        {
            WalkToPlayer(() =>
            {
                Interact(1);
            });
        }

        /// <summary>
        /// Faces Bob by his local x, for example x 0.1 gives SetDirection(true) and x 0.2 gives
        /// SetDirection(false), with 0.15 as the split.
        /// </summary>
        void FaceWeapons()
        {
            SetDirection(transform.localPosition.x < 0.15f);
        }

        /// <summary>
        /// Locks the player, rings the bell and starts conversation 5 after 1 s.
        /// </summary>
        void RingBellCloset()
        {
            player.SetPlayerState(PlayerState.AnimState);
            AudioController.instance.PlaySound("Bell");
            StartWaitToInteract(1f, 5);
        }

        void ChangeToRecess()
        {
            EnvironmentController.Instance.FadeOutScene(TimeOfDay.RecessTime);
        }

        /// <summary>
        /// Public for the Recess room event manager. Bob enters from the cafeteria and walks to the
        /// teacher with the camera on him. On arrival he and the Teacher face each other with
        /// turning locked, and conversation 0 starts.
        /// </summary>
        public void GiveFlowersToApplegate()
        {
            EnvironmentController.Instance.SetCharacterRoom(transform, Room.Recess, Room.Cafeteria);
            SetCameraTarget();
            player.SetPlayerState(PlayerState.AnimState);
            WalkToPoint(new Vector3(1.986f, -0.7f), 3, () =>
            {
                     dontTurnAround = true;
                Interact(0);
                GetNPC("Teacher").SetDirection(true);
                GetNPC("Teacher").dontTurnAround = true;
            });
        }

        /// <summary>
        /// The Teacher walks to the lounge door and is then placed in the Lounge at (0.1612, -0.6).
        /// GiveFlowersInactive uses this same spot. Conversation 6 starts once she is placed.
        /// </summary>
        void TeacherGoToLounge()
        {
            GetNPC("Teacher").dontTurnAround = false;
            SetDirection(true);
            player.SetPlayerState(PlayerState.AnimState);
            GetNPC("Teacher").WalkToPoint(new Vector3(2.36f, -0.606f), 0, () =>
            {
                EnvironmentController.Instance.SetCharacterRoom(GetNPC("Teacher").transform, Room.Lounge, new Vector3(0.1612f, -0.6f, 0));
                GetNPC("Teacher").SetDirection(false);
                GetNPC("Teacher").dontTurnAround = true;
                Interact(6);
                SetDirection(true);
                dontTurnAround = true;
            });
        }

        /// <summary>
        /// Enables the bouquet object before Bob walks off. On arrival Bob joins the Teacher in the
        /// Lounge and both start kissing. The Teacher's SendToSupport action is removed from
        /// Recess, KickOutKissing is queued as the Lounge start action, and Stevie's end-of-recess
        /// event is added.
        /// </summary>
        void DropFlowers()
        {
            SetAnimatorTrigger("Arm_Empty");
            GameObject.Find("Bouquet").GetComponent<ObjectInteractable>().SetObjectStatus(true);
            player.SetPlayerState(PlayerState.AnimState);
            WalkToPoint(new Vector3(2.2f, -0.5f, -0.55f), 0, () =>
            {
                ClearCameraTarget();
                EnvironmentController.Instance.SetCharacterRoom(transform, Room.Lounge, new Vector3(0, -0.6f, 0));
                SetAnimatorTrigger("Face_None");
                SetAnimatorBool("IsKissing", true);
                GetNPC("Teacher").SetAnimatorBool("IsKissing", true);
                EnvironmentController.Instance.GetRoomEventManager(Room.Recess).RemoveRoomAction(4, FindObjectOfType<Teacher>().SendToSupport);
                EnvironmentController.Instance.GetRoomEventManager(Room.Lounge).AddStartAction(KickOutKissing);
                player.SetPlayerState(PlayerState.WalkState);
                FindObjectOfType<Stevie>().AddEndRecessEvent();
            });
        }

        /// <summary>
        /// Produces the same end state as the chain GiveFlowersToApplegate, TeacherGoToLounge,
        /// DropFlowers in a single step, with no walking, camera work or conversations. Any change
        /// to the end state of that chain needs the same change here.
        /// </summary>
        public void GiveFlowersInactive()
        {
            EnvironmentController.Instance.SetCharacterRoom(GetNPC("Teacher").transform, Room.Lounge, new Vector3(0.1612f, -0.6f, 0));
            EnvironmentController.Instance.SetCharacterRoom(transform, Room.Lounge, new Vector3(0, -0.6f, 0));
            GetNPC("Teacher").SetDirection(false);
            GetNPC("Teacher").dontTurnAround = true;
            SetAnimatorTrigger("Arm_Empty");
            SetAnimatorTrigger("Face_None");
            SetDirection(true);
            dontTurnAround = true;
            GameObject.Find("Bouquet").GetComponent<ObjectInteractable>().SetObjectStatus(true);
            GetNPC("Teacher").SetAnimatorBool("IsKissing", true);
            SetAnimatorBool("IsKissing", true);
            EnvironmentController.Instance.GetRoomEventManager(Room.Recess).RemoveRoomAction(4, FindObjectOfType<Teacher>().SendToSupport);
            EnvironmentController.Instance.GetRoomEventManager(Room.Lounge).AddStartAction(KickOutKissing);
            FindObjectOfType<Stevie>().AddEndRecessEvent();
        }

        /// <summary>
        /// Runs when the player enters the Lounge. It unlocks the Kiss achievement, locks the
        /// player, points the camera at Bob, and after 1 s starts a conversation with no number
        /// given.
        /// </summary>
        public void KickOutKissing()
        {
            SteamScript.UnlockAchievement("Kiss");
            player.SetPlayerState(PlayerState.AnimState);
            SetCameraTarget();
            StartWaitToInteract(1);
        }

        /// <summary>
        /// Clears the camera target before fading to the Cafeteria.
        /// </summary>
        void LeaveLoungeKissing()
        {
            FindObjectOfType<CameraController>().ClearTarget();
            EnvironmentController.Instance.FadeOutRoom(Room.Cafeteria);
        }

        /// <summary>
        /// After 1 s, Stevie enters Recess from the Cafeteria with the camera following him. Once
        /// he arrives, the player gets control back, Stevie's end-of-recess event is added, and the
        /// camera target is cleared.
        /// </summary>
        IEnumerator WaitToSendOutStevie()
        {
            yield return new WaitForSeconds(1);
            EnvironmentController.Instance.SetCharacterRoom(GetNPC("Stevie").transform, Room.Recess, Room.Cafeteria);
            GetNPC("Stevie").SetCameraTarget();
            GetNPC("Stevie").WalkToPoint(new Vector3(1.5f, -0.7f, -0.75f), 0, () =>
            {
                player.SetPlayerState(PlayerState.WalkState);
                FindObjectOfType<Stevie>().AddEndRecessEvent();
                ClearCameraTarget();
            });
        }

        /// <summary>
        /// Plays a snap sound and returns Bob to his normal pose and face. Penny is then set to
        /// conversation 0 and Billy to conversation 2.
        /// </summary>
        void SnapBobOutOfIt()
        {
            AudioController.instance.PlaySound("Snap");
            SetAnimatorTrigger("Normal");
            SetFacialExpression(FacialExpression.Neutral, "Normal");
            GetNPC("Penny").SetCurrentConversation(0);
            GetNPC("Billy").SetCurrentConversation(2);
        }

        void SetAngry()
        {
            SetFacialExpression(FacialExpression.Angry, "Angry");
        }

        /// <summary>
        /// On reaching the shelf, Bob swaps the shelf axe sprite for the in-hand axe, which is the
        /// same object CheckStatus shows at EndTime. The blood particle systems stop, conversation
        /// 17 starts, and the weapons shelf moves to conversation 50.
        /// </summary>
        void BobGetAxe()
        {
            player.SetPlayerState(PlayerState.AnimState);
            SetCameraTarget();
            WalkToPoint(new Vector3(-0.057f, -0.21f), 1, () =>
            {
                GameObject.Find("BobAxe").GetComponent<SpriteRenderer>().enabled = false;
                GameObject.Find("BobAxeInHand").GetComponent<SpriteRenderer>().enabled = true;
                GameObject.Find("AxeBlood").GetComponent<ParticleSystem>().Stop();
                GameObject.Find("AxeBloodSplash").GetComponent<ParticleSystem>().Stop();
                SetAnimatorTrigger("Arm_Empty");
                Interact(17);
                GameObject.Find("WeaponsShelf").GetComponent<ObjectInteractable>().SetCurrentConversation(50);
            });
        }

        /// <summary>
        /// After the walk to the closet exit, Bob is placed in the Underground room at (-0.67,
        /// -0.541) in a fight pose, with turning locked. The Creature starts stabbing.
        /// </summary>
        void LeaveCloset()
        {
            player.SetPlayerState(PlayerState.AnimState);
            WalkToPoint(new Vector3(1.186f, -1.265f), 0, () =>
            {
                ClearCameraTarget();
                player.SetPlayerState(PlayerState.WalkState);
                EnvironmentController.Instance.SetCharacterRoom(transform, Room.Underground, new Vector3(-0.67f, -0.541f));
                SetAnimatorTrigger("Fight");
                SetDirection(true);
                dontTurnAround = true;
                GetNPC("Creature").SetAnimatorBool("Stab", true);
            });
        }

        /// <summary>
        /// Starts WaitOpenElevator.
        /// </summary>
        void PennyScanEye()
        {
            print("eye scan sound and effect");
            StartCoroutine(WaitOpenElevator());
        }

        /// <summary>
        /// Locks the player before the 2 s wait, so they cannot move while the elevator is opening.
        /// </summary>
        IEnumerator WaitOpenElevator()
        {
            player.SetPlayerState(PlayerState.AnimState);
            yield return new WaitForSeconds(2);
            OpenElevator();
        }

        /// <summary>
        /// Slides the underground elevator doors out to local x of plus and minus 0.362 over 1 s.
        /// Conversation 4 starts after 2 s.
        /// </summary>
        void OpenElevator()
        {
            AudioController.instance.PlaySound("Elevator");
            GameObject elevatorDoorRight = GameObject.Find("ElevatorUndergroundDoorRight");
            GameObject elevatorDoorLeft = GameObject.Find("ElevatorUndergroundDoorLeft");
            elevatorDoorRight.transform.DOLocalMoveX(0.362f, 1f);
            elevatorDoorLeft.transform.DOLocalMoveX(-0.362f, 1f);
            StartWaitToInteract(2f, 4);
        }

        /// <summary>
        /// Disables the player's collider and fades the music. After the player walks in, the doors
        /// get sorting order 0 and slide back in to plus and minus 0.115 over 1 s. The scene fades
        /// to LairTime when the left door's tween completes. Lily, Billy and Penny walk in at the
        /// same time, without waiting.
        /// </summary>
        void PlayerGetInElevatorLair()
        {
            player.SetPlayerState(PlayerState.AnimState);
            player.SetColliderEnabled(false);

            GameObject elevatorDoorRight = GameObject.Find("ElevatorUndergroundDoorRight");
            GameObject elevatorDoorLeft = GameObject.Find("ElevatorUndergroundDoorLeft");
            AudioController.instance.FadeOutMusic();

            player.WalkToPoint(new Vector3(-0.97f, 0.1f), 1, () =>
            {
                elevatorDoorLeft.GetComponent<SpriteRenderer>().sortingOrder = 0;
                elevatorDoorRight.GetComponent<SpriteRenderer>().sortingOrder = 0;
                elevatorDoorRight.transform.DOLocalMoveX(0.115f, 1f);
                elevatorDoorLeft.transform.DOLocalMoveX(-0.115f, 1f).OnComplete(() =>
                {
                    EnvironmentController.Instance.FadeOutScene(TimeOfDay.LairTime);
                });
            });
            GetNPC("Lily").WalkStraightLine(new Vector3(-1.127f, 0.1f), 1f);
            GetNPC("Billy").WalkStraightLine(new Vector3(-1.08f, 0.166f), 1f);
            GetNPC("Penny").WalkStraightLine(new Vector3(-0.822f, 0.166f), 1f);
        }

        /// <summary>
        /// CheckStatus registers this at every Recess and Support. The AddedClosetPoison flag stops
        /// the warning from being queued twice, and the warning is not queued at all once
        /// BillyCarlaOpenedWall is set.
        /// </summary>
        void AddClosetPoisonEvent()
        {
            if(!(EnvironmentController.Instance.ContainsFlag(Flag.BillyCarlaOpenedWall) || EnvironmentController.Instance.ContainsFlag(Flag.AddedClosetPoison)))
            {
                // The next closet visit runs either WarnAboutPoison or WarnAboutPoisonInactive.
                EnvironmentController.Instance.GetRoomEventManager(Room.JanitorCloset).AddNextRoomAction(null, WarnAboutPoison, WarnAboutPoisonInactive);
                EnvironmentController.Instance.AddFlag(Flag.AddedClosetPoison);
            }
        }

        /// <summary>
        /// Starts conversation 35 on the PoisonWarning object, not on Bob.
        /// </summary>
        void WarnAboutPoison()
        {
            GameObject.Find("PoisonWarning").GetComponent<ObjectInteractable>().Interact(35);
        }

        /// <summary>
        /// Clears AddedClosetPoison so a later Recess or Support can queue the warning again.
        /// </summary>
        void WarnAboutPoisonInactive()
        {
            EnvironmentController.Instance.RemoveFlag(Flag.AddedClosetPoison);
        }

        /// <summary>
        /// Gives the player the mop item and sets Bob's arm to the empty pose.
        /// </summary>
        void TakeBobMop()
        {
            EnvironmentController.Instance.GetItem(Item.BobMop);
            SetAnimatorTrigger("Arm_Empty");
        }
    }
}
