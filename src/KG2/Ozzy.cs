/*
 * Drives one NPC through the school day. CheckStatus reads the time of day and story flags to set
 * a starting conversation node, position or expression, and registers room callbacks for lunch and
 * recess. Most private methods are callbacks that lock the player in AnimState and walk this
 * character, or another NPC looked up by name through GetNPC. The walk's completion delegate then
 * restores WalkState and clears the camera target. The bathroom sequence shares state through the
 * scene object "BoysStall1" and the flags OzzyEnteredBathroom, OzzyUsedBathroom and UsingStall1.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace KG2
{
	public class Ozzy : NPCBehavior
	{
		/// <summary>
		/// Each time slot sets up its own state. A slot whose flags are all unset leaves the
		/// character's current setup unchanged.
		/// </summary>
		public override void CheckStatus(TimeOfDay t)
		{
			switch (t)
			{
				case TimeOfDay.MorningTime:
					if (EnvironmentController.Instance.ContainsFlag(Flag.FelixCompletedSchoolYard))
					{
						SetCurrentConversation(15);
						return;
					}

					break;
				case TimeOfDay.LunchTime:
					// All three lunch callbacks are registered under key 3 with this character's
					// face. Only the Cafeteria entry also gets a second callback,
					// GoToBathroomInactive.
					EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddRoomAction(3, base.face, new UnityEngine.Events.UnityAction(this.GoToBathroom), new UnityEngine.Events.UnityAction(this.GoToBathroomInactive));
					EnvironmentController.Instance.GetRoomEventManager(Room.Downstairs).AddRoomAction(3, base.face, new UnityEngine.Events.UnityAction(this.GoToBathroomDownstairs));
					EnvironmentController.Instance.GetRoomEventManager(Room.BathroomBoy).AddRoomAction(3, base.face, new UnityEngine.Events.UnityAction(this.EnterBoysRoom));
					return;
				case TimeOfDay.RecessTime:
				{
					// Either food-fight flag moves the character to DumbClassroom with
					// conversation 10.
					if (EnvironmentController.Instance.ContainsFlag(Flag.CarlaStartedFoodFight) || EnvironmentController.Instance.ContainsFlag(Flag.BuggsFoodFight))
					{
						EnvironmentController.Instance.SetCharacterRoom(transform, Room.DumbClassroom, new Vector3(1.09f, -0.284f, 0f));
						SetDirection(true);
						SetCurrentConversation(10);
						SetFacialExpression(FacialExpression.FoodFight);
					}
					// This check runs even after the food-fight branch. With TookInhaler also set,
					// the expression becomes Worried and the position is replaced by the raised
					// one, y 1000.
					if (EnvironmentController.Instance.ContainsFlag(Flag.TookInhaler))
					{
						SetFacialExpression(FacialExpression.Worried);
						SetPosition(new Vector3(0f, 1000f, 0f));
						// Recess then starts with EnterRecessIfTookInhaler, which brings the
						// character back to confront the player.
						EnvironmentController.Instance.GetRoomEventManager(Room.Recess).AddStartAction(new UnityAction(this.EnterRecessIfTookInhaler), true);
						return;
					}

					break;
				}
				case TimeOfDay.SupportTime:
					// Only the first matching flag applies. If both ChangeToChemistry and
					// ChangeToMagnets are set, the conversation is 20, not 40.
					if (EnvironmentController.Instance.ContainsFlag(Flag.ChangeToChemistry))
					{
						SetCurrentConversation(20);
						return;
					}
					else if (EnvironmentController.Instance.ContainsFlag(Flag.ChangeToMagnets))
					{
						SetCurrentConversation(40);
						return;
					}
					else if (EnvironmentController.Instance.ContainsFlag(Flag.ChangeToRobotics))
					{
						SetCurrentConversation(42);
						return;
					}

					break;
			}
		}

		private void UseHandSanitizer()
		{
			EnvironmentController.Instance.UseItem(Item.HandSanitizer);
		}

		private void GiveBattery()
		{
			EnvironmentController.Instance.UseItem(Item.Battery);
			// Ted only advances from node 113 to 114. At any other node, Ted's conversation is
			// left alone.
			if (GetNPC("Ted").GetCurrentConversation().NodeID == 113)
			{
				GetNPC("Ted").SetCurrentConversation(114);
			}
		}

		private void WalkBackToToybox()
		{
			player.SetPlayerState(PlayerState.AnimState);
			SetCameraTarget();
			// The player is held in AnimState until the walk finishes. The callback then hands
			// control back.
			WalkToPoint(new Vector3(-2.23f, -0.58f), 0f, delegate ()
			{
				player.SetPlayerState(PlayerState.WalkState);
				ClearCameraTarget();
			});
		}

		public void CheckInhalerStatus()
		{
			if (EnvironmentController.Instance.ContainsFlag(Flag.TookInhaler))
			{
				// Uses the same raised position as the recess setup, so the character is kept out
				// of the room while the inhaler flag holds.
				SetPosition(new Vector3(0f, 1000f, 0f));
			}
		}

		public void GoToBathroom()
		{
			this.SetCameraTarget();
			this.player.SetPlayerState(PlayerState.AnimState);
			// Both lunch bathroom paths turn this collider on, so the card becomes reachable once
			// the character leaves.
			GameObject.Find("OnionMonstermonCard").GetComponent<BoxCollider2D>().enabled = true;
			this.WalkToPoint(new Vector3(1.9f, -1.26f, -1.32f), 2f, delegate ()
			{
				// When Ted has started lunch, the camera passes to Ted and the player stays in
				// AnimState until Ted's interaction 22 runs. Otherwise control returns to the
				// player here.
				if (EnvironmentController.Instance.ContainsFlag(Flag.TedStartedLunch))
				{
					this.GetNPC("Ted").SetCameraTarget();
					this.GetNPC("Ted").WalkToPlayer(delegate ()
					{
						this.GetNPC("Ted").Interact(22);
					});
				}
				else
				{
					this.player.SetPlayerState(PlayerState.WalkState);
					this.ClearCameraTarget();
				}
				// Runs after either branch, moving the character into BathroomBoy at the raised
				// position.
				EnvironmentController.Instance.SetCharacterRoom(base.transform, Room.BathroomBoy, new Vector3(0f, 1000f, 0f));
			});
		}

		private void GoToBathroomInactive()
		{
			Room room = EnvironmentController.currentRoom;
			GameObject.Find("OnionMonstermonCard").GetComponent<BoxCollider2D>().enabled = true;
			// If the player is already in BathroomBoy or Downstairs, nothing happens, and those
			// rooms' own callbacks play the walk. Otherwise the character skips straight into the
			// stall.
			if (room != Room.BathroomBoy && room != Room.Downstairs)
			{
				EnvironmentController.Instance.SetCharacterRoom(base.transform, Room.BathroomBoy, new Vector3(0f, 1000f, 0f));
				this.OzzyEnterStall();
			}
		}

		private void GoToBathroomDownstairs()
		{
			player.SetPlayerState(PlayerState.AnimState);
			EnvironmentController.Instance.SetCharacterRoom(base.transform, Room.Downstairs, Room.Cafeteria);
			SetCameraTarget();
			WalkToPoint(new Vector3(0.955f, -0.087f), 0f, delegate ()
			{
				player.SetPlayerState(PlayerState.WalkState);
				ClearCameraTarget();
				EnvironmentController.Instance.SetCharacterRoom(base.transform, Room.BathroomBoy, new Vector3(0f, 1000f, 0f));
				OzzyEnterStall();
			});
		}

		/// <summary>
		/// Unlike EnterStall, this does not move the character or restore the player. It only marks
		/// the stall occupied, with its own sprite swap, and sets OzzyUsedBathroom.
		/// </summary>
		private void OzzyEnterStall()
		{
			GameObject gameObject = GameObject.Find("BoysStall1");
			gameObject.GetComponent<ObjectInteractable>().SetCurrentConversation(10);
			gameObject.GetComponent<ObjectInteractable>().SwapSprites(0, -9);
			gameObject.GetComponent<BoxCollider2D>().isTrigger = false;
			EnvironmentController.Instance.AddFlag(Flag.OzzyUsedBathroom);
		}

		private void EnterBoysRoom()
		{
			// The OzzyEnteredBathroom flag makes the entry play at most once.
			if (!EnvironmentController.Instance.ContainsFlag(Flag.OzzyEnteredBathroom))
			{
				SetCameraTarget();
				EnvironmentController.Instance.AddFlag(Flag.OzzyEnteredBathroom);
				EnvironmentController.Instance.SetCharacterRoom(base.transform, Room.BathroomBoy, Room.Downstairs);
				if (!EnvironmentController.Instance.ContainsFlag(Flag.UsingStall1))
				{
					this.player.SetPlayerState(PlayerState.AnimState);
					// After the walk, the character confronts the player with node 20 only if the
					// player is at BoysStall1. With any other interactable, or none, the character
					// enters the stall.
					this.WalkToPoint(new Vector3(-2f, -0.31f, -0.37f), 0f, delegate ()
					{
						if (this.player.GetInteractable())
						{
							if (this.player.GetInteractable().transform.name == "BoysStall1")
							{
								this.Interact(20);
							}
							else
							{
								this.EnterStall();
							}	
						}
						else
						{
							this.EnterStall();
						}
						this.ClearCameraTarget();
					});
					return;
				}
				// When the player holds stall 1, the character turns angry and starts node 0
				// directly. In this path the player's state is not changed.
				SetFacialExpression(FacialExpression.Angry);
				Interact(0);
			}
		}

		private void EnterStall()
		{
			GameObject.Find("BoysStall1").GetComponent<ObjectInteractable>().SwapSprites(0);
			GameObject.Find("BoysStall1").GetComponent<ObjectInteractable>().SetCurrentConversation(10);
			GameObject.Find("BoysStall1").GetComponent<BoxCollider2D>().isTrigger = false;
			// Raises the character out of view, then returns control and collision to the player.
			SetPosition(0f, 1000f, 0f);
			player.SetPlayerState(PlayerState.WalkState);
			player.SetColliderEnabled(true);
			EnvironmentController.Instance.AddFlag(Flag.OzzyUsedBathroom);
		}

		private void WalkOutsideStall()
		{
			WalkToPoint(new Vector3(-2f, -0.6f), 0f);
		}

		private void KickedOutOfStall()
		{
			// Slides the player to local y -0.5 over one second at constant speed. The stall is
			// taken only when the tween completes.
			this.player.transform.DOLocalMoveY(-0.5f, 1f, false).SetEase(Ease.Linear).OnComplete(delegate
			{
				this.EnterStall();
			});
		}

		private void OzzyLeaveBathroom()
		{
			this.player.SetPlayerState(PlayerState.AnimState);
			this.WalkToPoint(new Vector3(1.171f, -1.26f, -1.31f), 2f, delegate ()
			{
				ClearCameraTarget();
				// Ted's conversation moves to node 20 as the character reappears in the Cafeteria.
				this.GetNPC("Ted").SetCurrentConversation(20);
				EnvironmentController.Instance.SetCharacterRoom(base.transform, Room.Cafeteria, new Vector3(0.379f, -0.87f));
				this.SetCurrentConversation(10);
				StartCoroutine(this.EndPlayerUsingBathroom());
			});
		}

		/// <summary>
		/// Two seconds in total: after one second the flush plays, and after one more the stall
		/// sprite is swapped back. Then the player regains control and UsingStall1 is cleared, so
		/// the stall can be used again.
		/// </summary>
		private IEnumerator EndPlayerUsingBathroom()
		{
			this.player.SetPlayerState(PlayerState.AnimState);
			yield return new WaitForSeconds(1f);
			AudioController.instance.PlaySound("ToiletFlush");
			yield return new WaitForSeconds(1f);
			GameObject.Find("BoysStall1").GetComponent<ObjectInteractable>().SwapSprites(-1, -9);
			this.player.SetPlayerState(PlayerState.WalkState);
			this.player.SetColliderEnabled(true);
			EnvironmentController.Instance.RemoveFlag(Flag.UsingStall1);
			yield break;
		}

		public void EnterRecessIfTookInhaler()
		{
			this.player.SetPlayerState(PlayerState.AnimState);
			// Walks to the player and opens node 20 on arrival.
			EnvironmentController.Instance.SetCharacterRoom(base.transform, Room.Recess, Room.Cafeteria);
			this.WalkToPlayer(delegate ()
			{
				this.Interact(20);
			});
		}

		private void WalkToRecessPoint()
		{
			WalkToPoint(new Vector3(2.266f, -0.1f), 0f);
			SetFacialExpression(FacialExpression.Neutral);
			SetCurrentConversation(0);
		}

		private void LeaveSandbox()
		{
			player.SetPlayerState(PlayerState.AnimState);
			WalkToPoint(new Vector3(2.41f, -0.07f), 2f, delegate ()
			{
				GetNPC("Nugget").WalkToPlayer(delegate ()
				{
					GetNPC("Nugget").Interact(3);
				});
			});
		}

		private void UnlockHydra()
		{
			EnvironmentController.Instance.UnlockMonstermon(18);
		}

		private void AsthmaFallOver()
		{
			// Keeps the character from turning while it lies on the ground. The head is tinted
			// toward blue over one second.
			dontTurnAround = true;
			SetAnimatorTrigger("FallDown");
			SetAnimatorBool("Squirm", true);
			base.StartCoroutine(this.DannerWalkToOzzy());
			pHeadSprite.DOColor(new Color(0.8f, 0.8f, 1f), 1f);
		}

		private IEnumerator DannerWalkToOzzy()
		{
			player.SetPlayerState(PlayerState.AnimState);
			// The one-second wait lets the fall play before the ScienceTeacher walks over to the
			// fallen character's position and starts node 210.
			yield return new WaitForSeconds(1f);
			GetNPC("ScienceTeacher").WalkNearPoint(transform.localPosition, 0.2f, 0f, delegate
			{
				GetNPC("ScienceTeacher").Interact(210);
			});
			yield break;
		}

		private void GiveGreenFlower()
		{
			EnvironmentController.Instance.UseItem(Item.GreenFlower);
		}

		private void StranglePlayer()
		{
			dontTurnAround = false;
			player.SetPlayerState(PlayerState.AnimState);
			// Picks the side of the player to stand on. For example, with the character at x 1 and
			// the player at x 0, the offset is +0.122, so the character stops just to the player's
			// right.
			Vector3 vector = new Vector3(-0.122f, -0.008f);
			if (transform.localPosition.x > player.transform.localPosition.x)
			{
				vector = new Vector3(0.122f, -0.008f);
			}
			SetFacialExpression(FacialExpression.Angry);
			WalkToPoint(player.transform.localPosition + vector, 0f, delegate
			{
				FacePlayer();
				SetAnimatorBool("Strangle", true);
				player.SetAnimatorBool("BeingStrangled", true);
				// The extra 2f argument on these calls releases both strangle animations later,
				// while the death call is made with a 4-second value.
				SetAnimatorBool("Strangle", false, 2f);
				player.SetAnimatorBool("BeingStrangled", false, 2f);
				player.headSpriteRenderer.DOColor(new Color(0.8f, 0.8f, 1f), 1f);
				UI.CallDeath(8, 4f);
			});
		}

		public void TakeTurnAtChemistry()
		{
			player.SetPlayerState(PlayerState.AnimState);
			// Three outcomes. If Monty is in the room and has talked to the teacher, Monty
			// confronts the player with node 70. If Monty is in the room but has not, Monty moves
			// aside and frees the player. If Monty is elsewhere, only this character walks, with
			// the camera following.
			if (GetNPC("Monty").GetCurrentRoom() == Room.ScienceClassroom)
			{
				if (EnvironmentController.Instance.ContainsFlag(Flag.TeacherTalkedToMonty))
				{
					WalkToPoint(new Vector3(-1.893f, -0.5f), 1f);
					GetNPC("Monty").WalkToPlayer(delegate ()
					{
						GetNPC("Monty").Interact(70);
					});
				}
				else
				{
					GetNPC("Monty").WalkToPoint(new Vector3(-2.232f, -0.319f), 1f, delegate ()
					{
						SetDirection(true);
						player.SetPlayerState(PlayerState.WalkState);
					});
					WalkToPoint(new Vector3(-1.893f, -0.5f), 1f);
				}
				return;
			}
			else
			{
				SetCameraTarget();
				WalkToPoint(new Vector3(-1.893f, -0.5f), 1f, delegate ()
				{
					player.SetPlayerState(PlayerState.WalkState);
					ClearCameraTarget();
				});
			}
		}

		private void OzzyRunFromFlower()
		{
			// Drops the ScienceClassroom key-1 action so the chemistry turn is not replayed after
			// the character flees.
			EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).RemoveRoomAction(1, new UnityAction(this.TakeTurnAtChemistry));
			player.SetPlayerState(PlayerState.AnimState);
			SetCameraTarget();
			WalkToPoint(new Vector3(1.625f, -1.16f, 0f), 1.5f, delegate ()
			{
				ClearCameraTarget();
				player.SetPlayerState(PlayerState.WalkState);
			});
		}

		private void GiveDoll2()
		{
			EnvironmentController.Instance.UseItem(Item.Doll2);
		}

		private void GiveFakeDiamond()
		{
			EnvironmentController.Instance.UseItem(Item.FakeDiamond);
		}
	}
}
