/*
 * Runs the lunch lady's part of the school day. CheckStatus, called with the time of day, only
 * queues callbacks with a room's event manager or reapplies food-fight visuals; the queued
 * callbacks later walk her, kill the player or resume a conversation. In the cafeteria she leaves
 * the counter to fetch a vegan meal or more burgers. She swaps to decolored sprites that show only
 * inside a mask, then queues a return action. Each walking callback is registered together with an
 * Inactive variant that sets the same end state at once. ChangeToDecolor stores the sprites that
 * ResetSprites restores, so it must run first.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace KG2
{
    public class LunchLady : NPCBehavior
    {
        /// <summary>
        /// Snapshot taken by ChangeToDecolor of the first four child renderers' sprites and read
        /// back by ResetSprites; it is reallocated on every ChangeToDecolor call, so only the
        /// latest snapshot survives.
        /// </summary>
        Sprite[] mDefaultSprites;

        /// <summary>
        /// Indexed in the same order as GetComponentsInChildren&lt;SpriteRenderer&gt;(), and read
        /// for each of the first four renderers, so it needs that many entries.
        /// </summary>
        public Sprite[] decoloredSprites;
        /// <summary>
        /// Applied through ApplySprites, so the same index order and four-entry rule apply.
        /// </summary>
        public Sprite[] foodFight;
        public Sprite cafeteriaFoodFightBG;
        /// <summary>
        /// Placed on the armRight child by SwapArmSprite.
        /// </summary>
        public Sprite emptyArm;

        /// <summary>
        /// Nothing moves here: each case only registers callbacks or changes sprites, and the
        /// room's event manager decides when the callbacks fire.
        /// </summary>
        public override void CheckStatus(TimeOfDay t)
        {
            switch (t)
            {
                case TimeOfDay.SchoolYardTime:
                    // Queued as a start action of the downstairs room, so it fires when that room
                    // starts rather than after a count of player actions.
                    EnvironmentController.Instance.GetRoomEventManager(Room.Downstairs).AddStartAction(WalkToPlayerDownstairs);
                    break;
                case TimeOfDay.MorningTime:
                    // The same kill walk is put in slot 4 of both outdoor rooms;
                    // WalkToKillPlayerOutside checks the current room to decide where she appears.
                    EnvironmentController.Instance.GetRoomEventManager(Room.SchoolYard).AddRoomAction(4, face, WalkToKillPlayerOutside);
                    EnvironmentController.Instance.GetRoomEventManager(Room.SideYard).AddRoomAction(4, face, WalkToKillPlayerOutside);
                    break;
                case TimeOfDay.LunchTime:
                    // The bell and the move to recess are queued only while Billy has not
                    // recruited Buggs.
                    if (EnvironmentController.Instance.ContainsFlag(Flag.BillyRecruitedBuggs) == false)
                        EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddRoomAction(4, face, GoToRecess);
                    break;
                case TimeOfDay.RecessTime:
                    // Any one of the three food-fight flags is enough to put the messy sprites
                    // back on at recess.
                    if (EnvironmentController.Instance.ContainsFlag(Flag.BuggsFoodFight) || EnvironmentController.Instance.ContainsFlag(Flag.CarlaStartedFoodFight) || EnvironmentController.Instance.ContainsFlag(Flag.CarlaFoodFight))
                        ApplyFoodFightAfterLunch();
                    break;
                case TimeOfDay.SupportTime:
                    // Same test as recess, so the food-fight look also carries into support time.
                    if (EnvironmentController.Instance.ContainsFlag(Flag.BuggsFoodFight) || EnvironmentController.Instance.ContainsFlag(Flag.CarlaStartedFoodFight) || EnvironmentController.Instance.ContainsFlag(Flag.CarlaFoodFight))
                        ApplyFoodFightAfterLunch();
                    break;
            }
        }

        void WalkToPlayerDownstairs()
        {
            // The start action does nothing unless she is actually in the downstairs room.
            if (GetCurrentRoom() == Room.Downstairs)
            {
                player.SetPlayerState(PlayerState.AnimState);
                // At conversation node 15 she walks to a second spot and resumes at node 15. Any
                // other node sends her to (2.054, -0.62) to start her default interaction.
                if (GetCurrentConversation().NodeID == 15)
                    WalkStraightLine(new Vector3(-0.204f, -1.091f), 0, () => Interact(15));
                else
                    WalkStraightLine(new Vector3(2.054f, -0.62f), 0, () => Interact());
            }
        }

        void ReturnPlayerToSchoolYard()
        {
            // With no actions spent, the bell rings and node 10 starts after one second. Any other
            // action count fades straight out to the schoolyard.
            if (EnvironmentController.Instance.currentActions == 0)
            {
                player.SetPlayerState(PlayerState.AnimState);
                AudioController.instance.PlaySound("Bell");
                StartCoroutine(WaitToInteract(1f, 10));
            }
            else
                EnvironmentController.Instance.FadeOutRoom(Room.SchoolYard);
        }

        void KillPlayer()
        {
            // The sprite order is raised and the animation events are pointed at the player before
            // the attack trigger, so the attack's events act on the player.
            SetSpriteOrder(1);
            player.SetPlayerState(PlayerState.AnimState);
            pAnimationEvents.SetTargetCharacter("Player");
            SetAnimatorTrigger("IsAttacking");

            // The death id depends on the room. Downstairs gives 48 at node 17 and 27 otherwise.
            // The schoolyard gives 51 during SchoolYardTime and 58 at other times, and the side
            // yard gives 58. For example, a MorningTime kill in the schoolyard calls CallDeath(58,
            // 4). Any other room calls no death at all.
            if (EnvironmentController.currentRoom == Room.Downstairs)
            {
                if (GetCurrentConversation().NodeID == 17)
                    UI.CallDeath(48, 4);
                else
                    UI.CallDeath(27, 4);
            }
            else if (EnvironmentController.currentRoom == Room.SchoolYard)
            {
                if (FindObjectOfType<WorldEventManager>().time == TimeOfDay.SchoolYardTime)
                    UI.CallDeath(51, 4);
                else
                    UI.CallDeath(58, 4);
            }
            else if (EnvironmentController.currentRoom == Room.SideYard)
                UI.CallDeath(58, 4);

            // Runs after the room checks in every case, including rooms that called no death.
            EnvironmentController.Instance.UnlockFullOutfit(21);
        }

        public void SwapArmSprite()
        {
            // Looked up by child path, so a renamed or moved arm object breaks this call.
            transform.Find("LunchLadyRoot/armRight").GetComponent<SpriteRenderer>().sprite = emptyArm;
        }

        void WalkToKillPlayerOutside()
        {
            player.SetPlayerState(PlayerState.AnimState);

            // In the schoolyard she is set at a fixed spot; in any other room she is moved into
            // the side yard through SetCharacterRoom before walking.
            if (EnvironmentController.currentRoom == Room.SchoolYard)
                SetPosition(new Vector3(0, 0.343f));
            else
            {
                EnvironmentController.Instance.SetCharacterRoom(transform, Room.SideYard, Room.Downstairs);
            }

            // She walks to wherever the player stands, then starts node 10.
            WalkToPlayer(() => Interact(10));
        }

        void KillBillyNugget()
        {
            // Billy and Nugget are shot first, then the player is handled by PlayerShotByPenny
            // with 55.
            GetNPC("Billy").GetShot();
            GetNPC("Nugget").GetShot();
            PlayerShotByPenny(55);
        }

        public void GoToRecess()
        {
            // The player is locked, and node 100 starts after one second while the bell plays.
            player.SetPlayerState(PlayerState.AnimState);
            StartWaitToInteract(1f, 100);
            AudioController.instance.PlaySound("Bell");
        }

        void ChangeToRecess()
        {
            // Switches the whole scene to recess.
            EnvironmentController.Instance.FadeOutScene(TimeOfDay.RecessTime);
        }

        public void CheckLunchLineStatus()
        {
            // When LunchLadyDistracted is set, the interaction goes to the
            // CarlaLunchLadyDistraction object instead of her own conversation.
            if (EnvironmentController.Instance.ContainsFlag(Flag.LunchLadyDistracted) == false)
                Interact();
            else
                GameObject.Find("CarlaLunchLadyDistraction").GetComponent<ObjectInteractable>().Interact();
        }

        public void AddVeganEvent()
        {
            // Slot 1 with no face sprite; the walking version and its Inactive twin are registered
            // together.
            EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddRoomAction(1, (Sprite)null, GoGetVeganMeal, GoGetVeganMealInactive);
        }

        public void GoGetVeganMeal()
        {
            // The counter trigger stays off for the whole trip and is turned back on only by
            // WalkBackToCounter or its Inactive twin.
            GameObject.Find("LunchCounterTrigger").GetComponent<BoxCollider2D>().enabled = false;
            player.SetPlayerState(PlayerState.AnimState);
            SetCollider(false);
            SetDirection(true);
            // She walks to the counter gap, then hides the counter door and turns off its
            // collider. Next she steps to x -0.04 and walks behind the counter. There she switches
            // to masked decolored sprites, jumps to (1.4, 0.126) and walks to x 0.42. Only then is
            // the player released and the return queued.
            WalkToPoint(new Vector3(-0.04f, -0.05f), 0, ()=>
            {
                var counterDoors = GameObject.Find("CafeteriaCounterDoor");
                counterDoors.GetComponent<BoxCollider2D>().enabled = false;
                counterDoors.GetComponent<SpriteRenderer>().enabled = false;
                WalkToX(-0.04f, 0.75f, ()=>
                    {
                        WalkToPoint(new Vector3(1.372f, -0.06f, -0.1f), 0, () =>
                        {
                            SetDirection(false);
                            ChangeToDecolor();
                            // The jump comes after ChangeToDecolor, so she reappears already
                            // masked.
                            SetPosition(new Vector3(1.4f, 0.126f, 0.08f));
                            WalkToX(0.42f, 2, () =>
                            {
                                player.SetPlayerState(PlayerState.WalkState);
                                EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddNextRoomAction(face, WalkBackToCounter, WalkBackToCounterInactive);
                            });
                        });
                    });
            });
        }

        /// <summary>
        /// Leaves her in the same state as the end of GoGetVeganMeal, with no walking: trigger and
        /// door off, decolored, collider off, at x 0.42, and the return queued.
        /// </summary>
        public void GoGetVeganMealInactive()
        {
            GameObject.Find("LunchCounterTrigger").GetComponent<BoxCollider2D>().enabled = false;

            var counterDoors = GameObject.Find("CafeteriaCounterDoor");
            counterDoors.GetComponent<BoxCollider2D>().enabled = false;
            counterDoors.GetComponent<SpriteRenderer>().enabled = false;

            ChangeToDecolor();
            SetCollider(false);
            SetPosition(new Vector3(0.42f, 0.126f, 0));
            EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddNextRoomAction(face, WalkBackToCounter, WalkBackToCounterInactive);
        }

        void WalkBackToCounter()
        {
            SetDirection(true);

            // Re-enabled at the start, so the counter interaction is available even while she
            // walks back.
            GameObject.Find("LunchCounterTrigger").GetComponent<BoxCollider2D>().enabled = true;
            GameObject counterDoors = GameObject.Find("CafeteriaCounterDoor");

            player.SetPlayerState(PlayerState.AnimState);
            WalkToX(1.372f, 1, () =>
                {
                    // This restores the snapshot taken by ChangeToDecolor during the outbound
                    // trip.
                    ResetSprites();

                    //Clipping fix
                    SetDirection(false);
                    SetPosition(new Vector3(1.372f, -0.06f, -0.1f));
                    // A player inside the box y > -0.03 and -1.12 < x < 0.32 stops her at x 0.71
                    // and starts node 50. A player at (0, 0) matches, while one at (0.5, 0) does
                    // not. In that branch the door stays hidden and her collider stays off.
                    if(player.transform.localPosition.y > -0.03f && player.transform.localPosition.x > -1.12f && player.transform.localPosition.x < 0.32f)
                    {
                        WalkToX(0.71f, 1, ()=>
                            {
                                Interact(50);
                            });
                    }
                    else
                    {
                        // Otherwise she walks out, restores the counter door, and walks to x
                        // -0.95. She then releases the player, turns her collider on and moves her
                        // conversation to node 25.
                        WalkToX(0, 2, () =>
                        {
                            SetDirection(true);
                            counterDoors.GetComponent<BoxCollider2D>().enabled = true;
                            counterDoors.GetComponent<SpriteRenderer>().enabled = true;
                            WalkToX(0, 0.75f, () =>
                            {
                                SetDirection(false);
                                WalkToX(-0.95f, 1, () =>
                                {
                                    player.SetPlayerState(PlayerState.WalkState);
                                    SetCollider(true);
                                    SetCurrentConversation(25);
                                });
                            });
                        });
                    }
                });
        }

        void WalkBackToCounterInactive()
        {
            // Ends with the same sprites, trigger, door, collider and conversation as the walking
            // return, but places her with ReturnToStartPos.
            ResetSprites();
            ReturnToStartPos();
            GameObject.Find("LunchCounterTrigger").GetComponent<BoxCollider2D>().enabled = true;
            var counterDoors = GameObject.Find("CafeteriaCounterDoor");
            counterDoors.GetComponent<BoxCollider2D>().enabled = true;
            counterDoors.GetComponent<SpriteRenderer>().enabled = true;
            SetCollider(true);
            SetCurrentConversation(25);
        }


        public void GoGetMoreBurgers()
        {
            // The same round trip as GoGetVeganMeal, except that the first leg is a WalkToX and
            // the return slot depends on the action count.
            GameObject.Find("LunchCounterTrigger").GetComponent<BoxCollider2D>().enabled = false;
            player.SetPlayerState(PlayerState.AnimState);
            SetCollider(false);
            SetDirection(true);
            WalkToX(-0.04f, 1, () =>
            {
                var counterDoors = GameObject.Find("CafeteriaCounterDoor");
                counterDoors.GetComponent<BoxCollider2D>().enabled = false;
                counterDoors.GetComponent<SpriteRenderer>().enabled = false;
                WalkToX(-0.04f, 0.75f, () =>
                    {
                        WalkToPoint(new Vector3(1.372f, -0.06f, -0.1f), 0, () =>
                            {
                                SetDirection(false);
                                ChangeToDecolor();
                                SetPosition(new Vector3(1.4f, 0.126f, 0.08f));
                                WalkToX(0.42f, 2, () =>
                                {
                                    player.SetPlayerState(PlayerState.WalkState);

                                    // The return slot follows the action count: 3 actions give
                                    // slot 3, 2 give slot 4, and any other count uses the next
                                    // action. For example, at currentActions 2 she comes back at
                                    // slot 4.
                                    if (EnvironmentController.Instance.currentActions == 3)
                                    {
                                        EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddRoomAction(3, face, WalkBackToCounterBurgers, WalkBackToCounterBurgersInactive);
                                    }
                                    else if (EnvironmentController.Instance.currentActions == 2)
                                    {
                                        EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddRoomAction(4, face, WalkBackToCounterBurgers, WalkBackToCounterBurgersInactive);
                                    }
                                    else
                                        EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddNextRoomAction(face, WalkBackToCounterBurgers, WalkBackToCounterBurgersInactive);
                                });
                            });
                    });
            });
        }

        void WalkBackToCounterBurgers()
        {
            SetDirection(true);

            // Unlike WalkBackToCounter, the counter trigger is re-enabled only in the branch where
            // she reaches the counter, and her conversation node is left unchanged.
            GameObject counterDoors = GameObject.Find("CafeteriaCounterDoor");

            player.SetPlayerState(PlayerState.AnimState);
            WalkToX(1.372f, 1, () =>
            {
                ResetSprites();

                //Clipping fix
                SetDirection(false);
                SetPosition(new Vector3(1.372f, -0.06f, -0.1f));
                // Same player box and node 50 as in WalkBackToCounter.
                if (player.transform.localPosition.y > -0.03f && player.transform.localPosition.x > -1.12f && player.transform.localPosition.x < 0.32f)
                {
                    WalkToX(0.71f, 1, () =>
                        {
                            Interact(50);
                        }); 
                }
                else
                {
                    GameObject.Find("LunchCounterTrigger").GetComponent<BoxCollider2D>().enabled = true;
                    WalkToX(0, 2, () =>
                    {
                        SetDirection(true);
                        counterDoors.GetComponent<BoxCollider2D>().enabled = true;
                        counterDoors.GetComponent<SpriteRenderer>().enabled = true;
                        WalkToX(0, 0.75f, () =>
                        {
                            SetDirection(false);
                            WalkToX(-0.95f, 1f, () =>
                            {
                                // All three burger sprites are shown again, whichever of them
                                // GetBurger hid.
                                GameObject.Find("Burger1").GetComponent<SpriteRenderer>().enabled = true;
                                GameObject.Find("Burger2").GetComponent<SpriteRenderer>().enabled = true;
                                GameObject.Find("Burger3").GetComponent<SpriteRenderer>().enabled = true;
                                player.SetPlayerState(PlayerState.WalkState);
                                SetCollider(true);
                            });
                        });
                    });
                }
            });
        }

        public void WalkBackToCounterBurgersInactive()
        {
            ResetSprites();
            // Sets her directly at the point where the walking return ends.
            SetPosition(-0.95f, -0.05f, 0);
            GameObject.Find("LunchCounterTrigger").GetComponent<BoxCollider2D>().enabled = true;
            var counterDoors = GameObject.Find("CafeteriaCounterDoor");
            counterDoors.GetComponent<BoxCollider2D>().enabled = true;
            counterDoors.GetComponent<SpriteRenderer>().enabled = true;
            SetCollider(true);
            GameObject.Find("Burger1").GetComponent<SpriteRenderer>().enabled = true;
            GameObject.Find("Burger2").GetComponent<SpriteRenderer>().enabled = true;
            GameObject.Find("Burger3").GetComponent<SpriteRenderer>().enabled = true;
        }

        void GetVeganMeal()
        {
            EnvironmentController.Instance.GetItem(Item.VeganMeal);
        }

        public void ApplySprites(Sprite[] s)
        {
            // Only the first four renderers, in GetComponentsInChildren order, take s[i]; any
            // further child renderers keep their sprites.
            var sr = GetComponentsInChildren<SpriteRenderer>();
            for(int i=0; i < sr.Length; i++)
            {
                if(i < 4)
                    sr[i].sprite = s[i];
            }
        }

        public void ApplyFoodFight()
        {
            ApplySprites(foodFight);

            // The background is swapped, every child of FoodFightColliders is shown and
            // CafeteriaBaseColliders is switched off.
            GameObject.Find("Cafeteria").GetComponent<SpriteRenderer>().sprite = cafeteriaFoodFightBG;
            foreach (Transform food in GameObject.Find("FoodFightColliders").transform)
                food.GetComponent<SpriteRenderer>().enabled = true;
            GameObject.Find("CafeteriaBaseColliders").SetActive(false);

            SetFacialExpression(FacialExpression.FoodFight);
            GetNPC("Ted").SetFacialExpression(FacialExpression.FoodFight);
            GetNPC("Buggs").SetFacialExpression(FacialExpression.FoodFight);
            GetNPC("Ozzy").SetFacialExpression(FacialExpression.FoodFight);
            GetNPC("Cindy").SetFacialExpression(FacialExpression.FoodFight);
            GetNPC("Nugget").SetFacialExpression(FacialExpression.FoodFight);
            GetNPC("Jerome").SetFacialExpression(FacialExpression.FoodFight);

            // Buggs is moved to conversation node 7.
            GetNPC("Buggs").SetCurrentConversation(7);
        }

        /// <summary>
        /// A lighter version of ApplyFoodFight. It leaves out her own expression, both collider
        /// groups and the Buggs conversation change.
        /// </summary>
        public void ApplyFoodFightAfterLunch()
        {
            ApplySprites(foodFight);
            GetNPC("Ted").SetFacialExpression(FacialExpression.FoodFight);
            GetNPC("Buggs").SetFacialExpression(FacialExpression.FoodFight);
            GetNPC("Ozzy").SetFacialExpression(FacialExpression.FoodFight);
            GetNPC("Cindy").SetFacialExpression(FacialExpression.FoodFight);
            GetNPC("Nugget").SetFacialExpression(FacialExpression.FoodFight);
            GetNPC("Jerome").SetFacialExpression(FacialExpression.FoodFight);
            GameObject.Find("Cafeteria").GetComponent<SpriteRenderer>().sprite = cafeteriaFoodFightBG;
        }

        public void ChangeToDecolor()
        {
            var sr = GetComponentsInChildren<SpriteRenderer>();
            // Sized to all child renderers, although only the first four entries are filled.
            mDefaultSprites = new Sprite[sr.Length];

            for (int i = 0; i < sr.Length; i++)
            {
                if (i < 4)
                {
                    mDefaultSprites[i] = sr[i].sprite;
                    sr[i].sprite = decoloredSprites[i];
                }

                // Every child renderer, not just the first four, is set to show only inside a
                // sprite mask; ResetSprites sets them all back to None.
                sr[i].maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
            }
        }

        public void ResetSprites()
        {
            var sr = GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < sr.Length; i++)
            {
                if (i < 4)
                {
                    // Assumes ChangeToDecolor already filled mDefaultSprites.
                    sr[i].sprite = mDefaultSprites[i];
                }
                sr[i].maskInteraction = SpriteMaskInteraction.None;
            }
        }

        void GetBurger()
        {
            // The item is always given. Then the next burger is hidden according to the flags:
            // with none set Burger1 goes, with Burger1Taken Burger2 goes, and with Burger2Taken
            // Burger3 goes. A fourth call still takes the Burger2Taken branch.
            EnvironmentController.Instance.GetItem(Item.BurgerMeal);

            if (EnvironmentController.Instance.ContainsFlag(Flag.Burger2Taken))
            {
                GameObject.Find("Burger3").GetComponent<SpriteRenderer>().enabled = false;
                EnvironmentController.Instance.AddFlag(Flag.Burger3Taken);
            }
            else if (EnvironmentController.Instance.ContainsFlag(Flag.Burger1Taken))
            {
                GameObject.Find("Burger2").GetComponent<SpriteRenderer>().enabled = false;
                EnvironmentController.Instance.AddFlag(Flag.Burger2Taken);
            }
            else
            {
                GameObject.Find("Burger1").GetComponent<SpriteRenderer>().enabled = false;
                EnvironmentController.Instance.AddFlag(Flag.Burger1Taken);
            }
        }

        void AddGoGetMoreBurgersEvent()
        {
            // Conversation node 30 runs at the next cafeteria action, first in its slot (the slot
            // is often empty, and an insert at 1 into an empty list throws).
            EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddCurrentRoomAction(() => Interact(30), 0);
        }

        /// <summary>
        /// Changes only her own sprites and expression.
        /// </summary>
        public void GetHitByFood()
        {
            ApplySprites(foodFight);
            SetFacialExpression(FacialExpression.FoodFight);
        }
    }
}
