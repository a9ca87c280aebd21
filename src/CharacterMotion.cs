/*
 * Faces the object left (yaw 180) or right (yaw 0) from horizontal input and sends the input's
 * magnitude to the animator as Forward.
 */
using UnityEngine;

public class CharacterMotion: MonoBehaviour
{
	private Animator animator;
	
	private void Start ()
	{
		animator = GetComponent<Animator>();
	}

	void Update()
	{
		// Horizontal movement
		float h = Input.GetAxis("Horizontal");
		Vector3 e = transform.localEulerAngles;
		if (h < 0)
		{
			e.y = 180;
		}
		else if (h > 0)
		{
			e.y = 0;
		}
		transform.localRotation = Quaternion.Euler(e);
		animator.SetFloat("Forward", Mathf.Abs(h));
	}
}
