/*
 * Physics dodgeball that reacts to named trigger objects. Hitting a kid's trigger deactivates that
 * trigger, calls the kid's hit reaction and mostly knocks the ball up and away. CatchTrigger stops
 * the ball and hands it to the player. The rigidbody is cached in Start, so no method here works
 * before Start has run.
 */
using UnityEngine;

namespace KG2
{
	public class Dodgeball : MonoBehaviour
	{
		private Rigidbody2D mRigidBody;
		// Start is called before the first frame update
		private void Start()
		{
			mRigidBody = GetComponent<Rigidbody2D>();
		}

		// Update is called once per frame
		private void Update()
		{
		}

		public void HitCarla()
        {
			mRigidBody.bodyType = RigidbodyType2D.Dynamic;
			mRigidBody.velocity = new Vector2(1f, 3f);
			GameObject.FindObjectOfType<Carla>().GetHitByDodgeball();
			AudioController.instance.PlaySound("DodgeballHit");
		}

		private void OnTriggerEnter2D(Collider2D c)
		{
			// Each trigger is deactivated after a hit so the same kid can't be hit twice. Ted's
			// case leaves the ball's current velocity unchanged.
			if (c.gameObject.transform.name == "FelixTrigger")
			{
				mRigidBody.velocity = new Vector2(1f, 3f);
				c.gameObject.SetActive(false);
				GameObject.FindObjectOfType<Felix>().GetHitByDodgeball();
				AudioController.instance.PlaySound("DodgeballHit");
			}
			else if (c.gameObject.transform.name == "TedTrigger")
			{
				GameObject.FindObjectOfType<Ted>().GetHitByDodgeball();
				c.gameObject.SetActive(false);
				AudioController.instance.PlaySound("DodgeballHit");
			}
			else if (c.gameObject.transform.name == "JeromeTrigger")
			{
				mRigidBody.velocity = new Vector2(1f, 3f);
				c.gameObject.SetActive(false);
				GameObject.FindObjectOfType<Jerome>().GetHitByDodgeball();
				AudioController.instance.PlaySound("DodgeballHit");
			}
			else if (c.gameObject.transform.name == "NuggetTrigger")
			{
				mRigidBody.velocity = new Vector2(-0.5f, 3f);
				c.gameObject.SetActive(false);
				GameObject.FindObjectOfType<Nugget>().GetHitByDodgeball();
				AudioController.instance.PlaySound("DodgeballHit");
			}
			else if (c.gameObject.transform.name == "CatchTrigger")
			{
				PlayerController pc = GameObject.FindObjectOfType<PlayerController>();
				
				c.gameObject.SetActive(false);
				// Kinematic with zero velocity and frozen rotation keeps the ball still while it
				// sits in the player's hand.
				SetRigidbodyStatus(RigidbodyType2D.Kinematic);
				mRigidBody.velocity = Vector2.zero;
				mRigidBody.freezeRotation = true;
				
				pc.SetAnimatorBool("IsCatching", true);
				pc.SetAnimatorBool("IsCatching", false, 0.2f);
				GameObject.FindObjectOfType<PlayerController>().PutItemInHand(this.gameObject, Vector3.zero, Vector3.zero);
			}
		}

		private void OnCollisionEnter2D(Collision2D collision)
		{
			if (collision.gameObject.transform.name == "DodgeballBackWall")
			{
				// Zeroing only x keeps the vertical motion, so the ball drops straight down from
				// the back wall.
				mRigidBody.velocity = new Vector2(0f, mRigidBody.velocity.y);
			}
		}

		public void SetRigidbodyStatus(RigidbodyType2D r)
		{
			mRigidBody.bodyType = r;
		}

		/// <summary>
		/// Despite the name, v is applied through AddForce in the default Force mode, so its effect
		/// scales with mass and the physics step.
		/// </summary>
		public void AddVelocity(Vector2 v)
        {
			mRigidBody.AddForce(v);
        }

		public void SetVelocity(Vector2 v)
        {
			mRigidBody.velocity = v;
        }
	}
}
