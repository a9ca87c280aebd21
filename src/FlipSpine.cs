/*
 * Mirrors the Spine skeleton horizontally on start, and saves a screenshot to a fixed file name
 * whenever P is pressed.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class FlipSpine : MonoBehaviour
{
	void Start ()
	{
		// Assign SkeletonAnimation component
		SkeletonAnimation skeletonAnimationComponent = GetComponent<SkeletonAnimation>();

		// flip sprite
		skeletonAnimationComponent.skeleton.flipX = true;
	}

	void Update ()
	{
        if (Input.GetKeyDown(KeyCode.P))
		{
			ScreenCapture.CaptureScreenshot("KG.png");
		}
	}
}
