using System.Collections.Generic;
using System.Globalization;
using Spine.Unity;
using UnityEngine;

/// <summary>The trailer and camera tools (no scene name is loaded for them in the code; the start and tests call it
/// "TrailerTools"): a character that faces and walks along the Horizontal axis (CharacterMotion, its walk clip moving
/// it), the camera following it (Follow), a background strip scrolling with the camera (SpriteCycle,
/// SpriteCycleParallax), two smog layers scrolling their textures (GreenSmog_Parallax), a skeleton drawn with another
/// material (MaterialChange) and the tween demos' cubes (Sequences, Basics).</summary>
static class TrailerToolsScene {
	/// <summary>How far the walk clip's root motion moves the character a second at Forward 1.</summary>
	const float WalkSpeed = 2f;

	/// <summary>The walk clip's root motion, applied as the engine would: along the facing, by the animator's Forward.</summary>
	class RootMotion : MonoBehaviour {
		void Update() {
			transform.position += transform.right * (GetComponent<Animator>().GetFloat("Forward") * WalkSpeed * Time.deltaTime);
		}
	}

	static string F(float f) { return f.ToString("0.00", CultureInfo.InvariantCulture); }
	static string P(Vector3 v) { return "(" + F(v.x) + ", " + F(v.y) + ", " + F(v.z) + ")"; }

	static Shown Shows(Component c, System.Func<string> text) {
		Shown s = c.gameObject.AddComponent<Shown>();
		s.Text = text;
		return s;
	}

	[SceneBuilder("TrailerTools")]
	static void Build() {
		GameObject character = Make.Go("Character");
		Animator walk = character.AddComponent<Animator>();
		walk.applyRootMotion = true;
		character.AddComponent<CharacterMotion>();
		character.AddComponent<RootMotion>();
		Shows(character.transform, () => "at " + P(character.transform.position) + ", facing " +
			(Mathf.Approximately(character.transform.localEulerAngles.y, 180f) ? "left" : "right") + ", Forward " + F(walk.GetFloat("Forward")));

		Camera cam = Make.Add<Camera>("Main Camera");
		cam.tag = "MainCamera";
		Follow follow = cam.gameObject.AddComponent<Follow>();
		follow.target = character.transform;
		follow.offset = new Vector3(0f, 1f, -10f);
		Shows(cam, () => "at " + P(cam.transform.position));

		// Three 10-unit-wide hills laid end to end, scrolling at half the camera's pace.
		GameObject background = Make.Go("Background");
		SpriteCycle cycle = background.AddComponent<SpriteCycle>();
		foreach (string name in new[] { "Hills1", "Hills2", "Hills3" }) {
			SpriteRenderer r = Make.Add<SpriteRenderer>(name, background.transform);
			r.sprite = Sprite.Create(new Texture2D(1000, 500) { name = name }, new Rect(0, 0, 1000, 500), new Vector2(0.5f, 0.5f), 100f);
			cycle.spriteRenderers.Add(r);
		}
		SpriteCycleParallax parallax = background.AddComponent<SpriteCycleParallax>();
		parallax.target = cam.transform;
		parallax.factor = new Vector2(0.5f, 0f);
		Shows(background.transform, () => {
			List<string> strip = new List<string>();
			string atCamera = "none";
			foreach (SpriteRenderer r in cycle.spriteRenderers) {
				float x = r.transform.position.x, half = r.sprite.bounds.size.x / 2f;
				strip.Add(r.name + " " + F(x));
				if (Mathf.Abs(cam.transform.position.x - x) <= half) atCamera = r.name;
			}
			return "shown " + atCamera + "; " + string.Join(", ", strip);
		});

		GreenSmog_Parallax smog = Make.Add<GreenSmog_Parallax>("GreenSmog");
		smog.parallax = new Renderer[] { Make.Add<SpriteRenderer>("SmogBack", smog.transform), Make.Add<SpriteRenderer>("SmogFront", smog.transform) };
		Shows(smog, () => "texture offsets " + F(smog.parallax[0].material.GetTextureOffset("_MainTex").x) + ", " +
			F(smog.parallax[1].material.GetTextureOffset("_MainTex").x));

		GameObject skeleton = Make.Go("Skeleton");
		SkeletonAnimation spine = skeleton.AddComponent<SkeletonAnimation>();
		MaterialChange change = skeleton.AddComponent<MaterialChange>();
		change.defaultMat = Resources.Load<Material>("SkeletonDefault");
		change.myMat = Resources.Load<Material>("SkeletonGlow");
		Shows(spine, () => {
			List<string> swaps = new List<string>();
			foreach (KeyValuePair<Material, Material> m in spine.CustomMaterialOverride) swaps.Add(m.Key.name + " drawn as " + m.Value.name);
			return string.Join(", ", swaps);
		});

		Sequences sequence = Make.Add<Sequences>("Sequences");
		sequence.target = Make.Go("Cube", sequence.transform).transform;
		Shows(sequence.target, () => "at " + P(sequence.target.position) + ", yaw " + F(sequence.target.eulerAngles.y) +
			", height " + F(sequence.target.localScale.y));

		Basics basics = Make.Add<Basics>("Basics");
		basics.cubeA = Make.Go("CubeA", basics.transform).transform;
		basics.cubeB = Make.Go("CubeB", basics.transform).transform;
		Shows(basics.cubeA, () => "at " + P(basics.cubeA.position));
		Shows(basics.cubeB, () => "at " + P(basics.cubeB.position));
	}
}
