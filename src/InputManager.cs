/*
 * Publishes the latest awakened instance through a static field, and reads Rewired player 0's
 * Interact button and Vertical axis on request.
 */
using Rewired;
using UnityEngine;

public class InputManager : MonoBehaviour {

	public static InputManager Instance;

	#region Mouse Controls
	public static bool mouseMoving;
	private Vector3 mMousePos;
	#endregion

	#region Custom Controls
	public bool customControls;
	public string interactButtonKeyboard;
	public string actionButtonKeyboard;
	public string pauseButtonKeyboard;
	public string skipButtonKeyboard;

	public string interactButtonController;
	public string actionButtonController;
	public string pauseButtonController;
	public string skipButtonController;
	#endregion

	private void Awake()
	{
		// A later instance replaces an earlier one here.
		Instance = this;
	}

	// Use this for initialization
	void Start () {
		if (customControls == false)
			return;
	}

	public bool IsInteractPressed() {
		// True only on the frame the button goes down, not while it is held.
		return ReInput.players.GetPlayer(0).GetButtonDown("Interact");
	}

	public float GetYAxis() {
		return ReInput.players.GetPlayer(0).GetAxis("Vertical");
	}
}
