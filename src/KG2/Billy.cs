/*
 * Sets up one NPC's scenes for each time of day and supplies the cutscene steps that move the
 * story around him. CheckStatus runs per time slot: it places him in a room, switches named scene
 * objects on, and queues start actions and numbered room actions on room event managers so
 * conversations or endings fire later. The remaining methods are single steps: each moves
 * characters with tweens or walk helpers, toggles objects found by name, trades items, adds flags,
 * and often ends by starting a conversation by index. Progress is shared through the
 * EnvironmentController singleton's flags and items, so most branches depend on steps that ran
 * earlier.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using DG.Tweening;

namespace KG2 {
	/// <summary>
	/// Members not declared here, such as player, face, pHeadSprite, UI, overrideMovementCode and
	/// the walk helpers, come from NPCBehavior or its ancestors.
	/// </summary>
	public class Billy : NPCBehavior {

		/// <summary>
		/// Time slots without a case, and SupportTime, leave Billy as he is.
		/// </summary>
		public override void CheckStatus(TimeOfDay t) {

			switch (t) {

				case TimeOfDay.MorningTime:

					// Hangs him upside down (180 degrees on z) in the classroom; dontTurnAround
					// keeps that facing, and the trigger enabled here is switched off again by
					// BillyRise.
					if (EnvironmentController.Instance.ContainsFlag(Flag.BillyStartedMission)) {
						EnvironmentController.Instance.SetCharacterRoom(this.transform, Room.DumbClassroom, new Vector3(-1.332f, 1.5f));
						this.transform.eulerAngles = new Vector3 (0, 0, 180);
						SetDirection(false);
						dontTurnAround = true;
						GameObject.Find("BillyDumbClassTrigger").GetComponent<BoxCollider2D>().enabled = true;
					}

					break;

				case TimeOfDay.LunchTime:

					// Room action 4 is queued every lunch, whatever the flags say; FullReveal
					// later swaps it for EndUndergroundBilly, so the underground ending depends on
					// whether FullReveal ran.
					EnvironmentController.Instance.GetRoomEventManager (Room.Underground).AddRoomAction (4, null, EndUndergroundPlayer);

					if (EnvironmentController.Instance.ContainsFlag(Flag.BillyStartedMorningTime)) {
						GameObject.Find ("CondimentsMask").GetComponent<SpriteMask> ().enabled = true;
						EnableSpriteMasks ();
						EnvironmentController.Instance.SetCharacterRoom (this.transform, Room.Cafeteria, new Vector3 (2.35f, 0.118f));
						SetDirection (false);
						EnvironmentController.Instance.GetRoomEventManager (Room.Cafeteria).AddStartAction (() => {
							SetCameraTarget ();
							Interact ();
						}, true);
					}

					break;

				case TimeOfDay.RecessTime:

					// Once revealed, recess shows one of two outcomes: alive in the nugget cave if
					// he received the digging equipment, otherwise his separated body and head
					// with blood effects.
					if (EnvironmentController.Instance.ContainsFlag(Flag.BillyRevealed)) {

						if (EnvironmentController.Instance.ContainsFlag (Flag.BillyGaveNuggetDiggingEquipment)) {
							EnvironmentController.Instance.SetCharacterRoom (this.transform, Room.NuggetCave, new Vector3 (1.11f, -0.353f));
						} else {
							GameObject.Find ("BillyBody").GetComponent<ObjectInteractable> ().SetObjectStatus (true);
							GameObject.Find ("BillyHead").GetComponent<ObjectInteractable> ().SetObjectStatus (true);
							GameObject.Find ("BillyBloodPuddle").GetComponent<SpriteRenderer> ().enabled = true;

							GameObject.Find ("BillyHeadBloodStream").GetComponent<ParticleSystem> ().Play ();
							GameObject.Find ("BillyBodyBloodStream").GetComponent<ParticleSystem> ().Play ();
						}
					}

					break;
				
				case TimeOfDay.LairTime:

					SetFacialExpression (FacialExpression.Neutral);

					break;

				case TimeOfDay.Lair2Time:

					// Conversation 20 starts on entering the lair; room action 4 hands off to
					// Nugget's finish and action 1 to the beast's inhale, and FindObjectOfType
					// returning null would make beast.deathSprite throw.
					EnvironmentController.Instance.GetCurrentRoomEventManager ().AddStartAction (() => {
						Interact (20);
					});
					EnvironmentController.Instance.GetCurrentRoomEventManager ().AddRoomAction (4, GameObject.Find ("JackHammerObject").GetComponent<SpriteRenderer>().sprite, () => {
						GameObject.FindObjectOfType<Nugget>().NuggetFinishLair();
					});

					BeastBehavior beast = FindObjectOfType<BeastBehavior> ();
					EnvironmentController.Instance.GetCurrentRoomEventManager ().AddRoomAction (1, beast.deathSprite, beast.InhaleKids);
					
					AudioController.instance.StartLairTheme ();

					break;
				
				case TimeOfDay.EndTime:

					SetFacialExpression (FacialExpression.Neutral);

					break;

				case TimeOfDay.SupportTime:

					break;
			}

		}

		/// <summary>
		/// Spends the controller to obtain the jackhammer and moves Lily on to conversation 2.
		/// </summary>
		void GetJackHammer() {
			EnvironmentController.Instance.UseItem (Item.PennyController);
			EnvironmentController.Instance.GetItem (Item.JackHammer);
			GetNPC ("Lily").SetCurrentConversation (2);
		}

		void ReturnToSchoolYard() {
			EnvironmentController.Instance.FadeOutRoom (Room.SchoolYard);
			EnvironmentController.Instance.SetCharacterRoom (GetNPC ("Monty").transform, Room.SideYard, new Vector3 (-2, -0.827f));
		}

		/// <summary>
		/// Lowers him from the hanging height 1.5 to 0.86 over half a second; conversation 10
		/// starts at once instead of waiting for the tween.
		/// </summary>
		public void BillyDescend() {
			SetCameraTarget ();
			transform.DOLocalMoveY (0.86f, 0.5f);

			Interact (10);
		}

		/// <summary>
		/// The remote starts at Billy's position, flies to the player in 0.25 s, then becomes an
		/// item and its object is parked at y -100 out of view.
		/// </summary>
		void DropRemote() {
			
			Transform obj = GameObject.Find ("RemoteDumbClass").transform;
			obj.localPosition = transform.localPosition;

			obj.DOLocalMove (player.transform.localPosition, 0.25f).SetEase (Ease.Linear).OnComplete (() => {
				EnvironmentController.Instance.GetItem(Item.PennyController);
				obj.position = new Vector3 (0, -100);
			});
		}

		void BillyRise () {
			transform.DOLocalMoveY (1.5f, 0.5f);
			ClearCameraTarget ();
			GameObject.Find ("BillyDumbClassTrigger").GetComponent<BoxCollider2D> ().enabled = false;
		}

		/// <summary>
		/// Picks the lunch conversation on arrival: 1 if both Cindy and Buggs are recruited, 16 if
		/// Cindy is missing (whatever Buggs' state), 17 if only Buggs is missing.
		/// </summary>
		void WalkToBillyLunch() {
			player.SetPlayerState (PlayerState.AnimState);
			ClearCameraTarget ();

			player.WalkToPoint (new Vector3 (2.25f, -0.211f), 0, () => {

				if (EnvironmentController.Instance.ContainsFlag(Flag.BillyRecruitedCindy) && EnvironmentController.Instance.ContainsFlag(Flag.BillyRecruitedBuggs)) {
					Interact (1);
				} else {

					if (!EnvironmentController.Instance.ContainsFlag(Flag.BillyRecruitedCindy)) {
						Interact (16);
					} else {
						Interact (17);
					}

				}

			});
		}

		void CarlaWalkToCondiments () {
			GetNPC ("Carla").SetCurrentConversation (66);
			GetNPC ("Carla").WalkToPoint (new Vector3 (1.971f, -0.168f), 0);
		}

		/// <summary>
		/// Enabling the lounge trigger after the swap lets the new bomb's event fire there.
		/// </summary>
		void TradeBombs () {
			EnvironmentController.Instance.GetItem (Item.JeromeBomb);
			EnvironmentController.Instance.UseItem (Item.UltraBomb);
			GetNPC ("Carla").SetCurrentConversation (65);
			GameObject.Find ("JeromeBombTriggerLounge").GetComponent<BoxCollider2D> ().enabled = true;
		}

		/// <summary>
		/// Locks the player while Carla walks back, then restores walking and sends Billy into
		/// hiding; CarlaWalkBackNoHide does the walk alone and leaves the player state unchanged.
		/// </summary>
		void CarlaWalkBack () {
			player.SetPlayerState (PlayerState.AnimState);
			GetNPC ("Carla").WalkToPoint (new Vector3 (0.765f, -0.549f), 0, () => {
				player.SetPlayerState (PlayerState.WalkState);
				BillyHideCafeteria();
			});
		}

		void CarlaWalkBackNoHide () {
			GetNPC ("Carla").WalkToPoint (new Vector3 (0.765f, -0.549f), 0);
		}

		/// <summary>
		/// overrideMovementCode stays true only for the straight-line walk and is cleared in the
		/// arrival callback.
		/// </summary>
		void BillyHideCafeteria () {
			overrideMovementCode = true;
			WalkStraightLine (new Vector3 (2.352f, -0.083f), 0, () => {
				overrideMovementCode = false;
			});
		}

		/// <summary>
		/// Same hiding spot as BillyHideCafeteria, but on arrival he is moved to Underground at x
		/// -100, out of view.
		/// </summary>
		void BillyLeaveCafeteria() {
			overrideMovementCode = true;
			EnvironmentController.Instance.UseItem (Item.JackHammer);
			WalkStraightLine (new Vector3 (2.352f, -0.083f), 0, () => {
				overrideMovementCode = false;
				EnvironmentController.Instance.SetCharacterRoom(this.transform, Room.Underground, new Vector3(-100, 0, 0));
			});
		}

		/// <summary>
		/// Queues a next-room action on the cafeteria using this NPC's face sprite and the two
		/// callbacks below.
		/// </summary>
		public void AddReturnFromLoungeEvent() {
			EnvironmentController.Instance.GetRoomEventManager (Room.Cafeteria).AddNextRoomAction (face, BillyTalkAboutLoungeHole, BillyLoungeHoleInactive);
		}

		void BillyLeaveRescueLily() {
			WalkStraightLine (new Vector3 (1.944f, -1.26f), 0, () => {
				GetNPC ("LunchLady").SetCameraTarget ();
				GetNPC ("LunchLady").Interact ();
			});
		}

		void BillyTalkAboutLoungeHole() {
			
		}

		/// <summary>
		/// Repositions him with masks off and, when the cafeteria next starts, opens conversation
		/// 25 if he left the device, else 41.
		/// </summary>
		public void BillyLoungeHoleInactive() {

			SetPosition (new Vector3 (-0.338f, -0.844f));
			DisableSpriteMasks ();

			EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddStartAction(()=> {

				if (EnvironmentController.Instance.ContainsFlag(Flag.BillyLeftDevice)) {

					Interact (25);

				} else {

					Interact (41);

				}

			});
		}

		/// <summary>
		/// Three beeps half a second apart give roughly 1.5 s before the bomb is consumed, the
		/// player explodes and death screen 47 is called.
		/// </summary>
		IEnumerator Beep3Times () {

			for (int i = 0; i < 3; i++) {
				AudioController.instance.PlaySound ("Beep");
				yield return new WaitForSeconds(0.5f);
			}

			EnvironmentController.Instance.UseItem (Item.JeromeBomb);
			player.Explode ();
			player.SetPlayerState (PlayerState.AnimState);

			FindObjectOfType<CameraController>().CameraShake(0.25f);

			UI.CallDeath (47, 3);
		}

		/// <summary>
		/// Locking the player before the coroutine stops movement during the countdown.
		/// </summary>
		void ExplodePlayer () {
			player.SetPlayerState (PlayerState.AnimState);
			StartCoroutine (Beep3Times ());
		}

		/// <summary>
		/// The mask is fetched before the walk so both callbacks share it.
		/// </summary>
		void BillyEnterLoungeHole() {
			player.SetPlayerState (PlayerState.AnimState);

			SpriteMask sm = GameObject.Find ("NuggetHoleMaskCafeteria").GetComponent<SpriteMask> ();

			// Two stages: walk to the hole edge and start jumping, then drop from y -1.0 to -1.778
			// with the mask on so he appears to sink; only then is he moved to the Lounge and the
			// player freed.
			WalkToPoint (new Vector3 (-0.671f, -1.000f), 1, () => {
				SetAnimatorBool ("IsJumping", true);
				GameObject.Find ("NuggetHoleCafeteria").GetComponent<ObjectInteractable> ().SetCurrentConversation (7);
				EnableSpriteMasks ();
				sm.enabled = true;
				WalkToPoint (new Vector3 (-0.671f, -1.778f), 0.5f, () => {
					SetAnimatorBool ("IsJumping", false);
					player.SetPlayerState (PlayerState.WalkState);
					sm.enabled = false;

					EnvironmentController.Instance.SetCharacterRoom (transform, Room.Lounge);
				});
			});

		}

		void MoveAllToElevator () {

		}

		void SetAngry () {
			SetFacialExpression (FacialExpression.Angry);
		}

		/// <summary>
		/// Billy appears at x 1.63 and slides to 1.405 with masks on, so he seems to emerge from
		/// cover before conversation 1.
		/// </summary>
		void RevealBilly() {
			player.WalkToPoint (new Vector3 (1.26f, -0.283f));
			EnableSpriteMasks ();
			SetPosition (new Vector3 (1.63f, -0.072f));
			player.SetPlayerState (PlayerState.AnimState);

			WalkStraightLine (new Vector3 (1.405f, -0.072f), 0.5f, () => {
				Interact(1);
				DisableSpriteMasks();
			});
		}

		/// <summary>
		/// Lily gets the same emerge-from-cover treatment, then Billy's conversation 2 starts.
		/// </summary>
		void RevealLily() {
			GetNPC("Lily").EnableSpriteMasks ();
			EnvironmentController.Instance.SetCharacterRoom (GetNPC ("Lily").transform, Room.Underground, new Vector3 (1.044f, 0, 0));
			player.SetPlayerState (PlayerState.AnimState);
			GetNPC("Lily").WalkStraightLine (new Vector3 (1.232f, -0.072f), 0.5f, () => {
				Interact(2);
				GetNPC("Lily").DisableSpriteMasks();
			});
		}

		void PullBackHoods() {
			SetFacialExpression (FacialExpression.Hood);
			GetNPC ("Lily").SetFacialExpression (FacialExpression.Hood);
		}

		/// <summary>
		/// Removes the lunch-queued EndUndergroundPlayer from room action 4 and registers
		/// EndUndergroundBilly in its place, then unlocks outfits 13 and 14.
		/// </summary>
		void FullReveal() {
			SetFacialExpression (FacialExpression.Neutral);
			GetNPC ("Lily").SetFacialExpression (FacialExpression.Neutral);

			EnvironmentController.Instance.GetRoomEventManager (Room.Underground).RemoveRoomAction (4, EndUndergroundPlayer);
			EnvironmentController.Instance.GetRoomEventManager (Room.Underground).AddRoomAction (4, face, EndUndergroundBilly);

			EnvironmentController.Instance.UnlockFullOutfit (13);
			EnvironmentController.Instance.UnlockFullOutfit (14);
		}

		/// <summary>
		/// Raises the box trigger's height offset to 10, then after one second it starts its
		/// conversation 10.
		/// </summary>
		void EndUndergroundPlayer () {
			player.dontTurnAround = true;

			AudioController.instance.PlaySound ("Bell");
			player.SetPlayerState (PlayerState.AnimState);
			GameObject.Find ("BillyBoxTrigger").GetComponent<ObjectInteractable> ().heightOffset = 10f;
			GameObject.Find ("BillyBoxTrigger").GetComponent<ObjectInteractable> ().StartWaitToInteract (1.0f, 10);
		}

		void EndUndergroundBilly() {

			AudioController.instance.PlaySound ("Bell");
			player.SetPlayerState (PlayerState.AnimState);

			StartWaitToInteract (1f, 50);
		}

		/// <summary>
		/// Advances the day by one slot: SchoolYardTime goes to MorningTime, MorningTime to
		/// LunchTime, LunchTime to RecessTime; other slots do nothing, and t is read once so at
		/// most one branch fires.
		/// </summary>
		void ChangeToRecess () {

			TimeOfDay t = FindObjectOfType<WorldEventManager> ().time;

			if (t == TimeOfDay.LunchTime) {
				EnvironmentController.Instance.FadeOutScene(TimeOfDay.RecessTime);
			}

			if (t == TimeOfDay.MorningTime) {
				EnvironmentController.Instance.FadeOutScene(TimeOfDay.LunchTime);
			}

			if (t == TimeOfDay.SchoolYardTime) {
				EnvironmentController.Instance.FadeOutScene(TimeOfDay.MorningTime);
			}
		}

		/// <summary>
		/// The doors slide to x -0.8 and 0.8 over one second; when the right door finishes, the
		/// mask is moved away and Monty's cannon opens, while the light fades up to 1 in parallel.
		/// </summary>
		void OpenAcidPit() {
			GetNPC ("Lily").SetCurrentConversation (75);
			GetNPC ("Principal").SetCameraTarget ();
			player.SetPlayerState (PlayerState.AnimState);

			AudioController.instance.PlaySound ("AcidDoorOpen");
			GameObject.Find ("AcidPoolCollider").GetComponent<BoxCollider2D> ().enabled = true;
			GameObject.Find ("AcidDoorLeft").transform.DOLocalMoveX (-0.8f, 1f).SetEase(Ease.Linear);
			GameObject.Find ("AcidDoorRight").transform.DOLocalMoveX (0.8f, 1f).SetEase(Ease.Linear).OnComplete (() => {
				GameObject.Find("AcidDoorMask").transform.position = new Vector3(100, 100, 0);
				FindObjectOfType<Monty> ().OpenCannon ();
			});
			GameObject.Find ("AcidLight").GetComponent<Light> ().DOIntensity (1, 1);
			StartWaitToInteract (1, 3);
		}

		/// <summary>
		/// Records the failure flag that other code can branch on.
		/// </summary>
		void GetUp() {
			SetDirection (false);
			player.SetPlayerState (PlayerState.AnimState);
			SetAnimatorBool("Squirm", false);
			StartWaitToInteract (1, 11);
			EnvironmentController.Instance.AddFlag (Flag.FailedToSaveBilly);
		}

		/// <summary>
		/// Creature3 walks up, turns and plays its stab animation.
		/// </summary>
		void CreatureKillBilly() {

			GetNPC ("Creature3").WalkToPoint (new Vector3 (1.051f, -0.8f), 0, () => {
				GetNPC("Creature3").SetDirection(true);
				GetNPC("Creature3").SetAnimatorTrigger("StabOnce");
			});

		}

		/// <summary>
		/// Swaps the head sprite for a physics head at the same spot, launched right at speed 1
		/// with spin; the catcher collider is enabled to stop it.
		/// </summary>
		public void GetStabbed() {
			SetDirection (false);
			SetAnimatorTrigger ("FallDown");
			GameObject deadHead = GameObject.Find ("BillyDeadHead");
			foreach (ParticleSystem p in deadHead.GetComponentsInChildren<ParticleSystem>()) {
				p.Play ();
			}
			pHeadSprite.enabled = false;
			deadHead.transform.position = pHeadSprite.transform.position;
			Rigidbody2D deadHeadBody = deadHead.GetComponent<Rigidbody2D> ();
			deadHeadBody.bodyType = RigidbodyType2D.Dynamic;
			deadHeadBody.velocity = new Vector2(1,0);
			deadHeadBody.AddTorque(1);

			GameObject.Find ("BillyCatcher").GetComponent<BoxCollider2D> ().enabled = true;

			UI.CallBillyDeath (29, 2);
		}

		void FocusOnRubble() {
			FindObjectOfType<CameraController> ().SetTargetNPC (GameObject.Find ("RubbleParticles").transform);
		}

		/// <summary>
		/// Billy, Lily and the player are dragged to x -4 over 2, 2.5 and 3 seconds, so they arrive
		/// staggered, each tipping to -90 degrees in 0.25 s with masks on, sprite order 9 and no
		/// shadow, before death screen 31.
		/// </summary>
		void GetSuckedIn() {
			ClearCameraTarget();
			overrideMovementCode = true;
			EnableSpriteMasks ();
			SetSpriteOrder (9);
			HideShadow ();
			SetAnimatorBool ("Flail", true);
			WalkStraightLine (new Vector3(-4f, -0.34f), 2f);
			transform.DOLocalRotate (new Vector3 (0, 0, -90), 0.25f).SetEase (Ease.Linear);
			NPCBehavior lil = GetNPC ("Lily");
			lil.overrideMovementCode = true;
			lil.EnableSpriteMasks ();
			lil.SetSpriteOrder (9);
			lil.HideShadow ();
			lil.SetAnimatorBool ("Flail", true);
			lil.WalkStraightLine (new Vector3(-4f, -0.54f), 2.5f);
			lil.transform.DOLocalRotate (new Vector3 (0, 0, -90), 0.25f).SetEase (Ease.Linear);
			player.SetOverrideMovement (true);
			player.SetSpriteMasking (true);
			player.SetSpriteLayer (9);
			player.SetShadowEnabled (false);
			player.SetAnimatorBool ("Flail", true);
			player.transform.DOLocalMove (new Vector3 (-4f, -0.54f), 3f).SetEase (Ease.Linear);
			player.transform.DOLocalRotate (new Vector3 (0, 0, -90), 0.25f).SetEase (Ease.Linear);
			FindObjectOfType<BeastBehavior> ().SetAnimatorTrigger ("StopInhale");

			UI.CallDeath (31, 4);
		}

		/// <summary>
		/// The start action is queued before the fade so Agnes's conversation 50 runs when the
		/// Dumpster room opens.
		/// </summary>
		void FadeToDumpster() {
			EnvironmentController.Instance.GetRoomEventManager(Room.Dumpster).AddStartAction(()=> {
				GetNPC("Agnes").Interact(50);
			});
			EnvironmentController.Instance.FadeOutRoom(Room.Dumpster);
		}

	}

}
