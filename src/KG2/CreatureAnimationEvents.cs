/*
 * Scripted effects for the creature's attack: blood and eating sounds, stabbing Billy, impaling
 * and throwing the player, and roaring. StabPlayer hangs the player on the creature's armBlade
 * child and saves the player's local height in mStoreY. ThrowPlayer then detaches the player,
 * sends them back to that height and starts the death sequence, so StabPlayer must run first.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

namespace KG2
{
	public class CreatureAnimationEvents : MonoBehaviour
	{
		/// <summary>
		/// The player's local Y from before the impaling. It stays 0 if ThrowPlayer runs without
		/// StabPlayer.
		/// </summary>
		private float mStoreY;
		public void SprayBlood()
		{
			// Plays only underground or after FailedToSaveLily, and does nothing elsewhere.
			if (EnvironmentController.currentRoom == Room.Underground || EnvironmentController.Instance.ContainsFlag(Flag.FailedToSaveLily))
			{
                AudioController.instance.PlaySound("CreatureEating", Random.Range(0.9f,1f));
				GameObject.Find("LilyHeadBloodSplatter").GetComponent<ParticleSystem>().Play();
			}
		}

		private void CheckStab()
		{
			if (EnvironmentController.Instance.ContainsFlag(Flag.FailedToSaveBilly))
			{
				AudioController.instance.PlaySound("GoreSplat1");
				GameObject.FindObjectOfType<Billy>().GetStabbed();
			}
		}

		private void StabPlayer()
		{
			PlayerController pc = GameObject.FindObjectOfType<PlayerController>();
			pc.ApplyFaceOverlay("CreatureStab");
			pc.SetShadowEnabled(false);
			// Saved before reparenting, because the local position means something different once
			// the player is a child of armBlade.
			mStoreY = pc.transform.localPosition.y;
			pc.SetColliderEnabled(false);
			pc.dontTurnAround = true;
			pc.SetOverrideMovement(true);
			pc.SetAnimatorBool("Flail", true);
			pc.SetSpriteLayer(-1);
			pc.transform.SetParent(transform.Find("armBlade"));
			pc.transform.localPosition = new Vector3(-0.04f, -0.08f);
			pc.GetComponent<DepthPositioner>().overrideDepth = true;
			ParticleSystem bs = GameObject.Find("PlayerHeadBloodStream").GetComponent<ParticleSystem>();
			ParticleSystem be = GameObject.Find("PlayerHeadBloodExplosion").GetComponent<ParticleSystem>();
			// Collision plane 0 of both blood systems becomes the creature's shadow transform, so
			// the particles collide at its ground line.
			bs.collision.SetPlane(0, transform.parent.Find("shadow"));
			be.collision.SetPlane(0, transform.parent.Find("shadow"));
			bs.Play();
			be.Play();
			GameObject.Find("ArmBladeMask").GetComponent<SpriteMask>().enabled = true;
			AudioController.instance.PlaySound("GoreSplat1");
		}

		private void ThrowPlayer()
		{
			GameObject.Find("PlayerHeadBloodSplatter").GetComponent<ParticleSystem>().Play();
			PlayerController pc = GameObject.FindObjectOfType<PlayerController>();
			// Reparents the player one level above the creature root, which is the object that
			// owns the shadow child.
			pc.transform.SetParent(transform.parent.parent);
			pc.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.2f);
			pc.SetAnimatorTrigger("FallDown");

			if (EnvironmentController.currentRoom == Room.Underground)
            {
				pc.WalkToPoint(new Vector3(transform.parent.position.x-1.2f, mStoreY), 0.4f);
            }
            else
            {
				// Outside the underground the landing x is capped at 2.5. A creature at x = 2.0
				// gives min(2.5, 3.2) = 2.5.
				pc.WalkToPoint(new Vector3(Mathf.Min(2.5f, transform.parent.position.x+1.2f), mStoreY), 0.4f);
			}
			
			pc.SetShadowEnabled(true);
			if (EnvironmentController.currentRoom == Room.Underground)
            {
				// Death index: underground gives 23 with BillyRevealed and 22 without; elsewhere
				// it is 63 while Creature1 lives and 64 after.
				if (EnvironmentController.Instance.ContainsFlag(Flag.BillyRevealed))
                {
					GameObject.FindObjectOfType<UIController>().CallDeath(23, 2f);
				}
                else
                {
					GameObject.FindObjectOfType<UIController>().CallDeath(22, 2f);
				}
            }
            else
            {
                if (!EnvironmentController.Instance.ContainsFlag(Flag.Creature1Dead))
                {
					GameObject.FindObjectOfType<UIController>().CallDeath(63, 2f);
				}
                else
                {
					GameObject.FindObjectOfType<UIController>().CallDeath(64, 2f);
				}
            }
			AudioController.instance.PlaySound("GoreSplat2");
		}

		private void Roar()
        {
			AudioController.instance.PlaySound("CreatureRoar");
			GameObject.FindObjectOfType<CameraController>().CameraShake(0.5f);
        }
	}
}
