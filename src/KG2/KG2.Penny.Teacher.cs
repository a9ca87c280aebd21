/*
 * Drives the teacher's scripted scenes across the school day. CheckStatus runs once per period: it
 * restores the snap face from the snap flags. It then registers callbacks on each room's event
 * manager, taken from EnvironmentController, so scenes start when rooms are entered or events
 * fire. Most scene methods lock the player in AnimState, point the camera, and walk characters
 * with tween callbacks. Each then hands off to Interact with a conversation index or returns the
 * player to WalkState. State shared with other characters lives in EnvironmentController flags and
 * items, which these methods both read to choose branches and write to record outcomes.
 */
using DG.Tweening;
using UnityEngine;

namespace KG2 {
	public class Teacher : NPCBehavior {
		/// <summary>
		/// Flips the whole transform, children included, through local x scale: right gives -1 and
		/// left gives 1. GetHitByBasketball reads this scale back, so the two values must stay
		/// exactly these.
		/// </summary>
		public override void SetDirection(bool right) {
			if (!right) {
				transform.localScale = new Vector3(1f, 1f, 1f);
				return;
			}

			transform.localScale = new Vector3(-1f, 1f, 1f);
		}

		/// <summary>
		/// Registers this period's scene hooks for the given TimeOfDay. Periods without a case
		/// register nothing, and the snap face is still restored.
		/// </summary>
		public override void CheckStatus(TimeOfDay t) {
			// Checked from strongest to weakest, so only one face applies. For example, with both
			// TeacherSnap1 and TeacherSnap2 set, Snap2 is shown. With no snap flag the face is
			// left unchanged.
			if (EnvironmentController.Instance.ContainsFlag(Flag.TeacherSnapped)) {
				SetFacialExpression(FacialExpression.Snap3, "Snap3");
			} else if (EnvironmentController.Instance.ContainsFlag(Flag.TeacherSnap2)) {
				SetFacialExpression(FacialExpression.Snap2, "Snap2");
			} else if (EnvironmentController.Instance.ContainsFlag(Flag.TeacherSnap1)) {
				SetFacialExpression(FacialExpression.Snap1, "Snap1");
			}

			switch (t) {
				case TimeOfDay.SchoolYardTime:
					EnvironmentController.Instance.GetRoomEventManager(Room.DumbClassroom).AddRoomAction(4, face,
						(UnityEngine.Events.UnityAction)EnterClassroomSchoolyard);
					// Owning the PennyController item, which GetPennyRemote grants, makes the
					// schoolyard open with conversation 30. It also moves Carla and the LunchLady
					// to conversations 90 and 15.
					if (EnvironmentController.Instance.HasItem(Item.PennyController)) {
						EnvironmentController.Instance.GetRoomEventManager(Room.SchoolYard).AddStartAction(() => {
							Interact(30);
							GetNPC("Carla").SetCurrentConversation(90);
							GetNPC("LunchLady").SetCurrentConversation(15);
						}, true);
					}

					break;
				case TimeOfDay.MorningTime: {
					// Starting in the smart class replaces the normal lesson with the kick-out
					// sequence and enables the trigger collider that fires it.
					if (EnvironmentController.Instance.ContainsFlag(Flag.StartInSmartClass)) {
						EnvironmentController.Instance.GetRoomEventManager(Room.DumbClassroom).AddStartAction(
							(UnityEngine.Events.UnityAction)AddKickOutEvent, true);
						GameObject.Find("TeacherKickOutTrigger").GetComponent<BoxCollider2D>().enabled = true;
					}
					else {
						EnvironmentController.Instance.GetRoomEventManager(Room.DumbClassroom).AddStartAction(
							(UnityEngine.Events.UnityAction)StartClassroom, true);
					}

					if (EnvironmentController.Instance.ContainsFlag(Flag.FirecrackerInCubby)) {
						GameObject.Find("FirecrackerCubby").GetComponent<SpriteRenderer>().enabled = true;
					}

					break;
				}
				case TimeOfDay.LunchTime:
					// While the teacher is searching for pills, lunch setup is skipped entirely,
					// leaving the stall sprite and the teacher's position as they were.
					if (EnvironmentController.Instance.ContainsFlag(Flag.TeacherSearchingForPills)) break;

					// Both branches swap the stall sprite once and set sortingOrder 0. LeaveStall
					// and PauseAndLook swap it again, so these swaps must stay paired or the open
					// and closed sprites invert.
					if (EnvironmentController.Instance.ContainsFlag(Flag.BillyRecruitedCindy)) {
						GameObject.Find("GirlStall3Open").GetComponent<ObjectInteractable>().SwapSprites();
						GameObject.Find("GirlStall3Open").GetComponent<SpriteRenderer>().sortingOrder = 0;
						// Same spot the dead body is placed at in the recess branch below.
						SetPosition(new Vector3(0.831f, -0.552f));

						if (EnvironmentController.Instance.ContainsFlag(Flag.BillyRecruitedBuggs)) {
							EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddRoomAction(4,
								face, (UnityEngine.Events.UnityAction)EndLunchFailedAttack);
						}
					}
					else {
						GameObject.Find("GirlStall3Open").GetComponent<ObjectInteractable>().SwapSprites();
						GameObject.Find("GirlStall3Open").GetComponent<SpriteRenderer>().sortingOrder = 0;
						// LeaveStall is the main callback and LeaveStallInactive, an empty method,
						// is the second one. The stall trigger also calls Interact, so touching
						// the stall starts the current conversation.
						EnvironmentController.Instance.GetRoomEventManager(Room.BathroomGirl).AddRoomAction(1,
							face, (UnityEngine.Events.UnityAction)LeaveStall,
							(UnityEngine.Events.UnityAction)LeaveStallInactive);
						GameObject.Find("GirlStall3Open").GetComponent<ObjectInteractable>()
							.AddTriggerEvent((UnityEngine.Events.UnityAction)Interact);
					}

					break;
				case TimeOfDay.RecessTime: {
					// Builds the dead-body tableau in the girls' bathroom: the knife is attached,
					// blood plays, the collider is off and turning is disabled. Animator speed
					// 0.05 runs the death animation at one twentieth speed, so it holds almost
					// still.
					if (EnvironmentController.Instance.ContainsFlag(Flag.BillyKilledApplegate)) {
						EnvironmentController.Instance.SetCharacterRoom(transform, Room.BathroomGirl,
							new Vector3(0.831f, -0.552f));
						SetAnimatorTrigger("StartDead");
						GameObject knife = GameObject.Find("BuggsKnifeForTeacher");
						// Parenting to the body bone makes the knife follow the animated body. The
						// localPosition on the next line is therefore measured in that bone's
						// space and must be set after the reparent.
						knife.transform.SetParent(GetNPC("Teacher")
							.transform
							.Find("TeacherRoot/bodyBone/body/New bone"));
						knife.transform.localPosition = new Vector3(0.121f, 0.146f, 0.000002f);
						GameObject.Find("TeacherStabbedBloodStream").GetComponent<ParticleSystem>().Play();
						SetCollider(false);
						pOverrideCollider = true;
						dontTurnAround = true;
						pAnimator.speed = 0.05f;
						transform.Find("shadow")
							.localPosition = new Vector3(-0.099f, -0.098f);
						GameObject.Find("ApplegateBodyTrigger")
							.GetComponent<ObjectInteractable>().SetObjectStatus(true);
					}
					else {
						EnvironmentController.Instance.GetRoomEventManager(Room.Recess).AddRoomAction(4, face,
							(UnityEngine.Events.UnityAction)SendToSupport);
						// Unlike most start actions in this method, this one is added without the
						// trailing true argument.
						if (EnvironmentController.Instance.ContainsFlag(Flag.ForceToStudyHall)) {
							EnvironmentController.Instance.GetRoomEventManager(Room.Recess).AddStartAction(() => {
								Interact(120);
							});
						}

						// Places the teacher and Nugget side by side, with Nugget facing left at x
						// -0.57 and the teacher at x -0.25. StartRecessScissors then walks them
						// together when Recess starts.
						if (EnvironmentController.Instance.ContainsFlag(Flag.TeacherChasedNuggetOut)) {
							SetPosition(new Vector3(-0.25f, -0.65f));
							GetNPC("Nugget").SetDirection(false);
							EnvironmentController.Instance.SetCharacterRoom(GetNPC("Nugget").transform, Room.Recess,
								new Vector3(-0.57f, -0.65f));
							EnvironmentController.Instance.GetRoomEventManager(Room.Recess).AddStartAction(
								(UnityEngine.Events.UnityAction)StartRecessScissors, true);
						}
						else if (EnvironmentController.Instance.ContainsFlag(Flag.TeacherSearchingForPills) &&
						         GetNPC("Nugget").GetCurrentRoom() == Room.Recess) {
							SetFacialExpression(FacialExpression.Snap1, "Snap1");
							// y = 100 parks the teacher out of view until BlockNuggetCave moves
							// the teacher back into Recess when the room starts.
							SetPosition(new Vector3(0f, 100f, 0f));
							EnvironmentController.Instance.GetRoomEventManager(Room.Recess).AddStartAction(
								(UnityEngine.Events.UnityAction)BlockNuggetCave, true);
						}
					}

					break;
				}
				case TimeOfDay.SupportTime:
					// The gym face is set at period start, and EndSupport is queued on the gym's
					// event manager to ring the closing bell.
					SetAnimatorTrigger("GymFace");
					EnvironmentController.Instance.GetRoomEventManager(Room.Gym).AddRoomAction(4, face,
						(UnityEngine.Events.UnityAction)EndSupport);
					break;
			}
		}

		//--------------------SCHOOL YARD----------------------
		private void GoInsideCoolOff() {
			// Raises the snap level before walking. Once the walk finishes, the teacher is parked
			// at x = 1000 off screen and the LunchLady is moved to the Lounge.
			TriggerSnap();
			SetCameraTarget();
			WalkToPoint(new Vector3(0.229f, 0.387f), 0f, (TweenCallback)delegate {
				ClearCameraTarget();
				SetPosition(new Vector3(1000f, 0f, 0f));
				EnvironmentController.Instance.SetCharacterRoom(GetNPC("LunchLady").transform, Room.Lounge);
			});
		}

		private void TriggerBuggsClue() {
			// Locks the player while Buggs walks over. Buggs opens conversation 50 only after
			// reaching the player.
			player.SetPlayerState(PlayerState.AnimState);
			GetNPC("Buggs").SetCameraTarget();
			GetNPC("Buggs").WalkToPlayer((TweenCallback)delegate {
				ClearCameraTarget();
				GetNPC("Buggs").Interact(50);
			});
		}

		/// <summary>
		///     Teacher snaps his fingers
		/// </summary>
		public void TriggerSnap() {
			// Escalates one step per call. The first call sets TeacherSnap1, and any later call
			// sets TeacherSnap2 again. TeacherSnapped is never set here, so the Snap3 face comes
			// only from that flag in CheckStatus or from SetSnap3.
			AudioController.instance.PlaySound("Snap");
			if (EnvironmentController.Instance.ContainsFlag(Flag.TeacherSnap1)) {
				SetFacialExpression(FacialExpression.Snap2, "Snap2");
				EnvironmentController.Instance.AddFlag(Flag.TeacherSnap2);
			}
			else {
				SetFacialExpression(FacialExpression.Snap1, "Snap1");
				EnvironmentController.Instance.AddFlag(Flag.TeacherSnap1);
			}
		}

		/// <summary>
		/// Changes only the face and records no flag, so CheckStatus restores Snap3 on the next
		/// period only if TeacherSnapped is set.
		/// </summary>
		public void SetSnap3() {
			SetFacialExpression(FacialExpression.Snap3, "Snap3");
		}

		/// <summary>
		/// Rings the bell and brings the teacher into the dumb classroom from Downstairs. After a
		/// one-second wait, conversation 199 opens.
		/// </summary>
		private void EnterClassroomSchoolyard() {
			AudioController.instance.PlaySound("Bell");
			EnvironmentController.Instance.SetCharacterRoom(transform, Room.DumbClassroom, Room.Downstairs);
			player.SetPlayerState(PlayerState.AnimState);
			SetCameraTarget();
			StartWaitToInteract(1f, 199);
		}

		private void WalkToPlayerDumbclassSchoolyard() {
		}

		//---------------MORNING TIME------------------
		private void ChangeToMorningTime() {
			EnvironmentController.Instance.FadeOutScene(TimeOfDay.MorningTime);
		}

		/// <summary>
		/// With contraband, Penny enters and walks up to the player, and conversation 210 opens on
		/// arrival. Without it, the day moves straight to morning time.
		/// </summary>
		private void EnterPennyDumbClass() {
			if (EnvironmentController.Instance.HasContraband()) {
				EnvironmentController.Instance.SetCharacterRoom(GetNPC("Penny").transform, Room.DumbClassroom,
					Room.Downstairs);
				player.SetPlayerState(PlayerState.AnimState);
				GetNPC("Penny").SetCameraTarget();
				GetNPC("Penny").WalkToPlayer((TweenCallback)delegate {
					ClearCameraTarget();
					Interact(210);
				});

				// Runs immediately, before Penny's walk callback, so the HasContraband flag is
				// recorded as soon as Penny enters.
				if (EnvironmentController.Instance.HasContraband())
					EnvironmentController.Instance.AddFlag(Flag.HasContraband);
			}
			else {
				ChangeToMorningTime();
			}
		}

		private void FocusPrincipal() {
			GetNPC("Principal").SetCameraTarget();
		}

		private void FocusBob() {
			GetNPC("Bob").SetCameraTarget();
		}

		/// <summary>
		/// Moves the teacher to conversation 39 and has Penny register her remote detection events.
		/// </summary>
		public void AddPennyEvents() {
			SetCurrentConversation(39);
			FindObjectOfType<Penny>().AddRemoteDetectionEvents();
		}

		public void StartClassroom() {
			Interact();
		}

		/// <summary>
		///     The action allows the player to ignore the teacher
		/// </summary>
		private void AddKickOutEvent() {
			EnvironmentController.Instance.GetRoomEventManager(Room.DumbClassroom).AddNextRoomAction(face,
				(UnityEngine.Events.UnityAction)KickOutOfClass, (UnityEngine.Events.UnityAction)IgnoreKickOut);
		}

		/// <summary>
		/// Does nothing unless the teacher is in the dumb classroom.
		/// </summary>
		public void CheckKickOut() {
			if (GetCurrentRoom() == Room.DumbClassroom) {
				Interact(110);
			}
		}

		private void KickOutOfClass() {
			SetCameraTarget();
			// Conversation 115 replaces 110 once Cindy has been sprayed three times.
			if (EnvironmentController.Instance.ContainsFlag(Flag.CindySprayed3)) {
				Interact(115);
			}
			else {
				Interact(110);
			}

			WalkToPlayer();
			// Re-entering the classroom after the kick-out runs KillPlayerAfterKickOut, which
			// opens conversation 111.
			EnvironmentController.Instance.GetRoomEventManager(Room.DumbClassroom).AddStartAction(
				(UnityEngine.Events.UnityAction)KillPlayerAfterKickOut);
		}

		private void GetKickedOut() {
			ClearCameraTarget();
			EnvironmentController.Instance.FadeOutRoom(Room.Downstairs);
		}

		private void IgnoreKickOut() {
			// Re-queues AddKickOutEvent for the next classroom start, closing the loop described
			// above.
			EnvironmentController.Instance.GetRoomEventManager(Room.DumbClassroom)
				.AddStartAction((UnityEngine.Events.UnityAction)AddKickOutEvent, true);
		}

		private void KillPlayerAfterKickOut() {
			Interact(111);
		}

		private void KillPlayerMorningTime() {
			PlayerShotByPenny(54);
		}

		private void TakeSprayBottle() {
			GameObject.Find("SprayBottleDumbClassroom").GetComponent<SpriteRenderer>().enabled = false;
			EnvironmentController.Instance.UseItem(Item.SprayBottle);
		}

		/// <summary>
		/// Same exit as GetKickedOut, and also grants the Doll and hides its scene sprite.
		/// </summary>
		private void GetKickedOutWithDoll() {
			ClearCameraTarget();
			EnvironmentController.Instance.FadeOutRoom(Room.Downstairs);
			EnvironmentController.Instance.GetItem(Item.Doll);
			GameObject.Find("Doll").GetComponent<SpriteRenderer>().enabled = false;
		}

		//------------RECESS--------------
		private void SendKidsToToys() {
			// Keeps the player locked while YieldToys staggers the children.
			player.SetPlayerState(PlayerState.AnimState);
			StartCoroutine(YieldToys());
		}

		/// <summary>
		/// Each pair of yield null delays the next child's walk by two frames. Ted joins only
		/// without TedStartedMission, and Nugget only with NuggetRescuedFromGrate. With both
		/// present, Cindy starts on frame 0, Ted on 2, Ozzy on 4 and Nugget on 6. The final 1.5 s
		/// wait then decides whether Billy speaks or the player is freed.
		/// </summary>
		private System.Collections.IEnumerator YieldToys() {
			GetNPC("Cindy").WalkToPoint(new Vector3(-1.19f, -0.6f), 1.5f, (TweenCallback)delegate {
				GetNPC("Cindy").PickUpItem(GameObject.Find("Doll"), (UnityEngine.Events.UnityAction)delegate {
					GetNPC("Cindy").WalkStraightLine(new Vector3(-0.668f, -0.76f), 1f);
				});
			});
			if (!EnvironmentController.Instance.ContainsFlag(Flag.TedStartedMission)) {
				yield return null;
				yield return null;
				GetNPC("Ted").WalkToPoint(new Vector3(-1.471f, -0.736f), 1.6f, (TweenCallback)delegate {
					GetNPC("Ted").PickUpItem("DumbClassroomToyCar", (UnityEngine.Events.UnityAction)delegate {
						GetNPC("Ted").WalkStraightLine(new Vector3(-1.485f, -1f), 0f);
					});
				});
			}

			yield return null;
			yield return null;
			GetNPC("Ozzy").WalkToPoint(new Vector3(-1.2f, -0.51f), 1.4f, (TweenCallback)delegate {
				GetNPC("Ozzy").PickUpItem("DumbClassroomDestructotron", (UnityEngine.Events.UnityAction)delegate {
					GetNPC("Ozzy").WalkStraightLine(new Vector3(-0.54f, -0.16f), 0f);
				});
			});
			if (EnvironmentController.Instance.ContainsFlag(Flag.NuggetRescuedFromGrate)) {
				yield return null;
				yield return null;
				GetNPC("Nugget").WalkToPoint(new Vector3(-1.218f, -0.668f), 1.5f, (TweenCallback)delegate {
					GetNPC("Nugget").PickUpItem(GameObject.Find("FidgetSpinner"),
						(UnityEngine.Events.UnityAction)delegate {
							// Rotates by a relative 180 degrees each second, linearly and with
							// endless loops, so the spinner keeps turning after Nugget picks it
							// up.
							GameObject.Find("FidgetSpinner").transform
								.DOLocalRotate(new Vector3(0f, 0f, 180f), 1f, RotateMode.FastBeyond360)
								.SetEase(Ease.Linear)
								.SetLoops(-1)
								.SetRelative();
							GetNPC("Nugget")
								.WalkStraightLine(new Vector3(0.56f, -0.63f), 1f, (TweenCallback)delegate {
									ClearCameraTarget();
								});
						});
				});
			}

			yield return new WaitForSeconds(1.5f);
			if (EnvironmentController.Instance.ContainsFlag(Flag.BillyStartedMission)) {
				GetNPC("Billy").Interact();
			}
			else {
				// Control returns here without waiting for the children's walks to finish.
				player.SetPlayerState(PlayerState.WalkState);
			}
		}

		private void SendKidsToToysInactive() {
		}

		public void StartHittingTed() {
			StartHittingChild("Ted");
		}

		/// <summary>
		/// Ted stops following and walks to the teacher. On arrival conversation 32 opens, and the
		/// two face each other, the teacher left and Ted right.
		/// </summary>
		private void TedWalkToTeacher() {
			GetNPC("Ted").SetCameraTarget();
			GetNPC("Ted").StopFollowingPlayer();
			GetNPC("Ted").WalkToPoint(new Vector3(2.075f, -0.65f), 0f, (TweenCallback)delegate {
				Interact(32);
				SetDirection(false);
				GetNPC("Ted").SetDirection(true);
			});
		}

		/// <summary>
		///     Ted walks back into classroom after the teacher grabs him
		/// </summary>
		private void TedWalkBackToPlayerDumbClass() {
			// Stops the attack animation that StartHittingTed began.
			SetAnimatorBool("IsAttacking", false);
			GetNPC("Ted").WalkToPlayer(0f, (TweenCallback)delegate {
				GetNPC("Ted").Interact(40);
				ClearCameraTarget();
			});
			// Runs right away, not in the walk callback, so Ted is marked as following while still
			// walking back.
			GetNPC("Ted").StartFollowingPlayer();
		}

		/// <summary>
		/// Exit checks run in order. If Ted is the follower, he speaks. In the smart class the
		/// player simply leaves. If the teacher is still present and undistracted, or a hall pass
		/// was shown, conversation 50 opens after SetStoreConversation. Otherwise the player
		/// leaves. For example, with TeacherLeftDumbClassroom set, DistractedTeacher unset and no
		/// pass, both clauses are false and the player fades to Downstairs.
		/// </summary>
		public void CheckLeaveRoom() {
			if (EnvironmentController.Instance.GetFollowerName() == "Ted") {
				GetNPC("Ted").Interact(80);
				return;
			}

			if (EnvironmentController.Instance.ContainsFlag(Flag.StartInSmartClass)) {
				EnvironmentController.Instance.FadeOutRoom(Room.Downstairs);
				return;
			}

			if ((!EnvironmentController.Instance.ContainsFlag(Flag.TeacherLeftDumbClassroom) &&
			     !EnvironmentController.Instance.ContainsFlag(Flag.DistractedTeacher)) ||
			    EnvironmentController.Instance.ContainsFlag(Flag.ShowedHallPass)) {
				SetStoreConversation();
				Interact(50);
				return;
			}

			EnvironmentController.Instance.FadeOutRoom(Room.Downstairs);
		}

		private void ChangeToDownstairs() {
			EnvironmentController.Instance.FadeOutRoom(Room.Downstairs);
		}
		//--------------------------------LUNCHTIME--------------------------------

		public void SendToLunch() {
			// Outside the dumb classroom the lunch bell is skipped entirely.
			if (GetCurrentRoom() == Room.DumbClassroom) {
				player.SetPlayerState(PlayerState.AnimState);

				AudioController.instance.PlaySound("Bell");
				StartWaitToInteract(1f, 100);
			}
		}

		private void ChangeToLunch() {
			EnvironmentController.Instance.FadeOutScene("LunchTime");
		}

		/// <summary>
		/// After the teacher exits, the TeacherLeftDumbClassroom flag lets CheckLeaveRoom pass the
		/// player. Stevie and the teacher move to conversations 60 and 10, and the teacher cries.
		/// If a spat is under way, Cindy ends it.
		/// </summary>
		private void RunOutofClass() {
			player.SetPlayerState(PlayerState.AnimState);
			WalkToPoint(new Vector3(-1.91f, -1.26f), 0f, (TweenCallback)delegate {
				ClearCameraTarget();
				player.SetPlayerState(PlayerState.WalkState);
				EnvironmentController.Instance.SetCharacterRoom(transform, Room.Downstairs,
					new Vector3(-1.92f, -0.153f, 0f));
				SetDirection(false);
				EnvironmentController.Instance.AddFlag(Flag.TeacherLeftDumbClassroom);
				GetNPC("Stevie").SetCurrentConversation(60);
				SetCurrentConversation(10);
				SetFacialExpression(FacialExpression.Sad, "Crying");

				if (EnvironmentController.Instance.ContainsFlag(Flag.SpatIsHappening)) FindObjectOfType<Cindy>().EndSpatTeacherLeft();
			});
		}

		private void NuggetFrontAndCenter() {
			SetDirection(false);
			// Left set here and not cleared in this method, so the teacher stays facing left until
			// something resets dontTurnAround.
			dontTurnAround = true;
			player.SetPlayerState(PlayerState.AnimState);
			SetCameraTarget();
			GetNPC("Nugget").WalkToPoint(new Vector3(1.55f, -0.6f, 0f), 1.5f, (TweenCallback)delegate {
				Interact(123);
				ClearCameraTarget();
			});
		}

		/// <summary>
		/// The teacher and Nugget walk to the same doorway point. Each is moved into Recess in its
		/// own callback, and the player is freed only in the teacher's.
		/// </summary>
		private void TeacherChaseNuggetOut() {
			player.SetPlayerState(PlayerState.AnimState);
			SetCameraTarget();
			GetNPC("Nugget").WalkToPoint(new Vector3(-1.822f, -1.256f), 2f, (TweenCallback)delegate {
				EnvironmentController.Instance.SetCharacterRoom(GetNPC("Nugget").transform, Room.Recess);
			});
			WalkToPoint(new Vector3(-1.822f, -1.256f), 2.5f, (TweenCallback)delegate {
				EnvironmentController.Instance.SetCharacterRoom(transform, Room.Recess);
				player.SetPlayerState(PlayerState.WalkState);
				ClearCameraTarget();
			});
		}

		private void StevieOpenDoor() {
			GetNPC("Stevie").WalkToPoint(new Vector3(2.407f, -0.6f, 0f), 1f);
		}

		private void WalkOutside() {
			// x = 1000 is the same off-screen parking spot used by GoInsideCoolOff.
			SetPosition(new Vector3(1000f, 0f, 0f));
		}

		private void ClearFace() {
			SetFacialExpression(FacialExpression.Neutral, "ClearFace");
		}

		private void FaceStevie() {
			SetDirection(true);
		}

		/// <summary>
		/// Brings the teacher back into the dumb classroom and moves Stevie, the HallMonitor and
		/// the teacher to new conversations. It also disables Stevie's upstairs trigger.
		/// </summary>
		private void ReturnToDumbClass() {
			player.SetPlayerState(PlayerState.AnimState);
			SetCameraTarget();
			WalkToPoint(new Vector3(1.9f, -0.03f), 3f, (TweenCallback)delegate {
				EnvironmentController.Instance.SetCharacterRoom(transform, Room.DumbClassroom,
					new Vector3(2.264f, -0.73f));
				ClearCameraTarget();
				player.SetPlayerState(PlayerState.WalkState);
				GetNPC("Stevie").SetCurrentConversation(65);
				GetNPC("HallMonitor").SetCurrentConversation(400);
				GameObject.Find("StevieUpstairsTrigger").GetComponent<BoxCollider2D>().enabled = false;
				SetCurrentConversation(120);
				SetDirection(false);
			});
		}

		/// <summary>
		/// When Stevie's walk ends, both the teacher and Stevie are moved to the SideYard and the
		/// player is freed.
		/// </summary>
		private void StevieGoHelpFindPills() {
			player.SetPlayerState(PlayerState.AnimState);
			GetNPC("Stevie")
				.WalkStraightLine(new Vector3(2.4f, -0.5f, 0f), 0f, (TweenCallback)delegate {
					EnvironmentController.Instance.SetCharacterRoom(transform, Room.SideYard);
					EnvironmentController.Instance.SetCharacterRoom(GetNPC("Stevie").transform, Room.SideYard);
					player.SetPlayerState(PlayerState.WalkState);
				});
		}

		/// <summary>
		/// Reopens the stall and drops its sortingOrder to -3. Conversation 1 follows when the
		/// Janitor finished morning time, otherwise 10.
		/// </summary>
		private void LeaveStall() {
			GameObject stall = GameObject.Find("GirlStall3Open");
			stall.GetComponent<ObjectInteractable>().SwapSprites();
			stall.GetComponent<SpriteRenderer>().sortingOrder = -3;

			AudioController.instance.PlaySound("ToiletFlush");
			if (EnvironmentController.Instance.ContainsFlag(Flag.JanitorCompletedMorningTime))
				Interact(1);
			else
				Interact(10);

			// The conversation has already started, so the walk callback restores DialogueState if
			// dialogue is still running and OptionState otherwise, not WalkState.
			player.SetPlayerState(PlayerState.AnimState);
			SetCameraTarget();
			WalkToPoint(new Vector3(0.511f, -0.413f), 1f, (TweenCallback)delegate {
				if (UI.dialogueRunning)
					player.SetPlayerState(PlayerState.DialogueState);
				else
					player.SetPlayerState(PlayerState.OptionState);
			});
		}

		private void TeacherPause() {
			player.SetPlayerState(PlayerState.AnimState);
			StartCoroutine(PauseAndLook());
		}

		/// <summary>
		/// Looks left, right and left again at one-second intervals, for three seconds in all. The
		/// teacher then opens conversation 2, walks back and closes the stall with sortingOrder 0.
		/// </summary>
		private System.Collections.IEnumerator PauseAndLook() {
			yield return new WaitForSeconds(1f);
			SetDirection(false);
			yield return new WaitForSeconds(1f);
			SetDirection(true);
			yield return new WaitForSeconds(1f);
			SetDirection(false);

			Interact(2);
			WalkToPoint(new Vector3(0.483f, -0.143f, 0f), 1f, (TweenCallback)delegate {
				GameObject stall = GameObject.Find("GirlStall3Open");
				stall.GetComponent<ObjectInteractable>().SwapSprites();
				stall.GetComponent<SpriteRenderer>().sortingOrder = 0;
				ClearCameraTarget();
			});
		}

		private void LeaveStallInactive() {
		}

		/// <summary>
		/// Plays the fall, then walks Buggs over. Buggs faces right and, after one second, opens
		/// conversation 0.
		/// </summary>
		private void TeacherDie() {
			SetAnimatorTrigger("FallDown");
			player.SetPlayerState(PlayerState.AnimState);
			GetNPC("Buggs").WalkToPoint(new Vector3(0.29f, -0.91f), 0f, (TweenCallback)delegate {
				GetNPC("Buggs").SetDirection(true);
				GetNPC("Buggs").StartWaitToInteract(1f, 0);
			});
		}
		//------------------LUNCH TIME-------------------

		public void TeacherNoticePlayer() {
			Interact(30);
		}

		private void ShootPlayerPenny() {
			PlayerShotByPenny();
		}

		/// <summary>
		/// Shoots Lily first, then the player with death index 46. ShootPlayerPenny uses
		/// PlayerShotByPenny's default.
		/// </summary>
		private void ShootPlayerAndLily() {
			GetNPC("Lily").GetShot();
			PlayerShotByPenny(46);
		}

		/// <summary>
		/// Rings the bell and brings the teacher into the cafeteria from Downstairs wearing the
		/// Snap1 face. StartWaitToInteract is given no conversation index here.
		/// </summary>
		private void EndLunchFailedAttack() {
			AudioController.instance.PlaySound("Bell");
			EnvironmentController.Instance.SetCharacterRoom(transform, Room.Cafeteria, Room.Downstairs);
			SetFacialExpression(FacialExpression.Snap1, "Snap1");
			SetCameraTarget();
			player.SetPlayerState(PlayerState.AnimState);
			StartWaitToInteract(1f);
		}

		/// <summary>
		/// Ends the day and records three deaths as flags in the same call.
		/// </summary>
		private void GoHome() {
			EnvironmentController.Instance.FadeOutScene(TimeOfDay.EndTime);
			EnvironmentController.Instance.AddFlag(Flag.BillyKilledDanner);
			EnvironmentController.Instance.AddFlag(Flag.CindyDead);
			EnvironmentController.Instance.AddFlag(Flag.BuggsDead);
		}

		private void SendPlayerBackToCafeteria() {
			EnvironmentController.Instance.FadeOutRoom(Room.Cafeteria);
		}
		//---------------------NUGGET CHASE RECESS TIME-----------------

		private void BlockNuggetCave() {
			// Puts the teacher back into Recess, using a room rather than a position as the third
			// argument, and opens conversation 60.
			EnvironmentController.Instance.SetCharacterRoom(transform, Room.Recess, Room.Cafeteria);
			Interact(60);
		}

		/// <summary>
		/// Consumes the soda and clears the face. The snap flags stay set, so CheckStatus puts the
		/// snap face back next period.
		/// </summary>
		private void UseSodaRed() {
			EnvironmentController.Instance.UseItem(Item.SodaRed);
			SetFacialExpression(FacialExpression.Neutral, "ClearFace");
		}

		private void UseSodaBlue() {
			EnvironmentController.Instance.UseItem(Item.SodaBlue);
			SetFacialExpression(FacialExpression.Neutral, "ClearFace");
		}

		private void WalkToPickUpCave() {
			player.SetPlayerState(PlayerState.AnimState);
			// Turning is disabled only on arrival, so the pickup animation keeps its facing.
			WalkToPoint(new Vector3(-0.605f, -0.526f), 0f, (TweenCallback)delegate {
				dontTurnAround = true;
				Interact(61);
				SetAnimatorTrigger("Pickup");
			});
		}

		/// <summary>
		/// Removing TeacherSearchingForPills changes the lunch and recess branches of CheckStatus
		/// and the exit rule in CheckLeaveRecess.
		/// </summary>
		private void PutNuggetDownCave() {
			player.SetPlayerState(PlayerState.AnimState);
			SetAnimatorTrigger("PutDown");
			EnvironmentController.Instance.RemoveFlag(Flag.TeacherSearchingForPills);
			StartCoroutine(WaitFinishPutDown());
		}

		/// <summary>
		/// The one-second wait lets the PutDown animation play before turning is re-enabled and the
		/// teacher walks off. Nugget then opens conversation 2 after lunch is complete, otherwise
		/// 50, and the teacher moves to conversation 67.
		/// </summary>
		private System.Collections.IEnumerator WaitFinishPutDown() {
			yield return new WaitForSeconds(1f);
			dontTurnAround = false;
			WalkToPoint(new Vector3(1.583f, -0.7f), 0f, (TweenCallback)delegate {
				SetDirection(false);
				if (EnvironmentController.Instance.ContainsFlag(Flag.NuggetCompletedLunchTime))
					GetNPC("Nugget").Interact(2);
				else
					GetNPC("Nugget").Interact(50);

				SetCurrentConversation(67);
			});
		}

		//-------------------------------END RECESS--------------------

		public void SendToSupport() {
			// Rings the bell and waits one second before opening conversation 100, the
			// end-of-recess call.
			player.SetPlayerState(PlayerState.AnimState);

			AudioController.instance.PlaySound("Bell");
			SetCameraTarget();
			StartWaitToInteract(1f, 100);
		}

		public void ChangeToSupport() {
			EnvironmentController.Instance.FadeOutScene("SupportTime");
		}

		/// <summary>
		/// Both characters stop turning and Nugget's collider is disabled so the two can stand
		/// together. When Nugget arrives, its lifeTrail stops, and NuggetRunToCorner plays it again
		/// later.
		/// </summary>
		private void StartRecessScissors() {
			SetCameraTarget();
			dontTurnAround = true;
			GetNPC("Nugget").dontTurnAround = true;
			player.SetPlayerState(PlayerState.AnimState);
			GetNPC("Nugget").SetCollider(false);
			WalkToPoint(new Vector3(-1.485f, -0.65f), 1f);
			GetNPC("Nugget").WalkToPoint(new Vector3(-1.65f, -0.65f), 1f, (TweenCallback)delegate {
				FindObjectOfType<Nugget>().lifeTrail.Stop();
				SetAnimatorTrigger("Pickup");
				Interact(10);
			});
		}

		private void GiveScissors() {
			EnvironmentController.Instance.UseItem(Item.Scissors);
		}

		/// <summary>
		/// The scissors animation plays for three seconds before conversation 16 opens.
		/// </summary>
		private void CutNuggetHair() {
			SetAnimatorTrigger("Scissors");
			player.SetPlayerState(PlayerState.AnimState);
			StartWaitToInteract(3f, 16);
		}

		/// <summary>
		/// Nugget runs to the corner. On arrival turning is restored, conversation 20 opens and the
		/// player receives NuggetHair.
		/// </summary>
		private void NuggetRunToCorner() {
			player.SetPlayerState(PlayerState.AnimState);
			SetCameraTarget();
			FindObjectOfType<Nugget>().lifeTrail.Play();
			GetNPC("Nugget").WalkToPoint(new Vector3(-2f, -1.1f), 0f, (TweenCallback)delegate {
				dontTurnAround = false;
				ClearCameraTarget();
				Interact(20);
				GetNPC("Nugget").SetCurrentConversation(30);
				EnvironmentController.Instance.GetItem(Item.NuggetHair);
			});
		}

		private void GetTeacherHair() {
			EnvironmentController.Instance.GetItem(Item.TeacherHair);
		}

		private void GetScissors() {
			EnvironmentController.Instance.GetItem(Item.Scissors);
		}

		/// <summary>
		/// Leaving recess is checked only while the teacher is in Recess. A bathroom pass or a
		/// chased-out Nugget always lets the player go. During the pill search, conversation 50
		/// opens only if Nugget banged his head to death. Otherwise conversation 50 blocks the
		/// player. For example, with no pass and the search on but Nugget alive, the player fades
		/// to the Cafeteria.
		/// </summary>
		public void CheckLeaveRecess() {
			if (GetCurrentRoom() == Room.Recess) {
				if (EnvironmentController.Instance.HasItem(Item.PassBookBathroom) ||
				    EnvironmentController.Instance.ContainsFlag(Flag.TeacherChasedNuggetOut)) {
					EnvironmentController.Instance.FadeOutRoom(Room.Cafeteria);
					return;
				}

				if (EnvironmentController.Instance.ContainsFlag(Flag.TeacherSearchingForPills)) {
					if (EnvironmentController.Instance.ContainsFlag(Flag.NuggetBangedHeadToDeath)) {
						Interact(50);
					}
					else {
						EnvironmentController.Instance.FadeOutRoom(Room.Cafeteria);
					}
				}
				else {
					Interact(50);
				}
			}
			else {
				EnvironmentController.Instance.FadeOutRoom(Room.Cafeteria);
			}
		}

		private void GetBathroomPassRecess() {
			// Trades the PassBook item for the bathroom pass that CheckLeaveRecess accepts.
			EnvironmentController.Instance.UseItem(Item.PassBook);
			EnvironmentController.Instance.GetItem(Item.PassBookBathroom);
		}

		private void ChangeToCafeteria() {
			EnvironmentController.Instance.FadeOutRoom(Room.Cafeteria);
		}

		//--------------------------GYM------------
		private void StartDodgeball() {
			player.SetPlayerState(PlayerState.AnimState);
			// dodgeball squares are on
			foreach (Transform c in GameObject.Find("DodgeballSquares").transform) {
				c.GetComponent<SpriteRenderer>().enabled = true;
			}

			WalkToPoint(new Vector3(1.2f, -0.065f, 0f), 0f);
			// Felix, Carla and Jerome each walk to a ball, pick it up, move to the matching front
			// opposing square and face left. Targets are read from the localPosition of named
			// scene objects, so moving those objects moves the formation.
			GetNPC("Felix").WalkStraightLine(GameObject.Find("DodgeballBottom").transform.localPosition, 0f,
				(TweenCallback)delegate {
					GetNPC("Felix").PickUpItem(GameObject.Find("DodgeballBottom"),
						(UnityEngine.Events.UnityAction)delegate {
							GetNPC("Felix")
								.WalkStraightLine(GameObject.Find("OpposingSquareLowFront").transform.localPosition,
									0f, (TweenCallback)delegate { GetNPC("Felix").SetDirection(false); });
						});
				});
			GetNPC("Carla").WalkStraightLine(GameObject.Find("DodgeballMiddle").transform.localPosition, 0f,
				(TweenCallback)delegate {
					GetNPC("Carla").PickUpItem(GameObject.Find("DodgeballMiddle"),
						(UnityEngine.Events.UnityAction)delegate {
							GetNPC("Carla")
								.WalkStraightLine(GameObject.Find("OpposingSquareMidFront").transform.localPosition,
									0f, (TweenCallback)delegate { GetNPC("Carla").SetDirection(false); });
						});
				});
			GetNPC("Jerome").WalkStraightLine(GameObject.Find("DodgeballTop").transform.localPosition, 0f,
				(TweenCallback)delegate {
					GetNPC("Jerome").PickUpItem(GameObject.Find("DodgeballTop"),
						(UnityEngine.Events.UnityAction)delegate {
							GetNPC("Jerome")
								.WalkStraightLine(GameObject.Find("OpposingSquareTopFront").transform.localPosition,
									0f, (TweenCallback)delegate { GetNPC("Jerome").SetDirection(false); });
						});
				});
			GetNPC("Buggs").WalkStraightLine(GameObject.Find("OpposingSquareTopBack").transform.localPosition, 0f);
			GetNPC("Ted").WalkStraightLine(GameObject.Find("OpposingSquareLowBack").transform.localPosition, 0f);
			// Nugget's walk is the only one that ends in a conversation. The player's walk runs
			// alongside the others with no callback.
			GetNPC("Nugget").WalkStraightLine(GameObject.Find("DodgeballSquareMidBack").transform.localPosition, 0f,
				(TweenCallback)delegate { GetNPC("Nugget").Interact(10); });
			player.WalkStraightLine(GameObject.Find("DodgeballSquareMidFront").transform.localPosition, 0f);
		}

		private void OpenCannonGym() {
			FindObjectOfType<Monty>().OpenCannon();
			// Sets Monty's cannon death index to 62 as the cannon opens.
			FindObjectOfType<Monty>().SetCannonDeathIndex(62);
		}

		private void FireCannon() {
			FindObjectOfType<Monty>().FireCannon();
		}

		public void CheckPaidLab() {
			// Looks the player up again here before any use below.
			player = FindObjectOfType<PlayerController>();
			// With the lab fee paid, the player is placed in the science classroom. The camera is
			// rebuilt on that room, the player goes to NullState, lights move from the gym to the
			// lab and the apple panel refreshes.
			if (EnvironmentController.Instance.ContainsFlag(Flag.PaidLabFee)) {
				EnvironmentController.Instance.SetCharacterRoom(player.transform, Room.ScienceClassroom,
					new Vector3(-2.237f, -0.6398f, -0.697f));
				player.SetDirection(true);
				UnityEngine.Object.FindObjectOfType<CameraController>().RefreshScreen(EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).transform);

				player.SetPlayerState(PlayerState.NullState);
				EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).SetLights(true);
				EnvironmentController.Instance.GetRoomEventManager(Room.Gym).SetLights(false);

				UI.RefreshApplePanel();
			}
			else {
				// Conversation 155 takes priority over 150. With neither flag set the current
				// conversation is kept, and the gym then opens it on start in gym clothes.
				if (EnvironmentController.Instance.ContainsFlag(Flag.MontyGaveElevatorKey)) {
					SetCurrentConversation(155);
				}
				else if (EnvironmentController.Instance.ContainsFlag(Flag.TeacherCutNuggetHair)) {
					SetCurrentConversation(150);
				}

				EnvironmentController.Instance.GetRoomEventManager(Room.Gym)
					.AddStartAction((UnityEngine.Events.UnityAction)Interact, true);
				player.ApplyOutfit(player.gymClothes);
			}
		}

		public void StartSupport() {
			Interact();
		}

		/// <summary>
		///     The teacher walks to the bleachers
		/// </summary>
		private void WalkToBleachers() {
			// The teacher's walk callback either frees the player or, when Felix's deal is on,
			// sends Felix to the player for conversation 9. Carla and Jerome stop in a pulling
			// pose that does not turn.
			player.SetPlayerState(PlayerState.AnimState);
			WalkToPoint(new Vector3(1.2f, -0.065f, -0.12f), 2f, (TweenCallback)delegate {
				if (!EnvironmentController.Instance.ContainsFlag(Flag.FelixStartedMontyDeal)) {
					player.SetPlayerState(PlayerState.WalkState);
				}
				else {
					NPCManager.instance.GetNPC("Felix")
						.WalkToPlayer((TweenCallback)delegate { GetNPC("Felix").Interact(9); });
				}

				if (EnvironmentController.Instance.ContainsFlag(Flag.JanitorPennyFellDownStairs)) {
					AudioController.instance.PlaySound("WalkieTalkie");
					GetNPC("Janitor").Interact(500);
				}
			});
			NPCManager.instance.GetNPC("Carla").WalkStraightLine(new Vector3(-1.291f, -0.546f, -0.6f), 0f,
				(TweenCallback)delegate {
					GetNPC("Carla").SetAnimatorBool("Pull", true);
					GetNPC("Carla").dontTurnAround = true;
				});
			NPCManager.instance.GetNPC("Jerome").WalkStraightLine(new Vector3(-1.51f, -0.546f, -0.6f), 0f,
				(TweenCallback)delegate {
					GetNPC("Jerome").SetDirection(true);
					GetNPC("Jerome").SetAnimatorBool("Pull", true);
					GetNPC("Jerome").dontTurnAround = true;
				});
			// Before Felix completes recess, Ted takes the bottom ball. WaitToGetBall is started
			// on this Teacher's coroutine runner, so it stops if this component's object is
			// deactivated.
			if (!EnvironmentController.Instance.ContainsFlag(Flag.FelixCompletedRecess)) {
				NPCManager.instance.GetNPC("Ted").WalkStraightLine(new Vector3(0.125f, -0.812f, -0.87f), 0f,
					(TweenCallback)delegate {
						StartCoroutine(FindObjectOfType<Ted>().WaitToGetBall());
						NPCManager.instance.GetNPC("Ted").PickUpItem(GameObject.Find("DodgeballBottom"));
					});
				NPCManager.instance.GetNPC("Felix").WalkStraightLine(new Vector3(0.31f, -1f, -1.05f), 0f);
			}
			else {
				NPCManager.instance.GetNPC("Ted").WalkStraightLine(new Vector3(-0.3f, -1f, -1f), 0f,
					(TweenCallback)delegate { GetNPC("Ted").SetDirection(true); });
			}

			// Nugget goes to the bleachers only if he is still alive.
			if (!EnvironmentController.Instance.ContainsFlag(Flag.NuggetBangedHeadToDeath))
				GetNPC("Nugget").WalkToPoint(new Vector3(-1.45f, 0.527f, 0.467f), 0f);

			GetNPC("Buggs").WalkStraightLine(new Vector3(2f, -0.041f, -0.1f), 0f);
		}

		//---------GYM SUPPORT TIME ----------
		public void GetHitByBasketball() {
			SetCameraTarget();
			// Turning is disabled only around Interact, so the teacher does not turn while the
			// conversation starts. Scale x of -1, set when SetDirection faced right, selects hit
			// animation 2, and anything else selects 1.
			dontTurnAround = true;
			Interact(40);
			dontTurnAround = false;
			if (transform.localScale.x == -1f) {
				pAnimator.SetInteger("HitInHead", 2);
			}
			else {
				pAnimator.SetInteger("HitInHead", 1);
			}
		}

		private void WalkToJeromeAndCarla() {
			player.SetPlayerState(PlayerState.AnimState);
			// Walks over to Jerome and Carla, then opens conversation 41 on arrival.
			WalkToPoint(new Vector3(-1.3f, -0.3f), 0f, (TweenCallback)delegate { Interact(41); });
		}

		private void GoHitJerome() {
			// The attack on Jerome begins only after the walk ends.
			WalkToPoint(new Vector3(-1.31f, -0.5f), 0f,
				(TweenCallback)(() => { StartHittingChild("Jerome"); }));
		}

		private void JeromeLeave() {
			// Ends the attack directly on the animator, then Jerome walks out. On arrival he is
			// placed dead in the dumb classroom with blood, a dead face, the JeromeDead flag,
			// conversation 1 and the stick shown.
			pAnimator.SetBool("IsAttacking", false);
			SetDirection(true);
			GetNPC("Jerome").WalkStraightLine(new Vector3(2.395f, -0.454f), 1.75f, (TweenCallback)delegate {
				EnvironmentController.Instance.SetCharacterRoom(GetNPC("Jerome").transform, Room.DumbClassroom,
					new Vector3(0.29f, -0.585f));
				GetNPC("Jerome").SetDirection(false);
				GetNPC("Jerome").SetAnimatorTrigger("FallDown", 2f);
				GameObject.Find("JeromeBloodStream").GetComponent<ParticleSystem>().Play();
				EnvironmentController.Instance.AddFlag(Flag.JeromeDead);
				GetNPC("Jerome").SetFacialExpression(FacialExpression.Dead);
				GetNPC("Jerome").SetCurrentConversation(1);
				GameObject.Find("JeromeStick").GetComponent<SpriteRenderer>().enabled = true;
			});
		}

		private void TeacherLeaveGym() {
			player.SetPlayerState(PlayerState.AnimState);
			SetCameraTarget();
			// In the callback the teacher is placed in the dumb classroom and Carla speaks. The
			// teacher plays Tired, moves to conversation 150 and queues the end-of-day bell there.
			WalkStraightLine(new Vector3(2.395f, -0.454f, -0.454f), 2.25f, (TweenCallback)delegate {
				EnvironmentController.Instance.SetCharacterRoom(transform, Room.DumbClassroom, new Vector3(0f, -0.6f));
				GetNPC("Carla").Interact(10);
				ClearCameraTarget();
				SetAnimatorTrigger("Tired", 1f);
				SetCurrentConversation(150);
				EnvironmentController.Instance.GetRoomEventManager(Room.DumbClassroom).AddRoomAction(4, face,
					(UnityEngine.Events.UnityAction)EndDayDumbClassGym);
			});
			// Added before the walk finishes, so CheckLeaveGym treats the teacher as gone from the
			// moment this runs.
			EnvironmentController.Instance.AddFlag(Flag.TeacherLeftGym);
		}

		public void EndSupport() {
			AudioController.instance.PlaySound("Bell");
			player.SetPlayerState(PlayerState.AnimState);
			// If the teacher is not yet in the gym, they are brought in from Downstairs facing
			// left and use conversation 101. Otherwise they use conversation 100.
			if (GetCurrentRoom() != Room.Gym) {
				EnvironmentController.Instance.SetCharacterRoom(transform, Room.Gym, Room.Downstairs);
				SetDirection(false);
				StartWaitToInteract(1f, 101);
			}
			else {
				StartWaitToInteract(1f, 100);
			}
		}

		/// <summary>
		/// While the teacher is still in the gym, conversation 30 blocks the exit. Once the teacher
		/// has left, the player goes freely unless Felix completed recess and has not allowed
		/// leaving. In that case Felix speaks, with 30 if Nugget gave the arm and 29 otherwise.
		/// </summary>
		public void CheckLeaveGym() {
			if (EnvironmentController.Instance.ContainsFlag(Flag.TeacherLeftGym)) {
				if (!EnvironmentController.Instance.ContainsFlag(Flag.FelixCompletedRecess)) {
					EnvironmentController.Instance.FadeOutRoom(Room.Downstairs);
				}
				else {
					if (EnvironmentController.Instance.ContainsFlag(Flag.FelixAllowPlayerToLeaveGym)) {
						EnvironmentController.Instance.FadeOutRoom(Room.Downstairs);
					}
					else {
						if (EnvironmentController.Instance.ContainsFlag(Flag.NuggetGaveArm)) {
							// Interact is called straight after WalkToPlayer with no callback, so
							// the conversation starts while Felix is still walking.
							GetNPC("Felix").WalkToPlayer();
							GetNPC("Felix").Interact(30);
						}
						else {
							GetNPC("Felix").Interact(29);
						}
					}
				}
			}
			else {
				Interact(30);
			}
		}

		private void EndDayDumbClassGym() {
			// Rings the end-of-day bell in the dumb classroom and, after one second, opens
			// conversation 250.
			AudioController.instance.PlaySound("Bell");
			player.SetPlayerState(PlayerState.AnimState);
			StartWaitToInteract(1f, 250);
		}

		private void ChangeToEndTime() {
			EnvironmentController.Instance.FadeOutScene("EndTime");
		}

		private void PanToTeacher() {
			player.SetPlayerState(PlayerState.AnimState);
			SetCameraTarget();
			// Walks to the room origin, then opens conversation 701.
			WalkToPoint(new Vector3(0f, 0f, 0f), 2f, (TweenCallback)delegate { Interact(701); });
		}

		private void RunToPlayerEndDay() {
			player.SetPlayerState(PlayerState.AnimState);
			WalkToPoint(new Vector3(0.35f, -0.75f, -0.78f), 1f, (TweenCallback)delegate { Interact(702); });
		}

		/// <summary>
		/// Consumes the pill and clears the face, as the sodas do.
		/// </summary>
		private void GivePill() {
			EnvironmentController.Instance.UseItem(Item.Pill);
			SetFacialExpression(FacialExpression.Neutral, "ClearFace");
		}

		private void GetPennyRemote() {
			// Unlocks the remote and then grants it. Holding it changes the schoolyard start in
			// CheckStatus.
			EnvironmentController.Instance.SetUnlockedItem(Item.PennyController);
			EnvironmentController.Instance.GetItem(Item.PennyController);
		}

		private void WalkOffScreenEndDay() {
			// Walks to y = -3, below the visible area.
			WalkToY(-3f, 2f);
		}

		private void EndDayTeacher() {
			// Walks the player down to y -1.6 while the end-of-day UI opens.
			player.SetPlayerState(PlayerState.AnimState);
			player.WalkToPoint(new Vector3(0f, -1.6f), 0f);
			UI.OpenEndDay();
		}

		private void NoPillsEnd() {
			SetFacialExpression(FacialExpression.Sad, "Crying");
		}

		private void WalkToNuggetEndWorld() {
			dontTurnAround = true;
			player.SetPlayerState(PlayerState.AnimState);
			// The teacher walks to Nugget without turning and then opens conversation 201.
			WalkStraightLine(new Vector3(-0.048f, -0.8f), 1f, (TweenCallback)delegate { Interact(201); });
		}

		/// <summary>
		/// Hides the teacher's mesh and shadow and leaves a scorch mark. An exploded body is placed
		/// where the teacher stood and pushed by ApplyForce. The body uses the local position while
		/// the lightning bolt uses the world position.
		/// </summary>
		private void GetStruckByLightning() {
			AudioController.instance.StartEndWorld();
			player.SetPlayerState(PlayerState.AnimState);
			ExplodedBodyBehavior body = GameObject.Find("TeacherExplodedBody").GetComponent<ExplodedBodyBehavior>();
			EnableShadowCollisions();
			SetSpriteOrder(-20);
			HideShadow();
			ShowScorchMark();
			GetComponentInChildren<SkinnedMeshRenderer>().enabled = false;
			body.SetPosition(transform.localPosition);
			body.ApplyForce();
			StartCoroutine(WaitStopPhysics());
			GameObject.Find("LightningBolt").transform.position = transform.position;
		}

		/// <summary>
		/// After three seconds of physics, the shadow and body collisions are switched off and the
		/// Janitor opens conversation 75.
		/// </summary>
		private System.Collections.IEnumerator WaitStopPhysics() {
			yield return new WaitForSeconds(3f);
			DisableShadowCollision();
			GameObject.Find("TeacherExplodedBody").GetComponent<ExplodedBodyBehavior>().CancelCollisions();
			GetNPC("Janitor").Interact(75);
		}

		/// <summary>
		/// The target is set before the attack bool, so the animation events that the attack
		/// triggers already know which character they hit.
		/// </summary>
		public void StartHittingChild(string x) {
			pAnimationEvents.SetTargetCharacter(x);
			SetAnimatorBool("IsAttacking", true);
		}

		/// <summary>
		/// Same attack start as StartHittingChild, differing only in passing an empty target name.
		/// </summary>
		public void StartHittingChildNoFlinch() {
			pAnimationEvents.SetTargetCharacter("");
			SetAnimatorBool("IsAttacking", true);
		}
	}
}
