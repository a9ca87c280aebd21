using UnityEngine;

public class PiranhaPlantBehavior : MonoBehaviour {

	private Animator mAnimator;

	public Sprite faceEaten;

	// Use this for initialization
	void Start () {
		mAnimator    = GetComponentInChildren<Animator> ();
	}

	/// <summary>
	/// Call the Bite trigger on the Piranha Plant character
	/// </summary>
	public void CallBite()
	{
		mAnimator.SetTrigger ("Bite");
	}

	/// <summary>
	/// Dance is a bool and stays on once set, unlike the Bite and Nod triggers, which fire once.
	/// </summary>
	public void CallDance()
	{
		mAnimator.SetBool ("Dance", true);
	}

	public void CallNod()
	{
		mAnimator.SetTrigger ("Nod");
	}
}
