/*
 * Drives one NPC's scripted behavior. CheckStatus places the character, picks its starting
 * conversation and sets flags for the current time of day. The remaining methods are cutscene
 * steps that move characters, grant or consume items, and add or remove flags in the shared
 * EnvironmentController singleton. Most sequences first lock the player in AnimState, then start
 * walks, tweens or coroutines. Their completion callbacks resume the story by calling Interact
 * with a conversation number or by restoring the walk, dialogue or option state. Flags written
 * here, such as CindyOnTrampoline, SpatIsHappening and CindyDead, change what later status checks
 * see.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Events;

namespace KG2
{
	/// <summary>
	/// player, pAnimator, pAnimationEvents, face, dontTurnAround and overrideMovementCode are used
	/// but not declared here, so they come from NPCBehavior.
	/// </summary>
	public class Cindy : NPCBehavior
	{
		/// <summary>
		/// A case whose flags are all absent changes nothing here. Later calls within a case
		/// overwrite earlier ones, so the order of the checks decides which conversation wins.
		/// </summary>
		public override void CheckStatus(TimeOfDay t)
		{
			switch(t)
			{
			// The two morning checks are independent. With both flags set, conversation 40 is
			// chosen and Cindy is also moved and given the doll.
			case TimeOfDay.MorningTime:
				if(EnvironmentController.Instance.ContainsFlag(Flag.AskedCindyAboutFlower))
				{
					SetCurrentConversation(40);
				}
				if(EnvironmentController.Instance.ContainsFlag(Flag.StartInSmartClass))
				{
					SetPosition(new Vector3(-1.18f, -0.635f));
					PickUpItem(GameObject.Find("Doll"));
				}
				break;
			case TimeOfDay.LunchTime:
				// Only one branch of this else-if chain runs. With both DeliveredLoveLetter and
				// CindyGaveLoveLetter set, conversation 10 is used, not 1.
				if(EnvironmentController.Instance.ContainsFlag(Flag.DeliveredLoveLetter))
				{
					SetPosition(new Vector3(-1.65f, -0.874f, -63f));
					SetDirection(false);
					SetCurrentConversation(10);
				}
				else if(EnvironmentController.Instance.ContainsFlag(Flag.CindyGaveLoveLetter))
				{
					SetCurrentConversation(1);
				}
				else if(EnvironmentController.Instance.ContainsFlag(Flag.BillyRecruitedCindy))
				{
					EnvironmentController.Instance.SetCharacterRoom(transform, Room.BathroomGirl, new Vector3(0.482f, -0.14f));
				}
				break;
			case TimeOfDay.RecessTime:
				// Either food-fight flag takes priority over the whole trampoline branch below.
				if(EnvironmentController.Instance.ContainsFlag(Flag.CarlaStartedFoodFight) ||EnvironmentController.Instance.ContainsFlag(Flag.BuggsFoodFight))
				{
					EnvironmentController.Instance.SetCharacterRoom(transform, Room.DumbClassroom, new Vector3(1.09f, -0.945f));
					SetDirection(true);
					SetCurrentConversation(70);
					SetFacialExpression(FacialExpression.FoodFight);
				}
				else
				{
					// In the conversation choice the vegan flags are checked before
					// BillyKilledApplegate. For example, with BillyKilledApplegate and
					// FelixGaveVeganMeal both set, conversation 1 wins over 500.
					if(EnvironmentController.Instance.ContainsFlag(Flag.CarlaHasStudyHall) ||EnvironmentController.Instance.ContainsFlag(Flag.BillyKilledApplegate))
					{
						SetPosition(-1.89f, 0.21f, -0.15f);
						StartJumping();
						if(EnvironmentController.Instance.ContainsFlag(Flag.FelixGaveVeganMeal))
						{
							SetCurrentConversation(1);
						}
						else if(EnvironmentController.Instance.ContainsFlag(Flag.FelixTalkAboutVegan))
						{
							SetCurrentConversation(8);
						}
						else if(EnvironmentController.Instance.ContainsFlag(Flag.BillyKilledApplegate))
						{
							SetCurrentConversation(500);
						}
						else
						{
							SetCurrentConversation(7);
						}

						SetDirection(true);
						// This flag is re-added every time this branch runs. GetCindyOffTrampoline
						// removes it.
						EnvironmentController.Instance.AddFlag(Flag.CindyOnTrampoline);
					}
				}
				break;
			case TimeOfDay.SupportTime:
				// CheckForFlowerStart may set conversation 10, but ChangeToChemistry then replaces
				// it with 40.
				CheckForFlowerStart();
				if(EnvironmentController.Instance.ContainsFlag(Flag.ChangeToChemistry))
					SetCurrentConversation(40);
				break;
			}
		}

		private void GetTissue()
		{
			EnvironmentController.Instance.GetItem(Item.Tissue);
		}

		/// <summary>
		/// On arrival the Teacher's attack animation is aimed at Cindy. The player's state is then
		/// set to DialogueState if a dialogue is still open, otherwise to OptionState, so input
		/// matches what the UI shows.
		/// </summary>
		private void TeacherWalkToCindy()
		{
			player.SetPlayerState(PlayerState.AnimState);
			player.WalkStraightLine(new Vector3(-0.397f, -0.611f), 1f);
			FindObjectOfType<Teacher>().TriggerSnap();
			GetNPC("Teacher").WalkToPoint(new Vector3(-0.236f, -0.459f, 0f), 0f, () => 
			{
				SetDirection(true);
				// Keeps Cindy facing right during the attack. TeacherWalkBackToFront clears it
				// again.
				dontTurnAround = true;
				GetNPC("Teacher").GetAnimationEvents().SetTargetCharacter("Cindy");
				GetNPC("Teacher").SetAnimatorBool("IsAttacking", true);
				SetFacialExpression(FacialExpression.Angry);
				if(FindObjectOfType<UIController>().dialogueRunning)
					player.SetPlayerState(PlayerState.DialogueState);
				else
					player.SetPlayerState(PlayerState.OptionState);
			});
		}

		private void FocusPrincipal()
		{
			GetNPC("Principal").SetCameraTarget();
		}

		private void PrincipalWalkToCindy()
		{
			GetNPC("Principal").SetCameraTarget();
			FindObjectOfType<Principal>().SetAngry();
			player.SetPlayerState(PlayerState.AnimState);
			// The callback restores player input the same way TeacherWalkToCindy does, once the
			// Principal arrives.
			GetNPC("Principal").WalkToPoint(new Vector3(-0.341f, -0.293f), 1, () =>
			{
				if(FindObjectOfType<UIController>().dialogueRunning)
					player.SetPlayerState(PlayerState.DialogueState);
				else
					player.SetPlayerState(PlayerState.OptionState);			
			});
		}

		/// <summary>
		/// Turns off the IsAttacking bool that TeacherWalkToCindy left on.
		/// </summary>
		private void StopApplegateHit()
		{
			GetNPC("Teacher").SetAnimatorBool("IsAttacking", false);
		}

		private void PrincipalReturnFromCindy()
		{
			FindObjectOfType<Principal>().SetHappy();
			GetNPC("Principal").SetCameraTarget();
			player.SetPlayerState(PlayerState.AnimState);
			GetNPC("Principal").WalkToPoint(new Vector3(0,0.362f,0), 1, () =>
			{
				ClearCameraTarget();
				// Whether TeacherSnap2 is set picks the next conversation: 42 if it is, 38 if not.
				if (EnvironmentController.Instance.ContainsFlag(Flag.TeacherSnap2))
				{
					Interact(42);
				}
				else
				{
					Interact(38);
				}
			});
		}

		private void TeacherWalkBackCindy()
		{
			// On arrival the next conversation, 20, is handed to the Teacher rather than set on
			// Cindy.
			GetNPC("Teacher").WalkToPoint(new Vector3(0.5f,-0.055f), 1, () =>
			{
				SetFacialExpression(FacialExpression.Neutral);
				GetNPC("Teacher").SetDirection(false);
				GetNPC("Teacher").SetCurrentConversation(20);
			});
		}

		private void TeacherGoInsideCoolOff()
		{
			GetNPC("Teacher").SetCameraTarget();
			GetNPC("Teacher").WalkToPoint(new Vector3(0.229f,0.387f), 1.5f, () =>
			{
				ClearCameraTarget();
				// Teacher and LunchLady are both moved to the Lounge, and only after the walk
				// completes.
				EnvironmentController.Instance.SetCharacterRoom(GetNPC("Teacher").transform, Room.Lounge);
				EnvironmentController.Instance.SetCharacterRoom(GetNPC("LunchLady").transform, Room.Lounge);
			});
		}

		private void TriggerBuggsClue()
		{
			player.SetPlayerState(PlayerState.AnimState);
			GetNPC("Buggs").SetCameraTarget();
			GetNPC("Buggs").WalkToPlayer(() =>
			{
				ClearCameraTarget();
				GetNPC("Buggs").Interact(50);
			});
		}

		/// <summary>
		/// Cindy and Ted walk at the same time. Conversation 20 starts from Ted's callback, whether
		/// or not Cindy's own walk has finished.
		/// </summary>
		private void HaveSpat()
		{
			GetNPC("Ted").StopFollowingPlayer();
			GameObject.Find("Doll").GetComponent<SpriteRenderer>().enabled = false;
			player.SetPlayerState(PlayerState.AnimState);
			WalkToPoint(new Vector3(-1.965f,-0.322f), 2, () =>
			{
				dontTurnAround = true;
			});
			GetNPC("Ted").WalkToPoint(new Vector3(-2.12f,-0.321f), 1.5f, () =>
			{
				Interact(20);
				SetDirection(false);
				GetNPC("Ted").SetDirection(true);
			});
		}

		/// <summary>
		/// Sets IsPunching and then clears it with a 0.1f argument, giving a single punch.
		/// StartRepeatPunchingTed instead leaves the bool on until EndSpat.
		/// </summary>
		private void PunchTed()
		{
			pAnimationEvents.SetTargetCharacter("Ted");
			SetAnimatorBool("IsPunching", true);
			SetAnimatorBool("IsPunching", false, 0.1f);
		}

		private void StartRepeatPunchingTed()
		{
			StartWaitToInteract(1f, 27);
			EnvironmentController.Instance.AddFlag(Flag.SpatIsHappening);
			EnvironmentController.Instance.AddFlag(Flag.DistractedTeacher);
			// Registers EndSpat on the DumbClassroom event manager. EndSpat later clears
			// DistractedTeacher, the collider and both punching and attacking bools.
			EnvironmentController.Instance.GetRoomEventManager(Room.DumbClassroom).AddTwoDownRoomAction(face, EndSpat, 0);
			player.SetPlayerState(PlayerState.AnimState);
			SetAnimatorBool("IsPunching", true);
			GetNPC("Teacher").SetCameraTarget();
		}

		private void TeacherWalkToSpat()
		{
			player.SetPlayerState(PlayerState.AnimState);
			GetNPC("Teacher").WalkToPoint(new Vector3(-1.77f,-0.322f), 0f, () =>
			{
				GetNPC("Teacher").SetDirection(false);
				GetNPC("Teacher").dontTurnAround = true;
				ClearCameraTarget();
				FindObjectOfType<Teacher>().StartHittingChildNoFlinch();
				// SpatCollider is enabled only while the Teacher is hitting. Both spat endings
				// depend on EndSpat to disable it again.
				GameObject.Find("SpatCollider").GetComponent<BoxCollider2D>().enabled = true;
				player.SetPlayerState(PlayerState.WalkState);
			});
		}

		/// <summary>
		/// The 2 s delay comes first, then a 6 s shake. overrideMovementCode is set during the
		/// shake so normal movement does not fight the tween. The 7 s wait covers the shake plus
		/// one second before the camera returns to the Teacher and conversation 3 opens.
		/// </summary>
		private IEnumerator RunTeacherFreakOut()
		{
			yield return new WaitForSeconds(2);
			AudioController.instance.PlaySound("Ticking");
			GetNPC("Teacher").overrideMovementCode = true;
			GetNPC("Teacher").transform.DOShakePosition(6, 0.01f, 90);
			FindObjectOfType<CameraController>().SlowPanRight();
			yield return new WaitForSeconds(7);
			FindObjectOfType<CameraController>().SetTargetNPC(GetNPC("Teacher").transform);
			FindObjectOfType<CameraController>().CameraShake();
			GetNPC("Teacher").overrideMovementCode = false;
			GetNPC("Teacher").Interact(3);
		}

		private void TeacherWalkBackToFront()
		{
			player.SetPlayerState(PlayerState.AnimState);
			GetNPC("Teacher").dontTurnAround = false;
			// Clears the facing locks set during the Teacher's attack and the spat, so both
			// characters can turn again.
			GetNPC("Cindy").dontTurnAround = false;
			GetNPC("Teacher").WalkToPoint(new Vector3(2.264f,-0.73f), 0, () =>
			{
				GetNPC("Teacher").SetDirection(false);
				GetNPC("Ted").WalkToPlayer(() =>
				{
					GetNPC("Ted").Interact(50);
				});
			});
		}

		/// <summary>
		/// Public so it can be passed as the room-action callback above.
		/// </summary>
		public void EndSpat()
		{
			Interact(30);
			GameObject.Find("SpatCollider").GetComponent<BoxCollider2D>().enabled = false;
			EnvironmentController.Instance.RemoveFlag(Flag.DistractedTeacher);
			SetAnimatorBool("IsPunching", false);
			GetNPC("Teacher").SetAnimatorBool("IsAttacking", false);
		}

		/// <summary>
		/// A lighter ending that only stops the punching and opens the same conversation, 30,
		/// leaving collider and flags untouched.
		/// </summary>
		public void EndSpatTeacherLeft()
		{
			SetAnimatorBool("IsPunching", false);
			Interact(30);
		}

		private void GetLoveLetter()
		{
			EnvironmentController.Instance.GetItem(Item.LoveLetter);
		}

		private void GetGum()
		{
			EnvironmentController.Instance.GetItem(Item.Gum);
		}

		private void SummonPennyDumbClass()
		{
			NPCBehavior npc = GetNPC("Penny");
			EnvironmentController.Instance.SetCharacterRoom(npc.transform, Room.DumbClassroom, Room.Downstairs);
			npc.SetCameraTarget();
			npc.SetDirection(true);
			// The first summon waits 1 s and opens 303, then sets the flag. Every later summon
			// opens 315 instead.
			if(EnvironmentController.Instance.ContainsFlag(Flag.PennySummonedDumbclass))
			{
				StartWaitToInteract(1f, 315);
			}
			else
			{
				StartWaitToInteract(1f, 303); 
				EnvironmentController.Instance.AddFlag(Flag.PennySummonedDumbclass);
			}

			player.SetPlayerState(PlayerState.AnimState);
		}

		private void PennyWalkToCindyDumbClass()
		{
			player.SetPlayerState(PlayerState.AnimState);
			player.WalkStraightLine(new Vector2(-0.543f,-0.847f), 0);
			GetNPC("Penny").WalkStraightLine(new Vector2(-0.765f,-0.837f), 1f, () => 
			{
				Interact(306);
				ClearCameraTarget();
			});
		}

		private void GumPenny()
		{
			player.SetAnimatorTrigger("SinglePunch");
			StartCoroutine(WaitPutGum());
		}

		/// <summary>
		/// Waits 0.25 s after the SinglePunch trigger set in GumPenny before consuming the gum and
		/// changing Penny's face. Conversation 307 opens one second later.
		/// </summary>
		private IEnumerator WaitPutGum()
		{
			player.SetPlayerState(PlayerState.AnimState);
			yield return new WaitForSeconds(0.25f);
			EnvironmentController.Instance.UseItem(Item.Gum);
			GetNPC("Penny").SetFacialExpression(FacialExpression.Gum);
			yield return new WaitForSeconds(1f);
			Interact (307);
		}

		private void PennyLeaveDumbClass()
		{ 
			player.SetPlayerState(PlayerState.AnimState);
			GetNPC("Penny").WalkToPoint(new Vector3(-1.786f,-1.27f), 0f, () => 
			{
				// Penny's room changes only after the walk completes, and then conversation 320
				// starts.
				EnvironmentController.Instance.SetCharacterRoom(GetNPC("Penny").transform, Room.Upstairs);
				Interact(320);
			});
		}

		private void GetKilledByPenny()
		{
			PlayerShotByPenny(26);
		}

		private void WalkToDollHouse()
		{
			player.SetPlayerState(PlayerState.AnimState);
			// The walks are nested: Cindy walks first, then the player, and conversation 110
			// starts only after both arrive.
			WalkToPoint(new Vector3(-0.486f,-0.78f), 1f, () => 
			{
				player.WalkToPoint(new Vector3(-0.674f,-0.78f), 1f, () => 
				{
					Interact(110);
				});
			});
		}

		private void GetDoll()
		{
			// This guard makes repeat calls do nothing. The doll is not granted twice and the
			// sprites are not touched again.
			if(!EnvironmentController.Instance.HasItem(Item.Doll))
			{
				EnvironmentController.Instance.GetItem(Item.Doll);
				GameObject.Find("Doll").GetComponent<SpriteRenderer>().enabled = false;
				// The spray bottle sprite is hidden together with the doll.
				GameObject.Find("SprayBottleDumbClassroom").GetComponent<SpriteRenderer>().enabled = false;
			}
		}

		private void CallCops()
		{
			AudioController.instance.PlaySound("PhoneDial");
			player.SetPlayerState(PlayerState.AnimState);
			// Either clogged stall selects conversation 130 after 1.5 s; otherwise it is 122.
			if(EnvironmentController.Instance.ContainsFlag(Flag.ClogStall1) || EnvironmentController.Instance.ContainsFlag(Flag.ClogStall2))
			{
				StartWaitToInteract(1.5f, 130);
			}
			else
			{
				StartWaitToInteract(1.5f, 122);
			}
		}

		private void JanitorComeToClass()
		{
			player.SetPlayerState(PlayerState.AnimState);
			EnvironmentController.Instance.SetCharacterRoom(GetNPC("Janitor").transform, Room.DumbClassroom, Room.Downstairs);
			GetNPC("Janitor").SetCameraTarget();
			GetNPC("Janitor").WalkToPlayer(() => 
			{
				Interact(126);
			});
		}

		private void JanitorKillPlayer()
		{
			FindObjectOfType<Janitor>().KillPlayer(44);
		}

		private void SprayCindy()
		{
			// Only the first spray puts the bottle in the player's hand. SprayCindy2 and
			// SprayCindy3 rely on it already being there and only escalate the face from Squinting
			// to RedEyes to Gassed.
			player.PutItemInHand(GameObject.Find("SprayBottleDumbClassroom"), new Vector3(0.024f,0.007f,-0.0001f), Vector3.zero);
			AudioController.instance.PlaySound("SprayBottle");
			GameObject.Find("SprayParticles").GetComponent<ParticleSystem>().Play();
			SetAnimatorTrigger("IsGettingHit");
			SetFacialExpression(FacialExpression.Squinting);
		}

		private void SprayCindy2()
		{
			AudioController.instance.PlaySound("SprayBottle");
			GameObject.Find("SprayParticles").GetComponent<ParticleSystem>().Play();
			SetAnimatorTrigger("IsGettingHit");
			SetFacialExpression(FacialExpression.RedEyes);
		}

		private void SprayCindy3()
		{
			AudioController.instance.PlaySound("SprayBottle");
			GameObject.Find("SprayParticles").GetComponent<ParticleSystem>().Play();
			SetAnimatorTrigger("IsGettingHit");
			SetFacialExpression(FacialExpression.Gassed);
		}

		private void CindyFallOver()
		{
			SetAnimatorTrigger("FallDown");
		}

		public void WalkToPlayerForFlower()
		{
			SetCameraTarget();
			StartCoroutine(GetCindyOffTrampoline());
		}

		private IEnumerator GetCindyOffTrampoline()
		{
			player.SetPlayerState(PlayerState.AnimState);
			EnvironmentController.Instance.RemoveFlag(Flag.CindyOnTrampoline);
			SetAnimatorBool("IsJumping", false);
			// Waits frame by frame until base layer 0 leaves the Kid_Jump state, so the walk does
			// not start mid-jump.
			while(pAnimator.GetCurrentAnimatorStateInfo(0).IsName("Kid_Jump"))
			{
				yield return null;
			}
			WalkToPoint(new Vector3(-1.761f,0.198f,0.138f), 0.25f);
			yield return new WaitForSeconds (0.25f);
			// Movement code is suspended so the DOTween hop below controls the position. The jump
			// bool is on for one frame before the tween starts and is then cleared.
			overrideMovementCode = true;
			SetAnimatorBool("IsJumping", true);
			yield return null;
			transform.DOLocalMove(new Vector3(-1.51f,0.123f,0.063f), 0.3f).SetEase(Ease.Linear);
			SetAnimatorBool("IsJumping", false);
			yield return new WaitForSeconds(0.3f);
			// Control is handed back only after the 0.3 s wait matching the tween's duration.
			overrideMovementCode = false;
			yield return new WaitForSeconds(1f);
			// After a further second Cindy walks toward the player's area and opens conversation
			// 2.
			WalkToPoint(new Vector3(0.867f,-0.392f), 0, () => 
            {
                Interact(2);
            });
		}

		private void GivePinkFlower()
		{
			EnvironmentController.Instance.GetItem(Item.PurpleFlower);
		}

		private void GetWeed()
		{
			EnvironmentController.Instance.GetItem(Item.BagOfWeed);
		}

		/// <summary>
		/// Unlocks outfit 20, consumes Gravy, and shows the held-cat sprite to match the HoldCat
		/// animation.
		/// </summary>
		private void GiveGravy()
		{
			EnvironmentController.Instance.UnlockFullOutfit(20);
			EnvironmentController.Instance.UseItem(Item.Gravy);
			SetAnimatorTrigger("HoldCat");
			GameObject.Find("Gravy").GetComponent<SpriteRenderer>().enabled = true;
		}

		private void GetGrease()
		{
            EnvironmentController.Instance.UnlockMonstermon(34);
			// The all-cats check runs after unlocking 34, so the cat just unlocked counts toward
			// it.
			if(EnvironmentController.Instance.saveFile.GotAllCats())
			{
				SteamScript.UnlockAchievement("AllCats");
			}
		}

        private void UnlockMarshmallow()
        {
            EnvironmentController.Instance.UnlockMonstermon(33);
			// Achievements are attempted only when SteamScript.instance exists. The return makes
			// AllBattles replace FirstBattle when every battle is beaten.
			if(SteamScript.instance)
		    {
				if(EnvironmentController.Instance.saveFile.BeatAllBattles())
                {
					SteamScript.UnlockAchievement("AllBattles");
					return;
				}
				SteamScript.UnlockAchievement("FirstBattle");
			}
           
        }

		/// <summary>
		/// Public, and also called from CheckStatus at SupportTime.
		/// </summary>
		public void CheckForFlowerStart()
		{
			if(EnvironmentController.Instance.HasItem(Item.GreenFlower))
				SetCurrentConversation(10);
		}

		private void GiveFlowerAndFork()
		{
			EnvironmentController.Instance.UseItem(Item.Fork);
			EnvironmentController.Instance.UseItem(Item.GreenFlower);
		}

		private void WalkToOutlet()
		{
			player.SetPlayerState(PlayerState.AnimState);
			SetCameraTarget();
			// ScienceFork is picked up first. Then Cindy walks to the outlet, both characters turn
			// to face each other, and conversation 30 opens.
			PickUpItem("ScienceFork", () => 
			{
				WalkToPoint(new Vector3(2.02f,-0.004f,0), 3, () =>
				{
					SetDirection(false);
					GetNPC("ScienceTeacher").SetDirection(true);
					GetNPC("ScienceTeacher").dontTurnAround = true;
					Interact(30);
				});
			});
		}

		private void ElectrocuteSelf()
		{
			SetDirection(true);
			// Cindy's own collider is switched off and a separate CindyBody collider is switched
			// on, so the body stays interactable.
			SetCollider(false);
			GameObject.Find("CindyBody").GetComponent<BoxCollider2D>().enabled = true;
			SetFacialExpression(FacialExpression.Haircut);
			player.SetPlayerState(PlayerState.AnimState);
			SetAnimatorBool("PushButton", true);
			SetAnimatorTrigger("Electrocution");
			StartCoroutine(WaitToTurnLightsOff());
			// CindyDead is set immediately, while the lights go out two seconds later in the
			// coroutine.
			EnvironmentController.Instance.AddFlag(Flag.CindyDead);
		}

		/// <summary>
		/// Two seconds in, the lights flag, room lights, both computer sprites and the power-down
		/// sound change together. Two seconds after that the camera is released and the
		/// ScienceTeacher opens conversation 301.
		/// </summary>
		private IEnumerator WaitToTurnLightsOff()
		{
			yield return new WaitForSeconds(2);
			EnvironmentController.Instance.AddFlag(Flag.LightsAreOut);
			EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).SetLights(false);
			GameObject.Find("Computer1").GetComponent<ObjectInteractable>().SwapSprites();
			GameObject.Find("Computer2").GetComponent<ObjectInteractable>().SwapSprites();
			AudioController.instance.PlaySound("PowerDown");
			yield return new WaitForSeconds(2);
			ClearCameraTarget();
			GetNPC("ScienceTeacher").Interact(301);
		}

		private void GiveFakeDiamond()
		{
			EnvironmentController.Instance.UseItem(Item.FakeDiamond);
		}

		private void LeaveWithGem()
		{
			player.SetPlayerState(PlayerState.AnimState);
			SetCameraTarget();
			WalkToPoint(new Vector3(-1.916f,-1.272f), 2, () => 
			{
				Interact(45);
			});
		}

		private void CindyLeaveScience()
		{
			ClearCameraTarget();
			// Cindy is moved far outside the room, and her chemistry room action is removed so
			// TakeTurnAtChemistry stops being called.
			SetPosition(new Vector3(0,1000,0));
			EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).RemoveRoomAction(2, TakeTurnAtChemistry);
		}

		/// <summary>
		/// There are three outcomes. If Monty is in class and TeacherTalkedToMonty is set, input
		/// stays locked until Monty's conversation 73. If Monty is in class without that flag,
		/// Monty's arrival restores WalkState. If Monty is elsewhere, Cindy's own arrival restores
		/// WalkState.
		/// </summary>
		public void TakeTurnAtChemistry()
		{
			player.SetPlayerState(PlayerState.AnimState);
			if(GetNPC("Monty").GetCurrentRoom() == Room.ScienceClassroom)
			{
				if(EnvironmentController.Instance.ContainsFlag(Flag.TeacherTalkedToMonty))
				{
					WalkToPoint(new Vector3(-1.893f,-0.5f), 1f);
					GetNPC("Monty").WalkToPlayer(() =>
					{
						GetNPC("Monty").Interact(73);
					});
				}
				else
				{
					GetNPC("Monty").WalkToPoint(new Vector3(-2.232f,-0.319f), 1, () =>
					{
						SetDirection(true);
						player.SetPlayerState(PlayerState.WalkState);
					});
					WalkToPoint(new Vector3(-1.893f,-0.5f), 1);
				}
			}
			else
			{
				SetCameraTarget();
				WalkToPoint(new Vector3(-1.893f,-0.5f), 1, () => 
				{
					player.SetPlayerState(PlayerState.WalkState);
					ClearCameraTarget();
				});
			}
		}
	}
}
