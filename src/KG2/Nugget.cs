/*
 * Drives one scripted NPC through each time of day and its scenes. CheckStatus reads persistent
 * flags from EnvironmentController for the given time and sets the arm and face look, room and
 * position, the blood-trail sprites and the next conversation id. It also registers room and start
 * actions that fire later. Most other methods are short steps of scripted scenes: they put the
 * player in AnimState, walk or tween this NPC or others, then hand control on through Interact,
 * StartWaitToInteract or SetCurrentConversation, or return the player to WalkState. Progress is
 * shared through flags written here and read here on later times, through the mDigs counter, and
 * through the inherited overrideMovementCode and dontTurnAround fields.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace KG2
{
    /// <summary>
    /// Uses inherited helpers such as WalkToPoint, Interact, SetFacialExpression, GetNPC and the
    /// player field, and overrides CheckStatus, both WalkPath overloads and ActionInterrupt.
    /// </summary>
    public class Nugget : NPCBehavior
    {
        /// <summary>
        /// Body sprite that ApplyMissingArm uses at every time of day except SupportTime.
        /// </summary>
        public Sprite nuggetBodyMissingArm;
		/// <summary>
		/// Body sprite that ApplyMissingArm uses during SupportTime, in place of
		/// nuggetBodyMissingArm.
		/// </summary>
		public Sprite nuggetBodyMissingArmGym;
		/// <summary>
		/// Particle effect started by ApplyMissingArm and stopped by GetArm once a replacement arm
		/// is attached.
		/// </summary>
		public ParticleSystem armStream;

		/// <summary>
		/// Replacement arm sprites that GiveStevieArm, GiveCindyArm and GiveMontyArm pass to
		/// GetArm; stevieArm is also the sprite GetArmEndDay shows.
		/// </summary>
		public Sprite stevieArm;
		public Sprite cindyArm;
		public Sprite montyArm;
		/// <summary>
		/// Trail started by ApplyMissingArm and by the WalkPath overrides and stopped when a path
		/// ends; the overrides test it with Unity's implicit bool first, so an unassigned or
		/// destroyed system is skipped.
		/// </summary>
		public ParticleSystem lifeTrail;
		
		
		/// <summary>
		/// Puts the character into its one-armed look: hides the left arm renderer, starts both
		/// particle effects, sets the Bloody face and swaps the body sprite. The renderer paths
		/// must match the NuggetRoot bone hierarchy; if transform.Find returns null, the
		/// GetComponent call on it throws.
		/// </summary>
		public void ApplyMissingArm()
		{
			transform.Find("NuggetRoot/bodyBone/armLeftBone/armLeft").GetComponent<SpriteRenderer>().enabled = false;
			armStream.Play();
			lifeTrail.Play();
			

			SetFacialExpression(FacialExpression.Bloody);

			// The time is read from the scene's WorldEventManager rather than passed in.
			// SupportTime gets the gym body sprite and every other time gets the plain one.
			if (FindObjectOfType<WorldEventManager>().time != TimeOfDay.SupportTime)
			{
				transform.Find("NuggetRoot/bodyBone/body").GetComponent<SpriteRenderer>().sprite = nuggetBodyMissingArm;
			}
			else
			{
				transform.Find("NuggetRoot/bodyBone/body").GetComponent<SpriteRenderer>().sprite = nuggetBodyMissingArmGym;
			}
		}
		
		/// <summary>
		/// Counts ShovelHole calls from -1. The first call only reveals the hole and sets it to 0.
		/// The next two calls swap to hole sprites 0 and 1 and raise it to 2, the value
		/// CheckStopDigging waits for.
		/// </summary>
		private int mDigs = -1;

		/// <summary>
		/// Sets up this character for time t from saved flags in a fixed order: arm look, then
		/// haircut face, then a per-time switch. The switch places the character, picks a
		/// conversation id and enables the blood sprites left by earlier events. Times without a
		/// case get only the arm and face steps.
		/// </summary>
		public override void CheckStatus(TimeOfDay t)
		{
			// Sprite masks are turned on for the school yard scene before any other step.
			if (t == TimeOfDay.SchoolYardTime)
			{
				EnableSpriteMasks();
			}
			// A given arm takes priority over the missing-arm look. Otherwise the arm is removed
			// unless the character was already rescued or t is one of the three listed times,
			// which keep the normal sprite.
			if (EnvironmentController.Instance.ContainsFlag(Flag.FelixGaveNuggetArm))
			{
				GetArmEndDay();
			}
			else if (!(EnvironmentController.Instance.ContainsFlag(Flag.NuggetRescuedFromGrate) || t == TimeOfDay.SchoolYardTime || t == TimeOfDay.BedroomTime || t == TimeOfDay.EndOfWorldTime))
			{
				ApplyMissingArm();
			}

			// Runs after the arm step, so the Haircut face replaces the Bloody face that
			// ApplyMissingArm may have just set.
			if (EnvironmentController.Instance.ContainsFlag(Flag.TeacherCutNuggetHair))
			{
				SetFacialExpression(FacialExpression.Haircut);
			}

			switch (t)
			{
				case TimeOfDay.MorningTime:
					// Rescued branch: the character is seated in the dumb classroom, and the
					// morning conversation depends on whether the school yard part was finished
					// and on which class the player starts in.
					if (EnvironmentController.Instance.ContainsFlag(Flag.NuggetRescuedFromGrate))
					{
						EnvironmentController.Instance.SetCharacterRoom(transform, Room.DumbClassroom, new Vector3(0.56f, -0.66f));
						SetDirection(true);
						if (EnvironmentController.Instance.ContainsFlag(Flag.NuggetCompletedSchoolYard))
						{
							if (!EnvironmentController.Instance.ContainsFlag(Flag.StartInSmartClass))
							{
								SetCurrentConversation(50);
							}
							else
							{
								SetCurrentConversation(150);
							}
						}
						else if (EnvironmentController.Instance.ContainsFlag(Flag.StartInSmartClass))
						{
							// Smart-class start without the school yard: the character already
							// holds the spinner here. The toy chest moves to conversation 1 and
							// the spinner starts turning without going through WalkToToyChest.
							SetCurrentConversation(40);
						
							PickUpItem(GameObject.Find("FidgetSpinner"), delegate
							{
								//Not Dialogue, gets the toychest and unlocks the spinner.
								GameObject.Find("ToyChest").GetComponent<ObjectInteractable>().SetCurrentConversation(1);
								// Each 1-second linear loop adds 180 degrees of relative z
								// rotation, and -1 loops means it repeats with no end. The spinner
								// therefore turns at 180 degrees per second until its tween is
								// killed.
								GameObject.Find("FidgetSpinner").transform.DOLocalRotate(new Vector3(0, 0, 180), 1, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1).SetRelative(true);
							});
							
						}
						else
						{
							SetCurrentConversation(40);
						}
					}
					else
					{
						// Not rescued: this flag is what the later LunchTime, RecessTime and
						// SupportTime branches test before showing the blood trail.
						EnvironmentController.Instance.AddFlag(Flag.NuggetChewedArm);
						ApplyMissingArm();

						if (!EnvironmentController.Instance.ContainsFlag(Flag.StartInSmartClass))
						{
							// In the dumb-class start the character arrives later. Action 0 is
							// registered in both DumbClassroom and Downstairs, and EnterClass
							// removes the Downstairs one when it runs.
							EnvironmentController.Instance.GetRoomEventManager(Room.DumbClassroom).AddRoomAction(0, face, EnterClass);

							EnvironmentController.Instance.GetRoomEventManager(Room.Downstairs).AddRoomAction(0, face, EnterDownstairs);
						}
						else
						{
							
							// In the smart-class start the character is placed in the classroom at
							// once, holding the spinner, with the side-hall and classroom blood
							// paths already shown.
							EnvironmentController.Instance.SetCharacterRoom(transform, Room.DumbClassroom, new Vector3(0.56f, -0.66f));
							SetCurrentConversation(40);
							
							
							PickUpItem(GameObject.Find("FidgetSpinner"), delegate
							{
								//Not Dialogue, gets the toychest and unlocks the spinner.
								GameObject.Find("ToyChest").GetComponent<ObjectInteractable>().SetCurrentConversation(1);
								GameObject.Find("FidgetSpinner").transform.DOLocalRotate(new Vector3(0, 0, 180), 1, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1).SetRelative(true);
							});
							
							GameObject.Find("NuggetBloodSideToDumb").GetComponent<SpriteRenderer>().enabled = true;
							GameObject.Find("NuggetBloodPathDumbClass").GetComponent<SpriteRenderer>().enabled = true;
						}
						
					}

					break;
				case TimeOfDay.LunchTime:
					// Lunch placement is chosen by priority. Being chased out sends the character
					// to Recess first. A completed morning puts it in the cafeteria with a start
					// action for the lunch-lady talk. Only otherwise does it fall to the blood
					// trail or conversation 80.
					if (EnvironmentController.Instance.ContainsFlag(Flag.TeacherChasedNuggetOut))
					{
						EnvironmentController.Instance.SetCharacterRoom(transform, Room.Recess);
					}
					else if (EnvironmentController.Instance.ContainsFlag(Flag.NuggetCompletedMorningTime))
					{
						SetPosition(new Vector3(-0.941f,-0.277f));
						// StartTalkingToLunchLady points the camera at this character and opens
						// conversation 1 when the cafeteria starts.
						EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddStartAction(StartTalkingToLunchLady, true);
					}
					else
					{
						if (EnvironmentController.Instance.ContainsFlag(Flag.NuggetChewedArm))
						{
							GameObject.Find("NuggetBloodSideToDumb").GetComponent<SpriteRenderer>().enabled = true;
							GameObject.Find("NuggetDownstairsBloodLunch").GetComponent<SpriteRenderer>().enabled = true;
							GameObject.Find("NuggetBloodPathCafeteriaLunch").GetComponent<SpriteRenderer>().enabled = true;
						}
						else
						{
							SetCurrentConversation(80);
						}
					}

					break;
				case TimeOfDay.RecessTime:
					// Blood sprites build up across the day: recess shows the lunch trail plus the
					// recess pieces. The second cafeteria path and both recess-yard trails stay
					// hidden when the BuggsFoodFight flag is set.
					if (EnvironmentController.Instance.ContainsFlag(Flag.NuggetChewedArm))
					{
						GameObject.Find("NuggetBloodSideToDumb").GetComponent<SpriteRenderer>().enabled = true;
						GameObject.Find("NuggetDownstairsBloodLunch").GetComponent<SpriteRenderer>().enabled = true;
						GameObject.Find("NuggetBloodPathCafeteriaLunch").GetComponent<SpriteRenderer>().enabled = true;

						GameObject.Find("NuggetBloodPathCafeteriaRecess1").GetComponent<SpriteRenderer>().enabled = true;

						if (!EnvironmentController.Instance.ContainsFlag(Flag.BuggsFoodFight))
						{
							GameObject.Find("NuggetBloodPathCafeteriaRecess2").GetComponent<SpriteRenderer>().enabled = true;
							GameObject.Find("RecessBloodTrail1").GetComponent<SpriteRenderer>().enabled = true;
							GameObject.Find("RecessBloodTrail2").GetComponent<SpriteRenderer>().enabled = true;
						}

						GameObject.Find("NuggetBloodPathDumbClass").GetComponent<SpriteRenderer>().enabled = true;
						SetDirection(true);
					}

					// This if-chain is separate from the blood block above, so a chewed arm and
					// one of these outcomes can both apply; within the chain, the first matching
					// flag decides.
					if (EnvironmentController.Instance.ContainsFlag(Flag.NuggetCompletedLunchTime))
					{
						SetDirection(true);
					}
					else if (EnvironmentController.Instance.ContainsFlag(Flag.NuggetBangedHeadToDeath))
					{
						// Head-bang death: the character lies fallen at the cafeteria wall, the
						// head-bang blood is tinted dark red at full alpha, and turning is locked.
						EnvironmentController.Instance.SetCharacterRoom(transform, Room.Cafeteria, new Vector3(-2.395f, -1.076f));
						SetAnimatorTrigger("FallDown");
						GameObject.Find("NuggetBloodHeadBang").GetComponent<SpriteRenderer>().color = new Color(0.5f, 0f, 0f, 1f);
						SetFacialExpression(FacialExpression.HeadBang);
						dontTurnAround = true;

						SetCurrentConversation(70);
					}
					else if (EnvironmentController.Instance.ContainsFlag(Flag.CarlaStartedFoodFight) || EnvironmentController.Instance.ContainsFlag(Flag.BuggsFoodFight))
					{
						EnvironmentController.Instance.SetCharacterRoom(transform, Room.DumbClassroom, new Vector3(0.711f, -0.381f));
						SetFacialExpression(FacialExpression.FoodFight);
						SetCurrentConversation(120);
						SetDirection(true);
					}
					else if (EnvironmentController.Instance.ContainsFlag(Flag.BillyGaveNuggetDiggingEquipment))
					{
						// Hole

						ObjectInteractable oi = GameObject.Find("NuggetHole").GetComponent<ObjectInteractable>();
						// The hole becomes interactable and shows its sprite 1. The Recess start
						// action then replays the drop through DropNuggetsOnStart.
						oi.SetObjectStatus(true);
						oi.SwapSprites(1);

						SetPosition(new Vector3(-0.931f, -0.5f));
						
						EnvironmentController.Instance.GetRoomEventManager(Room.Recess).AddStartAction(DropNuggetsOnStart, true);
						SetCurrentConversation(40);
					}
					break;
				case TimeOfDay.SupportTime:
					if (EnvironmentController.Instance.ContainsFlag(Flag.NuggetBangedHeadToDeath))
					{
						// After the head-bang death the character stays in the scene but is moved
						// to y = 100, well outside the coordinates used elsewhere here.
						SetPosition(0, 100, 0);
					}
					// FelixStartedLunch is tested before the rescue flag, so conversation 50 wins
					// when both are set. The haircut check below overrides either one with
					// conversation 3.
					if (EnvironmentController.Instance.ContainsFlag(Flag.FelixStartedLunch))
					{
						SetCurrentConversation(50);
					}
					else if (EnvironmentController.Instance.ContainsFlag(Flag.NuggetRescuedFromGrate))
					{
						SetCurrentConversation(2);
					}

					// Support time repeats the recess blood set, minus
					// NuggetBloodPathCafeteriaRecess1, and adds the downstairs gym trail.
					if (EnvironmentController.Instance.ContainsFlag(Flag.NuggetChewedArm))
					{
						GameObject.Find("NuggetBloodSideToDumb").GetComponent<SpriteRenderer>().enabled = true;
						GameObject.Find("NuggetDownstairsBloodLunch").GetComponent<SpriteRenderer>().enabled = true;
						GameObject.Find("NuggetBloodPathCafeteriaLunch").GetComponent<SpriteRenderer>().enabled = true;

						if (!EnvironmentController.Instance.ContainsFlag(Flag.BuggsFoodFight))
						{
							GameObject.Find("NuggetBloodPathCafeteriaRecess2").GetComponent<SpriteRenderer>().enabled = true;
							GameObject.Find("RecessBloodTrail1").GetComponent<SpriteRenderer>().enabled = true;
							GameObject.Find("RecessBloodTrail2").GetComponent<SpriteRenderer>().enabled = true;
						}

						GameObject.Find("NuggetBloodPathDumbClass").GetComponent<SpriteRenderer>().enabled = true;
						GameObject.Find("NuggetDownstairsBloodGym").GetComponent<SpriteRenderer>().enabled = true;
					}

					if (EnvironmentController.Instance.ContainsFlag(Flag.TeacherCutNuggetHair))
					{
						SetCurrentConversation(3);
					}
					
					break;
			}
		}

		/// <summary>
		/// Sets every child sprite to sorting order -20 so the character draws behind the grate. It
		/// also sets overrideMovementCode and turns off the collider. Nothing happens once
		/// EndOfTheWorld is set.
		/// </summary>
		public void HideBehindGrate()
		{
			if (!EnvironmentController.Instance.ContainsFlag(Flag.EndOfTheWorld))
			{
				foreach (var spriteRenderer in GetComponentsInChildren<SpriteRenderer>())
				{
					spriteRenderer.sortingOrder = -20;
				}

				overrideMovementCode = true;
			
				SetCollider(false);
			}
		}

		/// <summary>
		/// Reverses HideBehindGrate: child sprites go back to order 0, except the one named
		/// ExclamationSprite, which keeps its current order, and the collider is turned back on.
		/// </summary>
		public void RestoreNormalSortingOrder()
		{
			foreach (var spriteRenderer in GetComponentsInChildren<SpriteRenderer>())
			{
				if (spriteRenderer.transform.name != "ExclamationSprite")
				{
					spriteRenderer.sortingOrder = 0;
				}
			}

			SetCollider(true);
		}
		
		/// <summary>
		/// Rescue scene. The rescue flag is added first, so later CheckStatus calls and the
		/// WalkPath trail checks see it. The grate is disabled and the character rises to local y
		/// 0.06 over 0.5 seconds. Only after that tween completes are sorting restored, the mask
		/// dropped and the walk started that ends in conversation 50.
		/// </summary>
		private void FreeNugget()
		{
			player.SetPlayerState(PlayerState.AnimState);
			overrideMovementCode = false;
			EnvironmentController.Instance.AddFlag(Flag.NuggetRescuedFromGrate);
			GameObject.Find("NuggetGrate").GetComponent<ObjectInteractable>().SetObjectStatus(false);
			transform.DOLocalMoveY(0.06f, 0.5f).SetEase(Ease.Linear).OnComplete(delegate
			{
				RestoreNormalSortingOrder();
				GameObject.Find("NuggetSpriteMask").GetComponent<SpriteMask>().enabled = false;
				WalkToPoint(new Vector3(1.747f, -0.118f, -0.17f), .5f, delegate
				{
					Interact(50);
				});
			});
		}

		/// <summary>
		/// Same lift and walk as FreeNugget, but the grate object is not touched. Conversation 60
		/// is set as soon as the walk starts instead of being opened when it ends.
		/// </summary>
		public void FreeNuggetNoTalk()
		{
			player.SetPlayerState(PlayerState.AnimState);
			overrideMovementCode = false;
			EnvironmentController.Instance.AddFlag(Flag.NuggetRescuedFromGrate);
			transform.DOLocalMoveY(0.06f, 0.5f).SetEase(Ease.Linear).OnComplete(delegate
			{
				RestoreNormalSortingOrder();
				GameObject.Find("NuggetSpriteMask").GetComponent<SpriteMask>().enabled = false;
				WalkToPoint(new Vector3(1.747f, -0.118f, -0.17f), .5f);
				SetCurrentConversation(60);
			});
		}

		private void StartFollowPlayerSY()
		{
			// Starts following the player and moves the NPC looked up as "Bob" to conversation
			// 150.
			StartFollowingPlayer();
			GetNPC("Bob").SetCurrentConversation(150);
		}

		private void GiveNuggetFlower()
		{
			EnvironmentController.Instance.UseItem(Item.BlueFlower);
		}

		private void WalkToFlower()
		{
			// Stops following, walks straight to the flower and takes it by name, then disables
			// the flower object. StartWaitToInteract(1, 30) runs only after the pickup callback.
			StopFollowingPlayer();
			player.SetPlayerState(PlayerState.AnimState);
			WalkStraightLine(new Vector3(-2.143f, -0.27f), 0, delegate
			{
				PickUpItem("NullFlower", delegate
				{
					GameObject.Find("Flower").GetComponent<ObjectInteractable>().SetObjectStatus(false);
					StartWaitToInteract(1,30);
				});
			});
		}

		private void NuggetReturnToSY()
		{
			// When the straight walk ends, the character is moved into the SchoolYard room at a
			// fixed point and given conversation 35, and the player gets control back.
			player.SetPlayerState(PlayerState.AnimState);
			WalkStraightLine(new Vector3(-2.685f, -0.86f), 0, delegate
			{
				EnvironmentController.Instance.SetCharacterRoom(transform, Room.SchoolYard, new Vector3(2.17f,-0.265f));
				SetCurrentConversation(35);
				player.SetPlayerState(PlayerState.WalkState);
			});
		}

		private void TakeBlueFlower()
		{
			EnvironmentController.Instance.UseItem(Item.BlueFlower);
		}

		private void TakeFriendshipBracelet()
		{
			EnvironmentController.Instance.UseItem(Item.FriendshipBracelet);
		}

		public void EnterClass()
		{
			// Removing the Downstairs action registered in the morning branch of CheckStatus keeps
			// EnterDownstairs from also firing after the character has entered class this way.
			EnvironmentController.Instance.GetRoomEventManager(Room.Downstairs).RemoveRoomAction(0, EnterDownstairs);

			SetDirection(true);
			EnvironmentController.Instance.SetCharacterRoom(transform, Room.DumbClassroom);
			SetPosition(new Vector3(-1.931f, -1.318f));
			// Conversation 0 is the default arrival talk; 110 replaces it when TeacherSnapped is
			// set.
			int conv = 0;
			// Camera and player stay held on this character until the walk callback opens the
			// conversation.
			SetCameraTarget();
			player.SetPlayerState(PlayerState.AnimState);
			
			if (EnvironmentController.Instance.ContainsFlag(Flag.TeacherSnapped))
			{
				conv = 110;
			}
			WalkToPoint(new Vector3(0.1f, -0.83f), 0, delegate
			{
				
				Interact(conv);
				SetDirection(true);
			});
		}
		
		private void WalkToPlayerMorningTime()
		{
			// Opens conversation 21 once the character has reached the player.
			WalkToPlayer(delegate
			{
				Interact(21);
			});
		}

		private void WalkToToyChest()
		{
			// Walks to the toy chest. If the player has not taken the spinner, the character takes
			// it, spins it and walks back to the desk point before giving back control and camera.
			// Otherwise conversation 41 opens at the chest and control stays with that
			// conversation.
			player.SetPlayerState(PlayerState.AnimState);
			WalkToPoint(new Vector3(-1.226f, -0.616f), 1, delegate
			{
				if (!EnvironmentController.Instance.ContainsFlag(Flag.TookFidgeter))
				{
					GameObject.Find("ToyChest").GetComponent<ObjectInteractable>().SetCurrentConversation(1);
					PickUpItem(GameObject.Find("FidgetSpinner"), delegate
					{
						GameObject.Find("FidgetSpinner").transform.DOLocalRotate(new Vector3(0, 0, 180), 1, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1).SetRelative(true);
						WalkToPoint(new Vector3(0.56f, -0.63f), 1, delegate
						{
							player.SetPlayerState(PlayerState.WalkState);
							ClearCameraTarget();
						});
					});
				}
				else
				{
					Interact(41);
				}
			});
		}

		private void WalkToDesk()
		{
			// Returns to the same desk point that WalkToToyChest uses, then sets conversation 42
			// and releases the player and camera.
			player.SetPlayerState(PlayerState.AnimState);
			WalkToPoint(new Vector3(0.56f, -0.63f), 1, delegate
			{
				SetCurrentConversation(42);
				player.SetPlayerState(PlayerState.WalkState);
				ClearCameraTarget();
			});
		}
		
		private void GiveSpinner()
		{
			// UseItem and UnlockMonstermon run as soon as PickUpItem returns, not from its
			// callback; only the spin tween waits for the pickup to finish.
			PickUpItem(GameObject.Find("FidgetSpinner"), delegate
			{
				GameObject.Find("FidgetSpinner").transform.DOLocalRotate(new Vector3(0, 0, 180), 1, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1).SetRelative(true);
			});
			EnvironmentController.Instance.UseItem(Item.FidgetSpinner);
			EnvironmentController.Instance.UnlockMonstermon(31);
		}

		private void NuggetDistractTeacher()
		{
			player.SetPlayerState(PlayerState.AnimState);
			// The teacher's local position is read once, when the walk starts; later teacher
			// movement does not change the target.
			WalkNearPoint(GetNPC("Teacher").transform.localPosition, 0.2f, 0, delegate
			{
				Interact(55);
				SetDirection(true);
			});
		}

		private void LeadTeacherOut()
		{
			// The camera follows the teacher while it walks out, and TeacherSearchingForPills is
			// added before the walk begins. Stevie's classroom action at index 4 is removed by
			// passing that object's EnterDumbClass method.
			player.SetPlayerState(PlayerState.AnimState);
			
			GetNPC("Teacher").SetCameraTarget();
			EnvironmentController.Instance.GetRoomEventManager(Room.DumbClassroom).RemoveRoomAction(4, FindObjectOfType<Stevie>().EnterDumbClass);
			EnvironmentController.Instance.AddFlag(Flag.TeacherSearchingForPills);
			GetNPC("Teacher").WalkToPoint(new Vector3(-1.927f, -1.2f, -0.0127f), 2, delegate
			{
				
				// On the teacher's arrival: the teacher is moved into the Downstairs room, Stevie
				// is repositioned and its trigger disabled, a Downstairs start action is queued
				// for the next step, and the Janitor moves to conversation 70.
				ClearCameraTarget();
				EnvironmentController.Instance.SetCharacterRoom(GetNPC("Teacher").transform, Room.Downstairs, new Vector3(2.3f, -0.5f, 0));
				
				GetNPC("Stevie").SetPosition(new Vector3(1.3f, -0.5f, 0));
				GameObject.Find("StevieTrigger").GetComponent<BoxCollider2D>().enabled = false;

				EnvironmentController.Instance.GetRoomEventManager(Room.Downstairs).AddStartAction(RunTeacherGoToSideYard);
				
				GetNPC("Janitor").SetCurrentConversation(70);
			
				WalkToPlayer(delegate
				{
					
					Interact(65);


				});
			});
		}

		private void RunTeacherGoToSideYard()
		{
			// Runs once: after starting the teacher's conversation 0 it removes itself from the
			// Downstairs start actions. It then chains SetInteractHallMonitor onto the Upstairs
			// start, so the hall monitor scene begins when Upstairs next starts.
			GetNPC("Teacher").Interact(0);
			
			EnvironmentController.Instance.GetRoomEventManager(Room.Downstairs).RemoveStartAction(RunTeacherGoToSideYard);
			EnvironmentController.Instance.GetRoomEventManager(Room.Upstairs).AddStartAction(SetInteractHallMonitor);
		}

		private void SetInteractHallMonitor()
		{
			GetNPC("HallMonitor").Interact(50);
		}

		private void GoToLunch()
		{
			EnvironmentController.Instance.FadeOutScene(TimeOfDay.LunchTime);
		}

		public void ReturnToDumbClass()
		{

			// Uses the Shovel item first. The start action is registered before the fade, so
			// conversation 100 runs when the classroom starts. The fade callback places the player
			// and this character side by side and clears the follower.
			EnvironmentController.Instance.UseItem(Item.Shovel);
			
			EnvironmentController.Instance.GetRoomEventManager(Room.DumbClassroom).AddStartAction(() => Interact(100));
			EnvironmentController.Instance.FadeOutRoom(Room.DumbClassroom, delegate
			{
				player.transform.localPosition = new Vector3(-0.259f, -0.5f, -0.00655f);
				EnvironmentController.Instance.ClearFollower();
				EnvironmentController.Instance.SetCharacterRoom(transform, Room.DumbClassroom, new Vector3(-0.4f, -0.5f, -0.00655f));
			});
		}

		private void NuggetEnterStall()
		{
			// The stall collider is off while the character walks into the stall, and is turned
			// back on after the stall sprite is swapped.
			GameObject.Find("BoysStall2").GetComponent<BoxCollider2D>().enabled = false;
			WalkToPoint(new Vector3(-1.12f,-0.296f,-0.0034f), 2, delegate
			{
				GameObject.Find("BoysStall2").GetComponent<ObjectInteractable>().SwapSprites();
				GameObject.Find("BoysStall2").GetComponent<BoxCollider2D>().enabled = true;
			});
		}

		public void EnterDownstairs()
		{
			//Fidgter prerequisite
			GameObject.Find("ToyChest").GetComponent<ObjectInteractable>().SetCurrentConversation(1);
			
			// Room action for the Downstairs route: the character is placed at the stairs and
			// opens conversation 0.
			SetPosition(new Vector3(2.42f, -0.495f));
			Interact(0);
		}

		private void WalkToClassroom()
		{
			// After the walk the player returns to DialogueState if a dialogue is still running
			// and to OptionState otherwise, matching the state to what the UI is showing.
			player.SetPlayerState(PlayerState.AnimState);
			WalkToPoint(new Vector3(1.98f, 0, 0), 2, delegate
			{
				if (UI.dialogueRunning)
					player.SetPlayerState(PlayerState.DialogueState);
				else
					player.SetPlayerState(PlayerState.OptionState);
			});
		}

		private void EnterClassroomFromDownstairs()
		{
			// Puts the character in the classroom holding the spinner. The classroom blood path
			// and the spinning start only in the pickup callback, together with conversation 40.
			EnvironmentController.Instance.SetCharacterRoom(transform, Room.DumbClassroom);
			SetPosition(new Vector3(0.56f, -0.63f, -0.69f));
			
			PickUpItem(GameObject.Find("FidgetSpinner"), delegate 
			{
				GameObject.Find("NuggetBloodPathDumbClass").GetComponent<SpriteRenderer>().enabled = true;
				GameObject.Find("FidgetSpinner").transform.DOLocalRotate(new Vector3(0, 0, 180), 1, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1).SetRelative(true);
				SetCurrentConversation(40);	
			});
			
		}
		
		private void DigHoleInCafeteria()
		{
			// Uses the JackHammer item before walking. At the dig spot the jackhammer is shown,
			// scaled to 1 over 0.5 seconds and parented to NuggetRoot so it moves with the
			// character. RunJackHammer then takes over.
			player.SetPlayerState(PlayerState.AnimState);
			SetCameraTarget();
			EnvironmentController.Instance.UseItem(Item.JackHammer);
			WalkToPoint(new Vector3(-0.661f, -0.911f), 0, delegate
			{
				HideShadow();
				GameObject jackhammer = GameObject.Find("JackHammerObject");
				jackhammer.GetComponent<SpriteRenderer>().enabled = true;
				jackhammer.transform.DOScale(1, 0.5f);
				jackhammer.transform.SetParent(transform.Find("NuggetRoot"));
				EnableSpriteMasks();
				GameObject.Find("NuggetHoleMaskCafeteria").GetComponent<SpriteMask>().enabled = true;

				StartCoroutine(RunJackHammer(jackhammer.transform));
			});
		}

		/// <summary>
		/// Timed dig sequence. The waits are 1 + 2 + 2 + 2 = 7 seconds until the hammer stops, then
		/// 1 + 1.25 + 1.25 + 1 more, so the move to the Lounge comes 11.5 seconds in. The walks
		/// inside are started without being awaited, so the waits set the pacing, and changing one
		/// shifts every later step.
		/// </summary>
		private IEnumerator RunJackHammer(Transform x)
		{
			// The cafeteria hole is fetched once. It becomes active, then its sprite steps from 0
			// to 1 as the character sinks.
			ObjectInteractable ch = GameObject.Find("NuggetHoleCafeteria").GetComponent<ObjectInteractable>();
			yield return new WaitForSeconds(1f);
			SetAnimatorBool("JackHammering", true);
			GameObject.Find("JackHammerParticles").GetComponent<ParticleSystem>().Play();
			AudioController.instance.PlaySoundLoop("JackHammer");
			ch.SetObjectStatus(true);
			yield return new WaitForSeconds(2f);
			ch.SwapSprites(0);
			WalkToY(-0.951f, 0.25f);
			yield return new WaitForSeconds(2f);
			ch.SwapSprites(1);
			WalkToY(-1.698f, 2f);
			yield return new WaitForSeconds(2f);
			AudioController.instance.StopSound("JackHammer");
			GameObject.Find("JackHammerParticles").GetComponent<ParticleSystem>().Stop();
			GameObject.Find("NuggetCafeteriaCounterMask").GetComponent<SpriteMask>().enabled = true;
			SetAnimatorBool("JackHammering", false);
			// The jackhammer is detached and left where it is before the character is placed at
			// (-0.055, -0.02) and rises.
			x.SetParent(null);
			overrideMovementCode = true;
			SetPosition(new Vector3(-0.055f, -0.02f));
			
			WalkToY(0.124f, 1f);
			yield return new WaitForSeconds(1f);
			overrideMovementCode = false;
			WalkToPoint(new Vector3(-0.409f, 0.124f), 1, delegate
			{
				GameObject.Find("NuggetBox").GetComponent<ObjectInteractable>().SetObjectStatus(false);
			});
			yield return new WaitForSeconds(1.25f);
			WalkToPoint(new Vector3(-0.055f, 0.124f), 1);
			yield return new WaitForSeconds(1.25f);
			// In this sequence overrideMovementCode is true around the WalkToY moves and false
			// around the WalkToPoint moves.
			overrideMovementCode = true;
			ClearCameraTarget();
			WalkToY(-0.055f, 1f);
			yield return new WaitForSeconds(1f);
			GameObject.Find("NuggetHoleMaskCafeteria").GetComponent<SpriteMask>().enabled = false;
			// Only the character changes room, to the Lounge. The science teacher is placed there
			// angry, with conversation 18, for when the Lounge is entered.
			EnvironmentController.Instance.SetCharacterRoom(transform, Room.Lounge, new Vector3(-0.113f, -0.152f));
			GetNPC("ScienceTeacher").SetPosition(new Vector3(0.167f, -0.152f));
			GetNPC("ScienceTeacher").SetFacialExpression(FacialExpression.Angry);
			GetNPC("ScienceTeacher").SetCurrentConversation(18);
			// The Lounge start actions are cleared twice and StartLounge added after each clear,
			// and the cafeteria room actions at index 2 are removed. The Lounge ends with one
			// start action, the wrapped StartLounge.
			EnvironmentController.Instance.GetRoomEventManager(Room.Lounge).RemoveAllStartActions();
			EnvironmentController.Instance.GetRoomEventManager(Room.Lounge).AddStartAction(StartLounge);
			player.SetPlayerState(PlayerState.WalkState);

			GameObject.Find("NuggetHoleLounge").GetComponent<ObjectInteractable>().SetObjectStatus(true);
			GameObject.Find("MicrowaveWindowLit").GetComponent<SpriteRenderer>().enabled = true;
			
			GetNPC("ScienceTeacher").SetFacialExpression(FacialExpression.Angry, "Angry");
			
			EnvironmentController.Instance.GetRoomEventManager(Room.Lounge).RemoveAllStartActions();
			EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).RemoveAllRoomActions(2);
			EnvironmentController.Instance.GetRoomEventManager(Room.Lounge).AddStartAction(delegate() { StartLounge(); }, true);
			
			// Next-room actions: entering the Lounge runs KickNuggetOutOfLounge. Entering the
			// Cafeteria runs ReturnFromLounge, with ReturnFromLoungeInActive as its second
			// callback.
			EnvironmentController.Instance.GetRoomEventManager(Room.Lounge).AddNextRoomAction(GetNPC("ScienceTeacher").face, KickNuggetOutOfLounge);
			EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddNextRoomAction(GetNPC("Nugget").face,ReturnFromLounge, ReturnFromLoungeInActive );
		}

		private void ReturnFromLounge()
		{
			// Moves the character from the Lounge back into the Cafeteria and walks it to
			// pStartPos. The NPC "Billy" then goes through two straight walks and a walk to the
			// player before opening conversation 40.
			EnvironmentController.Instance.SetCharacterRoom(transform, Room.Cafeteria, Room.Lounge);
			overrideMovementCode = false;
			SetCameraTarget();
			player.SetPlayerState(PlayerState.AnimState);
			WalkToPoint(pStartPos, 0, delegate
			{
				ClearCameraTarget();
				GetNPC("Billy").WalkStraightLine(new Vector3(2.35f, 0.118f), .5f, delegate
				{
					GetNPC("Billy").WalkStraightLine(new Vector3(1.595f, -0.012f), .5f, delegate
					{
						GetNPC("Billy").SetCameraTarget();
						GetNPC("Billy").DisableSpriteMasks();
						GetNPC("Billy").WalkToPlayer(0, 0.2f, delegate
						{
							GetNPC("Billy").Interact(40);
							
						});
					});

				});
			});
		}
		
		private void ReturnFromLoungeInActive()
		{
			// Second callback of the cafeteria next-room action. Unless the current room is the
			// Lounge it only prints a message; in the Lounge it runs Billy's
			// BillyLoungeHoleInactive.
			if (EnvironmentController.currentRoom != Room.Lounge)
			{
				print("didn't go to lounge fail case");
				return;
			}
			FindObjectOfType<Billy>().BillyLoungeHoleInactive();
		}

		private void StartLounge()
		{
			// Holds the camera and player on this character, then calls StartWaitToInteract(1f,
			// 0).
			SetCameraTarget();
			player.SetPlayerState(PlayerState.AnimState);
			StartWaitToInteract( 1f, 0);
		}

		private void KickNuggetOutOfLounge()
		{
			// Locks the science teacher's facing, turns off the lit microwave window that
			// RunJackHammer enabled and plays the microwave-end sound, then calls
			// StartWaitToInteract(1f, 4) with the camera on this character.
			GetNPC("ScienceTeacher").dontTurnAround = true;
			
			overrideMovementCode = false;
			GameObject.Find("MicrowaveWindowLit").GetComponent<SpriteRenderer>().enabled = false;
			AudioController.instance.PlaySound("MicrowaveEnd");
			player.SetPlayerState(PlayerState.AnimState);
			
			StartWaitToInteract( 1f, 4);
			SetCameraTarget();
		}

		private void NuggetLeaveLounge()
		{
			// Releases the facing lock set in KickNuggetOutOfLounge. After the walk the character
			// returns to the cafeteria at pStartPos, and the science teacher walks to the player
			// for conversation 16.
			GetNPC("ScienceTeacher").dontTurnAround = false;
			
			player.SetPlayerState(PlayerState.AnimState);
			WalkToPoint(new Vector3(-1.773f, -1.167f), 0, delegate
			{
				EnvironmentController.Instance.SetCharacterRoom(transform, Room.Cafeteria, pStartPos);
				GetNPC("ScienceTeacher").WalkToPlayer(delegate
				{
					ClearCameraTarget();
					GetNPC("ScienceTeacher").Interact(16);
				});
			});
		}

		private void StartTalkingToLunchLady()
		{
			// Points the camera at this transform directly through the scene's CameraController
			// instead of calling SetCameraTarget.
			FindObjectOfType<CameraController>().SetTargetNPC(transform);
			Interact(1);
		}

		private void NuggetGetBurger()
		{
			// The Burger1Taken flag is added before the walk starts. The burger sprite is hidden
			// only in the pickup callback, just before conversation 10.
			EnvironmentController.Instance.AddFlag(Flag.Burger1Taken);
			player.SetPlayerState(PlayerState.AnimState);
			WalkToPoint(new Vector3(-0.55f, -0.268f), 0, delegate
			{
				PickUpItem("EmptyObject", delegate
				{
					GameObject.Find("Burger1").GetComponent<SpriteRenderer>().enabled = false;
					Interact(10);
				});
			});
		}

		private void WalkToTable()
		{
			// Conversation 20 is set before the walk, so the next talk with the character at the
			// table starts there. At the end the camera is handed back to the player.
			SetCurrentConversation(20);
			player.SetPlayerState(PlayerState.AnimState);
			WalkToPoint(new Vector3(-0.783f, -0.93f), 1, delegate
			{
				player.SetPlayerState(PlayerState.WalkState);
				FindObjectOfType<CameraController>().SetPlayer();
			});
		}
		
		private void UseNuggetBox()
		{
			EnvironmentController.Instance.UseItem(Item.NuggetBox);
		}

		private void RunToWall()
		{
			// Two cafeteria room actions are registered before the walk. Index 3 shows the
			// head-bang blood, passing the same method as both callbacks. Index 4 runs
			// DieFromHeadBang, or DieFromHeadBangInactive as its second callback. The banging
			// animation starts only when the wall point is reached.
			EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddRoomAction(
				3,
				 null,
				 ShowHeadBangBlood, ShowHeadBangBlood
				 
			 );
			
			EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddRoomAction(
				4,
				null,
				DieFromHeadBang,
				DieFromHeadBangInactive,
				0
				);
			
			WalkToPoint(new Vector3(-2.42f, -1.076f), 1, delegate
			{
				dontTurnAround = true;
				
				SetAnimatorBool("IsBangingHead", true);
			});
		}

		private void StopHeadBang()
		{
			// Clears the facing lock and the banging animation and turns the character toward the
			// player; GiveWarmNuggets ends the scene this way.
			dontTurnAround = false;
			FacePlayer();

			SetAnimatorBool("IsBangingHead", false);
		}

		private void DieFromHeadBang()
		{
			// Skipped once NuggetCompletedLunchTime is set. Otherwise the banging stops, the fall
			// plays, and NuggetBangedHeadToDeath is added; the RecessTime and SupportTime branches
			// of CheckStatus read that flag.
			if (!EnvironmentController.Instance.ContainsFlag(Flag.NuggetCompletedLunchTime))
			{
				SetAnimatorBool("IsBangingHead", false);
				SetAnimatorTrigger("FallDown");
				EnvironmentController.Instance.AddFlag(Flag.NuggetBangedHeadToDeath);
			}
		}
		
		private void DieFromHeadBangInactive()
		{
			// Same guard and flag as DieFromHeadBang, with no animator changes.
			if (!EnvironmentController.Instance.ContainsFlag(Flag.NuggetCompletedLunchTime))
			{
				EnvironmentController.Instance.AddFlag(Flag.NuggetBangedHeadToDeath);
			}
		}

		private void GetNuggetBoxBack()
		{
			
			EnvironmentController.Instance.GetItem(Item.NuggetBox);
		}

		private void ResumeHeadBanging()
		{
			// Reverses StopHeadBang: the character faces SetDirection(false), turning is locked
			// again and the banging animation resumes.
			SetDirection(false);
			dontTurnAround = true;
			SetAnimatorBool("IsBangingHead", true);
		}

		private void GiveWarmNuggets()
		{
			StopHeadBang();
		}
		
		private void ShowHeadBangBlood()
		{
			// The flag and face are set at once, while the blood sprite fades to alpha 1 over 0.5
			// seconds.
			EnvironmentController.Instance.AddFlag(Flag.NuggetBangingHeadBlood);
			SetFacialExpression(FacialExpression.HeadBang);
			GameObject.Find("NuggetBloodHeadBang").GetComponent<SpriteRenderer>().DOFade(1,0.5f);
		}

		private void FelixWalkToPrivateConversation()
		{
			FindObjectOfType<Felix>().FelixWalkToPrivateConversation();
		}

		private void UnlockZombie()
		{
			EnvironmentController.Instance.UnlockMonstermon(16);
		}
		
		private void CheckEnterNuggetCave()
		{
			// In Recess the character opens its current conversation with Interact(); in any other
			// room the player jumps into the hole.
			if (GetCurrentRoom() == Room.Recess)
			{
				Interact();
			}
			else
			{
				PlayerJumpInHole();
			}
		}

		private void BuryNugget()
		{
			// Makes the burial nuggets interactable and unlocks full outfit 1.
			GameObject.Find("NuggetBurialNuggets").GetComponent<ObjectInteractable>().SetObjectStatus(true);
			EnvironmentController.Instance.UnlockFullOutfit(1);
		}

		private void StartGetRidOfOzzy()
		{
			GetNPC("Ozzy").SetCurrentConversation(5);
			GetNPC("Ozzy").dontTurnAround = false;
		}

		private void GiveShovel()
		{
			EnvironmentController.Instance.UseItem(Item.Shovel);
		}
		
		public void DigNuggetCave()
		{
			// Attaches the shovel sprite at a fixed offset with a 283 degree z rotation and walks
			// to the dig point. It then starts the digging animation and sets conversation 5;
			// ShovelHole and CheckStopDigging advance the hole from there.
			player.SetPlayerState(PlayerState.AnimState);
			
			AttachItem(GameObject.Find("ShovelSprite"), new Vector3(0.06f, -0.031f, 0), new Vector3(0,0,283));
			WalkToPoint(new Vector3(-0.72f, -0.65f), .5f, delegate
			{
				SetDirection(false);
				SetAnimatorBool("IsDigging", true);
				SetCurrentConversation(5);
			});
		}
		
		public void ShovelHole()
		{
			// Trace: at -1 the hole renderer is enabled and mDigs becomes 0; at 0 sprite 0 is
			// shown and it becomes 1; at 1 sprite 1 is shown and it becomes 2.
			if (mDigs == -1)
			{
				GameObject.Find("NuggetHole").GetComponent<SpriteRenderer>().enabled = true;
			}
			else
			{
				GameObject.Find("NuggetHole").GetComponent<ObjectInteractable>().SwapSprites(mDigs);
			}
			
			mDigs++;
		}

		public void CheckStopDigging()
		{
			// Acts only when mDigs is exactly 2, that is after three ShovelHole calls. It enables
			// the hole collider, stops digging and hides the shovel at once, and gives control
			// back when the short walk ends.
			if (mDigs == 2)
			{
				GameObject.Find("NuggetHole").GetComponent<Collider2D>().enabled = true;
				SetAnimatorBool("IsDigging", false);
				WalkToPoint(new Vector3(-0.92f, -0.527f), 0.5f, delegate
				{
					player.SetPlayerState(PlayerState.WalkState);
				});
				GameObject.Find("ShovelSprite").GetComponent<SpriteRenderer>().enabled = false;
			}
		}

		private void DropNuggets()
		{
			// Uses the nugget box and records NuggetDroppedNuggets, which JumpedIntoHole requires
			// before the cave can be entered. StartWaitToInteract(3.5f, 6) and the 4-second
			// WaitForNuggetDrops start together, so the mask turns off half a second after that
			// delay.
			EnvironmentController.Instance.UseItem(Item.NuggetBox);
			EnvironmentController.Instance.AddFlag(Flag.NuggetDroppedNuggets);
			player.SetPlayerState(PlayerState.AnimState);
			GameObject.Find("NuggetHoleMask").GetComponent<SpriteMask>().enabled = true;
			GameObject.Find("NuggetParticles").GetComponent<ParticleSystem>().Play();
			StartWaitToInteract(3.5f, 6);
			StartCoroutine(WaitForNuggetDrops());
		}

		private IEnumerator WaitForNuggetDrops()
		{
			yield return new WaitForSeconds(4);
			GameObject.Find("NuggetHoleMask").GetComponent<SpriteMask>().enabled = false;
		}

		private void DropNuggetsOnStart()
		{
			// Variant run from the Recess start action set in CheckStatus. No item is used, the
			// camera and player are released after 2 seconds, and the mask turns off 2 seconds
			// after that.
			SetCameraTarget();
			EnvironmentController.Instance.AddFlag(Flag.NuggetDroppedNuggets);
			player.SetPlayerState(PlayerState.AnimState);
			GameObject.Find("NuggetHoleMask").GetComponent<SpriteMask>().enabled = true;
			GameObject.Find("NuggetParticles").GetComponent<ParticleSystem>().Play();
			StartCoroutine(WaitForNuggetDropsOnStart());
		}

		private IEnumerator WaitForNuggetDropsOnStart()
		{
			yield return new WaitForSeconds(2);
			ClearCameraTarget();
			player.SetPlayerState(PlayerState.WalkState);
			yield return new WaitForSeconds(2);
			GameObject.Find("NuggetHoleMask").GetComponent<SpriteMask>().enabled = false;
		}
		
		// Nugget Cave

		private void PlayerJumpInHole()
		{
			// Walks the player to the hole with the jump animation, masks the player's sprite and
			// slides it to local y -1.53 over 1.75 seconds while JumpedIntoHole decides what
			// follows.
			player.SetPlayerState(PlayerState.AnimState);
			player.SetAnimatorBool("IsJumping", true);
			player.WalkToPoint(new Vector3(-0.943f, -0.68f), 0.25f, delegate
			{
				player.SetSpriteMasking(true);
				GameObject.Find("NuggetHoleMask").GetComponent<SpriteMask>().enabled = true;
				player.transform.DOLocalMoveY(-1.53f, 1.75f);
				StartCoroutine(JumpedIntoHole());
			});
		}

		private IEnumerator JumpedIntoHole()
		{
			// The fade to NuggetCave starts only when NuggetDroppedNuggets is set, 1 second after
			// the jump. The character is placed in the cave and the player's masking is turned off
			// inside the fade callback. The jump reset and AddNuggetCaveEvents run right after
			// FadeOutRoom is called. Without the flag the coroutine only waits 4 seconds.
			if (EnvironmentController.Instance.ContainsFlag(Flag.NuggetDroppedNuggets))
			{
				yield return new WaitForSeconds(1);

				EnvironmentController.Instance.FadeOutRoom(Room.NuggetCave, delegate
				{
					EnvironmentController.Instance.SetCharacterRoom(transform, Room.NuggetCave, new Vector3(-0.153f, -0.337f));
					player.SetSpriteMasking(false);
				});
				player.SetAnimatorBool("IsJumping", false);
				// Sets events
				AddNuggetCaveEvents();
			}
			else
			{
				yield return new WaitForSeconds(4);
			}
		}

		private void GiveTenders()
		{
			EnvironmentController.Instance.UnlockFullOutfit(20);
			EnvironmentController.Instance.UseItem(Item.Tenders);
			SetAnimatorTrigger("HoldCat");
			GameObject.Find("Tenders").GetComponent<SpriteRenderer>().enabled = true;
		}

		private void GetTunaCard()
		{
			EnvironmentController.Instance.UnlockMonstermon(3);
			// The achievement check reads saveFile.GotAllCats after UnlockMonstermon(3) has run.
			if (EnvironmentController.Instance.saveFile.GotAllCats())
			{
				SteamScript.UnlockAchievement("AllCats");
			}
		}

		public void AddNuggetCaveEvents()
		{
			// Guarded by NuggetAddedCaveEvents, so repeated entries do not register the cave
			// actions again. The end-of-cave room action is registered only when
			// BillyKilledApplegate is unset.
			if (!EnvironmentController.Instance.ContainsFlag(Flag.NuggetAddedCaveEvents))
			{
				EnvironmentController.Instance.GetRoomEventManager(Room.NuggetCave).AddStartAction(StartNuggetCave, true);
				if (!EnvironmentController.Instance.ContainsFlag(Flag.BillyKilledApplegate))
				{
					EnvironmentController.Instance.GetRoomEventManager(Room.NuggetCave).AddRoomAction(4, face, EndNuggetCave);
				}

				EnvironmentController.Instance.AddFlag(Flag.NuggetAddedCaveEvents);
			}
		}

		public void StartNuggetCave()
		{
			// Picks conversation 20 or 0 from the same BillyKilledApplegate flag that
			// AddNuggetCaveEvents tests.
			if (EnvironmentController.Instance.ContainsFlag(Flag.BillyKilledApplegate))
			{
				Interact(20);
			}
			else
			{
				Interact(0);
			}
		}

		public void EndNuggetCave()
		{
			// Holds the player, rings the bell, then calls StartWaitToInteract(1, 10).
			player.SetPlayerState(PlayerState.AnimState);
			AudioController.instance.PlaySound("Bell");
			StartWaitToInteract(1, 10);
		}

		private void LeaveNuggetCave()
		{
			EnvironmentController.Instance.FadeOutRoom(Room.Recess);
		}
		
		private void GoToGym()
		{
			EnvironmentController.Instance.FadeOutScene(TimeOfDay.SupportTime);
		}
		
		private void GoToScience()
		{
			// Unlike GoToGym, this records PaidLabFee before fading to the same SupportTime scene.
			EnvironmentController.Instance.AddFlag(Flag.PaidLabFee);
			EnvironmentController.Instance.FadeOutScene(TimeOfDay.SupportTime);
		}

		private void CarlaThrowDodgeballAtPlayer()
		{
			// The throw is aimed 0.08 above the player's local position. The middle ball's
			// collider is turned off in the hit callback before HeadFlyOff(12, "DodgeballMiddle")
			// is called.
			player.SetPlayerState(PlayerState.AnimState);
			GetNPC("Carla").ThrowItem(player.transform.localPosition + new Vector3(0,.08f), 0.3f, delegate
			{
				GameObject.Find("DodgeballMiddle").GetComponent<CircleCollider2D>().enabled = false;
				player.HeadFlyOff(12, "DodgeballMiddle");
			});
			
		}

		private void AllThrowBallsBlocked()
		{
			// Three balls are thrown at once, but only Carla's throw has a callback, and it leads
			// to PlayerBlockCarlaBall. Meanwhile the player holds the leg at 75 degrees, the Leg
			// item is used and the player's facing is set.
			player.SetPlayerState(PlayerState.AnimState);
			
			GetNPC("Carla").ThrowItem(new Vector2(-0.27f,-0.556f), 0.5f,delegate
			{
				PlayerBlockCarlaBall();
			});
			
			GetNPC("Jerome").ThrowItem(GameObject.Find("DodgeballSquareTopBack").transform.localPosition);
			GetNPC("Felix").ThrowItem(GameObject.Find("DodgeballSquareLowBack").transform.localPosition);
			
			player.PutItemInHand(GameObject.Find("UsableLeg"), new Vector3(0.089f,-0.042f,0f), new Vector3(0,0,75f));
			EnvironmentController.Instance.UseItem(Item.Leg);
			player.SetDirection(true);
		}

		public void PlayerBlockCarlaBall()
		{
			// Turns IsPunching on, then calls it off with a 0.1 argument. The middle ball moves to
			// local x 0.39 over 0.2 seconds, and its HitCarla runs when it arrives.
			player.SetPlayerState(PlayerState.AnimState);
			
			player.SetAnimatorBool("IsPunching", true);
			player.SetAnimatorBool("IsPunching", false, 0.1f);
			AudioController.instance.PlaySound("DodgeballHit");
			GameObject.Find("DodgeballMiddle").transform.DOLocalMoveX(0.39f, 0.2f).SetEase(Ease.Linear).OnComplete(delegate
			{
				GameObject.Find("DodgeballMiddle").GetComponent<Dodgeball>().HitCarla();
			});
		}

		private void WalkToLowerBall()
		{
			// Hides the leg, walks near the bottom ball and picks it up, then walks to the low
			// back square and opens conversation 16.
			GameObject.Find("UsableLeg").SetActive(false);
			player.SetPlayerState(PlayerState.AnimState);
			WalkNearPoint(GameObject.Find("DodgeballBottom").transform.localPosition, 0.1f, .5f, delegate
			{
				PickUpItem("DodgeballBottom", delegate
				{
					WalkToPoint(GameObject.Find("DodgeballSquareLowBack").transform.localPosition, .5f, delegate
					{
						Interact(16);
					});
				});
			});
		}

		private void GrabTopBall()
		{
			// The player picks up the top ball at its position; then this character opens
			// conversation 180, and both face SetDirection(true).
			player.SetPlayerState(PlayerState.AnimState);
			player.WalkToPoint(GameObject.Find("DodgeballTop").transform.localPosition, 0.5f, delegate
			{
				player.PickUpItem(GameObject.Find("DodgeballTop"));
				Interact(180);
				SetDirection(true);
				player.SetDirection(true);
			});
		}

		private void MoveDown1()
		{
			// MoveDown1 and MoveUp1 differ only in the target square; both end in conversation 17
			// with both characters facing SetDirection(true).
			player.SetPlayerState(PlayerState.AnimState);
			player.WalkToPoint( GameObject.Find("DodgeballSquareLowFront").transform.localPosition, 1, delegate
			{
				Interact(17);
				SetDirection(true);
				player.SetDirection(true);
			});
		}

		private void MoveUp1()
		{
			player.SetPlayerState(PlayerState.AnimState);
			player.WalkToPoint(GameObject.Find("DodgeballSquareTopFront").transform.localPosition, 1, delegate
			{
				Interact(17);
				
				SetDirection(true);
				player.SetDirection(true);
			});
		}

		private void NuggetThrowBall()
		{
			// The floor collider is switched from mid to low first. With NuggetInWayDodgeball set,
			// the NPC "Nugget" throws at the player and HeadFlyOff(14, ...) runs on arrival.
			// Otherwise this character throws, the Felix and Ted triggers are enabled, and the
			// bottom ball is pushed 0.2 seconds later.
			player.SetPlayerState(PlayerState.AnimState);
			GameObject.Find("DodgeballFloorMid").GetComponent<BoxCollider2D>().enabled = false;
			GameObject.Find("DodgeballFloorLow").GetComponent<BoxCollider2D>().enabled = true;
			
			if (EnvironmentController.Instance.ContainsFlag(Flag.NuggetInWayDodgeball))
			{
				GetNPC("Nugget").ThrowItem(player.transform.localPosition + new Vector3(0,.08f), 0.1f, delegate
				{
					GameObject.Find("DodgeballBottom").GetComponent<CircleCollider2D>().enabled = false;
					player.HeadFlyOff(14, "DodgeballBottom", true);
					//Get hit by the ball
				});
			}
			else
			{
				GameObject.Find("DodgeballMiddle").GetComponent<CircleCollider2D>().enabled = false;
				ThrowItem();
				GameObject.Find("FelixTrigger").GetComponent<BoxCollider2D>().enabled = true;
				GameObject.Find("TedTrigger").GetComponent<BoxCollider2D>().enabled = true;
				
				StartCoroutine(WaitAddForce("DodgeballBottom"));
			}
		}

		private IEnumerator WaitAddForce(string s)
		{
			// After 0.2 seconds the named ball becomes a Dynamic body and gets velocity (200, 0),
			// toward positive x; WaitAddForceBuggs does the same with -200 for throws from the
			// other side.
			yield return new WaitForSeconds(.2f);
			Dodgeball ball = GameObject.Find(s).GetComponent<Dodgeball>();
			ball.SetRigidbodyStatus(RigidbodyType2D.Dynamic);
			ball.AddVelocity(new Vector2(200,0));
		}

		private void PlayerThrowAtJerome()
		{
			// The top ball is pushed 0.2 seconds after the throw. The top floor collider and
			// Jerome's trigger are enabled, and this character stops turning.
			player.SetPlayerState(PlayerState.AnimState);
			player.ThrowItem();
			
			StartCoroutine(WaitAddForce("DodgeballTop"));
			
			GameObject.Find("DodgeballFloorTop").GetComponent<BoxCollider2D>().enabled = true;
			GameObject.Find("JeromeTrigger").GetComponent<BoxCollider2D>().enabled = true;
			dontTurnAround = true;
		}

		private void MoveBuggsToFrontMid()
		{
			GetNPC("Buggs").WalkToPoint(GameObject.Find("OpposingSquareMidFront").transform.localPosition, 1);

		}

		private void WalkToMidFront()
		{
			// Walks this character to the mid front square, then opens conversation 22.
			player.SetPlayerState(PlayerState.AnimState);
			WalkToPoint(GameObject.Find("DodgeballSquareMidFront").transform.localPosition, 1, delegate
			{
				Interact(22);
			});
		}

		private void MoveBack1()
		{
			// MoveBack1 and MoveDown2 differ only in the target square. Both replace the top floor
			// collider with the mid one before conversation 32.
			player.SetPlayerState(PlayerState.AnimState);
			player.WalkToPoint(GameObject.Find("DodgeballSquareMidBack").transform.localPosition, 1, delegate
			{
				SetDirection(true);
				GameObject.Find("DodgeballFloorTop").GetComponent<BoxCollider2D>().enabled = false;
				GameObject.Find("DodgeballFloorMid").GetComponent<BoxCollider2D>().enabled = true;
				Interact(32);
			});
		}

		private void MoveDown2()
		{
			player.SetPlayerState(PlayerState.AnimState);
			player.WalkToPoint(GameObject.Find("DodgeballSquareMidFront").transform.localPosition, 1, delegate
			{
				SetDirection(true);
				GameObject.Find("DodgeballFloorTop").GetComponent<BoxCollider2D>().enabled = false;
				GameObject.Find("DodgeballFloorMid").GetComponent<BoxCollider2D>().enabled = true;
				Interact(32);
			});
		}
		
		private void BuggsKillPlayerDodgeball()
		{
			// Buggs throws at 0.08 above the player. On arrival the mid floor collider is enabled
			// and the ball's collider turned off before HeadFlyOff(13, ...).
			player.SetPlayerState(PlayerState.AnimState);
			GetNPC("Buggs").ThrowItem(player.transform.localPosition + new Vector3(0,.08f), 0.3f, delegate
			{
				GameObject.Find("DodgeballFloorMid").GetComponent<BoxCollider2D>().enabled = true;
				GameObject.Find("DodgeballMiddle").GetComponent<CircleCollider2D>().enabled = false;
				player.HeadFlyOff(13, "DodgeballMiddle");
			});
		}

		private void MoveDownToCatch()
		{
			// Freezes the top ball as Kinematic, swaps the floor colliders and has Buggs throw
			// toward negative x. It also enables the Nugget and catch triggers and sets
			// NuggetReadyToCatch, which makes GetHitByDodgeball choose conversation 25 instead of
			// 35.
			player.SetPlayerState(PlayerState.AnimState);
			player.WalkToPoint(GameObject.Find("DodgeballSquareMidBack").transform.localPosition, 1, delegate
			{
				SetDirection(true);
				GameObject.Find("DodgeballTop").GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
				GameObject.Find("DodgeballFloorTop").GetComponent<BoxCollider2D>().enabled = false;
				GameObject.Find("DodgeballFloorMid").GetComponent<BoxCollider2D>().enabled = true;
				GetNPC("Buggs").ThrowItem();
				StartCoroutine(WaitAddForceBuggs("DodgeballMiddle"));
				GameObject.Find("NuggetTrigger").GetComponent<BoxCollider2D>().enabled = true;
				GameObject.Find("CatchTrigger").GetComponent<BoxCollider2D>().enabled = true;
				EnvironmentController.Instance.AddFlag(Flag.NuggetReadyToCatch);
			});
		}
		
		private void WaitCatch()
		{
			player.SetPlayerState(PlayerState.AnimState);
		}

		private void MoveForwardLast()
		{
			// Like MoveDownToCatch but from the top front square, and without the catch trigger or
			// the NuggetReadyToCatch flag, so a hit afterward leads to conversation 35.
			player.SetPlayerState(PlayerState.AnimState);
			player.WalkToPoint(GameObject.Find("DodgeballSquareTopFront").transform.localPosition, 1, delegate
			{
				SetDirection(true);
				GameObject.Find("DodgeballFloorTop").GetComponent<BoxCollider2D>().enabled = false;
				GameObject.Find("DodgeballFloorMid").GetComponent<BoxCollider2D>().enabled = true;
				GetNPC("Buggs").ThrowItem();
				StartCoroutine(WaitAddForceBuggs("DodgeballMiddle"));
				GameObject.Find("NuggetTrigger").GetComponent<BoxCollider2D>().enabled = true;
			});
		}

		private IEnumerator WaitAddForceBuggs(string s)
		{
			yield return new WaitForSeconds(.2f);
			Dodgeball ball = GameObject.Find(s).GetComponent<Dodgeball>();
			ball.SetRigidbodyStatus(RigidbodyType2D.Dynamic);
			ball.AddVelocity(new Vector2(-200,0));
		}


		public void GetHitByDodgeball()
		{
			player.SetPlayerState(PlayerState.AnimState);
			SetAnimatorTrigger("IsGettingHit");
			if (EnvironmentController.Instance.ContainsFlag(Flag.NuggetReadyToCatch))
			{
				Interact(25);
			}
			else
			{
				Interact(35);
			}
		}

		private void BuggsWalkOff()
		{
			player.SetPlayerState(PlayerState.AnimState);
			// Buggs walks off first; this character then walks to the player and opens
			// conversation 28.
			GetNPC("Buggs").WalkToPoint(new Vector3(2f,0,0), 1, delegate
			{
				WalkToPlayer( delegate
				{
					Interact(28);
				});
			});
		}

		private void PushNugget()
		{
			player.SetPlayerState(PlayerState.AnimState);
			// The player walks to this character's position as read at call time, and only then is
			// this character moved to the given point for conversation 40.
			player.WalkToPoint(transform.localPosition, 1, delegate
			{
				WalkToPoint(new Vector3(-0.4f, -0.745f), 0.25f, delegate
				{
					Interact(40);
				});
			});
		}

		private void RingBellWonDodgeball()
		{
			// Both bell endings hold the player and differ only in the follow-up:
			// StartWaitToInteract(1, 30) here, (1, 37) in RingBellLostDodgeball.
			player.SetPlayerState(PlayerState.AnimState);
			AudioController.instance.PlaySound("Bell");
			StartWaitToInteract(1,30);

		}

		private void RingBellLostDodgeball()
		{
			player.SetPlayerState(PlayerState.AnimState);
			AudioController.instance.PlaySound("Bell");
			StartWaitToInteract(1,37);
		}

		private void GoToEndNugget()
		{
			// Adds CompletedNugget before loading the EndTime scene by name; GoToEndDay loads the
			// same scene without the flag.
			EnvironmentController.Instance.AddFlag(Flag.CompletedNugget);
			EnvironmentController.Instance.FadeOutScene("EndTime");
		}

		private void GoToEndDay()
		{
			EnvironmentController.Instance.FadeOutScene("EndTime");
		}

		private void GiveStevieArm()
		{
			// Each Give*Arm method uses its arm item and passes the matching sprite to GetArm.
			EnvironmentController.Instance.UseItem(Item.StevieArm);
			GetArm(stevieArm);
		}

		private void GiveMontyArm()
		{
			EnvironmentController.Instance.UseItem(Item.MontyArm);
			GetArm(montyArm);
		}
		
		private void GiveCindyArm()
		{
			EnvironmentController.Instance.UseItem(Item.CindyArm);
			GetArm(cindyArm);
		}

		private void GetArm(Sprite s)
		{
			// Also uses the Shovel item. Sprite s is shown on the hidden left-arm renderer,
			// mirrored with flipX and turned 180 degrees about z. NuggetGaveArm is set, which
			// stops the three-argument WalkPath from starting lifeTrail, and armStream is stopped;
			// lifeTrail itself is not touched here.
			EnvironmentController.Instance.UseItem(Item.Shovel);
			SpriteRenderer armRenderer = transform.Find("NuggetRoot/bodyBone/armLeftBone/armLeft").GetComponent<SpriteRenderer>();
			armRenderer.sprite = s;
			armRenderer.enabled = true;
			armRenderer.flipX = true;
			armRenderer.transform.localEulerAngles = new Vector3(0,0,180);
			EnvironmentController.Instance.AddFlag(Flag.NuggetGaveArm);
			//Particles get turned off
			armStream.Stop();

			if (EnvironmentController.Instance.ContainsFlag(Flag.FelixCompletedRecess))
			{
				GetNPC("Felix").SetCurrentConversation(20);
			}
		}

		private void GetArmEndDay()
		{
			// Same arm placement as GetArm using stevieArm, with no items, flags or particles;
			// CheckStatus calls it when FelixGaveNuggetArm is set.
			SpriteRenderer armRenderer = transform.Find("NuggetRoot/bodyBone/armLeftBone/armLeft").GetComponent<SpriteRenderer>();
			armRenderer.sprite = stevieArm;
			armRenderer.enabled = true;
			armRenderer.flipX = true;
			armRenderer.transform.localEulerAngles = new Vector3(0,0,180);
		}
		
		private void LeaveGymDigHole()
		{
			// The hole is shown and made collidable, and Felix moves to conversation 25, before
			// the walk. On arrival the character moves into Recess with conversation 20 and the
			// player regains control.
			player.SetPlayerState(PlayerState.AnimState);
			SetCameraTarget();
			GameObject hole = GameObject.Find("NuggetHole");
			hole.GetComponent<SpriteRenderer>().enabled = true;
			hole.GetComponent<Collider2D>().enabled = true;
			GetNPC("Felix").SetCurrentConversation(25);
			
			WalkToPoint(new Vector3(2.12f, -0.53f), 2, delegate
			{
				ClearCameraTarget();
				EnvironmentController.Instance.SetCharacterRoom(transform, Room.Recess, new Vector3(-1.25f, -0.487f));
				player.SetPlayerState(PlayerState.WalkState);
				SetCurrentConversation(20);
			});

			
		}

		private void GetMonstermonPlushie()
		{
			// Adds the plushie to the inventory and also marks it as the unlocked item.
			EnvironmentController.Instance.GetItem(Item.MonstermonPlushie);
			EnvironmentController.Instance.SetUnlockedItem(Item.MonstermonPlushie);
		}

		private void EndDayNugget()
		{
			// Once this character reaches the bottom point, the player's walk beside it starts and
			// the end-of-day UI opens without waiting for that walk.
			player.SetPlayerState(PlayerState.AnimState);
			WalkToPoint(new Vector3(0, -1.5f), 0, delegate
			{
				player.WalkToPoint(new Vector3(-0.3f, -1.5f), 0);
				UI.OpenEndDay();
			});
		}

		public void NuggetFinishLair()
		{
			// Holds the player with the camera on this character and calls StartWaitToInteract(1,
			// 0).
			player.SetPlayerState(PlayerState.AnimState);
			StartWaitToInteract(1, 0);
			SetCameraTarget();
		}

		private void NuggetDropThrough()
		{
			// Locks the facing of two NPCs, starts the jackhammer loop, swaps the rubble particles
			// and descends. When the walk ends, BeatTheGame chooses NuggetLandOnBeast or
			// NuggetFailed.
			GetNPC("Billy").SetDirection(false);
			GetNPC("Billy").dontTurnAround = true;
			GetNPC("Lily").SetDirection(false);
			GetNPC("Lily").dontTurnAround = true;

			EnableSpriteMasks();
			AudioController.instance.PlaySoundLoop("JackHammer");
			SetAnimatorBool("JackHammering", true);
			player.SetPlayerState(PlayerState.AnimState);
			AudioController.instance.PlaySound("Debris");
			GameObject.Find("RubbleParticles").GetComponent<ParticleSystem>().Stop();
			GameObject.Find("RubbleParticlesNugget").GetComponent<ParticleSystem>().Play();
			WalkStraightLine(new Vector3(-1.658f, 0.558f), 1.5f, delegate
			{
				if (EnvironmentController.Instance.ContainsFlag(Flag.BeatTheGame))
				{
					StartCoroutine(NuggetLandOnBeast());
				}
				else
				{
					StartCoroutine(NuggetFailed());
				}
			});
		}

		private IEnumerator NuggetFailed()
		{
			// The jackhammer is reparented to Props so it no longer moves with the character, and
			// is slid to a fixed point. Half a second in, it becomes a Dynamic body launched with
			// velocity (3, 3) and torque 20, and the claw animator is resumed by setting its speed
			// to 1.
			AudioController.instance.PlaySound("BasicHit");
			AudioController.instance.StopSound("JackHammer");
			GameObject jh = GameObject.Find("JackHammerObject");
			jh.transform.SetParent(GameObject.Find("Props").transform);
			jh.transform.DOLocalMove(new Vector3(-1.307f, -0.406f), 0.5f).SetEase(Ease.Linear);
			SetAnimatorBool("JackHammering", false);
			SetSpriteOrder(2);
			EnableSpriteMasks();
			SetAnimatorTrigger("FallDown");
			
			jh.GetComponent<SpriteRenderer>().sortingOrder = 5;
			
			SetDirection(true);
			dontTurnAround = true;
			WalkStraightLine(new Vector3(-2.212f, -0.922f), 1.5f, delegate
			{
				AudioController.instance.PlaySound("Splash");
				GetNPC("Lily").StartWaitToInteract(2, 25);
			});
			yield return new WaitForSeconds(0.5f);
			FindObjectOfType<BeastBehavior>().SetAnimatorTrigger("OpenMouth");
			AudioController.instance.PlaySound("MetalClank");
			GameObject.Find("Green Claw").GetComponentInChildren<Animator>().speed = 1;
			jh.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
			jh.GetComponent<Rigidbody2D>().velocity = new Vector2(3, 3);
			jh.GetComponent<Rigidbody2D>().AddTorque(20);
		}

		private IEnumerator NuggetLandOnBeast()
		{
			// Timeline: both claws drop, the beast dies and the eye mask replaces the mouth mask
			// at once. After 2 seconds the character leaves the claw. After 1 more second the
			// jackhammer stops, the masks swap back, the music fades and StartWaitToInteract(1,
			// 50) begins on Lily.
			Animator claw = GameObject.Find("Green Claw/ClawRoot").GetComponent<Animator>();
			claw.GetComponent<Animator>().SetTrigger("Drop");
			claw.speed = 1;
			GameObject.Find("Red Claw/ClawRoot").GetComponent<Animator>().SetTrigger("Drop");
			GameObject.Find("Red Claw").transform.DOLocalMoveX(1.75f, 1f);
			FindObjectOfType<BeastBehavior>().SetAnimatorTrigger("Dead");
			GameObject.Find("BeastEyeExplosion").GetComponent<ParticleSystem>().Play();
			GameObject.Find("BeastDrillStream").GetComponent<ParticleSystem>().Play();
			AudioController.instance.PlaySound("GoreSplat1");
			AudioController.instance.PlaySound("BloodGush");
			
			GameObject.Find("MouthMask").GetComponent<SpriteMask>().enabled = false;
			GameObject.Find("EyeMask").GetComponent<SpriteMask>().enabled = true;
			
			yield return new WaitForSeconds(2);
			
			// Leave the claw
			WalkStraightLine(new Vector3(-1.658f, -0.42f), 1);
			
			// Nugget gets shocked
			
			yield return new WaitForSeconds(1);
			AudioController.instance.StopSound("JackHammer");
			SetAnimatorBool("JackHammering", false);
			SetFacialExpression(FacialExpression.HeadBang);
			GameObject.Find("MouthMask").GetComponent<SpriteMask>().enabled = true;
			GameObject.Find("EyeMask").GetComponent<SpriteMask>().enabled = false;

			AudioController.instance.FadeOutMusic();
			
			GetNPC("Lily").StartWaitToInteract(1,50);
			GameObject.Find("JackHammerObject").GetComponent<SpriteRenderer>().enabled = false;
			
		}

		private void KidsPopUp()
		{
			// The NPCs "Madison", "Alice" and "Ron" are held in nug, librarian and referee. They
			// are drawn at order 2, above Nugget and Lily at -1, then slimed, placed at y -1, -1.5
			// and -2 under scripted movement, and raised to y -0.719 with arguments 1, 1.5 and 2.
			AudioController.instance.StartBedroom();
			player.SetPlayerState(PlayerState.AnimState);
			NPCBehavior nug = GetNPC("Madison");
			NPCBehavior librarian = GetNPC("Alice");
			NPCBehavior referee = GetNPC("Ron");
			
			nug.SetSpriteOrder(2);
			librarian.SetSpriteOrder(2);
			referee.SetSpriteOrder(2);
			nug.SetAnimatorTrigger("OverrideToIdle");
			librarian.SetAnimatorTrigger("OverrideToIdle");
			referee.SetAnimatorTrigger("OverrideToIdle");

			GetNPC("Nugget").SetSpriteOrder(-1);
			GetNPC("Lily").SetSpriteOrder(-1);
			
			// Get sucked into the slime
			
			nug.GetSlimed();
			librarian.GetSlimed();
			referee.GetSlimed();
			
			librarian.SetPosition(new Vector3(-0.955f, -1f));
			nug.SetPosition(new Vector3(-1.17f, -1.5f));
			referee.SetPosition(new Vector3(-1.391f, -2f));
			
			librarian.overrideMovementCode = true;
			referee.overrideMovementCode = true;
			nug.overrideMovementCode = true;
			
			librarian.WalkToY(-0.719f, 1);
			nug.WalkToY(-0.719f, 1.5f);
			referee.WalkToY(-0.719f, 2);
			
			librarian.SetCameraTarget();

			StartWaitToInteract(2, 10);
		}

		private void KidsLeavePool()
		{
			// Each of the three walks to x -0.865 with arguments 0.5, 1 and 1.5, jumps and walks
			// to x -0.5. Only then does it get normal movement and sort order 0 back and walk to
			// its own spot.
			player.SetPlayerState(PlayerState.AnimState);

			NPCBehavior nug = GetNPC("Madison");
			NPCBehavior librarian = GetNPC("Alice");
			NPCBehavior referee = GetNPC("Ron");
			
			librarian.WalkToX(-0.865f, 0.5f, delegate
			{
				librarian.SetAnimatorTrigger("SingleJump");
				librarian.WalkToX(-0.5f, 0.5f, delegate {
					librarian.overrideMovementCode = false;
					librarian.WalkStraightLine(new Vector3(-0.033f, -0.78f), 1);
					librarian.SetSpriteOrder(0);
				});
			});
			nug.WalkToX(-0.865f, 1f, delegate
			{
				nug.SetAnimatorTrigger("SingleJump");
				nug.WalkToX(-0.5f, 0.5f, delegate {
					nug.overrideMovementCode = false;
					nug.WalkStraightLine(new Vector3(-0.246f, -0.841f), 1);
					nug.SetSpriteOrder(0);
				});
			});
			referee.WalkToX(-0.865f, 1.5f, delegate
			{
				referee.SetAnimatorTrigger("SingleJump");
				referee.WalkToX(-0.5f, 0.5f, delegate {
					referee.overrideMovementCode = false;
					referee.WalkStraightLine(new Vector3(-0.447f, -0.76f), 1);
					referee.SetSpriteOrder(0);
				});
			});
			
			
			GetNPC("Lily").StartWaitToInteract(3, 60);
		}
		
		private void UnlockDuneWorm()
		{
			EnvironmentController.Instance.UnlockMonstermon(13);
		}
		
		/// <summary>
		/// Kills any tween on this transform so the new path does not run alongside an earlier one,
		/// then follows the points on a linear path. The trail plays only when the character is not
		/// rescued and the time is neither SchoolYardTime nor EndOfWorldTime.
		/// </summary>
		public override void WalkPath(Vector3[] v, float t)
		{
			transform.DOKill();
			TimeOfDay currTime = FindObjectOfType<WorldEventManager>().time;
			if (!EnvironmentController.Instance.ContainsFlag(Flag.NuggetRescuedFromGrate) && currTime != TimeOfDay.SchoolYardTime && currTime != TimeOfDay.EndOfWorldTime)
			{
				if (lifeTrail)
				{
					lifeTrail.Play();
				}
			}
			// Facing is set by comparing x positions. With current x 0.2 and waypoint x 1.0,
			// SetDirection(true) is called. The i < v.Length test keeps the v[i] lookup inside the
			// array.
			transform.DOLocalPath(v, t, PathType.Linear, PathMode.Full3D, 10).SetEase(Ease.Linear).OnWaypointChange(delegate(int i)
			{
				if (i < v.Length)
				{
					SetDirection(transform.localPosition.x < v[i].x);
				}
			}).OnComplete(delegate
				{
					if (lifeTrail)
					{
						lifeTrail.Stop();
					}
				});
		}

		/// <summary>
		/// Same path as the two-argument overload, but the trail plays when neither the rescue flag
		/// nor NuggetGaveArm is set, and time of day is not checked.
		/// </summary>
		public override void WalkPath(Vector3[] v, float t, DG.Tweening.TweenCallback del)
		{
			transform.DOKill();
			if (!EnvironmentController.Instance.ContainsFlag(Flag.NuggetRescuedFromGrate) && !EnvironmentController.Instance.ContainsFlag(Flag.NuggetGaveArm))
			{
				if (lifeTrail)
				{
					lifeTrail.Play();
				}
			}

			// += makes one multicast callback: the caller's del runs first, then the trail stops.
			// If del was null, only the trail stop runs.
			del += delegate
			{
				if (lifeTrail)
				{
					lifeTrail.Stop();
				}
			};
			transform.DOLocalPath(v, t, PathType.Linear, PathMode.Full3D, 10).SetEase(Ease.Linear).OnComplete(del).OnWaypointChange(delegate(int i)
			{
				if (i < v.Length)
				{
					SetDirection(transform.localPosition.x < v[i].x);
				}
			});
		}

		private void EnterSanctum()
		{
			// Interact is queued as the Sanctum start action before the fade. In the fade
			// callback, outfit and hair 29 are unlocked and selected and EndedTheWorld is marked.
			// The save file is written before the same look is applied to the player.
			EnvironmentController.Instance.GetRoomEventManager(Room.Sanctum).AddStartAction(Interact);
			EnvironmentController.Instance.FadeOutRoom(Room.Sanctum, delegate
			{
				EnvironmentController.Instance.SetCharacterRoom(transform, Room.Sanctum, new Vector3(0.049f, -0.342f));
				EnvironmentController.Instance.UnlockFullOutfit(29);
				EnvironmentController.Instance.saveFile.CurrentHairStyle = 29;
				EnvironmentController.Instance.saveFile.CurrentOutfit = 29;
				EnvironmentController.Instance.saveFile.EndedTheWorld = true;
				EnvironmentController.Instance.saveFile.SaveGame();
				player.GetFaceSprites(29);
				player.ApplyOutfit(29);
			});
		}

		private void SummonMonstermon()
		{
			FindObjectOfType<MonstermonCircle>().SummonCards();
		}

		private void NuggetSnap()
		{
			// Plays the snap, holds the player and calls StartWaitToInteract(2, 6).
			SetAnimatorTrigger("Snap");
			player.SetPlayerState(PlayerState.AnimState);
			StartWaitToInteract(2, 6);
		}

		private void GoToEndOfWorld()
		{
			EnvironmentController.Instance.FadeOutScene(TimeOfDay.EndOfWorldTime);
		}

		private void NuggetSnap2()
		{
			// This character is drawn at order 1 and the player on layer 1 before the snap. The
			// teacher then starts StartWaitToInteract(2, 200) with the Snap1 face.
			SetSpriteOrder(1);
			player.SetSpriteLayer(1);
			SetAnimatorTrigger("Snap");
			player.SetPlayerState(PlayerState.AnimState);
			GetNPC("Teacher").StartWaitToInteract(2, 200);
			GetNPC("Teacher").SetFacialExpression(FacialExpression.Snap1, "Snap1");
		}

		private void PlayerWalkOffScreen()
		{
			player.SetPlayerState(PlayerState.AnimState);
			// Opens conversation 112 only after the player's walk ends.
			player.WalkToPoint(new Vector3(0, -1.5f), 2, delegate
			{
				Interact(112);
			});
		}

		private void NuggetWalkOff()
		{
			// Music fades as the walk starts. When the walk ends, the EndWorld achievement
			// unlocks, unlockedItem becomes Deck, and UI.FadeOutWorld(3) runs.
			player.SetPlayerState(PlayerState.AnimState);
			AudioController.instance.FadeOutMusic();
			WalkStraightLine(new Vector3(2.89f, -0.84f), 3, delegate
			{
				SteamScript.UnlockAchievement("EndWorld");
				EnvironmentController.Instance.unlockedItem = Item.Deck;
				UI.FadeOutWorld(3);
			});
		}

		public override void ActionInterrupt()
		{
			// Override that answers an interrupt by opening conversation 300; the base method is
			// not called.
			Interact(300);
		}
	}
}
