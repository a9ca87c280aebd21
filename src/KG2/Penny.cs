/*
 * Drives one school NPC through the day by reading EnvironmentController flags and inventory, then
 * setting conversations, positions, room actions and scene objects. CheckStatus is the per-period
 * entry point: given a TimeOfDay, it prepares her starting conversation, placement or room hook.
 * The other methods each run one scripted step. Most follow the same pattern: lock the player with
 * PlayerState.AnimState, move her or another NPC, and in the arrival callback start the next
 * conversation or restore WalkState. DOTween tweens and coroutines time the effects, such as the
 * laser shot, the fall down the stairs and the head flying off.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.Events;

namespace KG2
{
	/// <summary>
	/// Builds on NPCBehavior, whose members (Interact, WalkToPlayer, WalkToPoint, SetCameraTarget,
	/// player, face, dontTurnAround, pStartPos, pHeadSprite) are used throughout but not defined
	/// here.
	/// </summary>
	public class Penny : NPCBehavior
	{
		/// <summary>
		/// PennyHeadFlyOff assigns this sprite to the body renderer, so it has to be set in the
		/// Inspector; a null sprite would leave the body drawing nothing.
		/// </summary>
		public Sprite decapitatedBody;

		/// <summary>
		/// Each case reads global state and answers by setting a conversation, a position or a room
		/// action. Periods with no case leave her as she is.
		/// </summary>
		public override void CheckStatus(TimeOfDay t)
		{
			switch (t)
			{
			case TimeOfDay.SchoolYardTime:
				// The same EndSideYard handler is added to both the side yard and downstairs
				// managers; EndSideYard branches on the current room itself, so one handler serves
				// both.
				EnvironmentController.Instance.GetRoomEventManager(Room.SideYard).AddRoomAction(4, face, new UnityAction(EndSideYard));
				EnvironmentController.Instance.GetRoomEventManager(Room.Downstairs).AddRoomAction(4, face, new UnityAction(EndSideYard));
				break;
			case TimeOfDay.MorningTime:
				// Worked cases: starting in the smart class, befriended and having taken
				// contraband gives 20; befriended without contraband returns early; not befriended
				// gives 1 with contraband and 0 without; any other start gives 6.
				if (EnvironmentController.Instance.ContainsFlag(Flag.StartInSmartClass))
				{
					if (EnvironmentController.Instance.ContainsFlag(Flag.PennyBefriended))
					{
						if (EnvironmentController.Instance.ContainsFlag(Flag.PennyTookContraband))
						{
							SetCurrentConversation(20);
						}
						else
						{
							// Leaves the previously set conversation unchanged.
							return;
						}
					}
					else if (EnvironmentController.Instance.ContainsFlag(Flag.PennyTookContraband))
					{
						SetCurrentConversation(1);
					}
					else
					{
						SetCurrentConversation(0);
					}
				}
				else
				{
					SetCurrentConversation(6);
				}
				break;
			case TimeOfDay.LunchTime:
				// Both recruitment flags are required; with either one missing she is not moved.
				if (EnvironmentController.Instance.ContainsFlag(Flag.BillyRecruitedBuggs) && EnvironmentController.Instance.ContainsFlag(Flag.BillyRecruitedCindy))
				{
					dontTurnAround = true;
					EnvironmentController.Instance.SetCharacterRoom(base.transform, Room.Office, new Vector3(-0.415f, -0.288f));
				}
				break;
			case TimeOfDay.RecessTime:
				if (EnvironmentController.Instance.ContainsFlag(Flag.BillyKilledApplegate))
				{
					// Disables the cafeteria trigger while she waits here; PennyJumpInNuggetHole
					// enables the same trigger again once she drops into the cave. A missing
					// object at this path makes Find return null and throws.
					GameObject cafteriaTriggerNugget = GameObject.Find("Recess/Interactables/CafeteriaTrigger");
					cafteriaTriggerNugget.GetComponent<BoxCollider2D>().enabled = false;
					SetPosition(new Vector3(2.319f, -0.525f));
					SetDirection(false);
					SetCurrentConversation(40);

				}
				break;
			case TimeOfDay.SupportTime:
				if (EnvironmentController.Instance.ContainsFlag(Flag.BuggsCompletedMorningTime))
				{
					// The doll trigger is enabled independently of the conversation chosen below.
					GameObject.Find("DollTrigger").GetComponent<BoxCollider2D>().enabled = true;
				}
				// The checks run in priority order: chemistry, then robotics, then holding the
				// purple flower. For example, the robotics flag together with the flower gives
				// 111, not 115.
				if (EnvironmentController.Instance.ContainsFlag(Flag.ChangeToChemistry))
				{
					SetCurrentConversation(60);
				}
				else if (EnvironmentController.Instance.ContainsFlag(Flag.ChangeToRobotics))
				{
					SetCurrentConversation(111);
				}
				else if (EnvironmentController.Instance.HasItem(Item.PurpleFlower))
				{
					SetCurrentConversation(115);
				}
				else
				{
					SetCurrentConversation(110);
				}
				break;
			case TimeOfDay.LairTime:
				SetFacialExpression(FacialExpression.Crying);
				dontTurnAround = true;
				break;
			}
		}


		public void CheckContraband()
		{
			// Switches to 20 only while JeromeBomb is held; otherwise the current conversation
			// stays.
			if (EnvironmentController.Instance.HasItem(Item.JeromeBomb))
			{
				SetCurrentConversation(20);
			}
		}

		void PlayBeep()
		{

		}

		void TakeContraband()
		{
			// Each item is checked and used separately, so any mix of the three is removed;
			// holding none does nothing.
			if (EnvironmentController.Instance.HasItem(Item.UltraBomb))
			{	
				EnvironmentController.Instance.UseItem(Item.UltraBomb);
			}
			if (EnvironmentController.Instance.HasItem(Item.Lighter))
			{	
				EnvironmentController.Instance.UseItem(Item.Lighter);
			}
			if (EnvironmentController.Instance.HasItem(Item.Firecracker))
			{	
				EnvironmentController.Instance.UseItem(Item.Firecracker);
			}
		}	
		
		
		void GetFriendshipBracelet()
		{
			EnvironmentController.Instance.GetItem(Item.FriendshipBracelet);
		}

		/// <summary>
		/// Moves her according to the current room. From the side yard or downstairs she is placed
		/// using Room.SchoolYard as the second room argument. From upstairs she goes to a fixed
		/// point. In any other room she stays put, but the camera, player lock and wait still run.
		/// </summary>
		public void EndSideYard()
		{
			if (EnvironmentController.currentRoom == Room.SideYard)
			{
				EnvironmentController.Instance.SetCharacterRoom(transform, Room.SideYard, Room.SchoolYard);
			}
			else if (EnvironmentController.currentRoom == Room.Downstairs)
			{
				EnvironmentController.Instance.SetCharacterRoom(transform, Room.Downstairs, Room.SchoolYard);
			}
			else if (EnvironmentController.currentRoom == Room.Upstairs)
			{
				EnvironmentController.Instance.SetCharacterRoom(transform, Room.Upstairs, new Vector3(0,-1.127f));
			}

			SetCameraTarget();
			player.SetPlayerState(PlayerState.AnimState);

			// Side yard continues with conversation 0; downstairs and upstairs continue with 123.
			if (EnvironmentController.currentRoom == Room.SideYard)
			{
				StartWaitToInteract(1,0);
			}
			else
			{		
				StartWaitToInteract(1,123);
			}
		}

		void EndDownstairs()
		{
			EnvironmentController.Instance.SetCharacterRoom(transform, Room.Downstairs, Room.SchoolYard);
			SetCameraTarget();
			player.SetPlayerState(PlayerState.AnimState);
			Interact(0);
		}


		/// <summary>
		/// Plays the bell and walks to the player. HasContraband is tested on arrival, not when the
		/// walk starts: 7 if any contraband is held, 1 otherwise.
		/// </summary>
		void WalkToPlayerSideYard()
		{
			player.SetPlayerState(PlayerState.AnimState);
			AudioController.instance.PlaySound("Bell");
			WalkToPlayer(()=>{
				ClearCameraTarget();
				if (EnvironmentController.Instance.HasContraband())
				{					
					Interact(7);
				}
				else
				{
					Interact(1);
				}
			});
		}

		void GoToMorningTime()
		{
			EnvironmentController.Instance.FadeOutScene(TimeOfDay.MorningTime);
		}

		public void WalktoPlayerTakeContraband()
		{ 		
			// With no contraband nothing happens, so the player is not locked without a follow-up
			// conversation.
			if (EnvironmentController.Instance.HasContraband())
			{
				player.SetPlayerState(PlayerState.AnimState);
				SetCameraTarget();
				WalkToPlayer(()=>{
					Interact(21);
				});
			}
		}

		void PennyFreeNugget()
		{
			player.SetPlayerState(PlayerState.AnimState);
			SetCameraTarget();
			// On arrival, conversation 52 starts and then the Principal becomes the camera target
			// while it runs.
			WalkToPoint(new Vector3(0.917f, -0.88f), 0,()=>{
				dontTurnAround = true;
				Interact(52);
				GetNPC("Principal").SetCameraTarget();
			});
		}

		void UseBattery()
		{
			EnvironmentController.Instance.UseItem(Item.Battery);
		}
		
		/// <summary>
		/// Places PennyLaser at its start point and moves it linearly over 0.3 seconds. The
		/// completion callback applies the hit: grate hidden, particles played, her face set to
		/// crying, and the Principal's next conversation chosen by the lunch pass (16 with it, 15
		/// without). The laser is then set back to a resting position.
		/// </summary>
		void ShootLaserNugget()
		{
			GameObject laser = GameObject.Find("PennyLaser");
			laser.transform.localPosition = new Vector3(0.952f, -0.788f, -0.03f);
			AudioController.instance.PlaySound("MontyLaser");
			SetCameraTarget();

			laser.transform.DOLocalMove(new Vector3(1.916f, 0.038f, -0.03f), 0.3f).SetEase(Ease.Linear).OnComplete(()=>{
				dontTurnAround = false;
				SetFacialExpression(FacialExpression.Crying);
				AudioController.instance.PlaySound("MetalClank");
				GameObject.Find("GrateParticles").GetComponent<ParticleSystem>().Play();
				GameObject.Find("NuggetGrate").GetComponent<SpriteRenderer>().enabled = false;
				if (EnvironmentController.Instance.ContainsFlag(Flag.PrincipalGaveLunchPass))
				{
					GetNPC("Principal").SetCurrentConversation(16);
				}
				else
				{
					GetNPC("Principal").SetCurrentConversation(15);
				}
				StartWaitToInteract(1, 53);
				FindObjectOfType<Nugget>().FreeNuggetNoTalk();
				laser.transform.localPosition = new Vector3(-3.368f, -0.262f, -0.03f);
			});
		}


		void PennyWalkInside()
		{
			SetCameraTarget();
			// SetPosition(0,1000,0) moves her 1000 units up, out of view, without disabling her,
			// before conversation 58 begins.
			WalkToPoint(new Vector3(0.217f, 0.4f), 0, ()=>{
				FindObjectOfType<Principal>().SetHappy();
				ClearCameraTarget();
				SetPosition(0,1000,0);
				Interact(58);
			});
		}

		/// <summary>
		/// Adds detection handlers to the school yard and underground managers, moves Bob to
		/// conversation 170 and records PlayerBroughtRemote.
		/// </summary>
		public void AddRemoteDetectionEvents()
		{
			EnvironmentController.Instance.GetRoomEventManager(Room.SchoolYard).AddRoomAction(3, face, new UnityAction(RunDetectionSchoolYard));
			EnvironmentController.Instance.GetRoomEventManager(Room.Underground).AddRoomAction(3, face, new UnityAction(RunDetectionUnderground));
			GetNPC("Bob").SetCurrentConversation(170);
			EnvironmentController.Instance.AddFlag(Flag.PlayerBroughtRemote);
		}

		void RunDetectionSchoolYard()
		{
			AudioController.instance.PlaySound("Beep");
			player.SetPlayerState(PlayerState.AnimState);
			SetCameraTarget();
			// Holding PennyController leads to 70; otherwise 75.
			if (EnvironmentController.Instance.HasItem(Item.PennyController))
			{
				StartWaitToInteract(1, 70);
			}
			else
			{
				StartWaitToInteract(1, 75);
			}
		}

		void WalkToPlayerRemote()
		{
			player.SetPlayerState(PlayerState.AnimState);
			WalkToPlayer(()=>{
				// Shared between rooms: the school yard gives 71, any other room 1.
				if (EnvironmentController.currentRoom == Room.SchoolYard)
				{
					Interact(71);
				}
				else
				{
					Interact(1);
				}
			});
		}

		void ForceDownstairs()
		{
			// The player's position is set in the fade callback, so it is applied as part of the
			// move into the downstairs room.
			EnvironmentController.Instance.FadeOutRoom(Room.Downstairs, ()=>{
				player.transform.localPosition = new Vector3(0, -1.121f);
			});
		}

		void RunDetectionUnderground()
		{
			player.SetPlayerState(PlayerState.AnimState);
			// Acts on the NPC registered as "Penny" through GetNPC rather than on this instance
			// directly.
			EnvironmentController.Instance.SetCharacterRoom(GetNPC("Penny").transform, Room.Underground, Room.SchoolYard);
			GetNPC("Penny").SetCameraTarget();
			GetNPC("Penny").StartWaitToInteract(1, 0);
		}

		/// <summary>
		/// This and the similar wrappers below each bind one argument to PlayerShotByPenny, giving
		/// every scene its own parameterless method.
		/// </summary>
		void PlayerShotByPennyUpstairs()
		{
			PlayerShotByPenny(56);
		}

		void GiveDoll()
		{
			// Clears ForceToStudyHall as well as taking the doll.
			EnvironmentController.Instance.RemoveFlag(Flag.ForceToStudyHall);
			EnvironmentController.Instance.UseItem(Item.Doll);
		}

		void GetDisc()
		{
			EnvironmentController.Instance.GetItem(Item.PennyDisk);
		}

		public void EnterUpstairs()
		{
			// With the car on the stairs she is not moved upstairs; EnableGooObjects plays the
			// fall aftermath instead.
			if (EnvironmentController.Instance.ContainsFlag(Flag.PutCarOnStairs))
			{
				EnableGooObjects();
			}
			else
			{			
				EnvironmentController.Instance.SetCharacterRoom(transform, Room.Upstairs, Room.Downstairs);
				Interact(0);
			}
		}

		void WalkToPlayerUpstairs()
		{
			player.SetPlayerState(PlayerState.AnimState);
			WalkToPlayer(()=>{
				Interact(1);
			});
		}

		public void EnterLounge()
		{
			SetCameraTarget();
			EnvironmentController.Instance.SetCharacterRoom(transform, Room.Lounge, Room.Cafeteria);
			Interact();
		}

		void KillPlayerLounge()
		{
			PlayerShotByPenny(40);
		}

		public void EnterCafeteria()
		{
			SetCameraTarget();
			EnvironmentController.Instance.SetCharacterRoom(transform, Room.Cafeteria, Room.Recess);
			Interact(200);
		}

		void WalkToPlayerCafeteria()
		{
			player.SetPlayerState(PlayerState.AnimState);
			// The BobHead choice (250 or 201) is made before the walk starts.
			// WalkToPlayerSideYard, by contrast, decides on arrival.
			if (EnvironmentController.Instance.HasItem(Item.BobHead))
			{
				WalkToPlayer(()=>{
					Interact(250);
					ClearCameraTarget();
				});
			}
			else
			{
				WalkToPlayer(()=>{
					Interact(201);
					ClearCameraTarget();
				});
			}
		}

		/// <summary>
		/// The exit point depends on her room: (0, 0.54) downstairs, (1.9, -1.35) otherwise. After
		/// the walk she is moved into the girls' bathroom. If the car is on the stairs, the goo
		/// sequence runs after a delay. Otherwise the walkie-talkie plays, the Janitor is queued
		/// for 330 and JanitorDead is set.
		/// </summary>
		void LeaveCafeteria()
		{
			player.SetPlayerState(PlayerState.AnimState);
			Vector3 destination = new Vector3(1.9f, -1.35f);
			if (GetCurrentRoom() == Room.Downstairs)
			{
				destination = new Vector3(0, .54f);
			}	
			WalkToPoint(destination, 0, ()=>{
				EnvironmentController.Instance.SetCharacterRoom(transform, Room.BathroomGirl);
				if (EnvironmentController.Instance.ContainsFlag(Flag.PutCarOnStairs))
				{
					StartCoroutine(WaitEnableGoo());
				}
				else
				{
					AudioController.instance.PlaySound("WalkieTalkie");
					GetNPC("Janitor").StartWaitToInteract(1, 330);
					EnvironmentController.Instance.AddFlag(Flag.JanitorDead);

				}
			});
		}

		/// <summary>
		/// The goo appears 1.5 seconds after start, and the walkie-talkie plays 2 seconds later,
		/// 3.5 seconds in total.
		/// </summary>
		IEnumerator WaitEnableGoo()
		{
			yield return new WaitForSeconds(1.5f);
			EnableGooObjects();
			yield return new WaitForSeconds(2);
			AudioController.instance.PlaySound("WalkieTalkie");
		}

		/// <summary>
		/// Reveals three goo sprites and the goo trigger, hides the downstairs toy car, shakes the
		/// camera, sets JanitorPennyFellDownStairs and queues Janitor conversation 310. Every
		/// object is found by name, so a renamed scene object makes Find return null and throws.
		/// </summary>
		void EnableGooObjects()
		{
			player.SetPlayerState(PlayerState.AnimState);
			AudioController.instance.PlaySound("Thud");
			FindObjectOfType<CameraController>().CameraShake(.25f);
			EnvironmentController.Instance.AddFlag(Flag.JanitorPennyFellDownStairs);
			GetNPC("Janitor").StartWaitToInteract(3, 310);
			GameObject.Find("PennyGoo1").GetComponent<SpriteRenderer>().enabled = true;
			GameObject.Find("PennyGoo2").GetComponent<SpriteRenderer>().enabled = true;
			GameObject.Find("PennyGoo3").GetComponent<SpriteRenderer>().enabled = true;
			GameObject.Find("GooTrigger").GetComponent<BoxCollider2D>().enabled = true;
			GameObject.Find("ToyCarDownstairs").GetComponent<SpriteRenderer>().enabled = false;

		}

		public void EnterDownstairs()
		{	
			EnvironmentController.Instance.SetCharacterRoom(transform, Room.Downstairs, Room.Cafeteria);
			SetCameraTarget();
			Interact(200);
		}

		void WalkToPlayerDownstairs()
		{
			player.SetPlayerState(PlayerState.AnimState);
			// The fixed-point branch is taken only when the player stands in a strip near the
			// centre: y above -0.01 and |x| below 0.35. For example, (0.2, 0.1) takes it, while
			// (0.5, 0.1) or (0.2, -0.1) walk to the player.
			if (player.transform.localPosition.y > -0.01f && Mathf.Abs(player.transform.localPosition.x) < 0.35f)
			{
				WalkToPoint(new Vector3(-.267f, -.313f), 0, ()=>{
					ClearCameraTarget();
					// The branches test in different orders. Here the stairs car comes first (10).
					// Below, BobHead comes first, and the car leads to 261 instead.
					if (EnvironmentController.Instance.ContainsFlag(Flag.PutCarOnStairs))
					{
						Interact(10);
					}
					else if (EnvironmentController.Instance.HasItem(Item.BobHead))
					{
						Interact(250);
					}
					else
					{
						Interact(201);
					}
				});
			}
			else
			{
				WalkToPlayer(()=>{
					ClearCameraTarget();
					if (EnvironmentController.Instance.HasItem(Item.BobHead))
					{
						Interact(250);
					}
					else if (!EnvironmentController.Instance.ContainsFlag(Flag.PutCarOnStairs))
					{
						Interact(201);
					}
					else
					{
						Interact(261);
					}
				});
			}
		}

		void PlayerShotByPennyTreeContraband()
		{
			PlayerShotByPenny(43);
		}

		void PlayerShotByPennyOnStairs()
		{
			PlayerShotByPenny(25);
		}

		public void EnterDumbClass()
		{
			// Without BobHead she does not enter; the Janitor's conversation 330 starts
			// immediately instead.
			if (EnvironmentController.Instance.HasItem(Item.BobHead))
			{
				EnvironmentController.Instance.SetCharacterRoom(transform, Room.DumbClassroom, Room.Downstairs);
				Interact();
			}
			else
			{
				GetNPC("Janitor").Interact(330);
			}
		}

		void WalkToPlayerDumbClass()
		{
			player.SetPlayerState(PlayerState.AnimState);
			WalkToPlayer(()=>{
				Interact(1);
			});
		}

		void EscortToBathroom()
		{
			EnvironmentController.Instance.FadeOutRoom(Room.BathroomBoy);
		}

		void WalkBackToFelix()
		{
			player.SetPlayerState(PlayerState.AnimState);
			WalkToPoint(new Vector3(0.92f, -0.68f), 0, ()=>{
				dontTurnAround = true;
				Interact(30);
			});
		}

		public void PennyFindContraband()
		{
			// Starts conversation 25 only when BagOfWeed is absent.
			if (!EnvironmentController.Instance.HasItem(Item.BagOfWeed))
			{	
				SetCameraTarget();
				GetNPC("Penny").Interact(25);
			}
		}


		void WalkToPlayerFoundContraband()
		{
			player.SetPlayerState(PlayerState.AnimState);
			WalkToPlayer(()=>{
				Interact(27);
				ClearCameraTarget();
			});
		}

		void GoInsideToGetShot()
		{
			// The start action is registered before the fade, so it is waiting in the cafeteria
			// manager when the room starts. It places her at a fixed point, walks her in and
			// starts conversation 10.
			EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddStartAction(()=>{
				player.SetPlayerState(PlayerState.AnimState);
				EnvironmentController.Instance.SetCharacterRoom(transform, Room.Cafeteria, new Vector3(-2.35f, -0.631f));
				WalkToPoint(new Vector3(-2, -0.45f), 0, ()=>{
					Interact(10);
				});
			});
			EnvironmentController.Instance.FadeOutRoom(Room.Cafeteria);
		}

		void FelixWalkBackToCindy()
		{
			dontTurnAround = false;
			player.SetPlayerState(PlayerState.AnimState);
			// Moves Felix, not this character; the player is released when Felix arrives.
			GetNPC("Felix").WalkToPoint(new Vector3(-1.6f, -0.145f), 0, ()=>{
				player.SetPlayerState(PlayerState.WalkState);			
			});
		}

		public void GetStung()
		{
			SetFacialExpression(FacialExpression.Stung);
			// RunThroughGate clears Flail again.
			SetAnimatorBool("Flail", true);
			Interact(20);
		}

		void RunThroughGate()
		{
			SetAnimatorBool("Flail", false);
			player.SetPlayerState(PlayerState.AnimState);
			// The gate opens once. The collider is disabled and RecessGateOpen is set only if the
			// flag was absent. WaitToOpenGate swaps the sprite once she has run far enough.
			if (!EnvironmentController.Instance.ContainsFlag(Flag.RecessGateOpen))
			{
				GameObject.Find("Gate").GetComponent<BoxCollider2D>().enabled = false;
				EnvironmentController.Instance.AddFlag(Flag.RecessGateOpen);
				StartCoroutine(WaitToOpenGate());
			}
			WalkToPoint(new Vector3(.07f, .738f, .67f), 2, ()=>{
				ClearCameraTarget();
				GetNPC("Felix").SetCameraTarget();
				FindObjectOfType<Felix>().WalkToPlayerAfterBees();
				// After handing the camera to Felix, she is parked downstairs at y 1000.
				EnvironmentController.Instance.SetCharacterRoom(transform, Room.Downstairs, new Vector3(0,1000,0));
			});
			// StopSound is called just after the walk is started, not in its arrival callback.
			AudioController.instance.StopSound("Bees");
		}

		IEnumerator WaitToOpenGate()
		{
			// Polls once per frame until her local y reaches 0.4, which the run towards y 0.738
			// passes; if she never reaches it, the coroutine keeps waiting.
			while (transform.localPosition.y < .4f)
			{
				yield return null;
			}
			GameObject.Find("Gate").GetComponent<ObjectInteractable>().SwapSprites();
		}

		void PennyKillLightsOut()
		{
			EnvironmentController.Instance.GetCurrentRoomEventManager().SetLights(false);
			// The ambient light is a global render setting, so it is not limited to the current
			// room.
			RenderSettings.ambientLight = Color.black;
			AudioController.instance.PlaySound("PowerDown");
		}

		/// <summary>
		/// Three chained moves. She walks to the hole, hops to its edge with IsJumping set and the
		/// hole mask on, then drops to y -1.53. Only at the end is she moved into NuggetCave, the
		/// masks are disabled, the cafeteria trigger is enabled again and conversation 10 is set.
		/// </summary>
		void PennyJumpInNuggetHole()
		{
			SetFacialExpression(FacialExpression.Snap1);
			player.SetPlayerState(PlayerState.AnimState);
			SetCameraTarget();
			WalkToPoint(new Vector3(-.7f, -.6f), 0, ()=>{
				EnableSpriteMasks();
				GameObject.Find("NuggetHoleMask").GetComponent<SpriteMask>().enabled = true;
				SetAnimatorBool("IsJumping", true);
				WalkToPoint(new Vector3(-.943f, -.68f), .25f, ()=>{
					WalkToY(-1.53f, 0.5f, ()=>{
				        GameObject cafteriaTriggerNugget = GameObject.Find("Recess/Interactables/CafeteriaTrigger");
				        cafteriaTriggerNugget.GetComponent<BoxCollider2D>().enabled = true;
						ClearCameraTarget();
						player.SetPlayerState(PlayerState.WalkState);
						EnvironmentController.Instance.SetCharacterRoom(transform, Room.NuggetCave, new Vector3(-0.937f, -0.383f));
						DisableSpriteMasks();
						SetCurrentConversation(10);

						SetAnimatorBool("IsJumping", false);
					});
				});
			});
		}

		void MoveAllToElevator()
		{
			// StartUnderground is registered before the fade so the walk begins when the room
			// starts; the three characters are placed inside the fade callback.
			EnvironmentController.Instance.GetRoomEventManager(Room.Underground).AddStartAction(StartUnderground);
			EnvironmentController.Instance.FadeOutRoom(Room.Underground, ()=>{
				EnvironmentController.Instance.SetCharacterRoom(transform, Room.Underground, new Vector3(-1.766f, -0.298f));
				EnvironmentController.Instance.SetCharacterRoom(GetNPC("Lily").transform, Room.Underground, new Vector3(-1.860f, -0.197f));
				EnvironmentController.Instance.SetCharacterRoom(GetNPC("Billy").transform, Room.Underground, new Vector3(-1.860f, -0.448f));
			});
		}

		void StartUnderground()
		{
			StartCoroutine(StaggerWalkToElevator());
		}

		/// <summary>
		/// Starts each walk one frame apart. Only her own walk, the last one, has a callback, so
		/// Bob's conversation starts when she arrives, whatever the others are doing.
		/// </summary>
		IEnumerator StaggerWalkToElevator()
		{
			player.SetPlayerState(PlayerState.AnimState);

			player.WalkToPoint(new Vector3(-0.855f, -0.097f), 1);
			yield return null;

			GetNPC("Lily").WalkToPoint(new Vector3(-1.261f, -.094f), 1);
			yield return null;

			GetNPC("Billy").WalkToPoint(new Vector3(-1.068f, -.097f), 1);
			yield return null;

			WalkToPoint(new Vector3(-0.665f, -0.016f), 1, ()=>{
				GetNPC("Bob").Interact();
			});
		}

		public void TryToStopBuggs()
		{
			player.SetPlayerState(PlayerState.AnimState);
			WalkToPlayer(()=>{
				Interact(45);
			});
		}

		void PennyLeaveScience()
		{
			player.SetPlayerState(PlayerState.AnimState);
			// On reaching the exit she is moved to y -3 while the shooting plays out;
			// WaitReturnFromShooting puts her back at the same exit point.
			WalkToPoint(new Vector3(-1.93f, -1.265f), 0, ()=>{
				StartCoroutine(WaitReturnFromShooting());
				SetPosition(0,-3,0);
			});
		}

		/// <summary>
		/// All the lasting changes happen before the first wait: both NPCs shot and fallen,
		/// CarlaDead and BuggsDead set, new conversations assigned. The sounds and shakes at 1 and
		/// 1.5 seconds are effects only. At 2.5 seconds she reappears, gets 49 and walks to
		/// pStartPos before the player is released.
		/// </summary>
		IEnumerator WaitReturnFromShooting()
		{
			GameObject.Find("CarlaBuggsTrigger").GetComponent<BoxCollider2D>().enabled = false;
			GetNPC("Buggs").GetShot();
			GetNPC("Carla").GetShot();
			GetNPC("Carla").SetPosition(-0.517f, -0.228f, 0);
			GetNPC("Buggs").SetCurrentConversation(60);
			GetNPC("Carla").SetCurrentConversation(10);
			GetNPC("HallMonitor").SetCurrentConversation(401);
			GetNPC("Carla").SetAnimatorTrigger("FallDown");
			GetNPC("Buggs").SetAnimatorTrigger("FallDown");
			EnvironmentController.Instance.AddFlag(Flag.CarlaDead);
			EnvironmentController.Instance.AddFlag(Flag.BuggsDead);

			yield return new WaitForSeconds(1);

			AudioController.instance.PlaySound("MontyLaser");
			FindObjectOfType<CameraController>().CameraShake(.25f);

			yield return new WaitForSeconds(.5f);

			AudioController.instance.PlaySoundInterrupt("MontyLaser");
			FindObjectOfType<CameraController>().CameraShake(.25f);

			yield return new WaitForSeconds(1);

			SetPosition(new Vector3(-1.93f, -1.265f));
			SetCurrentConversation(49);
			WalkToPoint(pStartPos, 0, ()=>{
				ClearCameraTarget();
				player.SetPlayerState(PlayerState.WalkState);
			});
		}

		public void ShootLasers()
		{

		}

		void UseDollPennyScience()
		{
			EnvironmentController.Instance.UseItem(Item.Doll);
			PickUpItem("Doll");
		}

		void BuggsCallScience()
		{
			// Does nothing unless BuggsCompletedRecessTime is set. Her walk to (0.82, -1.06) has
			// no callback.
			if (EnvironmentController.Instance.ContainsFlag(Flag.BuggsCompletedRecessTime))
			{
				AudioController.instance.PlaySound("WalkieTalkie");
				GetNPC("Buggs").StartWaitToInteract(1, 50);
				player.SetPlayerState(PlayerState.AnimState);
				WalkToPoint(new Vector3(.82f, -1.06f), 5);
			}
		}


		void GoPlayWithDoll()
		{
			player.SetPlayerState(PlayerState.AnimState);
			WalkToPoint(new Vector3(-0.78f, -0.924f, 0), 0, ()=>{		
				player.SetPlayerState(PlayerState.WalkState);	
			});
		}




		/// <summary>
		/// Swaps her rig head for the separate PennyHead object, then moves it over 1.5 seconds
		/// with an InBack ease while rotating it to about 92.6 degrees. The clank and
		/// UnlockFullOutfit(8) wait for the move to finish. The body sprite swap and
		/// ScienceTeacher's conversation 610 happen immediately.
		/// </summary>
		public void PennyHeadFlyOff()
		{
			player.SetPlayerState(PlayerState.AnimState);
			Transform head = GameObject.Find("PennyHead").transform;
			AudioController.instance.PlaySound("PennyHeadRipOff");
			// Copies the world position, so the loose head starts exactly where the rig head was
			// drawn, even under a different parent.
			head.transform.position = pHeadSprite.transform.position;
			pHeadSprite.enabled = false;
			head.GetComponent<SpriteRenderer>().enabled = true;

			head.DOLocalMove(new Vector3(-1.874f, -0.315f, -0.01f), 1.5f).SetEase(Ease.InBack).OnComplete(()=>{
				AudioController.instance.PlaySound("MetalClank");
				EnvironmentController.Instance.UnlockFullOutfit(8);
			});
			head.DORotate(new Vector3(0, 0, 92.578f), 1.5f, RotateMode.Fast);


			SetAnimatorTrigger("Decapitation");
			GameObject.Find("PennyHeadBloodStream").GetComponent<ParticleSystem>().Play();
			GameObject.Find("PennyBodyBloodStream").GetComponent<ParticleSystem>().Play();

			base.transform.Find("PennyRoot/bodyBone/body").GetComponent<SpriteRenderer>().sprite = decapitatedBody;

			GetNPC("ScienceTeacher").StartWaitToInteract(1, 610);
		}

		/// <summary>
		/// Three outcomes. With Monty absent, she walks with the camera and releases the player
		/// herself. With Monty present and TeacherTalkedToMonty set, Monty walks to the player for
		/// 74. Otherwise Monty steps aside, and his arrival calls SetDirection(true) and releases
		/// the player.
		/// </summary>
		public void TakeTurnAtChemistry()
		{
			player.SetPlayerState(PlayerState.AnimState);
			
			if (GetNPC("Monty").GetCurrentRoom() == Room.ScienceClassroom)
			{
				if (EnvironmentController.Instance.ContainsFlag(Flag.TeacherTalkedToMonty))
				{
					WalkToPoint(new Vector3(-1.893f, -.5f), 1);
					GetNPC("Monty").WalkToPlayer(()=>{
						GetNPC("Monty").Interact(74);
					});

				}
				else
				{
					GetNPC("Monty").WalkToPoint(new Vector3(-2.232f, -0.319f), 1, ()=>{
						SetDirection(true);
						player.SetPlayerState(PlayerState.WalkState);
					});
					WalkToPoint(new Vector3(-1.893f, -.5f), 1);
				}
			}
			else
			{
				SetCameraTarget();
				WalkToPoint(new Vector3(-1.893f, -.5f), 1, ()=>{
					player.SetPlayerState(PlayerState.WalkState);
					ClearCameraTarget();
				});
				
			}
		}

		void GiveGreenFlower()
		{
			EnvironmentController.Instance.UseItem(Item.GreenFlower);
		}
		void GiveDoll2()
		{
			EnvironmentController.Instance.UseItem(Item.Doll2);
		}
		void GiveFakeDiamond()
		{
			EnvironmentController.Instance.UseItem(Item.FakeDiamond);
		}

		void PennyWalkWithDoll()
		{
			// Detaches TakeTurnAtChemistry from the science classroom manager before sending Monty
			// to 75 and walking her away.
			EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).RemoveRoomAction(3, TakeTurnAtChemistry);
			GetNPC("Monty").SetCurrentConversation(75);
			player.SetPlayerState(PlayerState.AnimState);
			SetCameraTarget();
			WalkToPoint(new Vector3(-.33f, -1.15f), 0, ()=>{
				ClearCameraTarget();
				player.SetPlayerState(PlayerState.WalkState);
			});
		}

	}
}
