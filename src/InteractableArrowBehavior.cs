using UnityEngine;
using DG.Tweening;

public class InteractableArrowBehavior : MonoBehaviour {

	private Vector3 restLocalPosition;

	private void Awake()
	{
		restLocalPosition = transform.localPosition;
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	private void OnEnable()
	{
		// Stops earlier tweens without completing them, so re-enabling does not stack bobbing
		// loops.
		transform.DOKill (false);
		transform.localPosition = restLocalPosition;

		transform.DOMoveY(1.75f, 1f).SetEase (Ease.Linear).SetLoops(-1, LoopType.Yoyo).SetRelative();
	}
}
