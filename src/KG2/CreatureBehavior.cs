/*
 * Creature NPC that, at recess, either enables its trigger or queues KillPlayer to run when the
 * Underground room starts. KillPlayer roars, waits a second, walks up beside the player and
 * triggers Lift. KillPlayer2 skips the roar and always approaches from the left.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

namespace KG2
{
	public class CreatureBehavior : NPCBehavior
	{
		public override void CheckStatus(TimeOfDay t)
		{
			switch (t)
			{
				case TimeOfDay.RecessTime:
					// The trigger is enabled only while Billy is revealed and has not yet given
					// the digging equipment; otherwise the kill is queued.
					if (EnvironmentController.Instance.ContainsFlag(Flag.BillyRevealed) && !EnvironmentController.Instance.ContainsFlag(Flag.BillyGaveNuggetDiggingEquipment))
                    {
						GameObject.Find("CreatureTrigger").GetComponent<BoxCollider2D>().enabled = true;
					}
                    else
                    {
						EnvironmentController.Instance.GetRoomEventManager(Room.Underground).AddStartAction(KillPlayer);
					}
					break;
				default:
					break;
			}


		}

		public void KillPlayer()
		{
			// BillySavedBob blocks the kill everywhere except the Lair, where the kill always goes
			// ahead.
			if (!EnvironmentController.Instance.ContainsFlag(Flag.BillySavedBob) || EnvironmentController.currentRoom == Room.Lair)
			{
				if (EnvironmentController.Instance.ContainsFlag(Flag.BillyRevealed) && EnvironmentController.currentRoom == Room.Underground)
				{
					EnvironmentController.Instance.UnlockFullOutfit(9);
				}
				SetAnimatorTrigger("Roar");
				SetCameraTarget();
				player.SetPlayerState(PlayerState.AnimState);
				StartCoroutine(WaitFinishRoar());
			}
		}

		IEnumerator WaitFinishRoar()
		{
			yield return new WaitForSeconds(1f);
			float directionX = -0.25f;
			// The creature stops 0.25 units from the player on its own side, so a creature to the
			// right gets +0.25.
			if (transform.position.x > player.transform.position.x)
			{
				directionX = 0.25f;
			}
			WalkToPoint(player.transform.localPosition + new Vector3(directionX, 0.05f), 0f, delegate
			{
				SetAnimatorTrigger("Lift");
			});
		}
		public void KillPlayer2()
		{
			player.SetPlayerState(PlayerState.AnimState);
			WalkToPoint(player.transform.localPosition + new Vector3(-0.25f, 0.05f), 0f, delegate
			{
				CheckTurnAround();
				SetAnimatorTrigger("Lift");
			});
		}

	}
}
