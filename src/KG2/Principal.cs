/*
 * Scripts the principal's part in the school day. CheckStatus takes a TimeOfDay and registers room
 * actions or room start actions on the EnvironmentController's room event managers. The other
 * methods are step handlers: they move characters, swap faces, play sounds and then hand off to
 * numbered interactions through Interact or StartWaitToInteract, so one scripted step leads into
 * the next. Shared state lives outside this class, in EnvironmentController flags, items and
 * rooms, and in other NPCs fetched by name through GetNPC or GameObject.Find.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace KG2
{
    public class Principal : NPCBehavior
    {
        /// <summary>
        /// Sprites passed with a FacialExpression to SetFacialExpression: happyFace goes with
        /// Happy, angryFace with Angry and shockedFace with Flinch.
        /// </summary>
        public Sprite happyFace;
        public Sprite angryFace;
        public Sprite shockedFace;

        /// <summary>
        /// Only the five listed times do anything; any other TimeOfDay falls through the switch
        /// with no effect.
        /// </summary>
        public override void CheckStatus(TimeOfDay t)
        {
            switch (t)
            {
                case TimeOfDay.SchoolYardTime:
                    // SendToClass does not run now; it is added as a school-yard room action with
                    // the 4 and face arguments.
                    EnvironmentController.Instance.GetRoomEventManager(Room.SchoolYard).AddRoomAction(4, face, SendToClass);
                    break;
                case TimeOfDay.LunchTime:
                    // Both recruitment flags must be set to get the camera-focused interaction 55;
                    // with either one missing, the office start action is a plain Interact with no
                    // argument.
                    if(EnvironmentController.Instance.ContainsFlag(Flag.BillyRecruitedBuggs) && EnvironmentController.Instance.ContainsFlag(Flag.BillyRecruitedCindy))
                    {
                        EnvironmentController.Instance.GetRoomEventManager(Room.Office).AddStartAction(delegate {
                            SetCameraTarget();
                            Interact(55);
                        }, true);
                    }
                    else
                        EnvironmentController.Instance.GetRoomEventManager(Room.Office).AddStartAction(Interact, true);

                    break;
                case TimeOfDay.RecessTime:
                    // Without the BillyKilledApplegate flag, recess gets no principal action at
                    // all.
                    if (EnvironmentController.Instance.ContainsFlag(Flag.BillyKilledApplegate))
                    {
                        EnvironmentController.Instance.GetRoomEventManager(Room.Recess).AddRoomAction(4, face, EndDayLockDown, EndDayLockDown);
                    }
                        
                    break;
                case TimeOfDay.LairTime:
                    // Lair time queues no action; the principal is only re-layered.
                    SetSpriteOrder(4);
                    break;
                case TimeOfDay.EndOfWorldTime:
                    // At the end of the world, the school-yard start action puts the camera on the
                    // principal before interaction 75.
                    EnvironmentController.Instance.GetRoomEventManager(Room.SchoolYard).AddStartAction(delegate {
                        SetCameraTarget();
                        Interact(75);
                    }, true);
                    break;
            }
        }


        void GetPrincipalLunchPass()
        {
            EnvironmentController.Instance.GetItem(Item.PrincipalPass);
        }

        /// <summary>
        /// Empties the Downstairs start actions, freezes the player in AnimState, and sets both the
        /// principal and the lunch lady to direction true right away. Her move to the school yard
        /// happens one second later, in LunchLadyTurnAndStart.
        /// </summary>
        void CallLunchLady()
        {
            EnvironmentController.Instance.GetRoomEventManager(Room.Downstairs).RemoveAllStartActions();
            player.SetPlayerState(PlayerState.AnimState);
            StartCoroutine(LunchLadyTurnAndStart());
            SetDirection(true);
            GetNPC("LunchLady").SetDirection(true);
        }

        /// <summary>
        /// After a 1 s pause, places the lunch lady in the school yard at (0.364, 0.382) and calls
        /// Interact with no argument. Her direction is set to true again after the room change.
        /// </summary>
        IEnumerator LunchLadyTurnAndStart()
        {
            yield return new WaitForSeconds(1f);
            EnvironmentController.Instance.SetCharacterRoom(GetNPC("LunchLady").transform, Room.SchoolYard, new Vector3(0.364f, 0.382f));
            Interact();
            GetNPC("LunchLady").SetDirection(true);
        }

        void FlipLunchLady()
        {
            NPCManager.instance.GetNPC("LunchLady").SetDirection(false);
        }

        /// <summary>
        /// Disables the NuggetGrate collider before the lunch lady walks to (1.9, -0.028, -0.068);
        /// the next interaction starts only from her arrival callback.
        /// </summary>
        void WalkToGrate()
        {
            player.SetPlayerState(PlayerState.AnimState);
            GameObject.Find("NuggetGrate").GetComponent<BoxCollider2D>().enabled = false;
            GetNPC("LunchLady").WalkToPoint(new Vector3(1.9f, -0.028f, -0.068f), 0, delegate
            {

                Interact();
            });

        }

        /// <summary>
        /// Rings the bell and picks the follow-up by contraband. Holding any adds ForceToStudyHall
        /// and waits into interaction 101; otherwise it waits into 100. Both branches use 1 as the
        /// first argument.
        /// </summary>
        public void SendToClass()
        {
            SetCameraTarget();
            player.SetPlayerState(PlayerState.AnimState);
            AudioController.instance.PlaySound("Bell");
            if(EnvironmentController.Instance.HasContraband())
            {
                EnvironmentController.Instance.AddFlag(Flag.ForceToStudyHall);
                StartWaitToInteract(1, 101);
            }
            else
                StartWaitToInteract(1, 100);
            
            
        }




        /// <summary>
        /// Penny takes the camera and walks to the player; interaction 103 starts from her arrival
        /// callback.
        /// </summary>
        void PennyWalkToPlayer()
        {
            GetNPC("Penny").SetCameraTarget();
            player.SetPlayerState(PlayerState.AnimState);
            GetNPC("Penny").WalkToPlayer(delegate
            {
                Interact(103);
            });
        }

        /// <summary>
        /// Removes, through UseItem, each of the three contraband items the player holds. The
        /// checks are separate, so any mix of held items is handled and none is required.
        /// </summary>
        void TakeContraband()
        {
            if(EnvironmentController.Instance.HasItem(Item.UltraBomb))
            {
                EnvironmentController.Instance.UseItem(Item.UltraBomb);
            }
            if (EnvironmentController.Instance.HasItem(Item.Lighter))
            {
                EnvironmentController.Instance.UseItem(Item.Lighter);
            }
            if (EnvironmentController.Instance.HasItem(Item.Firecracker))
            {
                EnvironmentController.Instance.UseItem(Item.Firecracker);
            }

        }

        /// <summary>
        /// Fades to the scene named by the string MorningTime, whereas SendToRecess passes a
        /// TimeOfDay value.
        /// </summary>
        void ChangeToMorningTime()
        {
            EnvironmentController.Instance.FadeOutScene("MorningTime");
        }


        /// <summary>
        /// Walks the player to the office spot (-0.585, -0.803, -0.86) with 2 as the second
        /// argument. On arrival without the BuggsFoodFight flag, it runs interaction 1 and queues
        /// EndOffice as an office room action; otherwise it runs interaction 30 and queues nothing.
        /// </summary>
        public void WalkIntoOffice()
        {
            player.SetPlayerState(PlayerState.AnimState);
            player.WalkToPoint(new Vector3(-0.585f, -0.803f, -0.86f), 2, delegate
            {
                if(!EnvironmentController.Instance.ContainsFlag(Flag.BuggsFoodFight))
                {
                    Interact(1);
                    EnvironmentController.Instance.GetRoomEventManager(Room.Office).AddRoomAction(4, face, EndOffice);
                }
                else
                    Interact(30);


            });
        }

        /// <summary>
        /// Office bell: freezes the player and waits into interaction 115.
        /// </summary>
        void EndOffice()
        {
            AudioController.instance.PlaySound("Bell");
            player.SetPlayerState(PlayerState.AnimState);
            StartWaitToInteract(1, 115);
        }

        void SendToRecess()
        {
            EnvironmentController.Instance.FadeOutScene(TimeOfDay.RecessTime);
        }

        /// <summary>
        /// Applies the food fight through the first LunchLady component found, then moves her into
        /// the Office with Upstairs as the second room. dontTurnAround stays true until
        /// ReturnToOffice resets it.
        /// </summary>
        void LunchLadyEnterOffice()
        {
            FindObjectOfType<LunchLady>().ApplyFoodFight();
            EnvironmentController.Instance.SetCharacterRoom(GetNPC("LunchLady").transform, Room.Office, Room.Upstairs);
            SetDirection(true);
            dontTurnAround = true;
            GetNPC("LunchLady").SetCameraTarget();
            GetNPC("LunchLady").WalkToPoint(new Vector3(-0.02f, -0.3f), 1.5f);
            SetFacialExpression(FacialExpression.Angry, angryFace);
        }


        /// <summary>
        /// Locks the office, then sends the principal and the lunch lady side by side to the same
        /// door point (2.32, -0.47). The principal's callback moves him to the Cafeteria, returns
        /// the player to WalkState and enables the PrincipalComputer collider; the lunch lady's
        /// callback clears the camera and moves her. Everything after the two walks runs at once,
        /// before either of them arrives.
        /// </summary>
        void LeaveOfficeFoodFight()
        {
            EnvironmentController.Instance.AddFlag(Flag.LockedInOffice);
            player.SetPlayerState(PlayerState.AnimState);
            WalkToPoint(new Vector3(2.32f, -0.47f), 0, delegate
            {
                EnvironmentController.Instance.SetCharacterRoom(transform, Room.Cafeteria);
                player.SetPlayerState(PlayerState.WalkState);
                GameObject.Find("PrincipalComputer").GetComponent<BoxCollider2D>().enabled = true;
            });
            GetNPC("LunchLady").WalkToPoint(new Vector3(2.32f, -0.47f), 0, delegate
            {
                
                ClearCameraTarget();
                EnvironmentController.Instance.SetCharacterRoom(GetNPC("LunchLady").transform, Room.Cafeteria);
            });
            // ReturnToOffice is queued as the next office room action and reverses this scene.
            EnvironmentController.Instance.GetRoomEventManager(Room.Office).AddRoomAction(3, face, ReturnToOffice);
            GetNPC("Buggs").SetPosition(new Vector3(-1.47f, -0.55f));
            GetNPC("Buggs").SetDirection(true);
            // Resets dialogue across the cast: most characters move to 501, Felix to 510, Buggs to
            // 7 and Monty to 1.
            GetNPC("Buggs").SetCurrentConversation(7);
            GetNPC("Monty").SetCurrentConversation(1);
            GetNPC("Ted").SetCurrentConversation(501);
            GetNPC("Cindy").SetCurrentConversation(501);
            GetNPC("Ozzy").SetCurrentConversation(501);
            GetNPC("Felix").SetCurrentConversation(510);
            GetNPC("Nugget").SetCurrentConversation(501);
            GetNPC("Penny").SetCurrentConversation(501);
            GetNPC("Carla").SetCurrentConversation(501);
            GetNPC("Jerome").SetCurrentConversation(501);
            // The janitor changes to conversation 500 only when GaveMontyLaser is absent;
            // otherwise his current conversation is left as it was.
            if (!EnvironmentController.Instance.ContainsFlag(Flag.GaveMontyLaser))
                GetNPC("Janitor").SetCurrentConversation(500);
            EnvironmentController.Instance.AddFlag(Flag.JeromeHasStudyHall);
        }

        /// <summary>
        /// Undoes LunchLadyEnterOffice: restores the happy face, clears dontTurnAround, and points
        /// the camera at the principal through the CameraController directly. He then goes back
        /// into the office before interaction 40.
        /// </summary>
        void ReturnToOffice()
        {
            SetFacialExpression(FacialExpression.Happy, happyFace);
            dontTurnAround = false;
            FindObjectOfType<CameraController>().SetTargetNPC(transform);
            EnvironmentController.Instance.SetCharacterRoom(transform, Room.Office, Room.Upstairs);
            Interact(40);

        }

        void ReturnToLunch()
        {
            ClearCameraTarget();
            EnvironmentController.Instance.FadeOutRoom(Room.Cafeteria);
           
        }

        void SetBuggsReturnCafeteria()
        {
            
        }

        /// <summary>
        /// Penny walks out to (2.4, -0.36). Only on her arrival is she moved to the Cafeteria and
        /// the player sent to the office spot used by WalkIntoOffice. Interaction 59 starts right
        /// after the player's walk begins, not after the player arrives.
        /// </summary>
        void PennyLeaveOffice()
        {
            GetNPC("Penny").dontTurnAround = false;
            player.SetPlayerState(PlayerState.AnimState);
            GetNPC("Penny").SetCameraTarget();
            GetNPC("Penny").WalkToPoint(new Vector3(2.4f, -0.36f), 2f, delegate
            {
                ClearCameraTarget();
                EnvironmentController.Instance.SetCharacterRoom(GetNPC("Penny").transform, Room.Cafeteria);
                player.WalkToPoint(new Vector3(-0.585f, -0.803f, -0.86f), 2f);
                Interact(59);
            });
        }

        /// <summary>
        /// Hides the desk copy of the book and walks to (-1.49, -0.135), where the RedBook object
        /// is shown. He then walks back to pStartPos before interaction 61; the nested callbacks
        /// keep the two walks in order.
        /// </summary>
        void PutBookAway()
        {
            GameObject.Find("RedBookOnDesk").GetComponent<SpriteRenderer>().enabled = false;
            WalkToPoint(new Vector3(-1.49f, -0.135f), 0f, delegate
            {
                GameObject.Find("RedBook").GetComponent<SpriteRenderer>().enabled = true;
                WalkToPoint(pStartPos, 0, delegate
                {
                    Interact(61);
                });
            });
        }

        /// <summary>
        /// Explosion beat: sound, a 0.25 camera shake and the angry face, then a wait into
        /// interaction 62.
        /// </summary>
        void PlayExplosion()
        {
            player.SetPlayerState(PlayerState.AnimState);
            AudioController.instance.PlaySound("Explosion");
            FindObjectOfType<CameraController>().CameraShake(0.25f);
            SetFacialExpression(FacialExpression.Angry, angryFace);
            StartWaitToInteract(1, 62);

        }

        /// <summary>
        /// Puts the lunch lady in the office with Upstairs as the second room, focuses the camera
        /// on her and sets her direction to false.
        /// </summary>
        void EnterLunchLadyDeadDanner()
        {
            EnvironmentController.Instance.SetCharacterRoom(GetNPC("LunchLady").transform, Room.Office, Room.Upstairs);
            GetNPC("LunchLady").SetCameraTarget();
            GetNPC("LunchLady").SetDirection(false);
        }

        /// <summary>
        /// Walks the principal out to (2.4, -0.36). On arrival he moves to the Cafeteria and the
        /// lunch lady is parked at y = 100, far outside the small coordinates used elsewhere; then
        /// WaitEnterLily begins.
        /// </summary>
        void LeaveOfficeWithLunchLady()
        {
            player.SetPlayerState(PlayerState.AnimState);
            SetCameraTarget();
            WalkToPoint(new Vector3(2.4f, -0.36f), 0f, delegate
            {
                ClearCameraTarget();
                EnvironmentController.Instance.SetCharacterRoom(transform, Room.Cafeteria);
                GetNPC("LunchLady").SetPosition(new Vector3(0, 100, 0));
                StartCoroutine(WaitEnterLily());
            });


        }

        /// <summary>
        /// At 2 s Lily enters the office and takes the camera. At 2.5 s she starts walking to the
        /// player, and Interact is called on her in the same frame; the camera is cleared only when
        /// she arrives. The upstairs vending machine is then set to conversation 25.
        /// </summary>
        IEnumerator WaitEnterLily()
        {
            yield return new WaitForSeconds(2f);
            EnvironmentController.Instance.SetCharacterRoom(GetNPC("Lily").transform, Room.Office, Room.Upstairs);
            GetNPC("Lily").SetCameraTarget();
            yield return new WaitForSeconds(0.5f);
            GetNPC("Lily").WalkToPlayer(delegate
            {
                ClearCameraTarget();
            });
            GetNPC("Lily").Interact();
            GameObject.Find("UpstairsVendingMachine").GetComponent<ObjectInteractable>().SetCurrentConversation(25);

        }

        void StartSendBackToRecess()
        {
            Interact(0);
        }

        void SendBackToRecess()
        {
            EnvironmentController.Instance.FadeOutRoom(Room.Downstairs);
        }

        /// <summary>
        /// Lockdown announcement: the bell plays now and the PASystem sound after a 1 s delay. The
        /// player is then frozen and waits into interaction 10, with 2 as the first argument.
        /// </summary>
        void EndDayLockDown()
        {
            AudioController.instance.PlaySound("Bell");
            AudioController.instance.PlaySoundOnDelay("PASystem", 1f);
            player.SetPlayerState(PlayerState.AnimState);
            StartWaitToInteract(2, 10);
            
        }

        /// <summary>
        /// Outside NuggetCave this fades straight to EndTime. Inside it, the player is frozen and
        /// the follow-up depends on Penny: interaction 11 if she is also in NuggetCave, 14
        /// otherwise.
        /// </summary>
        void SendToEndDay()
        {
            if (EnvironmentController.currentRoom != Room.NuggetCave)
            {
                EnvironmentController.Instance.FadeOutScene(TimeOfDay.EndTime);
            }
            else
            {
                player.SetPlayerState(PlayerState.AnimState);
                if (GetNPC("Penny").GetCurrentRoom() == Room.NuggetCave)
                    StartWaitToInteract(1, 11);
                else
                    StartWaitToInteract(1, 14);

            }


        }

        /// <summary>
        /// Fades to EndTime unconditionally, without the NuggetCave checks made in SendToEndDay.
        /// </summary>
        void SendToEndDayForReal()
        {
            EnvironmentController.Instance.FadeOutScene(TimeOfDay.EndTime);
        }

        /// <summary>
        /// Passes 50 when the current room is Downstairs and 60 in every other room.
        /// </summary>
        void PlayerShotByPennyPrincipal()
        {
            if(EnvironmentController.currentRoom == Room.Downstairs)
                PlayerShotByPenny(50);
            else
                PlayerShotByPenny(60);
        }

        /// <summary>
        /// Any one of BeatTheGame, CompletedBuggs or BillyKilledDanner parks the principal at y =
        /// 100 instead of waving; IsWaving is set only when all three are absent.
        /// </summary>
        public void StartWaving()
        {
            if(EnvironmentController.Instance.ContainsFlag(Flag.BeatTheGame) || EnvironmentController.Instance.ContainsFlag(Flag.CompletedBuggs) || EnvironmentController.Instance.ContainsFlag(Flag.BillyKilledDanner))
            {
                SetPosition(new Vector3(0, 100, 0));
            }
            else
                SetAnimatorBool("IsWaving", true);
        }

        /// <summary>
        /// Starts the creature sequence and disables Monty's collider in the same call; the
        /// coroutine's waits do not delay the collider change.
        /// </summary>
        public void TransformKids()
        {
            StartCoroutine(WaitShowCreatures());
            GetNPC("Monty").SetCollider(false);
        }

        /// <summary>
        /// Times from the start: the three children get Electrocution at 0.25, 0.35 and 0.45 s. At
        /// 1.45 s the flash fades in, the creatures take the children's places (Creature1 at
        /// Madison, Creature2 at Alice, Creature3 at Ron) and the children are parked at y = 100.
        /// The flash fades out at 1.7 s and the roars begin at 2.2 s. Creature1 slashes at 4.2 s,
        /// the glass breaks at 4.45 s, and the creatures jump at 4.95, 5.45 and 5.95 s, in the
        /// order 1, 3, 2.
        /// </summary>
        IEnumerator WaitShowCreatures()
        {
            GetNPC("Lily").SetDirection(false);
            NPCBehavior c1 = GetNPC("Creature1");
            NPCBehavior c2 = GetNPC("Creature2");
            NPCBehavior c3 = GetNPC("Creature3");

            yield return new WaitForSeconds(0.25f);
            GetNPC("Madison").SetAnimatorTrigger("Electrocution");
            yield return new WaitForSeconds(0.1f);
            GetNPC("Ron").SetAnimatorTrigger("Electrocution");
            yield return new WaitForSeconds(0.1f);
            GetNPC("Alice").SetAnimatorTrigger("Electrocution");
            yield return new WaitForSeconds(1);

            // The flash moves to z = 20 and starts a 0.25 s DOTween fade to full opacity; the
            // creature swap below happens in that same frame.
            GameObject.Find("FlashOfLight").transform.position = new Vector3(0, 0, 20);
            GameObject.Find("FlashOfLight").GetComponent<SpriteRenderer>().DOFade(1, 0.25f);
            c1.SetPosition(GetNPC("Madison").transform.localPosition);
            c2.SetPosition(GetNPC("Alice").transform.localPosition);
            c3.SetPosition(GetNPC("Ron").transform.localPosition);
            GetNPC("Madison").SetPosition(0, 100, 0);
            GetNPC("Ron").SetPosition(0, 100, 0);
            GetNPC("Alice").SetPosition(0, 100, 0);

            yield return new WaitForSeconds(0.25f);
            GameObject.Find("FlashOfLight").GetComponent<SpriteRenderer>().DOFade(0, 1);
            yield return new WaitForSeconds(0.5f);
            c1.SetAnimatorTrigger("Roar");

            c2.SetAnimatorTrigger("Roar", 0.5f);

            c3.SetAnimatorTrigger("Roar", 1f);

            yield return new WaitForSeconds(2);

            c1.SetAnimatorTrigger("Slash");


            yield return new WaitForSeconds(0.25f);
            AudioController.instance.PlaySound("GlassShatter");
            // Breaking the glass happens in one frame: the ContainerGlass sprite is hidden, the
            // lair theme starts, the particles play and KidContainer swaps its sprites.
            GameObject.Find("ContainerGlass").GetComponent<SpriteRenderer>().enabled = false;
            AudioController.instance.StartLairTheme();
            GameObject.Find("GlassShatterParticles").GetComponent<ParticleSystem>().Play();
            GameObject.Find("KidContainer").GetComponent<ObjectInteractable>().SwapSprites();

            yield return new WaitForSeconds(0.5f);
            // WALK1, 2, 3
            c1.SetAnimatorTrigger("Jump");
            // Each creature's shadow is hidden for its straight-line jump and shown again in that
            // walk's completion callback.
            c1.HideShadow();
            c1.WalkStraightLine(new Vector3(0.001f, -0.5f), 0.8f,delegate
            {
                c1.ShowShadow();
            });

            yield return new WaitForSeconds(0.5f);

            


            c3.SetAnimatorTrigger("Jump");
            c3.HideShadow();
            c3.WalkStraightLine(new Vector3(-0.221f, -0.36f), 0.8f,delegate
            {
                c3.ShowShadow();
            });

            yield return new WaitForSeconds(0.5f);

            

            c2.SetAnimatorTrigger("Jump");
            c2.HideShadow();
            c2.WalkStraightLine(new Vector3(0.214f, -0.351f), 0.8f,delegate
            {
                c2.ShowShadow();
            });

        }

        /// <summary>
        /// Finds a scene object by exact name and tells its CreatureBehavior to kill the player.
        /// GameObject.Find returns null when no active object has that name, so the creature must
        /// exist and be active.
        /// </summary>
        void SendCreatureKillPlayer(string x)
        {
            GameObject.Find(x).GetComponent<CreatureBehavior>().KillPlayer();
        }

        void Creature1KillPlayer()
        {
            SendCreatureKillPlayer("Creature1");
        }

        void Creature2KillPlayer()
        {
            SendCreatureKillPlayer("Creature2");
        }

        /// <summary>
        /// Creature3 alone has its Stab bool cleared before the kill.
        /// </summary>
        void Creature3KillPlayer()
        {
            GetNPC("Creature3").SetAnimatorBool("Stab", false);
            SendCreatureKillPlayer("Creature3");
        }

        /// <summary>
        /// Lowers the principal's sprite order to 2, triggers the claw drop and re-parents him
        /// under Interactables before WalkToY takes him to y = -1.571. The AcidPoolMask is enabled
        /// and Lily's wait (3, 15) is queued in this same frame.
        /// </summary>
        void DropInAcid()
        {
            SetSpriteOrder(2);
            GameObject.Find("Red Claw/ClawRoot").GetComponent<Animator>().SetTrigger("Drop");
            player.SetPlayerState(PlayerState.AnimState);
            transform.SetParent(GameObject.Find("Interactables").transform);
            WalkToY(-1.571f, 0.5f, delegate
            {
                ClearCameraTarget();
                AudioController.instance.FadeOutMusic();
            });
            StartCoroutine(WaitActiveAcidParticles());
            GetNPC("Lily").StartWaitToInteract(3, 15);
            GameObject.Find("AcidPoolMask").GetComponent<SpriteMask>().enabled = true;
            
        }

        /// <summary>
        /// At 0.4 s: acid particles, the splash sound, music stopped and Monty's cannon closed.
        /// </summary>
        IEnumerator WaitActiveAcidParticles()
        {
            yield return new WaitForSeconds(0.4f);
            GameObject.Find("AcidExplosion").GetComponent<ParticleSystem>().Play();
            AudioController.instance.PlaySound("Splash");
            AudioController.instance.StopMusic();
            FindObjectOfType<Monty>().CloseCannon();
        }

        /// <summary>
        /// Atomizes Cindy, shows the shocked face and waits into interaction 80, with 2 as the
        /// first argument.
        /// </summary>
        void CindyDissolve()
        {
            FindObjectOfType<NPCAtomizer>().AtomizeNPC(GetNPC("Cindy"));
            player.SetPlayerState(PlayerState.AnimState);
            StartWaitToInteract(2, 80);
            SetFacialExpression(FacialExpression.Flinch, shockedFace);
        }

        void FocusCindy()
        {
            GetNPC("Cindy").SetCameraTarget();
        }

        void FocusScienceTeacher()
        {
            GetNPC("ScienceTeacher").SetCameraTarget();
        }

        void FocusTeacher()
        {
            GetNPC("Teacher").SetCameraTarget();
        }

        void FocusLunchLady()
        {
            GetNPC("LunchLady").SetCameraTarget();
        }

        /// <summary>
        /// Besides focusing the camera, sets Ted's face to Sad, the same as SetTedSad.
        /// </summary>
        void FocusTed()
        {
            GetNPC("Ted").SetFacialExpression(FacialExpression.Sad);
            GetNPC("Ted").SetCameraTarget();
        }

        void FocusMonty()
        {
            GetNPC("Monty").SetCameraTarget();
        }

        /// <summary>
        /// Ending variant of CallLunchLady: the lunch lady faces false instead of true, and both
        /// the principal and Felix get dontTurnAround set. Its coroutine runs interaction 82
        /// instead of a plain Interact.
        /// </summary>
        void CallLunchLadyEnd()
        {
            EnvironmentController.Instance.GetRoomEventManager(Room.Downstairs).RemoveAllStartActions();
            player.SetPlayerState(PlayerState.AnimState);
            StartCoroutine(LunchLadyTurnAndStartEnd());
            SetDirection(true);
            dontTurnAround = true;
            GetNPC("LunchLady").SetDirection(false);
            GetNPC("Felix").dontTurnAround = true;
        }

        /// <summary>
        /// Waits 2 s, then moves the camera to the named NPC; only the name Nugget also starts the
        /// Bedroom music.
        /// </summary>
        IEnumerator WaitFocus(string x)
        {
            yield return new WaitForSeconds(2);
            GetNPC(x).SetCameraTarget();
            if(x == "Nugget")
            {
                AudioController.instance.StartBedroom();
            }
        }



        IEnumerator LunchLadyTurnAndStartEnd()
        {
            yield return new WaitForSeconds(1f);
            EnvironmentController.Instance.SetCharacterRoom(GetNPC("LunchLady").transform, Room.SchoolYard, new Vector3(0.364f, 0.382f));
            Interact(82);
        }

        /// <summary>
        /// Atomizes the lunch lady and angers Ozzy; unlike the steps after it, this one starts no
        /// WaitFocus.
        /// </summary>
        void DissolveLunchLady()
        {
            FindObjectOfType<NPCAtomizer>().AtomizeNPC(GetNPC("LunchLady"));
            player.SetPlayerState(PlayerState.AnimState);
            StartWaitToInteract(2, 86);
            GetNPC("Ozzy").SetFacialExpression(FacialExpression.Angry);
        }

        /// <summary>
        /// First link of the dissolve chain: Ted goes, the camera moves to Monty after 2 s, and
        /// interaction 90 follows. The later links use 91, 92, 94, 95 and 96, each focusing the
        /// next in line: Bob, Jerome, ScienceTeacher, Penny, then the principal.
        /// </summary>
        void DissolveTed()
        {
            FindObjectOfType<NPCAtomizer>().AtomizeNPC(GetNPC("Ted"));
            player.SetPlayerState(PlayerState.AnimState);
            StartWaitToInteract(2, 90);
            StartCoroutine(WaitFocus("Monty"));
        }


        void SetTedSad()
        {
            GetNPC("Ted").SetFacialExpression(FacialExpression.Sad);
        }

        /// <summary>
        /// Monty goes through AtomizeMonty rather than AtomizeNPC.
        /// </summary>
        void DissolveMonty()
        {
            FindObjectOfType<NPCAtomizer>().AtomizeMonty(GetNPC("Monty"));
            player.SetPlayerState(PlayerState.AnimState);
            StartWaitToInteract(2, 91);
            StartCoroutine(WaitFocus("Bob"));
        }

        void DissolveBob()
        {
            FindObjectOfType<NPCAtomizer>().AtomizeNPC(GetNPC("Bob"));
            player.SetPlayerState(PlayerState.AnimState);
            StartCoroutine(WaitFocus("Jerome"));
            StartWaitToInteract(2, 92);
        }

        void DissolveJerome()
        {
            FindObjectOfType<NPCAtomizer>().AtomizeNPC(GetNPC("Jerome"));
            player.SetPlayerState(PlayerState.AnimState);
            StartCoroutine(WaitFocus("ScienceTeacher"));
            StartWaitToInteract(2, 94);
        }

        void DissolveScienceTeacher()
        {
            FindObjectOfType<NPCAtomizer>().AtomizeNPC(GetNPC("ScienceTeacher"));
            player.SetPlayerState(PlayerState.AnimState);
            GetNPC("Penny").SetFacialExpression(FacialExpression.Crying);
            StartCoroutine(WaitFocus("Penny"));
            StartWaitToInteract(2, 95);
        }

        void DissolvePenny()
        {
            FindObjectOfType<NPCAtomizer>().AtomizeNPC(GetNPC("Penny"));
            player.SetPlayerState(PlayerState.AnimState);
            StartCoroutine(WaitFocus("Principal"));
            StartWaitToInteract(2, 96);
        }
        /// <summary>
        /// Queues Stevie's interaction 10 as an Upstairs start action, then starts the fade to
        /// Upstairs; the fade's callback sets the player's sprite layer to -20.
        /// </summary>
        void ShowMonitors()
        {
            EnvironmentController.Instance.GetRoomEventManager(Room.Upstairs).AddStartAction(delegate
            {
                GetNPC("Stevie").Interact(10);
            });
            EnvironmentController.Instance.FadeOutRoom(Room.Upstairs,delegate
            {
                player.SetSpriteLayer(-20);
            });
        }

        /// <summary>
        /// Starts the strike chain: the camera goes to Buggs after 2 s, alongside a wait into
        /// interaction 120. StrikeBuggs, StrikeCarla and StrikeFelix each call the next Wait step
        /// at once, using 121, 122 and 123.
        /// </summary>
        public void WaitStrikeBuggs()
        {
            player.SetPlayerState(PlayerState.AnimState);
            StartCoroutine(WaitFocus("Buggs"));
            StartWaitToInteract(3, 120);
        }

        void StrikeBuggs()
        {
            StrikeCharacter("Buggs");
            WaitStrikeCarla();
        }

        void WaitStrikeCarla()
        {
            player.SetPlayerState(PlayerState.AnimState);
            StartCoroutine(WaitFocus("Carla"));
            StartWaitToInteract(3, 121);
        }

        void StrikeCarla()
        {
            StrikeCharacter("Carla");
            WaitStrikeFelix();
        }

        void WaitStrikeFelix()
        {
            player.SetPlayerState(PlayerState.AnimState);
            StartCoroutine(WaitFocus("Felix"));
            StartWaitToInteract(3, 122);
        }

        void StrikeFelix()
        {
            StrikeCharacter("Felix");
            WaitStrikeOzzy();
        }

        void WaitStrikeOzzy()
        {
            player.SetPlayerState(PlayerState.AnimState);
            StartCoroutine(WaitFocus("Ozzy"));
            StartWaitToInteract(3, 123);
        }

        /// <summary>
        /// After Ozzy, every child of FinalColliders gets its BoxCollider2D enabled, and Stevie
        /// appears 3 s later.
        /// </summary>
        void StrikeOzzy()
        {
            StrikeCharacter("Ozzy");
            foreach(Transform t in GameObject.Find("FinalColliders").transform)
            {
                t.GetComponent<BoxCollider2D>().enabled = true;
            }
            StartCoroutine(WaitShowStevie());
        }

        /// <summary>
        /// Stevie takes the same school-yard spot (0.364, 0.382) given to the lunch lady in
        /// LunchLadyTurnAndStart, and interaction 124 follows.
        /// </summary>
        IEnumerator WaitShowStevie()
        {
            yield return new WaitForSeconds(3);
            GetNPC("Stevie").SetCameraTarget();
            EnvironmentController.Instance.SetCharacterRoom(GetNPC("Stevie").transform, Room.SchoolYard, new Vector3(0.364f, 0.382f));
            Interact(124);
        }

        /// <summary>
        /// Stevie walks to (0, -0.67). On arrival he is struck, the camera goes to the principal 2
        /// s later, interaction 130 is awaited and the music stops.
        /// </summary>
        void StevieWalkToStrike()
        {
            GetNPC("Stevie").WalkStraightLine(new Vector3(0, -0.67f), 2, delegate
            {
                StrikeCharacter("Stevie");
                StartCoroutine(WaitFocus("Principal"));
                StartWaitToInteract(3, 130);
                AudioController.instance.StopMusic();
            });
        }

        /// <summary>
        /// Runs StrikeCharacter on the principal's own name. The camera then moves to Nugget, which
        /// also starts the Bedroom music, while Nugget waits into interaction 105.
        /// </summary>
        void StrikePrincipal()
        {
            player.SetPlayerState(PlayerState.AnimState);
            StrikeCharacter("Principal");
            StartCoroutine(WaitFocus("Nugget"));
            GetNPC("Nugget").StartWaitToInteract(4, 105);
        }

        /// <summary>
        /// Needs a scene object named after the character plus Explosion, for example
        /// BuggsExplosion for Buggs. The NPC is sent to sprite order -20, loses its shadow and
        /// gains a scorch mark, and the exploded body is placed at the NPC's local position before
        /// force is applied. Three seconds later WaitStopPhysics turns those collisions off.
        /// </summary>
        void StrikeCharacter(string x)
        {
            player.SetPlayerState(PlayerState.AnimState);
            ExplodedBodyBehavior e = GameObject.Find(x + "Explosion").GetComponent<ExplodedBodyBehavior>();
            GetNPC(x).EnableShadowCollisions();
            GetNPC(x).SetSpriteOrder(-20);
            GetNPC(x).HideShadow();
            GetNPC(x).ShowScorchMark();
            e.SetPosition(GetNPC(x).transform.localPosition);
            e.ApplyForce();
            StartCoroutine(WaitStopPhysics(x, x + "Explosion"));
        }

        /// <summary>
        /// n is the NPC name and x the explosion object's name; both are looked up again after the
        /// 3 s wait.
        /// </summary>
        IEnumerator WaitStopPhysics(string n, string x)
        {
            yield return new WaitForSeconds(3);
            GetNPC(n).DisableShadowCollision();
            GameObject.Find(x).GetComponent<ExplodedBodyBehavior>().CancelCollisions();

        }

        /// <summary>
        /// Public wrappers that pair each FacialExpression with its sprite field.
        /// </summary>
        public void SetHappy()
        {
            SetFacialExpression(FacialExpression.Happy, happyFace);
        }

        public void SetAngry()
        {
            SetFacialExpression(FacialExpression.Angry, angryFace);
        }

        public void SetFlinch()
        {
            SetFacialExpression(FacialExpression.Flinch, shockedFace);
        }

        /// <summary>
        /// deathIndex is set to 30 on the first MontyLaserCannon found, before the Fire_Cannon
        /// trigger fires.
        /// </summary>
        void FireCannon()
        {
            FindObjectOfType<MontyLaserCannon>().deathIndex = 30;
            GameObject.Find("LaserCannon").GetComponent<Animator>().SetTrigger("Fire_Cannon");
        }

    }
}
