/*
 * Follow keeps an object at an offset from a target; SpriteCycle lays sprites into a wrapping
 * strip scrolled by its position; SpriteCycleParallax feeds that position and the height from a
 * target, scaled per axis.
 */
using UnityEngine;

// An extremely basic camera controller that will do for this demo.
[ExecuteInEditMode]
public class Follow: MonoBehaviour
{
	public Transform target;
	public Vector3 offset;

	/// <summary>
	/// Runs after Update, so the target has already moved this frame.
	/// </summary>
	private void LateUpdate ()
	{
		if (target)
		{
			transform.position = target.position + offset;
		}
	}
}

[ExecuteInEditMode]
public class SpriteCycle: MonoBehaviour
{
	public System.Collections.Generic.List<SpriteRenderer> spriteRenderers =
		new System.Collections.Generic.List<SpriteRenderer>();

	[Range(0f, 1f)]
	public float offset = 0f;

	float mPosition = 0f;
	float totalWidth = 1f;

	public float position
	{
		get
		{
			return mPosition;
		}

		// Lays sprites that have a sprite end to end from x 0, then shifts them all by position
		// modulo the total width, wrapping any that leave the strip.
		set
		{
			var localScaleX = transform.localScale.x;
			mPosition = value;
			if (localScaleX > 0f)
			{
				// Dividing by scale keeps the scroll in world units for the scaled children.
				mPosition /= localScaleX;
			}

			var position = Vector3.zero;
			totalWidth = 0f;

			for (int i = 0; i < spriteRenderers.Count; ++i)
			{
				var renderer = spriteRenderers [i];
				if (renderer && renderer.sprite)
				{
					renderer.transform.localPosition = position;
					position.x += renderer.sprite.bounds.size.x;
					totalWidth += renderer.sprite.bounds.size.x;
				}
			}

			var modifiedPosition = (mPosition) % totalWidth;

			for (int i = 0; i < spriteRenderers.Count; ++i)
			{
				var renderer = spriteRenderers [i];
				if (renderer && renderer.sprite)
				{
					var p = renderer.transform.localPosition + Vector3.right * modifiedPosition;
					// With three sprites 2 wide (total 6) and position 3, the sprite at 4 moves to
					// 7, which is beyond 6, so it wraps to 1.
					if (p.x <= -renderer.sprite.bounds.size.x)
					{
						p.x += totalWidth;
					}
					else if (p.x > totalWidth)
					{
						p.x -= totalWidth;
					}

					p.x -= offset * totalWidth;

					renderer.transform.localPosition = p;
				}
			}
		}
	}

	void Awake ()
	{
		position = 0f;
	}

	void OnValidate ()
	{
		position = 0f;
	}
}

[RequireComponent(typeof(SpriteCycle))]
[ExecuteInEditMode]
public class SpriteCycleParallax: MonoBehaviour
{
	public Transform target;
	public Vector2 factor;

	SpriteCycle spriteCicle = null;

	void Awake ()
	{
		spriteCicle = GetComponent<SpriteCycle>();
	}

	// Use this for initialization
	void Start ()
	{
		// With no target set, falls back to the main camera.
		if (!target && Camera.main)
		{
			target = Camera.main.transform;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (target && spriteCicle)
		{
			spriteCicle.position = target.position.x * factor.x;

			var p = transform.localPosition;
			p.y = target.position.y * factor.y;
			transform.localPosition = p;
		}
	}
}
