/*
 * Gore ragdoll that gives the limbs their sprites, then makes every child rigidbody dynamic,
 * launches each piece and plays every child particle system. CancelCollisions later freezes the
 * pieces by taking them out of the simulation.
 */
using UnityEngine;

namespace KG2
{
	public class ExplodedBodyBehavior : MonoBehaviour
	{
        public ParticleSystem explosion;
		public SpriteRenderer head;
		public SpriteRenderer body;
		public SpriteRenderer arm1;
		public SpriteRenderer arm2;
		public SpriteRenderer leg1;
		public SpriteRenderer leg2;
		public bool noRandomForce = false;
		/// <summary>
		/// Both arms share sprite a, the legs keep their current sprites, and the pieces are
		/// launched straight away.
		/// </summary>
		public void ApplySprites(Sprite h, Sprite b, Sprite a)
        {
			head.sprite = h;
			body.sprite = b;
			arm1.sprite = a;
			arm2.sprite = a;
			ApplyForce();
        }

		public void SetPosition(Vector3 v)
        {
			transform.localPosition = v;
        }

		public void ApplyForce()
        {
			explosion.Play();
			AudioController.instance.PlaySound("Bang");
			AudioController.instance.PlaySound("GoreSplat2");
			foreach (Rigidbody2D r in GetComponentsInChildren<Rigidbody2D>())
			{
				r.bodyType = RigidbodyType2D.Dynamic;
				if (noRandomForce)
                {
					r.AddTorque(20f);
					r.velocity = new Vector2(1f, 4f);
				}
                else
                {
					// Integer Random.Range excludes the max, so torque is -20..19, x velocity
					// -2..1 and y velocity 3..5.
					r.AddTorque(Random.Range(-20, 20));
					r.velocity = new Vector2(Random.Range(-2, 2), Random.Range(3, 6));
				}
			}
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
			{
				p.Play();
			}
        }

		public void ApplyTeacherForce()
        {
			explosion.Play();
			AudioController.instance.PlaySound("Bang");
			AudioController.instance.PlaySound("GoreSplat2");
			foreach (Rigidbody2D r in GetComponentsInChildren<Rigidbody2D>())
			{
				r.bodyType = RigidbodyType2D.Dynamic;
				if (noRandomForce)
				{
					r.AddTorque(20f);
					r.velocity = new Vector2(1f, 4f);
				}
				else
				{
					// Wider spread than ApplyForce: torque -30..29, x velocity -1..0 and y
					// velocity 3..9.
					r.AddTorque(Random.Range(-30, 30));
					r.velocity = new Vector2(Random.Range(-1, 1), Random.Range(3, 10));
				}
			}
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
			{
				p.Play();
			}
        }

		public void CancelCollisions()
        {
			foreach (Rigidbody2D r in GetComponentsInChildren<Rigidbody2D>())
			{
				// Setting simulated to false takes the bodies out of physics entirely, so they
				// stop moving and colliding.
				r.bodyType = RigidbodyType2D.Kinematic;
				r.simulated = false;
			}
        }
	}
}
