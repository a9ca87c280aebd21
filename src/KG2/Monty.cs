/*
 * Monty is an NPC whose CheckStatus, called with a time of day, reads story flags and sets up that
 * period: his room, position, next conversation index, and actions that run when a room is entered
 * or started. The remaining methods are short scripted handlers. Some give or take items, money or
 * unlocks. Others lock player input with AnimState, walk Monty or other NPCs, and hand control
 * back with WalkState inside the walk's completion delegate. The cannon methods find the
 * "LaserCannon" object, aim it with SetTarget, store a deathIndex on it, and drive it through
 * Animator triggers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

namespace KG2
{
	public class Monty : NPCBehavior
	{
		/// <summary>
		/// Each case is an if/else chain, so only the first matching flag is used. For example, at
		/// SupportTime with both MontyGaveElevatorKey and UnscrewedMontyWheelchair set, Monty goes
		/// to the Gym and the broken-chair setup never runs. Times not listed in the switch change
		/// nothing.
		/// </summary>
		public override void CheckStatus ( TimeOfDay t)
		{
			switch (t) {
			case TimeOfDay.SchoolYardTime:
				// Both yard actions use key 3. The remove calls further down build new delegates
				// for the same method on this instance, and in C# those compare equal to the ones
				// added here, which is what allows them to match.
				EnvironmentController.Instance.GetRoomEventManager (Room.SchoolYard).AddRoomAction(3, face, new UnityAction (RollAway));
				EnvironmentController.Instance.GetRoomEventManager (Room.SideYard).AddRoomAction(3, face, new UnityAction (EnterSideYard));
				break;
			case TimeOfDay.MorningTime:
				// Conversation 20 is set only when the player did not start in the smart class.
				if (!EnvironmentController.Instance.ContainsFlag (Flag.StartInSmartClass))
					SetCurrentConversation (20);
				break;
			case TimeOfDay.LunchTime:
				// At lunch, being stuck upstairs takes precedence over the laser and chemical
				// branches. It enables the MontyTrigger collider, moves Monty upstairs, switches
				// Felix to conversation 20, and queues the walk toward the player.
				if (EnvironmentController.Instance.ContainsFlag (Flag.MontyStuckUpstairs)) {
					GameObject.Find ("MontyTrigger").GetComponent<BoxCollider2D> ().enabled = true;
					EnvironmentController.Instance.SetCharacterRoom (transform, Room.Upstairs,new Vector3 (-1f, -0.1f));
					GetNPC ("Felix").SetCurrentConversation (20);
					EnvironmentController.Instance.GetRoomEventManager (Room.Upstairs).AddRoomAction (4, face, new UnityAction (WalkToPlayerUpstairs));
					SetDirection (false);
				}
				else if (EnvironmentController.Instance.ContainsFlag (Flag.GaveMontyLaser)) {
					// KillJanitor runs when the Cafeteria starts. It then waits on its own for the
					// player to be free.
					EnvironmentController.Instance.GetRoomEventManager (Room.Cafeteria).AddStartAction(new UnityAction (KillJanitor),true);
				} else if (EnvironmentController.Instance.ContainsFlag (Flag.TeacherGaveMontyChemical)) {
					// The position is set now so Monty is already in place when the pill
					// conversation starts.
					SetPosition (0.84f, -1f, 0f);
					EnvironmentController.Instance.GetRoomEventManager (Room.Cafeteria).AddStartAction(new UnityAction (StartPillConversation),true);
				}
				break;
			case TimeOfDay.RecessTime:
				// This is the same upstairs placement as at lunch, but it uses a start action. The
				// trigger and Felix are left untouched.
				if (EnvironmentController.Instance.ContainsFlag (Flag.MontyStuckUpstairs)) {
					EnvironmentController.Instance.SetCharacterRoom (transform, Room.Upstairs,new Vector3 (-1f, -0.1f));
					EnvironmentController.Instance.GetRoomEventManager (Room.Upstairs).AddStartAction(new UnityAction (WalkToPlayerUpstairs));
				} else if (EnvironmentController.Instance.ContainsFlag (Flag.BuggsCompletedLunchTime)) {
					SetCurrentConversation (1);
				} else if (!EnvironmentController.Instance.ContainsFlag (Flag.FelixStartedLunch)&&EnvironmentController.Instance.ContainsFlag (Flag.TeacherTalkedToMonty)) {
					SetCurrentConversation (10);
				} 
				break;
			case TimeOfDay.SupportTime:
				if (EnvironmentController.Instance.ContainsFlag (Flag.MontyStuckUpstairs)) {
					SetCurrentConversation (199);
					// At SupportTime the walk toward the player is attached to the
					// ScienceClassroom, not to Upstairs.
					EnvironmentController.Instance.GetRoomEventManager (Room.ScienceClassroom).AddStartAction (new UnityAction (WalkToPlayerUpstairs));
				} else if (EnvironmentController.Instance.ContainsFlag (Flag.MontyGaveElevatorKey)) {
					EnvironmentController.Instance.SetCharacterRoom (transform, Room.Gym, new Vector3 (1.3f, -0.724f));
				}
				else if (EnvironmentController.Instance.ContainsFlag (Flag.UnscrewedMontyWheelchair)) {
					EnvironmentController.Instance.SetCharacterRoom (transform, Room.Recess, new Vector3 (1.341f, -0.71f));
					SetCurrentConversation (300);
					SetAnimatorBool ("BrokenChair", true);
				}
				else if (EnvironmentController.Instance.ContainsFlag (Flag.TeacherTalkedToMonty) && EnvironmentController.Instance.ContainsFlag (Flag.ChangeToChemistry)) {
					// With the three hairs, the TeacherHasAllIngredients flag is added. Without
					// them, death index 65 is stored on the cannon for a later FireCannon. Both
					// paths use conversation 50. Because this branch already covers
					// TeacherTalkedToMonty with ChangeToChemistry, the ChangeToChemistry branch
					// below runs only when the teacher has not talked to Monty.
					if (EnvironmentController.Instance.HasItems (new Item[] {Item.BillyHair, Item.TeacherHair, Item.NuggetHair}))
						EnvironmentController.Instance.AddFlag (Flag.TeacherHasAllIngredients);
					else
						SetCannonDeathIndex (65);
					SetCurrentConversation (50);
				} else if (EnvironmentController.Instance.ContainsFlag (Flag.ChangeToMagnets)) {
					SetCurrentConversation (130);
				} else if (EnvironmentController.Instance.ContainsFlag (Flag.ChangeToRobotics)) {
					SetCurrentConversation (100);
				} else if (EnvironmentController.Instance.ContainsFlag (Flag.ChangeToChemistry)) {
					SetCurrentConversation (131);
				}
				else 
					SetCurrentConversation (250);
				break;
			}
		}

		/// <summary>
		/// This does nothing unless Monty is in the SchoolYard. Each step starts in the previous
		/// step's callback. Monty rolls to x 2.065, Bob steps to (2.366, -0.597), Monty rolls on to
		/// x 2.7, then he is moved into the SideYard. Bob then returns to y -0.84, and after that
		/// control and the camera are restored.
		/// </summary>
		public void RollAway()
		{
			if (GetCurrentRoom () == Room.SchoolYard) {
				player.SetPlayerState (PlayerState.AnimState);
				SetCameraTarget ();
				WalkStraightLine(new Vector3(2.065f,-0.845f),1f , delegate() {
					GetNPC ("Bob").WalkStraightLine (new Vector3 (2.366f, -0.597f, 0f), 0.5f, delegate() {
						WalkStraightLine (new Vector3 (2.7f, -0.85f), 1f, delegate() {
							EnvironmentController.Instance.SetCharacterRoom (transform, Room.SideYard, new Vector3 (-2f, -0.827f));
							// The SideYard entrance is removed because Monty is already placed
							// there, so entering the SideYard will not replay it.
							EnvironmentController.Instance.GetRoomEventManager (Room.SideYard).RemoveRoomAction(3, new UnityAction (EnterSideYard));
							GetNPC("Bob").WalkStraightLine(new Vector3 (2.366f, -0.84f), 0.5f, delegate() {
								player.SetPlayerState (PlayerState.WalkState);
								ClearCameraTarget ();
							});
						});
					});
				});
			}
		}

		void RemoveRoll()
		{
			// After this, entering the SchoolYard no longer triggers RollAway.
			EnvironmentController.Instance.GetRoomEventManager (Room.SchoolYard).RemoveRoomAction(3, new UnityAction (RollAway));
		}

		void EnterSideYard()
		{
			// This skips the scene when Monty is already in the SideYard, for example after
			// RollAway has placed him there. Otherwise he appears at x -2.75 and rolls in to x
			// -2.1.
			if (GetCurrentRoom () != Room.SideYard) {
				EnvironmentController.Instance.SetCharacterRoom (transform, Room.SideYard,new Vector3(-2.75f, -0.827f));
				SetCameraTarget ();
				player.SetPlayerState (PlayerState.AnimState);
				WalkStraightLine (new Vector3 (-2.1f, -0.827f), 2f, delegate() {
					ClearCameraTarget ();
					player.SetPlayerState (PlayerState.WalkState);
				});
			}
		}

		void GoTellBob()
		{
			// The roll action is removed first so it cannot fire again once this scene has played.
			EnvironmentController.Instance.GetRoomEventManager (Room.SchoolYard).RemoveRoomAction(3, new UnityAction(RollAway));
			player.SetPlayerState (PlayerState.AnimState);
			SetDirection (true);
			player.SetDirection (true);
			WalkStraightLine (new Vector3 (2f, -0.85f), 1f, delegate() {
				Interact(50);
				SetDirection(true);
			});
			// Bob turns at once, not after Monty's walk finishes.
			GetNPC ("Bob").SetDirection (false);
		}

		void MoveBob () {
			player.SetPlayerState (PlayerState.AnimState);
			// Monty's walk and Bob's walk run at the same time. Only Monty's completion moves him
			// to the SideYard and restores input.
			WalkToX (2.75f, 1f, delegate () {
				EnvironmentController.Instance.SetCharacterRoom (transform, Room.SideYard, new Vector3(-2.18f, -0.84f));
				player.SetPlayerState (PlayerState.WalkState);
			});
			GetNPC ("Bob").WalkToY (-0.5f, 1f);
			GetNPC ("Bob").SetCurrentConversation (50);
			// The path lookup needs this exact hierarchy. GameObject.Find returns null if it is
			// missing, and GetComponent on null would then throw.
			GameObject.Find("SchoolYard/Interactables/SideYardTrigger").GetComponent<BoxCollider2D>().enabled = true;
		}

		void GetLighter()
		{
			EnvironmentController.Instance.GetItem (Item.Lighter);
			GetNPC ("Penny").SetCurrentConversation (20);
		}

		void GetHandSanitizer()
		{
			EnvironmentController.Instance.GetItem (Item.HandSanitizer);
		}

		void GetBattery()
		{
			EnvironmentController.Instance.GetItem (Item.Battery);
		}

		void UseDiamond()
		{
			EnvironmentController.Instance.UseItem (Item.FakeDiamond);
		}

		void GiveOrders()
		{
			EnvironmentController.Instance.UseItem (Item.OzzyOrders);
			// The orders are consumed, and Ozzy stops following the player.
			GetNPC ("Ozzy").StopFollowingPlayer ();
		}
		void OzzyReturnToStart()
		{
			StopFollowingPlayer ();
		}

		void GetElevatorKey()
		{
			EnvironmentController.Instance.GetItem (Item.ElevatorKey);
		}

		void GiveChemical()
		{
			EnvironmentController.Instance.UseItem (Item.Chemical);

		}

		void GiveLaser()
		{
			// Entry 44 is unlocked, and the laser cutter is consumed.
			EnvironmentController.Instance.UnlockMonstermon (44);
			EnvironmentController.Instance.UseItem (Item.LaserCutter);
		}

		void StartPillConversation()
		{
			Interact (30);
		}

		void WalkToPlayerCafeteria()
		{
			// Input stays locked here and is not restored by this method. Conversation 31 begins
			// once Monty reaches the player.
			player.SetPlayerState (PlayerState.AnimState);
			WalkToPlayer (delegate() {
				Interact (31);
			});
		}

		void RollToTable()
		{
			player.SetPlayerState (PlayerState.AnimState);
			// Monty rolls to a fixed point beside the table, and input returns when he arrives.
			WalkToPoint (new Vector3 (-1.825f, -0.537f, -0.59f), 0f, delegate () {
				player.SetPlayerState(PlayerState.WalkState);
			});
		}

		public void WalkToPlayerUpstairs()
		{
			// The conversation and the walk start in the same frame, with no completion ordering
			// between them.
			Interact ();
			WalkToPlayer ();
		}

		void KillJanitor()
		{
			StartCoroutine (WaitToKillJanitor ());
		}

		IEnumerator WaitToKillJanitor()
		{
			// The first yield skips a frame. The loop then waits until the player is in WalkState,
			// so this scene does not start during another scripted sequence.
			yield return null;
			while (player.GetPlayerState () != PlayerState.WalkState)
				yield return null;
			// The removal matches only if the action under key 1 was registered with
			// FinishMoppingPuddle on this same Janitor instance.
			EnvironmentController.Instance.GetRoomEventManager (Room.Cafeteria).RemoveRoomAction(1, new UnityAction(Object.FindObjectOfType<Janitor> ().FinishMoppingPuddle));
			GetNPC ("Janitor").dontTurnAround = true;
			SetCameraTarget ();
			player.SetPlayerState (PlayerState.AnimState);
			GetNPC ("Janitor").SetCurrentConversation (5);
			// Monty rolls up to the janitor, turns, stops the mopping animation, then starts
			// conversation 40.
			WalkToPoint (new Vector3 (0.72f, -0.08f),0, delegate() {
				SetDirection(true);
				GetNPC ("Janitor").SetAnimatorBool ("IsMopping", false);
				Interact(40);
			});
		}

		void FireCannonAtJanitor()
		{
			player.SetPlayerState (PlayerState.AnimState);
			// Conversation 44 is queued with a 1-second delay. The target is the janitor's leg
			// bone, found by hierarchy path.
			StartWaitToInteract (1f, 44);
			Object.FindObjectOfType<MontyLaserCannon> ().SetTarget (GameObject.Find ("Janitor/JanitorRoot/legRightBone/legRight").transform);
			FireCannon ();
		}

		void ShootJanitorInFace()
		{
			player.SetPlayerState (PlayerState.AnimState);
			// This works like FireCannonAtJanitor, but it aims at the head bone and queues
			// conversation 47.
			StartWaitToInteract (1f, 47);
			Object.FindObjectOfType<MontyLaserCannon> ().SetTarget (GameObject.Find ("Janitor/JanitorRoot/headBone/head").transform);
			FireCannon ();
		}

		void WalkBackToStart()
		{
			player.SetPlayerState (PlayerState.AnimState);
			// The cannon closes before Monty rolls back to pStartPos. The camera and input are
			// released only on arrival.
			CloseCannon ();
			WalkToPoint (pStartPos,0, delegate() {
				player.SetPlayerState(PlayerState.WalkState);
				ClearCameraTarget();
			});
		}

		void BuggsListened()
		{
			player.SetPlayerState (PlayerState.AnimState);
			// Buggs starts conversation 50 after a 1-second delay, and the
			// BuggsCompletedRecessTime flag is recorded.
			GetNPC ("Buggs").StartWaitToInteract (1f, 50);
			AudioController.instance.PlaySound ("WalkieTalkie");
			EnvironmentController.Instance.AddFlag (Flag.BuggsCompletedRecessTime);
		}

		public void RollToCafeteria()
		{
			// After reaching the exit at x 2.4, Monty moves into the Cafeteria and the threat is
			// queued for its start. Recess gets a next-room action with two variants. Both undo
			// this trip: they move Monty back, drop MontyThreaten, and set Felix to 57 and Monty
			// to 20.
			WalkToPoint (new Vector3(2.4f,-0.47f),0, delegate() {
				EnvironmentController.Instance.SetCharacterRoom(transform,Room.Cafeteria,new Vector3(-1.64f,-0.47f,0f));
				SetDirection(false);
				EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddStartAction(new UnityAction(MontyThreaten),true);
				EnvironmentController.Instance.GetRoomEventManager(Room.Recess).AddNextRoomAction(face,new UnityAction(ReturnFromCafeteria),new UnityAction(ReturnFromCafeteriaInactive));
			});
		}

		void ReturnFromCafeteria()
		{
			// This is the animated variant. It locks input and has Monty roll to pStartPos with
			// the camera following.
			player.SetPlayerState(PlayerState.AnimState);
			EnvironmentController.Instance.SetCharacterRoom(transform,Room.Recess,Room.Cafeteria);
			SetCameraTarget();
			EnvironmentController.Instance.GetRoomEventManager (Room.Cafeteria).RemoveStartAction (new UnityAction (MontyThreaten));
			WalkToPoint(pStartPos, 0, delegate() {
				ClearCameraTarget();
				player.SetPlayerState(PlayerState.WalkState);
			});
			GetNPC ("Felix").SetCurrentConversation (57);
			SetCurrentConversation(20);
		}

		void ReturnFromCafeteriaInactive()
		{
			// This is the instant variant. It places Monty at pStartPos directly, and only when
			// the current room is not the Cafeteria.
			if (EnvironmentController.currentRoom != Room.Cafeteria) {
				EnvironmentController.Instance.SetCharacterRoom (transform, Room.Recess, Room.Cafeteria);
				EnvironmentController.Instance.GetRoomEventManager (Room.Cafeteria).RemoveStartAction (new UnityAction (MontyThreaten));
				SetPosition (pStartPos);
				GetNPC ("Felix").SetCurrentConversation (57);
				SetCurrentConversation (20);
			}
		}

		void MontyThreaten()
		{
			// Felix is switched to conversation 60 and FelixStartedMontyDeal is recorded. The
			// cannon opens aimed at the player, then conversation 20 starts.
			GetNPC ("Felix").SetCurrentConversation (60);
			EnvironmentController.Instance.AddFlag (Flag.FelixStartedMontyDeal);
			OpenCannon ();
			Interact (20);
		}

		void StevieWalkOver()
		{
			// Stevie walks toward Monty's table spot. No input change is made here.
			GetNPC ("Stevie").WalkToPoint(new Vector3(-1.9f,-0.32f),1.5f);
		}

		void ShootStevie()
		{
			// Disabling the trigger stops Stevie's cafeteria interaction from being used again.
			// The cannon is then aimed at Stevie before it fires.
			GameObject.Find ("StevieCafeteriaTrigger").GetComponent<BoxCollider2D> ().enabled = false;
			GameObject.Find ("StevieArmItemBloodStream").GetComponent<ParticleSystem> ().Play ();
			GetNPC ("Stevie").SetDirection (true);
			GameObject.Find ("LaserCannon").GetComponent<MontyLaserCannon> ().SetTarget (GetNPC ("Stevie").transform);
			GetNPC ("Stevie").SetCurrentConversation (10);
			FireCannon();
		}

		void EnableStevieArmItem()
		{
			// These lines turn the arm into an ordinary scene object. Sorting order and layer are
			// set to 0, the depth override is turned off, and the body becomes kinematic so
			// physics no longer moves it.
			GameObject stevieArm = GameObject.Find ("StevieArm");
			stevieArm.GetComponent<SpriteRenderer> ().sortingOrder = 0;
			stevieArm.GetComponent<DepthPositioner> ().overrideDepth = false;
			stevieArm.GetComponent<Rigidbody2D> ().bodyType = RigidbodyType2D.Kinematic;
			stevieArm.layer = 0;
			CloseCannon ();
			player.SetPlayerState (PlayerState.AnimState);
			StartCoroutine (WaitCloseCannon ());
		}

		IEnumerator WaitCloseCannon()
		{
			// The 2-second wait lets the close animation play before Monty rolls off and is placed
			// back in Recess at pStartPos.
			yield return new WaitForSeconds (2f);
			WalkToPoint (new Vector3(-2.2f,-0.43f),0, delegate() {
				EnvironmentController.Instance.SetCharacterRoom(transform,Room.Recess,pStartPos);
				player.SetPlayerState(PlayerState.WalkState);
			});
		}

		void GiveElevatorKey()
		{
			EnvironmentController.Instance.UseItem (Item.ElevatorKey);
			// Clearing this flag stops the SupportTime setup from sending Monty to the Gym.
			EnvironmentController.Instance.RemoveFlag (Flag.MontyGaveElevatorKey);
		}

		void TedWalkTowardCarla()
		{
			player.SetPlayerState(PlayerState.AnimState);
			// The player and Ted move at once. Ted stops within 0.2 of Carla's local position and
			// starts conversation 62. Input is not restored here.
			player.WalkToPoint(new Vector3(-1.7f,-0.64f),0);
			GetNPC ("Ted").dontTurnAround = false;
			GetNPC ("Ted").WalkNearPoint(GetNPC ("Carla").transform.localPosition, 0.2f, 0f, delegate() {
				GetNPC ("Ted").Interact(62);
			});
		}

		void UnlockFauna()
		{
			EnvironmentController.Instance.UnlockMonstermon (28);
		}

		void SellInhaler()
		{
			EnvironmentController.Instance.UseItem (Item.Inhaler);
			// Each sale consumes the item and adds money: 2 for the inhaler and 5 for the bag of
			// weed.
			EnvironmentController.Instance.GetMoney (2f);
		}

		void SellWeed()
		{
			EnvironmentController.Instance.UseItem (Item.BagOfWeed);
			EnvironmentController.Instance.GetMoney (5f);
		}

		void SellWeedMonstermon()
		{
			EnvironmentController.Instance.UseItem (Item.BagOfWeed);
			EnvironmentController.Instance.GetMoney (5f);
			// This is the same sale as SellWeed, plus unlocking entry 25.
			EnvironmentController.Instance.UnlockMonstermon (25);
		}

		void GiveIngredients()
		{
			// These are the same three hairs that CheckStatus tests at SupportTime.
			EnvironmentController.Instance.UseItem (Item.BillyHair);
			EnvironmentController.Instance.UseItem (Item.TeacherHair);
			EnvironmentController.Instance.UseItem (Item.NuggetHair);
		}

		void GetJunk()
		{
			// The three items are added one after another.
			EnvironmentController.Instance.GetItem (Item.FakeDiamond);
			EnvironmentController.Instance.GetItem (Item.GreenFlower);
			EnvironmentController.Instance.GetItem (Item.Doll2);
		}

		void GetPill()
		{
			EnvironmentController.Instance.GetItem (Item.Pill);
		}

		void UnlockFireMan()
		{
			EnvironmentController.Instance.UnlockMonstermon (10);
		}

		void GetChemicalBack()
		{
			EnvironmentController.Instance.GetItem (Item.Chemical);
		}

		void FireCannonChemistry()
		{
			// Storing 20 before firing overwrites any earlier value, such as the 65 set at
			// SupportTime.
			SetCannonDeathIndex (20);
			FireCannon ();
		}

		void ExplodeChemistry()
		{
			EnvironmentController.Instance.UnlockFullOutfit (5);
			player.SetPlayerState (PlayerState.AnimState);
			player.GetBurned ();
			SetAnimatorTrigger ("Fire");
			// The fire prefab is loaded from Resources and parented to Monty at local z -1. It
			// then moves with him.
			GameObject fire = Object.Instantiate<GameObject>((GameObject)Resources.Load ("Prefabs/particleFire"));
			fire.transform.parent = transform;
			fire.transform.localPosition = new Vector3(0,0f,-1f);
			// The burned set is moved into place and the intact sprite is hidden, which swaps the
			// visible chemistry set.
			GameObject.Find ("ChemistrySetBurned").transform.localPosition = new Vector3 (-1.885f, -0.64f, 0f);
			GameObject.Find ("ChemistrySet").GetComponent<SpriteRenderer> ().enabled = false;
			GameObject.Find ("ChemistrySetFire").GetComponent<ParticleSystem> ().Play ();
			GameObject.Find ("ChemistrySetBurst").GetComponent<ParticleSystem> ().Play ();
			Object.FindObjectOfType<CameraController> ().CameraShake (0.25f);
			AudioController.instance.PlaySound ("Explosion");
			AudioController.instance.PlaySound ("Fire");
			// The death with index 21 is requested with a 3-second argument, after the effects
			// above have started.
			UI.CallDeath (21, 3f);
		}

		void GetSlug()
		{
			EnvironmentController.Instance.UnlockMonstermon (0);
		}

		//Custom Scene Management
		public void OpenCannon()
		{
			// The cannon is aimed at the player when it opens, so a later FireCannon with no new
			// SetTarget stays on the player.
			heightOffset = 0.35f;
			AudioController.instance.PlaySound ("MontyLaserOpen");
			GameObject.Find ("LaserCannon").GetComponent<Animator> ().SetTrigger ("Open_Cannon");
			GameObject.Find ("LaserCannon").GetComponent <MontyLaserCannon>().SetTarget (player.transform);
		}

		/// <summary>
		/// This only locks input and plays the fire trigger. The target and deathIndex must already
		/// be set.
		/// </summary>
		public void FireCannon()
		{
			player.SetPlayerState (PlayerState.AnimState);
			GameObject.Find ("LaserCannon").GetComponent<Animator> ().SetTrigger ("Fire_Cannon");
		}

		void FireCannonUpstairs()
		{
			//Special circumstances: If you're in this conversation during recess, you will kill him
			if (FindObjectOfType<WorldEventManager> ().time == TimeOfDay.RecessTime)
				SetCannonDeathIndex (57);
			// At other times the cannon keeps whatever deathIndex it already holds.
			FireCannon ();
		}

		public void CloseCannon()
		{
			// Closing plays the same sound as opening.
			AudioController.instance.PlaySound ("MontyLaserOpen");
			GameObject.Find ("LaserCannon").GetComponent<Animator> ().SetTrigger ("Close_Cannon");
		}

		public void ChairFallApart()
		{
			AudioController.instance.PlaySound ("ChairFallApart");
			SetAnimatorTrigger ("BrokenChair");
			// This is the animated breakdown, matching the BrokenChair bool set at SupportTime.
			// Conversation 205 follows after 1.5 seconds.
			StartWaitToInteract (1.5f, 205);
		}

		public void SetCannonDeathIndex(int x)
		{
			// This finds the cannon by type, whereas the other cannon methods use the
			// "LaserCannon" object name.
			FindObjectOfType<MontyLaserCannon> ().deathIndex = x;
		}
	}
}
