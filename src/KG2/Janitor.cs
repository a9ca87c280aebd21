/*
 * Drives the Janitor NPC through the school day. CheckStatus runs with the current time of day and
 * reads flags from the EnvironmentController singleton. From those flags it places the janitor,
 * sets his conversation node, reveals scene props and queues callbacks on the room event managers.
 * Kill sequences share one path: KillPlayer or KillNPC tells pAnimationEvents the target and hit
 * counts, then walks into attack range and sets IsAttacking. KillPlayer also saves the death index
 * in mKillIndex, which CallDeath later hands to UI.CallDeath. The short private helpers grant or
 * use items, set flags, or start these walks and kills.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

namespace KG2 {
	public class Janitor : NPCBehavior {
		/// <summary>
		/// Two steps run before the period switch whatever t is: the closet hook and the bloody
		/// look. Each case then sets up only that period's state.
		/// </summary>
		public override void CheckStatus(TimeOfDay t) {
			// This check reads the clock from WorldEventManager rather than from t, so the closet
			// hook is skipped once that clock reads EndTime.
			if (
				EnvironmentController.Instance.ContainsFlag(Flag.UnlockedCloset) &&
				FindObjectOfType<WorldEventManager>().time != TimeOfDay.EndTime
			) {
				// Walking into the closet trigger fades the view into the janitor closet room.
				GameObject.Find("ClosetTrigger").GetComponent<ObjectInteractable>().AddTriggerEvent(()=> {
					EnvironmentController.Instance.FadeOutRoom(Room.JanitorCloset);
				});
			}
			// Applied in every period once Stevie is dead; ApplyBloody ignores repeat calls, so
			// the lunch branches calling it again do nothing extra.
			if (EnvironmentController.Instance.ContainsFlag(Flag.JanitorKilledStevie)) {
				ApplyBloody();
			}
			switch (t) {
				case TimeOfDay.MorningTime:
					// Because of the else-if order, node 20 wins when both contract flags are set.
					if (EnvironmentController.Instance.ContainsFlag(Flag.JanitorToldGaveContract)) {
						SetCurrentConversation(20);
					} else if (EnvironmentController.Instance.ContainsFlag(Flag.JanitorGaveContractToBob)) {
						SetCurrentConversation(10);
					}
					// Key 4 and the EndBathroomBoyMorningTime method must stay matched:
					// GoKillStevie removes this action by that same key and method.
					EnvironmentController.Instance.GetRoomEventManager(Room.BathroomBoy).AddRoomAction(4, face, EndBathroomBoyMorningTime);
					break;
				case TimeOfDay.LunchTime:
					// A completed morning means Bob is already dead. The janitor then waits in the
					// girls' bathroom and his lunch kill hooks are armed. Otherwise he stays
					// mopping in the cafeteria.
					if (EnvironmentController.Instance.ContainsFlag(Flag.JanitorCompletedMorningTime)) {
						// Bob is moved 1000 units up, out of view, instead of being deactivated.
						GetNPC("Bob").SetPosition(new Vector3(0f, 1000f, 0f));
						GameObject.Find("BobBody").transform.Find("BobRoot").GetComponent<Animator>().SetTrigger("Dead");
						EnvironmentController.Instance.SetCharacterRoom(transform, Room.BathroomGirl, new Vector3(0.53f, -0.845f));
						GetNPC("HallMonitor").SetCurrentConversation(1);
						// Entering the cafeteria runs CallAtLunch, which queues the room-by-room
						// kill hooks.
						EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddStartAction(CallAtLunch, true);
						ApplyBloody();
						SetCurrentConversation(12);
					} else {
						if (EnvironmentController.Instance.ContainsFlag(Flag.JanitorKilledStevie)) {
							ApplyBloody();
							// If Stevie was killed, entering the cafeteria sends the janitor
							// straight to KillPlayerForMorningTime.
							EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddStartAction(KillPlayerForMorningTime);
						}
						// The puddle action is only queued while the laser flag is missing. With
						// the laser the janitor is marked dead, and both puddle callbacks then
						// return at once.
						if (!EnvironmentController.Instance.ContainsFlag(Flag.GaveMontyLaser)) {
							EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddRoomAction(1, face, FinishMoppingPuddle, FinishMoppingPuddleInactive);
						} else {
							EnvironmentController.Instance.AddFlag(Flag.JanitorDead);
						}
						StartMopping();
						// The puddle callbacks swap this flag for CafeteriaPuddleRemoved.
						EnvironmentController.Instance.AddFlag(Flag.CafeteriaPuddleNotRemoved);
						GameObject.Find("BobBody").SetActive(false);
					}
					break;
				case TimeOfDay.RecessTime:
					// Node 20 is the fallback for this period. The BillyKilledApplegate branch can
					// replace it with 600, but only when the two earlier conditions fail.
					SetCurrentConversation(20);
					if (EnvironmentController.Instance.ContainsFlag(Flag.JanitorDead)) {
						// A dead janitor is pushed 100 units up, out of view.
						SetPosition(0f, 100f, 0f);
					} else if (EnvironmentController.Instance.ContainsFlag(Flag.JanitorGaveChainsaw)) {
						// These props already exist in the scene with their renderers off;
						// enabling them reveals the chainsaw and Bob's blood.
						GameObject.Find("ChainsawShelfProp").GetComponent<SpriteRenderer>().enabled = true;
						GameObject.Find("BobBloodPuddle").GetComponent<SpriteRenderer>().enabled = true;
						foreach (SpriteRenderer s in GameObject.Find("BobBloodStains").GetComponentsInChildren<SpriteRenderer>()) {
							s.enabled = true;
						}
					} else if (EnvironmentController.Instance.ContainsFlag(Flag.BillyKilledApplegate)) {
						SetCurrentConversation(600);
					}
					break;
				case TimeOfDay.SupportTime:
					// This check and the Penny check below are independent ifs, not else-if, so
					// both can apply in the same call.
					if (EnvironmentController.Instance.ContainsFlag(Flag.JanitorDead)) {
						SetPosition(0f, 100f, 0f);
					}
					if (EnvironmentController.Instance.ContainsFlag(Flag.JanitorPennyFellDownStairs)) {
						// Entering the dumpster room starts the janitor's current conversation.
						EnvironmentController.Instance.GetRoomEventManager(Room.Dumpster).AddStartAction(Interact, true);
						EnvironmentController.Instance.SetCharacterRoom(transform, Room.Dumpster, new Vector3(0.7f, -0.25f));
						// Turning on the goo trigger's collider and its child sprites makes the
						// goo both visible and able to fire.
						GameObject gooTrigger = GameObject.Find("GooTrigger");
						gooTrigger.GetComponent<BoxCollider2D>().enabled = true;
						foreach (SpriteRenderer s in gooTrigger.GetComponentsInChildren<SpriteRenderer>()) {
							s.enabled = true;
						}
						GameObject.Find("StevieSplatter").GetComponent<SpriteRenderer>().enabled = true;
						GameObject.Find("StevieBody").GetComponent<ObjectInteractable>().SetObjectStatus(true);
						GameObject.Find("DeadBodyBags").GetComponent<ObjectInteractable>().SetObjectStatus(true);
						GameObject.Find("Gate").GetComponent<ObjectInteractable>().OpenGate();
						// The dumpster kill is queued with the same key 4 pattern as the morning
						// bathroom action.
						EnvironmentController.Instance.GetRoomEventManager(Room.Dumpster).AddRoomAction(4, face, StartKillAtDumpster);
					} else {
						SetCurrentConversation(600);
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Indices 1, 2 and 3 are read as body, right arm and left arm, so the array needs at least
		/// four entries; index 0 is not read here.
		/// </summary>
		public Sprite[] mBloodySprites;
		public Sprite emptyArmSprite;
		public Sprite moppingSprite;
		public Sprite moppingBloodySprite;
		public Sprite mopSprite;
		/// <summary>
		/// Holds the death index from the last KillPlayer call. CallDeath reads it, and it is 0
		/// until the first kill.
		/// </summary>
		private int mKillIndex;

		/// <summary>
		/// Idempotent: once the expression is Bloody, later calls change nothing.
		/// </summary>
		public void ApplyBloody() {
			if (pCurrentExpression != FacialExpression.Bloody) {
				SetFacialExpression(FacialExpression.Bloody, "Bloody");
				ApplySprites(mBloodySprites);
			}
		}
		public void ApplySprites(Sprite[] s) {
			// The bone paths must match the janitor prefab's hierarchy. If a Find returns null,
			// the sprite assignment throws.
			transform.Find("JanitorRoot/bodyBone/body").GetComponent<SpriteRenderer>().sprite = s[1];
			transform.Find("JanitorRoot/armRightBone/armRight").GetComponent<SpriteRenderer>().sprite = s[2];
			transform.Find("JanitorRoot/armLeftBone/armLeft").GetComponent<SpriteRenderer>().sprite = s[3];
		}
		/// <summary>
		/// The default scale of 1 shows the janitor facing left; an x scale of -1 mirrors him to
		/// face right. UseChainsaw relies on that exact -1 value.
		/// </summary>
		public override void SetDirection(bool right) {
			if (!right) {
				transform.localScale = new Vector3(1f, 1f, 1f);
			} else {
				transform.localScale = new Vector3(-1f, 1f, 1f);
			}
		}
		private void GetContract() {
			EnvironmentController.Instance.GetItem(Item.Contract);
		}
		private void KillPlayerHistory() {
			KillPlayer(0);
		}
		private void KillPlayerClog() {
			KillPlayer(61);
		}
		/// <summary>
		/// Arms the phase-one kill hooks for the Downstairs and DumbClassroom entries, each with
		/// key 4 and a trailing 0.
		/// </summary>
		private void MorningTimePhase1() {
			EnvironmentController.Instance.GetRoomEventManager(Room.Downstairs).AddRoomAction(4, face, KillDownstairsMorningTimePhase1, 0);
			EnvironmentController.Instance.GetRoomEventManager(Room.DumbClassroom).AddRoomAction(4, face, KillDumbClassMorningTimePhase1, 0);
		}
		private void KillPlayerNoDeclaration() {
			KillPlayer(52);
		}
		/// <summary>
		/// The death index depends on whether Stevie was already killed: 37 if so, 36 if not.
		/// </summary>
		private void KillPlayerFail1MorningTime() {
			if (EnvironmentController.Instance.ContainsFlag(Flag.JanitorKilledStevie)) {
				KillPlayer(37);
			} else {
				KillPlayer(36);
			}
		}
		/// <summary>
		/// Does nothing once the morning is complete. Otherwise the janitor is moved into
		/// Downstairs as if entering from the boys' bathroom, unless he is already there.
		/// </summary>
		private void KillDownstairsMorningTimePhase1() {
			if (!EnvironmentController.Instance.ContainsFlag(Flag.JanitorCompletedMorningTime)) {
				if (GetCurrentRoom() != Room.Downstairs) {
					EnvironmentController.Instance.SetCharacterRoom(transform, Room.Downstairs, Room.BathroomBoy);
				}
				SetCameraTarget();
				player.SetPlayerState(PlayerState.AnimState);
				// Locks the player into AnimState and follows the janitor with the camera before
				// node 110 starts after the 1f wait.
				StartWaitToInteract(1f, 110);
			}
		}
		public void KillDumbClassMorningTimePhase1() {
			EnvironmentController.Instance.SetCharacterRoom(transform, Room.DumbClassroom, Room.Downstairs);
			SetCameraTarget();
			player.SetPlayerState(PlayerState.AnimState);
			StartWaitToInteract(1f, 110);
		}
		/// <summary>
		/// Janitor and player walk at the same time toward the same point. The janitor's callback
		/// moves him Downstairs level with Stevie, and the player's callback fades the view there.
		/// </summary>
		private void GoKillStevie() {
			player.SetPlayerState(PlayerState.AnimState);
			SetCameraTarget();
			WalkToPoint(new Vector3(1.2f, -1.24f, -1.29f), 1.5f, () => {
				// The x of 0.255 matches the strike offset used by KillNPC and KillPlayer.
				EnvironmentController.Instance.SetCharacterRoom(transform, Room.Downstairs, new Vector3(0.255f, GetNPC("Stevie").transform.position.y));
				GameObject.Find("StevieTrigger").GetComponent<BoxCollider2D>().enabled = false;
				ClearCameraTarget();
				// Queues the Stevie kill to run when the Downstairs room next starts.
				EnvironmentController.Instance.GetRoomEventManager(Room.Downstairs).AddStartAction(KillStevieDownstairs, true);
				SetDirection(false);
			});
			player.WalkToPoint(new Vector3(1.2f, -1.24f), 1.8f, () => {
				EnvironmentController.Instance.FadeOutRoom(Room.Downstairs);
			});
			// After this swap, the end-of-morning action in the boys' bathroom belongs to
			// HallMonitor, not the janitor. The DumbClassroom hook is dropped as well.
			EnvironmentController.Instance.GetRoomEventManager(Room.DumbClassroom).RemoveRoomAction(4, KillDumbClassMorningTimePhase1);
			EnvironmentController.Instance.GetRoomEventManager(Room.BathroomBoy).RemoveRoomAction(4, EndBathroomBoyMorningTime);
			EnvironmentController.Instance.GetRoomEventManager(Room.BathroomBoy).AddRoomAction(4, FindObjectOfType<HallMonitor>().face, FindObjectOfType<HallMonitor>().EndBathroomBoyMorningTime);
		}
		/// <summary>
		/// Both characters are locked from turning so the kill faces stay fixed. The flag set here
		/// later makes CheckStatus apply the bloody look.
		/// </summary>
		public void KillStevieDownstairs() {
			Interact(0);
			SetDirection(false);
			dontTurnAround = true;
			GetNPC("Stevie").dontTurnAround = true;
			GetNPC("Stevie").SetCurrentConversation(50);
			EnvironmentController.Instance.AddFlag(Flag.JanitorKilledStevie);
		}
		private void KillStevie() {
			GameObject.Find("StevieTrigger").GetComponent<BoxCollider2D>().enabled = false;
			// Stevie takes 3 standing hits and 5 grounded hits.
			KillNPC(GetNPC("Stevie"), 3, 5);
			FindObjectOfType<Stevie>().StopLookAround();
		}
		private void CallOtherMonitor() {
			NPCBehavior n2 = NPCManager.instance.GetNPC("HallMonitor");
			EnvironmentController.Instance.SetCharacterRoom(n2.transform, Room.Downstairs, new Vector3(0f, 1f));
			// HallMonitor is placed Downstairs at y 1 and then walks down to y 0.15.
			n2.WalkToY(0.15f, 1f);
			FindObjectOfType<Stevie>().AddEndMorningTimeCrippled();
		}
		private void WalkToElevator() {
			// Undoes the turn lock set in KillStevieDownstairs. The player gets WalkState back
			// only when the janitor reaches the elevator.
			dontTurnAround = false;
			player.SetPlayerState(PlayerState.AnimState);
			WalkToPoint(new Vector3(-0.967f, -0.05f), 0f, () => {
				player.SetPlayerState(PlayerState.WalkState);
			});
		}
		/// <summary>
		/// Both branches lock the player and follow the janitor. Without the elevator-key flag, the
		/// bell rings and node 100 starts; with it, node 110 starts.
		/// </summary>
		private void EndBathroomBoyMorningTime() {
			if (!EnvironmentController.Instance.ContainsFlag(Flag.TalkToJanitorElevatorKey)) {
				player.SetPlayerState(PlayerState.AnimState);
				StartWaitToInteract(1f, 100);
				AudioController.instance.PlaySound("Bell");
				SetCameraTarget();
			} else {
				player.SetPlayerState(PlayerState.AnimState);
				SetCameraTarget();
				StartWaitToInteract(1f, 110);
			}
		}
		/// <summary>
		/// The player stops beside the janitor, on the side they approached from. Example: janitor
		/// at local x 1.0 gives a target of 0.8; if the player's world x is greater than his, the
		/// target becomes 1.2.
		/// </summary>
		private void PlayerWalkToJanitor() {
			player.SetPlayerState(PlayerState.AnimState);
			ClearCameraTarget();
			Vector3 p = transform.localPosition + new Vector3(-0.2f, 0f);
			if (player.transform.position.x > transform.position.x) {
				p += new Vector3(0.4f, 0f);
			}
			player.WalkToPoint(p, 0f, () => {
				// Node 111 runs before the morning is completed, node 445 after.
				if (!EnvironmentController.Instance.ContainsFlag(Flag.JanitorCompletedMorningTime)) {
					Interact(111);
				} else {
					Interact(445);
				}
			});
		}
		private void ChangeToLunch() {
			EnvironmentController.Instance.FadeOutScene(TimeOfDay.LunchTime);
			ClearCameraTarget();
		}
		private void HallMonitorWalkOff() {
			NPCBehavior n = NPCManager.instance.GetNPC("HallMonitor");
			n.WalkToY(1f, 1f, () => {
				EnvironmentController.Instance.SetCharacterRoom(n.transform, Room.Upstairs, new Vector3(0f, -0.7f));
			});
			// HallMonitor's Upstairs node is set at once, before the walk finishes and before the
			// move to Upstairs.
			n.conversations[Room.Upstairs].currentConversation = 200;
		}
		/// <summary>
		/// Hands over the elevator key and receives a walkie-talkie in exchange.
		/// </summary>
		private void GiveElevatorKey() {
			EnvironmentController.Instance.UseItem(Item.ElevatorKey);
			EnvironmentController.Instance.GetItem(Item.WalkieTalkie);
		}
		/// <summary>
		/// The nested OnComplete callbacks fix the order: doors open to ±0.362, the janitor walks
		/// in, his sprite order drops to -9 to draw behind the doors, and the doors close to
		/// ±0.115. Only then does the player get WalkState back. Only the left door's tween carries
		/// a callback; the right door moves over the same 1f.
		/// </summary>
		private void JanitorEnterElevator() {
			player.SetPlayerState(PlayerState.AnimState);
			AudioController.instance.PlaySound("Elevator");
			GameObject.Find("ElevatorDoorRight").transform.DOLocalMoveX(0.362f, 1f);
			GameObject.Find("ElevatorDoorLeft").transform.DOLocalMoveX(-0.362f, 1f).OnComplete(()=> {
				WalkToPoint(new Vector3(-0.97f, 0.1f), 1f, ()=> {
					SetSpriteOrder(-9);
					GameObject.Find("ElevatorDoorRight").transform.DOLocalMoveX(0.115f, 1f);
					GameObject.Find("ElevatorDoorLeft").transform.DOLocalMoveX(-0.115f, 1f).OnComplete(()=> {
						player.SetPlayerState(PlayerState.WalkState);
					});
				});
			});
		}
		private void GetWalkieTalkie() {
			EnvironmentController.Instance.GetItem(Item.WalkieTalkie);
		}
		private void GoKillBob() {
			WalkToPoint(new Vector3(1.2f, -1.24f, -1.29f), 2f, ()=> {
				EnvironmentController.Instance.SetCharacterRoom(transform, Room.BathroomGirl, new Vector3(0.316f, -0.139f, -0.189f));
			});
			// Bob's kill flag is set as soon as the walk begins, not when it ends.
			EnvironmentController.Instance.AddFlag(Flag.JanitorKilledBob);
		}
		private void RadioBob() {
			GetNPC("Bob").SetCurrentConversation(40);
		}
		private void UseJanitorKey() {
			EnvironmentController.Instance.UseItem(Item.JanitorKey);
		}
		private void GetHammer() {
			EnvironmentController.Instance.GetItem(Item.Hammer);
		}
		private void GetShovel() {
			EnvironmentController.Instance.GetItem(Item.Shovel);
		}
		private void GetScrewdriver() {
			EnvironmentController.Instance.GetItem(Item.Screwdriver);
		}
		private void StartNuggetEndConversation() {
			player.SetPlayerState(PlayerState.AnimState);
			AudioController.instance.PlaySound("Bell");
			GetNPC("Nugget").StartWaitToInteract(1f, 2);
		}
		/// <summary>
		/// Queues the next boys' bathroom action, with the same two-callback form as the cafeteria
		/// puddle action.
		/// </summary>
		public void AddToiletClogEvent() {
			EnvironmentController.Instance.GetRoomEventManager(Room.BathroomBoy).AddNextRoomAction(face, KillPlayerForClog, MoveToUnclog);
		}
		private void KillPlayerForClog() {
			// The janitor walks toward the player while node 90 starts.
			WalkToPlayer();
			Interact(90);
		}
		private void MoveToUnclog() {
			// With VisibleOutsideMask, the left arm is hidden wherever the stall's sprite mask
			// covers it, so the arm seems to reach into the toilet.
			transform.Find("JanitorRoot/armLeftBone/armLeft").GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;
			// Stall 1 is used when ClogStall1 is set; any other case falls to stall 2.
			if (EnvironmentController.Instance.ContainsFlag(Flag.ClogStall1)) {
				GameObject.Find("BoysStall1").GetComponent<ObjectInteractable>().SwapSprites();
				GameObject.Find("Stall1SpriteMask").GetComponent<SpriteMask>().enabled = true;
				// The stall's collider is disabled while the janitor works inside it.
				GameObject.Find("BoysStall1").GetComponent<BoxCollider2D>().enabled = false;
				SetPosition(-1.846f, -0.21f, 0f);
			} else {
				GameObject.Find("BoysStall2").GetComponent<ObjectInteractable>().SwapSprites();
				GameObject.Find("Stall2SpriteMask").GetComponent<SpriteMask>().enabled = true;
				GameObject.Find("BoysStall2").GetComponent<BoxCollider2D>().enabled = false;
				SetPosition(-0.992f, -0.21f, 0f);
			}
			SetCurrentConversation(94);
			SetDirection(false);
			StartMopping();
		}
		private void GetOglebop() {
			// Clears the card flag and unlocks Monstermon 48.
			EnvironmentController.Instance.RemoveFlag(Flag.JanitorHasCard);
			EnvironmentController.Instance.UnlockMonstermon(48);
		}
		private void KillPlayerForMorningTime() {
			// Stopping the mop first restores the arm sprite before node 10 starts.
			StopMopping();
			Interact(10);
		}
		private void WalkToKillPlayerCafeteria() {
			WalkToPlayer(()=> {
				Interact(11);
			});
		}
		private void KillPlayerFailedMorningTime() {
			KillPlayer(37);
		}
		private void ShowDeathSlipAndFall() {
			player.SetPlayerState(PlayerState.AnimState);
			UI.CallDeath(5);
		}
		/// <summary>
		/// Returns at once if the janitor is dead. The puddle flags are swapped before the 1f fade,
		/// so flag checks during the fade already see the puddle as removed.
		/// </summary>
		public void FinishMoppingPuddle() {
			if (!EnvironmentController.Instance.ContainsFlag(Flag.JanitorDead)) {
				GameObject puddle = GameObject.Find("CafeteriaPuddle");
				EnvironmentController.Instance.RemoveFlag(Flag.CafeteriaPuddleNotRemoved);
				EnvironmentController.Instance.AddFlag(Flag.CafeteriaPuddleRemoved);
				player.SetPlayerState(PlayerState.AnimState);
				SetCameraTarget();
				puddle.GetComponent<SpriteRenderer>().DOFade(0f, 1f).OnComplete(()=> {
					SetAnimatorBool("IsMopping", false);
					// A food fight started by Carla sends the janitor to (0.36, -0.43) angry with
					// node 3; otherwise he goes to (2.22, -0.58) with node 2.
					if (EnvironmentController.Instance.ContainsFlag(Flag.CarlaStartedFoodFight)) {
						WalkToPoint(new Vector3(0.36f, -0.43f), 0f, ()=> {
							SetAnimatorTrigger("Angry");
							SetFacialExpression(FacialExpression.Angry);
							SetCurrentConversation(3);
							player.SetPlayerState(PlayerState.WalkState);
							ClearCameraTarget();
						});
					} else {
						WalkToPoint(new Vector3(2.22f, -0.58f, -0.63f), 1f, () => {
							SetDirection(false);
							SetCurrentConversation(2);
							ClearCameraTarget();
							player.SetPlayerState(PlayerState.WalkState);
							// LunchLady moves on to node 17 only while she is still at node 16.
							if (GetNPC("LunchLady").GetCurrentConversation().NodeID == 16) {
								GetNPC("LunchLady").SetCurrentConversation(17);
							}
						});
					}
				});
			}
		}
		/// <summary>
		/// Reaches the same final state as FinishMoppingPuddle with no fade or walk: the janitor is
		/// placed at the end point and the puddle renderer is turned off. Only this version checks
		/// BuggsFoodFight, which replaces node 2 with 501.
		/// </summary>
		public void FinishMoppingPuddleInactive() {
			if (!EnvironmentController.Instance.ContainsFlag(Flag.JanitorDead)) {
				EnvironmentController.Instance.RemoveFlag(Flag.CafeteriaPuddleNotRemoved);
				EnvironmentController.Instance.AddFlag(Flag.CafeteriaPuddleRemoved);
				SetAnimatorBool("IsMopping", false);
				SetPosition(new Vector3(2.22f, -0.58f, -0.63f));
				SetCurrentConversation(2);
				GameObject.Find("CafeteriaPuddle").GetComponent<SpriteRenderer>().enabled = false;
				if (GetNPC("LunchLady").GetCurrentConversation().NodeID == 16) {
					GetNPC("LunchLady").SetCurrentConversation(17);
				}
				if (EnvironmentController.Instance.ContainsFlag(Flag.BuggsFoodFight)) {
					SetCurrentConversation(501);
				}
			}
		}
		/// <summary>
		/// Queues a kill hook in seven rooms; the 0 passed as the last argument is used the same way
		/// for every room here.
		/// </summary>
		public void CallAtLunch() {
			// Locks the player, plays the walkie-talkie sound and starts node 0 after the 1f wait.
			player.SetPlayerState(PlayerState.AnimState);
			AudioController.instance.PlaySound("WalkieTalkie");
			StartWaitToInteract(1f, 0);
			EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddRoomAction(4, face, KillPlayerLunchCafeteria1, 0);
			EnvironmentController.Instance.GetRoomEventManager(Room.BathroomBoy).AddRoomAction(4, face, KillPlayerLunchBathroomBoy, 0);
			EnvironmentController.Instance.GetRoomEventManager(Room.Downstairs).AddRoomAction(4, face, KillPlayerLunchDownstairs, 0);
			EnvironmentController.Instance.GetRoomEventManager(Room.JanitorCloset).AddRoomAction(4, face, KillPlayerLunchCloset, 0);
			EnvironmentController.Instance.GetRoomEventManager(Room.Lounge).AddRoomAction(4, face, KillPlayerLunchLounge, 0);
			EnvironmentController.Instance.GetRoomEventManager(Room.BathroomGirl).AddRoomAction(4, face, KillPlayerLunchBathroomGirl, 0);
			EnvironmentController.Instance.GetRoomEventManager(Room.Upstairs).AddRoomAction(4, face, KillPlayerLunchUpstairs, 0);
		}
		/// <summary>
		/// The lunch branch of CheckStatus already placed the janitor in this room, so no room move
		/// is needed. Node 447 starts if he went for the chainsaw, otherwise node 444.
		/// </summary>
		private void KillPlayerLunchBathroomGirl() {
			player.SetPlayerState(PlayerState.AnimState);
			SetCameraTarget();
			if (!EnvironmentController.Instance.ContainsFlag(Flag.JanitorGoGetChainsaw)) {
				Interact(444);
			} else {
				Interact(447);
			}
		}
		/// <summary>
		/// Each of these hooks names the room the janitor appears in and the room he seems to enter
		/// from.
		/// </summary>
		private void KillPlayerLunchLounge() {
			EnterKillPlayerLunchPhase1(Room.Lounge, Room.Cafeteria);
		}
		private void KillPlayerLunchCafeteria1() {
			EnterKillPlayerLunchPhase1(Room.Cafeteria, Room.Downstairs);
		}
		private void KillPlayerLunchBathroomBoy() {
			EnterKillPlayerLunchPhase1(Room.BathroomBoy, Room.Downstairs);
		}
		private void KillPlayerLunchUpstairs() {
			EnterKillPlayerLunchPhase1(Room.Upstairs, Room.BathroomGirl);
		}
		private void KillPlayerLunchCloset() {
			EnterKillPlayerLunchPhase1(Room.JanitorCloset, Room.BathroomBoy);
		}
		/// <summary>
		/// The janitor arrives by elevator. His sprite order is -9 while the doors open and 0 once
		/// they are open; he walks out, the doors close, and only then does the chainsaw-dependent
		/// node start.
		/// </summary>
		private void KillPlayerLunchDownstairs() {
			player.SetPlayerState(PlayerState.AnimState);
			AudioController.instance.PlaySound("Elevator");
			SetSpriteOrder(-9);
			EnvironmentController.Instance.SetCharacterRoom(transform, Room.Downstairs, new Vector3(-0.97f, 0.1f));
			SetCameraTarget();
			GameObject.Find("ElevatorDoorRight").transform.DOLocalMoveX(0.362f, 1f);
			GameObject.Find("ElevatorDoorLeft").transform.DOLocalMoveX(-0.362f, 1f).OnComplete(()=> {
				SetSpriteOrder(0);
				WalkStraightLine(new Vector3(-0.98f, -0.22f), 1f, ()=> {
					GameObject.Find("ElevatorDoorRight").transform.DOLocalMoveX(0.115f, 1f);
					GameObject.Find("ElevatorDoorLeft").transform.DOLocalMoveX(-0.115f, 1f).OnComplete(()=> {
						if (EnvironmentController.Instance.ContainsFlag(Flag.JanitorGoGetChainsaw)) {
							Interact(447);
						} else {
							Interact(444);
						}
					});
				});
			});
		}
		/// <summary>
		/// Uses the same node rule as the girls' bathroom hook: 444 without the chainsaw flag, 447
		/// with it. Unlike that hook, it adds the 1f wait and moves the janitor into the target
		/// room.
		/// </summary>
		private void EnterKillPlayerLunchPhase1(Room to, Room from) {
			player.SetPlayerState(PlayerState.AnimState);
			EnvironmentController.Instance.SetCharacterRoom(transform, to, from);
			SetCameraTarget();
			if (!EnvironmentController.Instance.ContainsFlag(Flag.JanitorGoGetChainsaw)) {
				StartWaitToInteract(1f, 444);
			} else {
				StartWaitToInteract(1f, 447);
			}
		}
		/// <summary>
		/// The second kill stage uses 445 or 448, chosen by the same chainsaw flag.
		/// </summary>
		private void WalkToKillPlayerLunchPhase1() {
			player.SetPlayerState(PlayerState.AnimState);
			WalkToPlayer(()=> {
				if (!EnvironmentController.Instance.ContainsFlag(Flag.JanitorGoGetChainsaw)) {
					Interact(445);
				} else {
					Interact(448);
				}
			});
		}
		/// <summary>
		/// Death index 7 with the chainsaw, 38 without.
		/// </summary>
		private void KillPlayerPhase1Lunch() {
			if (EnvironmentController.Instance.ContainsFlag(Flag.JanitorGoGetChainsaw)) {
				KillPlayer(7);
			} else {
				KillPlayer(38);
			}
		}
		private void GetKey() {
			EnvironmentController.Instance.GetItem(Item.JanitorKey);
		}
		private void GoMopBlood() {
			// Keeps his current y and walks only to x -0.467 before mopping.
			WalkToPoint(new Vector3(-0.467f, transform.localPosition.y), 1f, ()=> {
				StartMopping();
			});
		}
		/// <summary>
		/// The chainsaw object is parented to the left-arm bone so it follows the arm's animation.
		/// flipX copies the janitor's mirroring; this works because SetDirection writes exactly -1.
		/// </summary>
		private void UseChainsaw() {
			EnvironmentController.Instance.UseItem(Item.Chainsaw);
			transform.Find("JanitorRoot/armLeftBone/armLeft").GetComponent<SpriteRenderer>().sprite = emptyArmSprite;
			GameObject chainsaw = GameObject.Find("JanitorChainsaw");
			chainsaw.transform.SetParent(transform.Find("JanitorRoot/armLeftBone/armLeft"));
			chainsaw.transform.localPosition = new Vector3(-0.094f, 0.052f, -0.1f);
			chainsaw.GetComponent<SpriteRenderer>().flipX = transform.localScale.x == -1f;
			SetAnimatorBool("IsMopping", false);
		}
		private void RunChainsaw() {
			player.SetPlayerState(PlayerState.AnimState);
			WalkToPoint(new Vector3(-0.0489f, -0.841f), 0f, ()=> {
				SetDirection(false);
				AudioController.instance.PlaySound("Chainsaw");
				SetAnimatorTrigger("UseChainsaw");
				// The DOTween shake lasts 5f with strength 0.02, vibrato 50 and randomness 90,
				// without snapping or fade-out. The bell and node 14 follow only when it ends.
				GameObject.Find("JanitorChainsaw").transform.DOShakePosition(5f, 0.02f, 50, 90f, false, false).OnComplete(()=> {
					AudioController.instance.PlaySound("Bell");
					StartWaitToInteract(1f, 14);
				});
			});
		}
		private void WalkToBobHead() {
			// The head is found before the walk, so the callback uses the reference captured here.
			GameObject bobHead = GameObject.Find("BobBody/BobRoot/Head_Bone/Head");
			WalkToPoint(new Vector3(-0.99f, -0.791f), 0f, ()=> {
				bobHead.GetComponent<SpriteRenderer>().enabled = false;
				bobHead.transform.Find("BloodStream").GetComponent<ParticleSystem>().Stop();
			});
		}
		private void GetBobHead() {
			// The BobHead item is granted only after the janitor reaches the player.
			WalkToPlayer(()=> {
				EnvironmentController.Instance.GetItem(Item.BobHead);
			});
		}
		private void ReturnToLunch() {
			ChangeToLunch();
		}
		/// <summary>
		/// Enters the closet as if from the boys' bathroom, then walks to the player and starts
		/// node 1.
		/// </summary>
		private void EndJanitorClosetLunchDemo() {
			EnvironmentController.Instance.SetCharacterRoom(transform, Room.JanitorCloset, Room.BathroomBoy);
			SetCameraTarget();
			player.SetPlayerState(PlayerState.AnimState);
			WalkToPlayer(()=> {
				Interact(1);
			});
		}
		private void EndJanitorBathroomLunchDemo() {
			SetCameraTarget();
			player.SetPlayerState(PlayerState.AnimState);
			WalkToPlayer(()=> {
				Interact(1);
			});
		}
		private void KillInCloset() {
			KillPlayer(7);
		}
		private void KillPlayerBathroomGirl() {
			KillPlayer(7);
		}
		private void EndUpstairsLunchDemo() {

		}
		private void UnlockJanitorOutfit() {
			EnvironmentController.Instance.UnlockFullOutfit(17);
		}
		private void StartStudyHallMission() {
			Penny p = FindObjectOfType<Penny>();
			// Registers Penny's entry handlers with key 3 in five rooms.
			EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddRoomAction(3, p.face, p.EnterCafeteria);
			EnvironmentController.Instance.GetRoomEventManager(Room.Downstairs).AddRoomAction(3, p.face, p.EnterDownstairs);
			EnvironmentController.Instance.GetRoomEventManager(Room.DumbClassroom).AddRoomAction(3, face, p.EnterDumbClass);
			EnvironmentController.Instance.GetRoomEventManager(Room.Lounge).AddRoomAction(3, face, p.EnterLounge);
			EnvironmentController.Instance.GetRoomEventManager(Room.Upstairs).AddRoomAction(3, face, p.EnterUpstairs);
			// Entering the girls' bathroom starts node 501 if Penny fell down the stairs,
			// otherwise node 500.
			EnvironmentController.Instance.GetRoomEventManager(Room.BathroomGirl).AddStartAction(()=> {
				SetCameraTarget();
				if (EnvironmentController.Instance.ContainsFlag(Flag.JanitorPennyFellDownStairs)) {
					Interact(501);
				} else {
					Interact(500);
				}
			});
		}
		private void KickOutOfGirlsRoom() {
			ClearCameraTarget();
			// The player is sent out by fading to the Upstairs room.
			EnvironmentController.Instance.FadeOutRoom(Room.Upstairs);
		}
		private void SetUpCleaningMission() {
			// Entering Upstairs makes Carla start her current conversation.
			EnvironmentController.Instance.GetRoomEventManager(Room.Upstairs).AddStartAction(GetNPC("Carla").Interact, true);
		}
		private void AddCarlaUpstairsTalkAboutCloset() {
			// Sets HallMonitor to node 16 and makes Carla start node 7 on entering Upstairs.
			GetNPC("HallMonitor").SetCurrentConversation(16);
			EnvironmentController.Instance.GetRoomEventManager(Room.Upstairs).AddStartAction(()=> {
				GetNPC("Carla").Interact(7);
			}, true);
		}
		/// <summary>
		/// Rings the bell, locks the player and starts node 20 after the 1f wait.
		/// </summary>
		private void StartKillAtDumpster() {
			AudioController.instance.PlaySound("Bell");
			player.SetPlayerState(PlayerState.AnimState);
			SetCameraTarget();
			StartWaitToInteract(1f, 20);
		}
		private void KillPlayerDumpster() {
			KillPlayer(41);
		}
		private void SendBackToPlayground() {
			// Fades to the Recess room and queues the janitor's current conversation for the next
			// dumpster entry.
			EnvironmentController.Instance.FadeOutRoom(Room.Recess);
			EnvironmentController.Instance.GetRoomEventManager(Room.Dumpster).AddStartAction(Interact);
		}
		private void WalkToDumpster() {
			player.SetPlayerState(PlayerState.AnimState);
			// Node 15 starts when he reaches the dumpster.
			WalkToPoint(new Vector3(1.11f, -0.18f, -0.23f), 1.5f, ()=> {
				Interact(15);
			});
		}
		private void MoveBackFromDumpster() {
			WalkToPoint(new Vector3(0.892f, -0.28f), 0f);
		}
		private void RingBellDumpster() {
			player.SetPlayerState(PlayerState.AnimState);
			AudioController.instance.PlaySound("Bell");
			// Starts the WaitToInteract coroutine directly, with node 31.
			StartCoroutine(WaitToInteract(1f, 31));
		}
		private void FadeToEnd() {
			// Uses up Stevie's body before the scene fades to EndTime.
			EnvironmentController.Instance.UseItem(Item.StevieBody);
			EnvironmentController.Instance.FadeOutScene("EndTime");
		}
		private void WalkToPlayerForCompletion() {
			player.SetPlayerState(PlayerState.AnimState);
			WalkToPoint(new Vector3(-0.15f, -0.75f, -0.78f), 3f, ()=> {
				// Node 701 runs if the janitor was completed, node 711 if not.
				if (EnvironmentController.Instance.ContainsFlag(Flag.CompletedJanitor)) {
					Interact(701);
				} else {
					Interact(711);
				}
			});
		}
		private void KillPlayerEndDay() {
			KillPlayer(42);
		}
		private void GetToolbelt() {
			// Unlocks Monstermon 35 and both grants the tool belt and marks it unlocked.
			EnvironmentController.Instance.UnlockMonstermon(35);
			EnvironmentController.Instance.GetItem(Item.ToolBelt);
			EnvironmentController.Instance.SetUnlockedItem(Item.ToolBelt);
		}
		private void FinishJanitor() {
			player.SetPlayerState(PlayerState.AnimState);
			// He walks back to his start position; then the player walks to (0, -1.5) and the
			// end-of-day screen opens.
			WalkToPoint(pStartPos, 0f, ()=> {
				player.WalkToPoint(new Vector3(0f, -1.5f), 0f);
				UI.OpenEndDay();
			});
		}
		/// <summary>
		/// Picks the mop arm sprite by expression, so a bloody janitor gets the bloody mopping arm.
		/// </summary>
		public void StartMopping() {
			pAnimator.SetBool("IsMopping", true);
			if (pCurrentExpression == FacialExpression.Bloody) {
				transform.Find("JanitorRoot/armLeftBone/armLeft").GetComponent<SpriteRenderer>().sprite = moppingBloodySprite;
			} else {
				transform.Find("JanitorRoot/armLeftBone/armLeft").GetComponent<SpriteRenderer>().sprite = moppingSprite;
			}
		}
		public void StopMopping() {
			pAnimator.SetBool("IsMopping", false);
			// When bloody, the left arm is reset from mBloodySprites[3], the same slot
			// ApplySprites uses.
			if (pCurrentExpression == FacialExpression.Bloody) {
				transform.Find("JanitorRoot/armLeftBone/armLeft").GetComponent<SpriteRenderer>().sprite = mBloodySprites[3];
			}
		}
		/// <summary>
		/// Example: janitor at world x 2 and NPC at x 1 gives kDist 0.255, so he stands just right
		/// of the NPC; from the left he stands 0.255 to its left. The target is built from the
		/// NPC's local position.
		/// </summary>
		public void KillNPC(NPCBehavior n, int standingHits, int groundedHits) {
			player.SetPlayerState(PlayerState.AnimState);
			pAnimationEvents.SetTargetCharacter(n.transform.name);
			float kDist = -0.255f;
			if (transform.position.x > n.transform.position.x) {
				kDist = 0.255f;
			}
			pAnimationEvents.SetHitsForJanitor(standingHits, groundedHits);
			WalkToPoint(new Vector3(n.transform.localPosition.x + kDist, n.transform.localPosition.y, n.transform.localPosition.z), 0f, ()=>{SetAnimatorBool("IsAttacking", true);});
		}
		public void WalkToKillPoint(NPCBehavior n) {
			// The offsets are not mirrored: the janitor stops 0.77 left or 0.167 right of the NPC.
			// y comes from the NPC's world position plus 0.04.
			float kDist = -0.77f;
			if (transform.position.x > n.transform.position.x) {
				kDist = 0.167f;
			}
			WalkStraightLine(new Vector3(n.transform.localPosition.x + kDist, n.transform.position.y + 0.04f), 0.5f, ()=>{SetAnimatorBool("IsAttacking", true);});
		}
		/// <summary>
		/// Stops 0.167 from the player on the side the janitor comes from, and faces the player
		/// when the attack starts.
		/// </summary>
		public void WalkToKillPointPlayer() {
			float kDist = -0.167f;
			if (transform.position.x > player.transform.position.x) {
				kDist = 0.167f;
			}
			WalkToPoint(new Vector3(player.transform.localPosition.x + kDist, player.transform.localPosition.y + 0.04f, 0f), 0.5f, ()=>{SetAnimatorBool("IsAttacking", true);FacePlayer();});
		}
		/// <summary>
		/// Returns control to dialogue if it is still running, otherwise to the options state.
		/// </summary>
		public void ResolveAfterNPCKill() {
			if (UI.dialogueRunning) {
				player.SetPlayerState(PlayerState.DialogueState);
			} else {
				player.SetPlayerState(PlayerState.OptionState);
			}
		}
		/// <summary>
		/// The player takes 3 standing and 5 grounded hits, the same counts KillStevie uses. The
		/// index x is stored for CallDeath, which runs after the attack.
		/// </summary>
		public void KillPlayer(int x) {
			player.SetColliderEnabled(false);
			SetAnimatorBool("IsMopping", false);
			ClearCameraTarget();
			player.SetColliderEnabled(true);
			player.SetPlayerState(PlayerState.AnimState);
			pAnimationEvents.SetTargetCharacter("Player");
			pAnimationEvents.SetHitsForJanitor(3, 5);
			float kDist = -0.255f;
			if (transform.position.x > player.transform.position.x) {
				kDist = 0.255f;
			}
			// He faces the player before IsAttacking is set, so the strike points at the player.
			WalkStraightLine(new Vector3(player.transform.localPosition.x + kDist, player.transform.localPosition.y, player.transform.localPosition.z), 0f, ()=>{FacePlayer();SetAnimatorBool("IsAttacking", true);});
			mKillIndex = x;
		}
		public void CallDeath() {
			UI.CallDeath(mKillIndex);
		}
		/// <summary>
		/// The exploded body is placed at the janitor's local position and pushed. The janitor's
		/// sprite drops behind at order -20 and his shadow hides. Three seconds later
		/// WaitStopPhysics stops the collisions.
		/// </summary>
		private void GetStruckByLightning() {
			player.SetPlayerState(PlayerState.AnimState);
			ExplodedBodyBehavior b = GameObject.Find("JanitorExplodedBody").GetComponent<ExplodedBodyBehavior>();
			EnableShadowCollisions();
			SetSpriteOrder(-20);
			HideShadow();
			ShowScorchMark();
			b.SetPosition(transform.localPosition);
			b.ApplyForce();
			FindObjectOfType<Principal>().WaitStrikeBuggs();
			StartCoroutine(WaitStopPhysics("Janitor", "JanitorExplodedBody"));
		}
		/// <summary>
		/// n is the NPC name and x is the exploded body's object name. After 3 seconds both stop
		/// colliding, so the pieces stay where they landed.
		/// </summary>
		private IEnumerator WaitStopPhysics(string n, string x) {
			yield return new WaitForSeconds(3f);
			GetNPC(n).DisableShadowCollision();
			GameObject.Find(x).GetComponent<ExplodedBodyBehavior>().CancelCollisions();
		}
	}
}
