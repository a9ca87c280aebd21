/*
 * Drives a hall-monitor NPC across the school day. CheckStatus runs for a given time of day and
 * mostly defers work: it picks a conversation or registers callbacks on the room event managers
 * held by the EnvironmentController singleton, so the handlers below run later when those room
 * events fire. Many handlers follow one pattern: put the shared player into AnimState, ring the
 * bell, move this character's room record or camera focus, then start a delayed interaction with a
 * numbered conversation. Other helpers consume items, unlock rewards, toggle named scene colliders
 * or fade to another room or scene.
 */
using UnityEngine;
using UnityEngine.Events;
using Rewired;
using DG.Tweening;


namespace KG2
{
    public class HallMonitor : NPCBehavior
    {
        /// <summary>
        /// Times of day without a case hit default and do nothing; every case returns straight
        /// after its own setup.
        /// </summary>
        public override void CheckStatus(TimeOfDay t)
        {
            switch (t)
            {
                default:
                    return;
                case TimeOfDay.SchoolYardTime:
                    // Passes 4 and face with the handler; the same argument pair is used for every
                    // room action registered in this class.
                    EnvironmentController.Instance.GetRoomEventManager(Room.Upstairs).AddRoomAction(4, face, EndUpstairs);
                    return; 

                case TimeOfDay.MorningTime:
                    EnvironmentController.Instance.GetRoomEventManager(Room.Upstairs).AddRoomAction(4, face, EndUpstairsMorningTime);
                    // Conversation 210 is set only when StartInSmartClass is present; otherwise
                    // the current conversation is left unchanged.
                    if (EnvironmentController.Instance.ContainsFlag(Flag.StartInSmartClass))
                        SetCurrentConversation(210);
                    return;

                case TimeOfDay.LunchTime:
                    // The two lunch flags are checked independently, so with both set the
                    // conversation becomes 1 and the demo handlers are also registered.
                    if (EnvironmentController.Instance.ContainsFlag(Flag.JanitorKilledStevie))
                    {
                        SetCurrentConversation(1);
                    }
                    if (EnvironmentController.Instance.ContainsFlag(Flag.DEMO))
                    {
                        EnvironmentController.Instance.GetRoomEventManager(Room.BathroomBoy).AddRoomAction(4, face, new UnityAction (EndBathroomBoyLunchDemo));
                        EnvironmentController.Instance.GetRoomEventManager(Room.Downstairs).AddRoomAction(4, face, new UnityAction (EndDownstairsLunchDemo));
                    }
                    
                    return;

                case TimeOfDay.RecessTime:
                    if (EnvironmentController.Instance.ContainsFlag(Flag.BillyKilledApplegate))
                    {
                        // This branch acts on the NPC found by name through GetNPC, while the else
                        // branch acts on this instance.
                        GetNPC("HallMonitor").SetDirection(false);
                        GetNPC("HallMonitor").SetCurrentConversation(20);
                    }
                    else
                    {
                        SetCurrentConversation(10);
                    }
                    // The Cig expression is applied on both recess branches.
                    SetFacialExpression(FacialExpression.Cig);
                    return;
                
                case TimeOfDay.SupportTime:
                    if (!EnvironmentController.Instance.ContainsFlag(Flag.PaidLabFee))
                    {
                        // The lambda defers Interact(350) until the Upstairs start actions run,
                        // rather than interacting immediately.
                        EnvironmentController.Instance.GetRoomEventManager(Room.Upstairs).AddStartAction(new UnityAction(() => Interact(350)));
                    }
                return;
            }
        }

        /// <summary>
        /// Grants the hall pass item and unlocks outfit 22 in one step.
        /// </summary>
        private void GetHallPass()
        {
            EnvironmentController.Instance.GetItem(Item.HallPass);
            EnvironmentController.Instance.UnlockFullOutfit(22);
        }

        /// <summary>
        /// Same sequence as EndUpstairsMorningTime except that it goes through StartWaitToInteract,
        /// with conversation 5 instead of 6.
        /// </summary>
        public void EndUpstairs()
        {
            player.SetPlayerState(PlayerState.AnimState);
            AudioController.instance.PlaySound("Bell");
            StartWaitToInteract(1f, 5);
        }

        private void ChangeToMorningTime()
        {
            // With contraband the side-yard ending on the scene's Penny runs instead of the fade
            // to MorningTime.
            if (EnvironmentController.Instance.HasContraband())
            {
                FindObjectOfType<Penny>().EndSideYard();
            }
            else
            {
                EnvironmentController.Instance.FadeOutScene("MorningTime");
            }
        }

        private void SendBackOutside()
        {
            // At zero or fewer current actions nothing happens, and the player stays in the room.
            if (EnvironmentController.Instance.currentActions > 0)
            {
                EnvironmentController.Instance.FadeOutRoom(Room.SchoolYard);
            }
        }

        public void EndUpstairsMorningTime()
        {
            player.SetPlayerState(PlayerState.AnimState);
            AudioController.instance.PlaySound("Bell");
            StartCoroutine(WaitToInteract(1f, 6));
        }

        private void ChangeToLunch()
        {
            // The camera target is cleared before the scene fade starts.
            ClearCameraTarget();
            EnvironmentController.Instance.FadeOutScene("LunchTime");
        }

        public void AddEndGirlsRoom()
        {
            // Queues EndGirlsRoom for the girls' bathroom, so it runs only when that room's event
            // fires.
            EnvironmentController.Instance.GetRoomEventManager(Room.BathroomGirl).AddRoomAction(4, face, new UnityAction (EndGirlsRoom));
        }

        private void EndGirlsRoom()
        {
            player.SetPlayerState(PlayerState.AnimState);
            AudioController.instance.PlaySound("Bell");
            StartCoroutine(WaitToInteract(1f, 10));
            // The room record moves from BathroomGirl to Upstairs after the delayed interaction
            // has been started.
            EnvironmentController.Instance.SetCharacterRoom(transform, Room.BathroomGirl, Room.Upstairs);
        }

        private void WalkToLocker()
        {
            player.SetPlayerState(PlayerState.AnimState);
            // Clearing every Upstairs start action also drops a pending Interact(350) queued by
            // the SupportTime case.
            EnvironmentController.Instance.GetRoomEventManager(Room.Upstairs).RemoveAllStartActions(); 
            GameObject.Find("GreyLocker").GetComponent<ObjectInteractable>().SetCurrentConversation(12);
            // Conversation 54 starts only after the walk to the fixed local point finishes.
            WalkToPoint(new Vector3(0.195f, -0.063f, 0f), 1f, delegate
            {
                Interact(54);
            });
        }

        public void EndBathroomBoyMorningTime()
        {
            // Records the character as leaving BathroomBoy for Downstairs before the camera
            // focuses on it.
            EnvironmentController.Instance.SetCharacterRoom(transform, Room.BathroomBoy, Room.Downstairs);
            player.SetPlayerState(PlayerState.AnimState);
            AudioController.instance.PlaySound("Bell");
            SetCameraTarget();
            StartWaitToInteract(1f, 0);
        }

        private void DisableCarlaMonitorTrigger()
        {
            GameObject.Find("CarlaHallMonitorTrigger").GetComponent<BoxCollider2D>().enabled = false;
        }

        private void SendBackDownstairs()
        {
            EnvironmentController.Instance.FadeOutRoom(Room.Downstairs);
        }

        private void PlayerWalkBack()
        {
            player.SetPlayerState(PlayerState.AnimState);
            player.SetDirection(false);
            // Slides the player linearly to local x -0.65 over 0.5 seconds; WalkState is restored
            // only in the completion callback.
            player.transform.DOLocalMoveX(-0.65f, 0.5f, false).SetEase(Ease.Linear).OnComplete(delegate
            {
                player.SetPlayerState(PlayerState.WalkState);
            }); 
        }
        private void GiveLighterLunch()
        {
            EnvironmentController.Instance.UseItem(Item.BagOfWeed);
            // Opening the upstairs block and queuing EnterUpstairsLunch together let the next
            // Upstairs room event run the lunch scene.
            GameObject.Find("World/Downstairs/Interactables/HallMonitorTriggerBlockUpstairs").GetComponent<BoxCollider2D>().enabled = false;
            EnvironmentController.Instance.GetRoomEventManager(Room.Upstairs).AddRoomAction(4, face, new UnityAction (EnterUpstairsLunch));
        }
        
        private void EnterUpstairsLunch()
        {
            // Moves the room record from Upstairs to Downstairs, then runs the bell and the
            // delayed conversation 80.
            EnvironmentController.Instance.SetCharacterRoom(transform, Room.Upstairs, Room.Downstairs);
            SetCameraTarget();
            player.SetPlayerState(PlayerState.AnimState);
            AudioController.instance.PlaySound("Bell");
            StartWaitToInteract(1f, 80);
        }

        private void SendToRecess()
        {
            EnvironmentController.Instance.FadeOutScene(TimeOfDay.RecessTime);
        }

        private void PlayerWalkDown()
        {
            player.SetPlayerState(PlayerState.AnimState);
            // Same pattern as PlayerWalkBack, but it moves the player to local y -0.26 without
            // changing facing.
            player.transform.DOLocalMoveY(-0.26f, 0.5f, false).SetEase(Ease.Linear).OnComplete(delegate
            {
                player.SetPlayerState(PlayerState.WalkState);
            });
        }

        private void DisableTrigger()
        {
            GameObject.Find("World/Downstairs/Interactables/HallMonitorTrigger").GetComponent<BoxCollider2D>().enabled = false;
        }

        private void DisableTriggerNoUpstairs()
        {
            // Consumes the bathroom pass and swaps the triggers. The main trigger turns off while
            // the upstairs block turns on, the reverse of the block change in GiveLighterLunch.
            EnvironmentController.Instance.UseItem(Item.PassBookBathroom);
            GameObject.Find("World/Downstairs/Interactables/HallMonitorTrigger").GetComponent<BoxCollider2D>().enabled = false;
            GameObject.Find("World/Downstairs/Interactables/HallMonitorTriggerBlockUpstairs").GetComponent<BoxCollider2D>().enabled = true;
        }

        private void SendBackUpstairs()
        {
            EnvironmentController.Instance.FadeOutRoom(Room.Upstairs);
        }

        /// <summary>
        /// Demo-only lunch handler registered by CheckStatus. Unlike the bathroom version, it
        /// changes no room record and rings no bell.
        /// </summary>
        private void EndDownstairsLunchDemo()
        {
            player.SetPlayerState(PlayerState.AnimState);
            SetCameraTarget();
            StartWaitToInteract(1f, 3);
        }

        private void EndBathroomBoyLunchDemo()
        {
            // The BathroomBoy demo handler also moves the room record to Downstairs before
            // focusing the camera.
            player.SetPlayerState(PlayerState.AnimState);
            EnvironmentController.Instance.SetCharacterRoom(transform, Room.BathroomBoy, Room.Downstairs);
            SetCameraTarget();
            StartWaitToInteract(1f, 1);
        }

        private void UseToiletPaper()
        {
            EnvironmentController.Instance.UseItem(Item.ToiletPaper);
        }

        private void UseLighter()
        {
            // Consumes the lighter and unlocks Monstermon 12.
            EnvironmentController.Instance.UseItem(Item.Lighter);
            EnvironmentController.Instance.UnlockMonstermon(12);
        }

        private void GiveSmoky()
        {
            EnvironmentController.Instance.UnlockFullOutfit(20);
            EnvironmentController.Instance.UnlockMonstermon(17);
            EnvironmentController.Instance.UseItem(Item.Smoky);
            // The achievement check runs after the outfit, Monstermon and item updates. The cat
            // sprite is shown whether or not the achievement unlocks.
            if (EnvironmentController.Instance.saveFile.GotAllCats())
            {
                SteamScript.UnlockAchievement("AllCats");
            }
            GameObject.Find("HallMonitorCat").GetComponent<SpriteRenderer>().enabled = true;
        }

        private void WalkToPlayerUpstairs()
        {
            player.SetPlayerState(PlayerState.AnimState);
            // Conversation 301 starts once the walk to the player completes.
            WalkToPlayer(delegate
            {
                Interact(301);
            });
        }

        private void SendBackToFlowers()
        {
            EnvironmentController.Instance.FadeOutRoom(Room.ScienceClassroom);
        }

        private void ReturnToScienceFromMonitor()
        {
            // The start action is registered before the fade so it is queued for the science
            // classroom's start actions, then runs ScienceTeacher conversation 295.
            EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).AddStartAction(delegate
            {
                GetNPC("ScienceTeacher").Interact(295);
            });
            EnvironmentController.Instance.FadeOutRoom(Room.ScienceClassroom);
        }

        private void ForceDownstairs() { 
        
            // Same fade as SendBackDownstairs.
            EnvironmentController.Instance.FadeOutRoom(Room.Downstairs);
        }
    }
}
