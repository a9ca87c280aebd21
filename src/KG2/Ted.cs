/*
 * Drives one NPC's state for each school period and runs its scripted scenes. CheckStatus reads
 * story flags from EnvironmentController.Instance and picks a facial expression, a position and a
 * conversation node for the given time of day. The private methods stage scenes by moving
 * characters, changing items, flags and the camera, and most continue the dialogue by calling
 * Interact with a node number from a walk-completion callback. Many of them put the player in
 * AnimState, and a later callback returns WalkState. PlayCatch is an endless coroutine that passes
 * a ball back and forth with Felix.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace KG2
{
    public class Ted: NPCBehavior
    {
        /// <summary>
        /// The angry expression is set before the switch, so a later branch can replace it. For
        /// example, during RecessTime the food-fight check runs afterwards and wins. Within each
        /// period the checks are ordered by priority. If no flag matches, the current conversation
        /// is left as it was.
        /// </summary>
        public override void CheckStatus(TimeOfDay t)
        {
            if (EnvironmentController.Instance.ContainsFlag(Flag.TedInOnIt))
            {
                SetFacialExpression(FacialExpression.Angry); 
            }
            switch (t)
            {
                case TimeOfDay.MorningTime:
                    // Ted's own school-yard flag takes precedence. Node 70 is used only when Ted's
                    // flag is absent and Felix's flag is set.
                    if (EnvironmentController.Instance.ContainsFlag(Flag.TedCompletedSchoolYard))
                    {
                        SetCurrentConversation(1);
                    }
                    else if(EnvironmentController.Instance.ContainsFlag(Flag.FelixCompletedSchoolYard))
                    {
                        SetCurrentConversation(70); 
                    }
                    break;
                case TimeOfDay.LunchTime:
                    if (EnvironmentController.Instance.ContainsFlag(Flag.TedCompletedMorningTime))
                    {
                        SetPosition(new Vector3(-0.228f, -1.068f)); 
                        SetCurrentConversation(10);
                        // Node 10 is selected on the line above, before Interact is handed to the
                        // cafeteria's room event manager as a start action. The lunch node is
                        // therefore already in place when that action is registered.
                        EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddStartAction(Interact); 

                    }
                    else if (EnvironmentController.Instance.ContainsFlag(Flag.FelixCompletedSchoolYard))
                    {
                        // Ted being in on it only changes which lunch node opens: 26 without the
                        // flag and 27 with it.
                        if (!EnvironmentController.Instance.ContainsFlag(Flag.TedInOnIt))
                        {
                            SetCurrentConversation(26);
                        }
                        else
                        {
                            SetCurrentConversation(27); 
                        }
                    }
                    break;
                case TimeOfDay.RecessTime:
                    if(EnvironmentController.Instance.ContainsFlag(Flag.CarlaStartedFoodFight) || EnvironmentController.Instance.ContainsFlag(Flag.BuggsFoodFight))
                    {
                        SetFacialExpression(FacialExpression.FoodFight); 
                    }
                    // Both flags are needed here. If either one is missing, control falls to the
                    // else branch below.
                    if (EnvironmentController.Instance.ContainsFlag(Flag.BlockedOzzyFromBathroom) && EnvironmentController.Instance.ContainsFlag(Flag.TedCompletedMorningTime))
                    {
                        if (EnvironmentController.Instance.ContainsFlag(Flag.TedCompletedLunch))
                        {
                            SetCurrentConversation(5);
                        }
                        else
                        {
                            SetCurrentConversation(1); 
                        }
                       
                    }
                    else
                    {
                        // These two ifs are independent. When TalkToTedInCafeteria and
                        // FelixStartedLunch are both set, node 10 is overwritten by 80 or 81 from
                        // the second block.
                        if (EnvironmentController.Instance.ContainsFlag(Flag.TalkToTedInCafeteria))
                        {
                            SetCurrentConversation(10);
                        }
                        if (EnvironmentController.Instance.ContainsFlag(Flag.FelixStartedLunch))
                        {
                            SetPosition(new Vector3(-1.416f, -0.66f)); 
                            if(!EnvironmentController.Instance.ContainsFlag(Flag.TedInOnIt)) { 
                                SetCurrentConversation(80);
                            }
                            else
                            {
                                SetCurrentConversation(81); 
                            }
                        }
                    }
                    break;
                case TimeOfDay.SupportTime:
                    if (EnvironmentController.Instance.ContainsFlag(Flag.TedStartedMorningTime))
                    {
                        SetCurrentConversation(5);
                    }
                    break;
            }

        }
        private void GiveGum()
        {
            // Clears the turn lock on both Ted and Felix so that each can face the player again.
            dontTurnAround = false;
            GetNPC("Felix").dontTurnAround = false;
            EnvironmentController.Instance.UseItem(Item.Gum);
        }
        private void StickGumInCarlaHair()
        {
            // Locks player input for the walk. Once Ted arrives, node 20 opens, and Carla is
            // turned and pinned facing away until WalkBackToPlayerSchoolYard releases her.
            player.SetPlayerState(PlayerState.AnimState); 
            GetNPC("Cindy").SetDirection(true); 
            WalkToPoint(new Vector3(0.793f, -1.097f), 1f, () =>
            {
                Interact(20);
                SetDirection(true); 
                GetNPC("Carla").SetDirection(false);
                GetNPC("Carla").dontTurnAround = true; 
            }); 

        }
        private void StickGum()
        {
            SetDirection(true); 
            SetAnimatorTrigger("SinglePunch");
            // The punch animation starts first. WaitPutGum then delays the gum expression so it
            // appears partway through the swing.
            StartCoroutine(WaitPutGum()); 
        }
        private IEnumerator WaitPutGum()
        {
            player.SetPlayerState(PlayerState.AnimState);
            // Timing: Carla's gum face shows 0.25 s after the trigger, and node 22 opens 1 s after
            // that, 1.25 s in total.
            yield return new WaitForSeconds(0.25f); 
            GetNPC("Carla").SetFacialExpression(FacialExpression.Gum);
            yield return new WaitForSeconds(1f);
            Interact(22);
        }
        private void WalkBackToPlayerSchoolYard()
        {
            player.SetPlayerState(PlayerState.AnimState);
            // Returns to pStartPos. The callback undoes the turn lock that StickGumInCarlaHair put
            // on Carla and moves her to node 80.
            WalkToPoint(pStartPos, 1f, () =>
            {
                Interact(25);
                GetNPC("Carla").dontTurnAround = false;
                GetNPC("Carla").SetCurrentConversation(80);  
            }); 
        }
        private void WalkToTedSchoolYard()
        {
            GetNPC("Cindy").WalkToPoint(new Vector3(0.772f, -0.614f), 0f);
            GetNPC("Cindy").SetCurrentConversation(55); 
        }
        private void GiveTedContract()
        {
            // Consumes the contract item and switches Ted to a sad expression as it is handed
            // over.
            EnvironmentController.Instance.UseItem(Item.FelixContract); 
            SetFacialExpression(FacialExpression.Sad); 
        }
        private void SetMadExpression()
        {
            SetFacialExpression(FacialExpression.Angry); 
        }
        private void GetEmptyJar()
        {
            EnvironmentController.Instance.GetItem(Item.EmptyJar); 
        }  
        private void FelixWalkOver()
        {
            // The camera follows Felix for the walk. Node 11 opens when Felix arrives, and only
            // then is the camera target cleared.
            GetNPC("Felix").SetCameraTarget();
            player.SetPlayerState(PlayerState.AnimState);
            GetNPC("Felix").WalkToPoint(new Vector3(1.266f, -1.068f), 0f,()=> {
                Interact(11); 
                ClearCameraTarget();
            }); 
        }
        private void WalkToCondiments()
        {
            player.SetPlayerState(PlayerState.AnimState); 
            StartCoroutine(YieldCondiments()); 
        }
        private IEnumerator YieldCondiments()
        {
            // The three walks start one frame apart. Only Ted's walk has a callback, so node 15
            // opens when Ted arrives, whether or not the player or Felix have finished.
            player.WalkToPoint(new Vector3(2.361f, -0.42f), 0f); 
            yield return null; 
            GetNPC("Felix").WalkStraightLine(new Vector3(-1.835f, -0.88f), 0f);
            yield return null;
            WalkToPoint(new Vector3(2f, -0.42f), 0f,()=>
            {
                Interact(15); 
            });
        }
        private void GetFork()
        {
            EnvironmentController.Instance.GetItem(Item.Fork); 
        }
        private void WalkBackToFelix()
        {
            // Moves Ted with no callback, so no dialogue follows this walk.
            WalkToPoint(new Vector3(-1.44f, -0.88f, 0f), 3f); 
        }
        private void WalkBackToCafeteriaStart()
        {
            SetCameraTarget();
            player.SetPlayerState(PlayerState.AnimState); 
            // Pairs with the AnimState lock above. Player control and the default camera come back
            // only once Ted reaches the start point.
            WalkToPoint(new Vector3(-1.44f, -0.87f), 0f, () =>
            {
                ClearCameraTarget();
                player.SetPlayerState(PlayerState.WalkState); 
            }); 
        }
        /// <summary>
        /// Takes the next burger in sequence. If Burger2Taken is set, Ted takes Burger3 and ends on
        /// node 112. If only Burger1Taken is set, he takes Burger2 and ends on node 110. With
        /// neither flag set, no branch runs.
        /// </summary>
        private void TedGetBurger()
        {
            GameObject gottenBurger; 
            player.SetPlayerState(PlayerState.AnimState);
            if(EnvironmentController.Instance.ContainsFlag(Flag.Burger2Taken))
            {
                // The burger object is looked up before the walk and captured by the callback,
                // which hides its sprite on arrival.
                gottenBurger = GameObject.Find("Burger3"); 
                WalkToPoint(new Vector3(-0.192f, -0.26f, 0f), 0f, () =>
                {
                    gottenBurger.GetComponent<SpriteRenderer>().enabled = false; 
                    PickUpItem("EmptyObject", () =>
                    {
                        WalkToPoint(new Vector3(-1.44f, -0.878f, 0f), 1.5f, () =>
                        {
                            EnvironmentController.Instance.GetItem(Item.BurgerMeal);
                            // The taken flag is added only after the return walk finishes, so an
                            // interrupted sequence does not mark the burger as taken.
                            EnvironmentController.Instance.AddFlag(Flag.Burger3Taken); 
                            Interact(112); 
                        }); 
                    });
                    
                }); 

            }
            else if(EnvironmentController.Instance.ContainsFlag(Flag.Burger1Taken))
            {
                gottenBurger = GameObject.Find("Burger2"); 
                WalkToPoint(new Vector3(-0.362f, -0.26f, 0f), 0f, () =>
                {
                    gottenBurger.GetComponent<SpriteRenderer>().enabled = false;
                    PickUpItem("EmptyObject", () =>
                    {
                        WalkToPoint(new Vector3(-1.44f, -0.878f, 0f), 1.5f, () =>
                        {
                            EnvironmentController.Instance.AddFlag(Flag.Burger2Taken);
                            EnvironmentController.Instance.GetItem(Item.BurgerMeal);
                            Interact(110); 
                        }); 
                    });

                });
            }
        }
        private void ActivateLunchLadyGetBurgers()
        {
            // The first argument is 4 minus EnvironmentController.Instance.currentActions. For
            // example, with currentActions at 1 it passes 3. When the room action runs, the
            // LunchLady opens node 30.
            EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddRoomAction(4- EnvironmentController.Instance.currentActions, null, () =>
            {
                GetNPC("LunchLady").Interact(30); 

            }); 
        }
        private void StartFollowingToCarla()
        {
            StartFollowingPlayer();
        }
        private void StartMontyDistraction()
        {
            // Ends the following begun by StartFollowingToCarla before Ted walks off on his own.
            StopFollowingPlayer();
            player.SetPlayerState(PlayerState.AnimState); 
            SetCameraTarget();          
            // The flag is set before the walk starts, so it is already true while Ted is still
            // moving.
            EnvironmentController.Instance.AddFlag(Flag.TedDistractingMonty);
            WalkToPoint(new Vector3(0.186f, -0.92f), 0f, () =>
            {
                ClearCameraTarget(); 
                player.SetPlayerState(PlayerState.WalkState);
                // Ted and Monty are turned toward each other and both have turning locked, so the
                // player's movement does not break the pose.
                GetNPC("Monty").SetDirection(false);
                SetDirection(true); 
                GetNPC("Monty").SetCurrentConversation(15);
                GetNPC("Monty").dontTurnAround = true;
                dontTurnAround = true; 
               
                // Enables the trigger collider and the marker sprite only once Ted is in position.
                // The Recess room event manager then gets EndMontyDistraction as its next room
                // action.
                GameObject.Find("MontyScrewTrigger").GetComponent<BoxCollider2D>().enabled = true;
                GameObject.Find("MontyScrewX").GetComponent<SpriteRenderer>().enabled = true; 
                EnvironmentController.Instance.GetRoomEventManager(Room.Recess).AddNextRoomAction(face, EndMontyDistraction);   
  
            }); 
        }
        private void EndMontyDistraction()
        {
            dontTurnAround = false; 
            // Node 55 opens only if the wheelchair was not unscrewed before this runs. In either
            // case Ted's turn lock is cleared.
            if (!EnvironmentController.Instance.ContainsFlag(Flag.UnscrewedMontyWheelchair))
            {
                Interact(55);
            }
        }
        private void TedWalkTowardCarla()
        {
            dontTurnAround = false;
            player.SetPlayerState(PlayerState.AnimState);
            SetCameraTarget(); 
            // Carla's localPosition is read once here and, as a Vector3 struct, copied. If she
            // moves later, the walk target does not change.
            WalkNearPoint(GetNPC("Carla").transform.localPosition, 0.2f, 0f,
                () =>
                 {
                     player.SetPlayerState(PlayerState.WalkState);
                     ClearCameraTarget(); 
                 }); 
        }
        private void SetFailNodeGym()
        {
            GetNPC("Felix").SetCurrentConversation(4); 
        }
        /// <summary>
        /// After 1 s, the coroutine polls every frame while layer 0 of pAnimator is in the state
        /// Base.Kid_Press_Button. Only after that state ends does Ted walk to his spot and start
        /// PlayCatch.
        /// </summary>
        public IEnumerator WaitToGetBall()
        {
            yield return new WaitForSeconds(1f); 
            while ( pAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base.Kid_Press_Button"))
            {            
                yield return null; 
            }
            WalkToPoint(new Vector3(-0.3f, -1f), 1f, () =>
            {
                SetDirection(true);
                StartCoroutine(PlayCatch()); 
            });
        }
        /// <summary>
        /// Loops forever and never exits by itself. Each cycle runs: Ted throws 0.5 units to his
        /// right, Felix picks the ball up, Felix throws 0.5 units to his left, then Ted picks it
        /// up. Each wait loop pauses the cycle while the current room is not the Gym and resets the
        /// ball every frame to ballPos on Ted's side or ballPos1 on Felix's side.
        /// </summary>
        public IEnumerator PlayCatch()
        {
            // Felix and the ball are looked up once at start, so later steps reuse these same
            // objects.
            Felix f = FindObjectOfType<Felix>(); 
            GameObject ball = GameObject.Find("DodgeballBottom"); 
            dontTurnAround = true; 
            f.dontTurnAround = true; 
            Vector3 ballPos = new Vector3(-10.25f, -1f); 
            Vector3 ballPos1 = new Vector3(-9.8f, -1f); 
            yield return new WaitForSeconds(1f); 
            while (true)
            {
                // The position is assigned after the yield, so it is applied on each frame spent
                // outside the Gym.
                while(EnvironmentController.currentRoom != Room.Gym)
                {
                    yield return null;
                    ball.transform.position = ballPos; 
                }

                ThrowItem((Vector2)transform.localPosition + new Vector2(0.5f, 0f), 0.45f);

                while (EnvironmentController.currentRoom != Room.Gym)
                {
                    yield return null; 
                    ball.transform.position = ballPos; 
                }
                yield return new WaitForSeconds(1f); 

                // Felix collects the ball after the 1 s wait that follows Ted's throw.
                f.PickUpItem(ball);

                while (EnvironmentController.currentRoom != Room.Gym)
                {
                    yield return null;
                    ball.transform.position = ballPos1; 
                }
                yield return new WaitForSeconds(1f);
                while (EnvironmentController.currentRoom != Room.Gym)
                {
                    yield return null;
                    ball.transform.position = ballPos1; 
                }
                // Felix throws toward negative x, mirroring Ted's throw toward positive x.
                f.ThrowItem((Vector2)f.transform.localPosition - new Vector2(0.5f, 0f), 0.45f);
                yield return new WaitForSeconds(1f);                  
                while (EnvironmentController.currentRoom != Room.Gym)
                {
                    yield return null;
                    ball.transform.position = ballPos;
                }
                PickUpItem(ball);
                while (EnvironmentController.currentRoom != Room.Gym)
                {
                    yield return null;
                    ball.transform.position = ballPos;
                }
                yield return new WaitForSeconds(1f);
            }
        }
        public void GetHitByDodgeball()
        {
            SetAnimatorTrigger("IsGettingHit");              
        }
        private void GetPin()
        {
            EnvironmentController.Instance.GetItem(Item.ApplesoftPin);
            // The pin is added to the inventory and also marked as unlocked.
            EnvironmentController.Instance.SetUnlockedItem(Item.ApplesoftPin); 
        }
        private void TedWalkOffScreen()
        {
            // Unlocks monstermon 14 before the walk. Once Ted is off screen, Felix opens node 100.
            EnvironmentController.Instance.UnlockMonstermon(14); 
            player.SetPlayerState(PlayerState.AnimState); 
            WalkStraightLine(new Vector3(-0.66f, -1.52f, -1.57f), 2f, () =>
            {
                GetNPC("Felix").Interact(100); 
            }); 
        }
        private void GetChemical()
        {
            EnvironmentController.Instance.GetItem(Item.Chemical); 
        }
        private void TedWalkOff()
        {
            // The chemical is unlocked before the walk starts. EndDayTedChemical does the same
            // unlock only after arriving.
            EnvironmentController.Instance.SetUnlockedItem(Item.Chemical);
            player.SetPlayerState(PlayerState.AnimState); 
            WalkStraightLine(new Vector3(-0.5f, -1.5f), 0f, () =>
            {

                // The player's walk has no callback, so the end-of-day screen opens immediately
                // instead of waiting for that walk to finish.
                player.WalkToPoint(new Vector3(0f, -1.5f), 0f);
                UI.OpenEndDay(); 
            }); 
        }
        private void EndDayTedChemical()
        {          
            player.SetPlayerState(PlayerState.AnimState); 
            // Uses the same destination as TedWalkOffScreen but a different second argument, and
            // ends the day instead of handing off to Felix.
            WalkToPoint(new Vector3(-0.66f, -1.52f, -1.57f), 3f, () =>
            {
                player.WalkToPoint(new Vector3(0f, -1.6f, 0f), 0f);
                EnvironmentController.Instance.SetUnlockedItem(Item.Chemical);
                UI.OpenEndDay();
            });
        }
        private void GetKnight()
        {
            EnvironmentController.Instance.UnlockMonstermon(45); 
        }
    }
}
