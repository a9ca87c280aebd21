/*
 * Scrolls two renderers' main textures sideways at opposite speeds to form a parallax layer pair.
 */
using UnityEngine;

public class GreenSmog_Parallax : MonoBehaviour {

	public Renderer[] parallax = new Renderer[2];
	
	// Update is called once per frame
	void Update () {
		parallax [0].material.SetTextureOffset ("_MainTex", new Vector2 (Time.time * -0.05f, 0f));
		parallax [1].material.SetTextureOffset ("_MainTex", new Vector2 (Time.time * 0.03f, 0f));
	}
}
