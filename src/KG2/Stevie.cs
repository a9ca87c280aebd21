/*
 * Drives one NPC's story role across the school day. CheckStatus runs once per time of day: it
 * starts the head-turning loop, then reads story flags to place the character, pick a conversation
 * number and register callbacks with room event managers. The other methods each advance one step
 * of a scene, such as moving the player or characters, granting or using items, fading to another
 * room or time of day, or queuing a numbered conversation through Interact or StartWaitToInteract.
 * LookAround and StopLookAround share mLookCoroutine and mBaseHeadSprite, so StopLookAround relies
 * on CheckStatus having started the loop first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace KG2
{
	public class Stevie : NPCBehavior
	{
		/// <summary>
		/// LookAround swaps this and lookRight onto pHeadSprite for short glances.
		/// </summary>
		public Sprite lookLeft;

		public Sprite lookRight;

		/// <summary>
		/// Captured 0.1 seconds after LookAround starts and restored between glances; it stays null
		/// until then.
		/// </summary>
		private Sprite mBaseHeadSprite;

		/// <summary>
		/// Body sprite used by both shot-by-Monty paths in place of the normal body.
		/// </summary>
		public Sprite missingArm;

		/// <summary>
		/// Keeps the exact LookAround instance that was started, so StopLookAround can stop that
		/// one.
		/// </summary>
		private IEnumerator mLookCoroutine;

		/// <summary>
		/// The loop starts before the switch, so every time of day begins with head turning.
		/// Branches that need a still pose call StopLookAround afterwards. Times of day with no
		/// case get only the loop.
		/// </summary>
		public override void CheckStatus(TimeOfDay t)
		{       
			mLookCoroutine = LookAround();
			StartCoroutine(mLookCoroutine);

            switch (t)
			{
				case TimeOfDay.SchoolYardTime:
				{
					EnvironmentController.Instance.GetRoomEventManager(Room.Upstairs).AddStartAction(new UnityEngine.Events.UnityAction(Interact));
					break;
				}
				case TimeOfDay.MorningTime:
				{
					// GameObject.Find only returns active objects, so StevieTrigger must still be
					// active when this runs.
					if (EnvironmentController.Instance.ContainsFlag(Flag.StartInSmartClass))
					{
						GameObject.Find("StevieTrigger").SetActive(false);
						SetPosition(new Vector3(0f,-0.37f, 0));
						SetCurrentConversation(75);
					}
					// Both handlers use action key 4 and face; the classroom one also passes 0.
					EnvironmentController.Instance.GetRoomEventManager(Room.Downstairs).AddRoomAction(4, face, new UnityEngine.Events.UnityAction(EndMorningTimeDownstairs));
					EnvironmentController.Instance.GetRoomEventManager(Room.DumbClassroom).AddRoomAction(4, face, new UnityEngine.Events.UnityAction(EnterDumbClass), 0);
					break;
				}
				case TimeOfDay.LunchTime:
				{
					// The two flags are checked independently. If both are set, the second
					// SetCharacterRoom call leaves the character Downstairs instead of SideYard.
					if (EnvironmentController.Instance.ContainsFlag(Flag.TeacherSearchingForPills))
					{
						EnvironmentController.Instance.SetCharacterRoom(transform, Room.SideYard);
						GameObject.Find("LoungeTrigger").GetComponent<BoxCollider2D>().enabled = true;
					}
					if (EnvironmentController.Instance.ContainsFlag(Flag.JanitorKilledStevie))
					{
						// This is the death pose: the character falls, bleeds, shows a bloody face
						// and is pinned facing one way.
						EnvironmentController.Instance.SetCharacterRoom(transform, Room.Downstairs, new Vector3(0f, -0.445f, 0f));
						StopLookAround();
						SetAnimatorTrigger("FallDown");
						GameObject.Find("StevieHeadBloodStream").GetComponent<ParticleSystem>().Play();
						GameObject.Find("StevieBloodSplatter").GetComponent<ParticleSystem>().Play();
						GameObject.Find("StevieBloodPuddle").GetComponent<SpriteRenderer>().enabled = true;
						SetFacialExpression(FacialExpression.Bloody);
						dontTurnAround = true;
						SetCurrentConversation(50);
					}
					break;
				}
				case TimeOfDay.RecessTime:
				{
					if (EnvironmentController.Instance.ContainsFlag(Flag.JanitorKilledStevie))
					{
						// Moves the character 1000 units up and out of view rather than
						// deactivating it.
						SetPosition(0f, 1000f, 0f);
					}
					else
					{
						// The Billy branch replaces the cafeteria setup. The character stands
						// still in the boys' bathroom, smokes, and speaks on room start through
						// the bool overload, with the cafeteria trigger switched off.
						if (EnvironmentController.Instance.ContainsFlag(Flag.BillyKilledApplegate))
						{
							StopLookAround();
							EnvironmentController.Instance.SetCharacterRoom(transform, Room.BathroomBoy, new Vector3(-0.63f, -0.75f, 0f));
							GameObject.Find("StevieCafeteriaTrigger").GetComponent<BoxCollider2D>().enabled = false;
							EnvironmentController.Instance.GetRoomEventManager(Room.BathroomBoy).AddStartAction(new UnityEngine.Events.UnityAction(Interact), true);
							SetFacialExpression(FacialExpression.Cig);
						}
						else
						{
							// Conversation priority: TeacherGoTalkToMonty wins over
							// ForceToStudyHall, and 20 is the fallback.
							if (EnvironmentController.Instance.ContainsFlag(Flag.TeacherGoTalkToMonty))
							{
								SetCurrentConversation(25);
							}
							else if (EnvironmentController.Instance.ContainsFlag(Flag.ForceToStudyHall))
							{
								SetCurrentConversation(30);
							}
							else
							{
								SetCurrentConversation(20);
							}
							EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddRoomAction(4, face, new UnityEngine.Events.UnityAction(EndRecessCafeteria));
						}
					}
					break;
				}
				case TimeOfDay.SupportTime:
				{
					// Death takes precedence over the lost arm. With neither flag, the character
					// keeps its default placement.
					if (EnvironmentController.Instance.ContainsFlag(Flag.JanitorKilledStevie))
					{
						SetPosition(0f, 1000f, 0f);
					}
					else if (EnvironmentController.Instance.ContainsFlag(Flag.StevieLostArm))
					{
						EnvironmentController.Instance.SetCharacterRoom(transform, Room.Cafeteria, new Vector3(-1.9f, -0.32f, 0f));
						// Rebuilds the injured pose without the Monty conversation or the flying
						// arm from GetShotByMonty.
						SetShotByMonty();
						SetCurrentConversation(10);
					}
					break;
				}
			}
		}

		/// <summary>
		/// Loops until stopped: left for 1 to 1.5 s, base, right for 1 to 1.5 s, base. The base
		/// sprite is whatever the head showed 0.1 s after start.
		/// </summary>
		private IEnumerator LookAround()
		{
			yield return new WaitForSeconds(.1f);
			mBaseHeadSprite = pHeadSprite.sprite;
			while (true)
			{
				pHeadSprite.sprite = lookLeft;
				yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 1.5f));
				pHeadSprite.sprite = this.mBaseHeadSprite;
				// The integer overload of Random.Range excludes its maximum, so each rest is
				// exactly 2 or 3 seconds.
				yield return new WaitForSeconds(UnityEngine.Random.Range(2, 4));
				pHeadSprite.sprite = this.lookRight;
				yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 1.5f));
				pHeadSprite.sprite = this.mBaseHeadSprite;
				yield return new WaitForSeconds(UnityEngine.Random.Range(2, 4));
			}
		}

		public void StopLookAround()
		{
			StopCoroutine(mLookCoroutine);
			// If called within the first 0.1 seconds, mBaseHeadSprite has not been captured yet
			// and the head is left as it is.
			if (mBaseHeadSprite != null)
			{
				pHeadSprite.sprite = mBaseHeadSprite;
			}
		}

		/// <summary>
		/// Callbacks run in sequence. The character walks for 2 s, moves into Downstairs, then the
		/// hall monitor walks and speaks. Only after that is KillDownstairs queued as a Downstairs
		/// start action.
		/// </summary>
		private void WalkDownstairs()
		{
			player.SetPlayerState(PlayerState.AnimState);

            WalkToPoint(new Vector3(-0.053f, -1.59f, -1.65f), 2f, delegate ()
			{
				EnvironmentController.Instance.SetCharacterRoom(transform, Room.Downstairs);
				transform.localPosition = new Vector3(0f, -0.5f, 0f);
				GetNPC("HallMonitor").WalkToPoint(new Vector3(0.217f, -0.774f, -0.89f), 1.5f, delegate ()
				{
					GetNPC("HallMonitor").Interact();
					EnvironmentController.Instance.GetRoomEventManager(Room.Downstairs).AddStartAction(new UnityEngine.Events.UnityAction(KillDownstairs));
				});
			});
		}

		private void KillDownstairs()
		{
			Interact(80);
		}

		/// <summary>
		/// Locks input, faces the player one way and slides them linearly to local x 0.65 over 0.5
		/// s. Walking control comes back only when the tween completes.
		/// </summary>
		private void PlayerWalkBack()
		{
			player.SetPlayerState(PlayerState.AnimState);
			player.SetDirection(true);
			player.transform.DOLocalMoveX(0.65f, 0.5f, false).SetEase(Ease.Linear).OnComplete(delegate ()
			{
				player.SetPlayerState(PlayerState.WalkState);
			});
		}

		/// <summary>
		/// Same pattern as PlayerWalkBack but on the y axis, down to local -0.2.
		/// </summary>
		private void PlayerWalkDown()
		{
			player.SetPlayerState(PlayerState.AnimState);
			player.transform.DOLocalMoveY(-0.2f, 0.5f, false).SetEase(Ease.Linear).OnComplete(delegate ()
			{
				player.SetPlayerState(PlayerState.WalkState);
			});
		}

		private void UseHallPass()
		{
			EnvironmentController.Instance.UseItem(Item.HallPass);
		}

		/// <summary>
		/// Besides disabling the trigger, this sets the hall monitor's next conversation to 70.
		/// </summary>
		private void DisableStevieTrigger()
		{
			GameObject.Find("StevieTrigger").GetComponent<BoxCollider2D>().enabled = false;
			GetNPC("HallMonitor").SetCurrentConversation(70);
		}

		/// <summary>
		/// Swaps which trigger is live: the downstairs one goes off and the upstairs one comes on.
		/// </summary>
		private void DisableTriggerApplegate()
		{
			GameObject.Find("StevieTrigger").GetComponent<BoxCollider2D>().enabled = false;
			GameObject.Find("StevieUpstairsTrigger").GetComponent<BoxCollider2D>().enabled = true;
		}

		/// <summary>
		/// When the janitor flag is set, the janitor's scene takes over and this character does
		/// nothing.
		/// </summary>
		public void EnterDumbClass()
		{
			if (!EnvironmentController.Instance.ContainsFlag(Flag.JanitorKilledStevie))
			{
				EnvironmentController.Instance.SetCharacterRoom(transform, Room.DumbClassroom, Room.Downstairs);
                SetCameraTarget();

				Interact();
				return;
			}
			FindObjectOfType<Janitor>().KillDumbClassMorningTimePhase1();
		}

		/// <summary>
		/// The camera follows this character while it walks to the player, then it is released
		/// before conversation 1.
		/// </summary>
		private void GivePassBook()
		{
			player.SetPlayerState(PlayerState.AnimState);
            SetCameraTarget();
			WalkToPlayer(delegate ()
			{
                ClearCameraTarget();
				Interact(1);
			});
		}

		/// <summary>
		/// The PassBook is granted before the branch, so it is given either way. If the teacher is
		/// in this classroom, she is sent to lunch. Otherwise the bell rings and conversation 2
		/// follows after 1 s.
		/// </summary>
		private void GetPassBook()
		{
			EnvironmentController.Instance.GetItem(Item.PassBook);
			if (GetNPC("Teacher").GetCurrentRoom() == Room.DumbClassroom)
			{
				WalkToPoint(new Vector3(-1.917f, -1.1f, -1.1f), 0f);
				FindObjectOfType<Teacher>().SendToLunch();
			}
			else
			{
				player.SetPlayerState(PlayerState.AnimState);
				StartWaitToInteract(1f, 2);
				AudioController.instance.PlaySound("Bell");
			}
            ClearCameraTarget();
		}

		/// <summary>
		/// Same as the second branch of GetPassBook, without checking the teacher's room.
		/// </summary>
		private void GetPassBookBellRing()
		{
			EnvironmentController.Instance.GetItem(Item.PassBook);
			player.SetPlayerState(PlayerState.AnimState);
			StartWaitToInteract(1f, 2);
			AudioController.instance.PlaySound("Bell");
		}

		/// <summary>
		/// A new UnityAction for the same method on the same instance is equal to the one added in
		/// CheckStatus. This lets it serve as the removal key before the crippled handler takes
		/// slot 4.
		/// </summary>
		public void AddEndMorningTimeCrippled()
		{
			EnvironmentController.Instance.GetRoomEventManager(Room.Downstairs).RemoveRoomAction(4, new UnityEngine.Events.UnityAction(EndMorningTimeDownstairs));
			EnvironmentController.Instance.GetRoomEventManager(Room.Downstairs).AddRoomAction(4, face, new UnityEngine.Events.UnityAction(EndMorningTimeCrippled));
		}

		/// <summary>
		/// Same bell sequence as EndMorningTimeDownstairs, but it leads to conversation 51 instead
		/// of 15.
		/// </summary>
		private void EndMorningTimeCrippled()
		{
			player.SetPlayerState(PlayerState.AnimState);
			AudioController.instance.PlaySound("Bell");
			StartWaitToInteract(1f, 51);
		}

		private void GoToLunchTime()
		{
			EnvironmentController.Instance.FadeOutScene(TimeOfDay.LunchTime);
		}

		private void AddEndMorningTime()
		{
			EnvironmentController.Instance.GetRoomEventManager(Room.Downstairs).AddRoomAction(4, face, new UnityEngine.Events.UnityAction(EndMorningTimeDownstairs));
		}

		private void EndMorningTimeDownstairs()
		{
			player.SetPlayerState(PlayerState.AnimState);
			AudioController.instance.PlaySound("Bell");
			StartWaitToInteract(1f, 15);
		}

		private void ForceBackToScience()
		{
			EnvironmentController.Instance.FadeOutRoom(Room.ScienceClassroom);
		}

		private void ForceDownstairs()
		{
			EnvironmentController.Instance.FadeOutRoom(Room.Downstairs);
		}

		/// <summary>
		/// The player stays locked until the 0.5 s walk ends. Then the character moves to Recess by
		/// way of the cafeteria, the lounge trigger opens, and the camera is released.
		/// </summary>
		private void StevieFollowCarla()
		{
			player.SetPlayerState(PlayerState.AnimState);

            WalkToPoint(new Vector3(-2.34f, -0.46f, -0.52f), 0.5f, delegate ()
            {
                EnvironmentController.Instance.SetCharacterRoom(transform, Room.Recess, Room.Cafeteria);
                GameObject.Find("LoungeTrigger").GetComponent<BoxCollider2D>().enabled = true;
                player.SetPlayerState(PlayerState.WalkState);
                FindObjectOfType<CameraController>().ClearTarget();
            });
		}

		private void ChangeToRecess()
		{
			EnvironmentController.Instance.FadeOutRoom(Room.Recess);
		}

		private void ShootPlayerStudyhall()
		{
			PlayerShotByPenny(45);
		}

		/// <summary>
		/// Registers the recess-ending handlers in both rooms, so whichever room the player is in
		/// handles the bell.
		/// </summary>
		public void AddEndRecessEvent()
		{
			EnvironmentController.Instance.GetRoomEventManager(Room.Recess).AddRoomAction(4, face, new UnityEngine.Events.UnityAction(EndRecess));
			EnvironmentController.Instance.GetRoomEventManager(Room.Dumpster).AddRoomAction(4, face, new UnityEngine.Events.UnityAction(EndRecessDumpster));
		}

		public void EndRecess()
		{
			EnvironmentController.Instance.SetCharacterRoom(transform, Room.Recess, Room.Cafeteria);
            SetCameraTarget();

			player.SetPlayerState(PlayerState.AnimState);
			AudioController.instance.PlaySound("Bell");
			StartWaitToInteract(1f, 100);
		}

		/// <summary>
		/// The character moves into Dumpster from Recess and walks to the player before speaking.
		/// </summary>
		public void EndRecessDumpster()
		{
			player.SetPlayerState(PlayerState.AnimState);
			AudioController.instance.PlaySound("Bell");
			EnvironmentController.Instance.SetCharacterRoom(transform, Room.Dumpster, Room.Recess);
			WalkToPlayer(delegate ()
			{
				Interact();
			});
		}

		/// <summary>
		/// Reaches the support-time scene by a string name, while SendToGym passes
		/// TimeOfDay.SupportTime.
		/// </summary>
		private void SendToSupport()
		{
			EnvironmentController.Instance.FadeOutScene("SupportTime");
		}

		public void GetShotByMonty()
		{
			StopLookAround();
			transform.Find("StevieRoot/body").GetComponent<SpriteRenderer>().sprite = missingArm;
			GameObject.Find("StevieBloodSplatter").GetComponent<ParticleSystem>().Play();
			GameObject.Find("StevieArmBloodStream").GetComponent<ParticleSystem>().Play();
			SetAnimatorTrigger("FallDown");
			transform.Find("Shadow").DOScaleX(2f, 0.35f).SetEase(Ease.Linear);
			// Monty's conversation 26 starts 2 s after the shot, giving the fall time to play.
			GetNPC("Monty").StartWaitToInteract(2f, 26);
			SetFacialExpression(FacialExpression.BloodSpattered);
			dontTurnAround = true;
			// The loose arm object is placed at the character, allowed to spin, thrown up and to
			// the right at (2, 4), and given a torque of 10.
			GameObject gameObject = GameObject.Find("StevieArm");
			gameObject.transform.position = transform.position;
			Rigidbody2D component = gameObject.GetComponent<Rigidbody2D>();
			component.freezeRotation = false;
			component.velocity = new Vector2(2f, 4f);
			component.AddTorque(10f);
		}

		private void SetShotByMonty()
		{
			StopLookAround();
			transform.Find("StevieRoot/body").GetComponent<SpriteRenderer>().sprite = missingArm;
			GameObject.Find("StevieBloodSplatter").GetComponent<ParticleSystem>().Play();
			GameObject.Find("StevieArmBloodStream").GetComponent<ParticleSystem>().Play();
			SetAnimatorTrigger("FallDown");
			transform.Find("Shadow").DOScaleX(2f, 0.35f).SetEase(Ease.Linear);
			SetFacialExpression(FacialExpression.BloodSpattered);
			dontTurnAround = true;
		}

		/// <summary>
		/// Uses up the bathroom pass as well as closing the cafeteria trigger.
		/// </summary>
		private void DisableCafeteriaTrigger()
		{
			EnvironmentController.Instance.UseItem(Item.PassBookBathroom);
			GameObject.Find("StevieCafeteriaTrigger").GetComponent<BoxCollider2D>().enabled = false;
		}

		private void DisableCafeteriaTriggerApplegate()
		{
			GameObject.Find("StevieCafeteriaTrigger").GetComponent<BoxCollider2D>().enabled = false;
		}

		private void PlayerWalkBackStudyHall()
		{
			player.SetPlayerState(PlayerState.AnimState);
			player.SetDirection(true);
			player.transform.DOLocalMoveX(1.75f, 0.5f, false).SetEase(Ease.Linear).OnComplete(delegate ()
			{
				player.SetPlayerState(PlayerState.WalkState);
			});
		}

		private void DeliverSpray()
		{
			EnvironmentController.Instance.UseItem(Item.SprayBottle);
		}

		/// <summary>
		/// Arm loss picks conversation 51; otherwise it is 50. The bell and the input lock apply in
		/// both cases.
		/// </summary>
		private void EndRecessCafeteria()
		{
			AudioController.instance.PlaySound("Bell");
			player.SetPlayerState(PlayerState.AnimState);
			if (EnvironmentController.Instance.ContainsFlag(Flag.StevieLostArm))
			{
				StartWaitToInteract(1f, 51);
				return;
			}
			StartWaitToInteract(1f, 50);
		}

		private void SendToGym()
		{
			EnvironmentController.Instance.FadeOutScene(TimeOfDay.SupportTime);
		}

		/// <summary>
		/// The hall monitor is atomized and conversation 11 follows 2 s later, with the player
		/// locked meanwhile.
		/// </summary>
		private void FadeMonitor()
		{
			player.SetPlayerState(PlayerState.AnimState);
			FindObjectOfType<NPCAtomizer>().AtomizeNPC(GetNPC("HallMonitor"));
			StartWaitToInteract(2f, 11);
		}

		/// <summary>
		/// The start action is registered before the fade, so Lily is atomized and Billy's
		/// conversation 10 starts once Underground begins.
		/// </summary>
		private void CutToUnderground()
		{
			EnvironmentController.Instance.GetRoomEventManager(Room.Underground).AddStartAction(new UnityEngine.Events.UnityAction(delegate()
			{
				FindObjectOfType<NPCAtomizer>().AtomizeNPC(GetNPC("Lily"));
				GetNPC("Billy").Interact(10);
			}));
			EnvironmentController.Instance.FadeOutRoom(Room.Underground);
		}

		private void UnlockStevieOutfit()
		{
			EnvironmentController.Instance.UnlockFullOutfit(23);
		}
	}
}
