/*
 * Runs the claw's grab outcomes, chosen by the node of the linked conversation. CheckGrab picks
 * one scripted result from the NodeID and story flags, and FinalGrab ends the game. A grab parents
 * the caught NPC under clawParent so it moves with the claw, starts particle effects, sets story
 * flags and queues a follow-up NPC interaction. When no case matches, the player goes back to the
 * walk state.
 */
using UnityEngine;
using DG.Tweening;

namespace KG2
{
	public class ClawAnimationEvents : MonoBehaviour
	{
        /// <summary>
        /// The NodeID of its current conversation selects the CheckGrab case, and each else-if test
        /// reads it again.
        /// </summary>
        public ObjectInteractable interactable;
        public Transform clawParent;
		public void CheckGrab()
        {
			AudioController.instance.PlaySound("MetalClank");
			// Node 4 counts only while Creature1 is alive. With Creature1Dead set, node 4 matches
			// no case and falls through to the revert branch.
			if (interactable.GetCurrentConversation().NodeID == 4 && !EnvironmentController.Instance.ContainsFlag(Flag.Creature1Dead))
			{
			// claw grabs creature 1
				if (!EnvironmentController.Instance.ContainsFlag(Flag.Creature1Dead))
				{
					AudioController.instance.PlaySound("GoreSplat2");
					GameObject.Find("BillyTrigger").GetComponent<ObjectInteractable>().SetCurrentConversation(21);
					GetComponent<Animator>().SetTrigger("GrabbedCreature");
					NPCBehavior c = NPCManager.instance.GetNPC("Creature1");
					// Parenting to clawParent makes the creature follow the claw's animation from
					// here on.
					c.transform.SetParent(clawParent);
					GameObject.Find("Creature1Explosion").GetComponent<ParticleSystem>().Play();
					GameObject.Find("Creature1Stream").GetComponent<ParticleSystem>().Play();
					c.SetAnimatorTrigger("Grabbed");
					c.SetSpriteOrder(1);
					c.HideShadow();
					EnvironmentController.Instance.AddFlag(Flag.Creature1Dead);
					NPCManager.instance.GetNPC("Billy").StartWaitToInteract(2f, 0);
					EnvironmentController.Instance.UnlockFullOutfit(26);
				}
			}
			else if (interactable.GetCurrentConversation().NodeID == 7 && !EnvironmentController.Instance.ContainsFlag(Flag.Creature3Dead))
			{
			// claw grabs creature 3 and teacher
				if (!EnvironmentController.Instance.ContainsFlag(Flag.Creature3Dead))
				{
					AudioController.instance.PlaySound("GoreSplat2");
					// This case turns off BillyTrigger's collider, where the Creature1 case
					// changes its conversation.
					GameObject.Find("BillyTrigger").GetComponent<BoxCollider2D>().enabled = false;
					GetComponent<Animator>().SetTrigger("GrabbedCreature");
					NPCBehavior c3 = NPCManager.instance.GetNPC("Creature3");
					c3.transform.SetParent(clawParent);
					GameObject.Find("Creature3Explosion").GetComponent<ParticleSystem>().Play();
					GameObject.Find("Creature3Stream").GetComponent<ParticleSystem>().Play();
					c3.SetAnimatorTrigger("Grabbed");
					c3.SetSpriteOrder(1);
					c3.HideShadow();

					EnvironmentController.Instance.AddFlag(Flag.Creature3Dead);
					GameObject.FindObjectOfType<Principal>().SetAngry();
					NPCManager.instance.GetNPC("Billy").StartWaitToInteract(2f, 1);
					EnvironmentController.Instance.UnlockFullOutfit(25);
                }
			}
			else if (interactable.GetCurrentConversation().NodeID == 0)
			{
				// If LairPhase2 is already set, node 0 does nothing, and the player state is not
				// reverted either.
				if (!EnvironmentController.Instance.ContainsFlag(Flag.LairPhase2))
                {
					GetComponent<Animator>().SetTrigger("GrabbedCreature");
					NPCBehavior p = NPCManager.instance.GetNPC("Principal");
					p.SetSpriteOrder(10);
					GameObject.FindObjectOfType<Principal>().SetFlinch();
					p.transform.SetParent(clawParent);
					// The principal slides to a fixed offset under the claw over 0.25 seconds and
					// is tilted by -3.5 degrees.
					p.transform.DOLocalMove(new Vector3(0.0641f, -0.3175f), 0.25f).SetEase(Ease.Linear);
					p.transform.localEulerAngles = new Vector3(0f, 0f, -3.5f);
					p.HideShadow();
					p.SetAnimatorTrigger("Panic");
					p.SetCameraTarget();
					p.EnableSpriteMasks();

					// The interaction index follows the first creature still alive: Creature1
					// gives 0, Creature2 gives 2, Creature3 gives 4, and 6 when all three are
					// dead. For example, Creature1Dead set and Creature2Dead not set gives 2.
					// Sprite masks stay on only when all three are dead.
					if (!EnvironmentController.Instance.ContainsFlag(Flag.Creature1Dead))
					{
						p.DisableSpriteMasks();
						p.StartWaitToInteract(1f, 0);
					}
					else if (!EnvironmentController.Instance.ContainsFlag(Flag.Creature2Dead))
					{
						p.DisableSpriteMasks();
						p.StartWaitToInteract(1f, 2);
					}
					else if (!EnvironmentController.Instance.ContainsFlag(Flag.Creature3Dead))
					{
						p.DisableSpriteMasks();
						p.StartWaitToInteract(1f, 4);
					}
					else
                    {
						p.StartWaitToInteract(1f, 6);
					}
				}
				
			}
			else if (interactable.GetCurrentConversation().NodeID == 3 && EnvironmentController.Instance.ContainsFlag(Flag.LairPhase2))
            {
				// final attack
				EnvironmentController.Instance.AddFlag(Flag.BeastClamped);
				AudioController.instance.PlaySound("BeastMoan");
				// Animator speed 0 freezes the claw in its current pose while the beast closes its
				// mouth.
				GetComponent<Animator>().speed = 0f;
				GameObject.FindObjectOfType<BeastBehavior>().SetAnimatorTrigger("CloseMouth");
				NPCManager.instance.GetNPC("Billy").StartWaitToInteract(1f, 25);
                GameObject.Find("RubbleParticles").GetComponent<ParticleSystem>().Play();
                GameObject.Find("GreenSwitch").GetComponent<ObjectInteractable>().SetCurrentConversation(12);
            }
            else
            {
				print("revert");
				GameObject.FindObjectOfType<PlayerController>().SetPlayerState(PlayerState.WalkState);
            }
		}

		/// <summary>
		/// There are no conditions here: every call adds BeatTheGame and returns the player to the
		/// walk state.
		/// </summary>
		public void FinalGrab()
        {
			AudioController.instance.PlaySound("MetalClank");
			AudioController.instance.PlaySound("BeastMoan");
			GameObject.FindObjectOfType<BeastBehavior>().SetAnimatorTrigger("Vulnerable");
			EnvironmentController.Instance.AddFlag(Flag.BeatTheGame);
			GameObject.FindObjectOfType<PlayerController>().SetPlayerState(PlayerState.WalkState);
		}
	}

}
