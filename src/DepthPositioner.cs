/*
 * Every frame, in edit mode too, derives z from the collider's bottom edge relative to the parent,
 * unless overrideDepth is set.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Collider2D))]
public class DepthPositioner: MonoBehaviour
{
	public bool overrideDepth;

	Collider2D mCollider;

	void Start()
	{
		mCollider = GetComponent<Collider2D>();
	}

	void Update()
	{
		if (!overrideDepth)
		{
			if (mCollider && transform.parent)
			{
				// A collider bottom at y 3 with the parent at y 1 gives z 0.02.
				transform.position = new Vector3(transform.position.x, transform.position.y, .01f * (mCollider.bounds.min.y - transform.parent.position.y));
			}
		}
	}
}
