using UnityEngine;

/// <summary>
/// Runs in edit mode so the effect is visible while editing.
/// </summary>
[ExecuteInEditMode]
public class SimpleBlit : MonoBehaviour {
	// Called by the camera to apply the image effect	
	public Material TransitionMaterial;
	void OnRenderImage (RenderTexture src, RenderTexture dst) {
		if(TransitionMaterial != null)
			Graphics.Blit(src,dst,TransitionMaterial);
	}
}
