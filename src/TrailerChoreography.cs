using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins;
using DG.Tweening.Core;
using UnityEngine.UI;
using TextFx;

public class TrailerChoreography : MonoBehaviour {

	public RectTransform logoRect;
	public CanvasGroup Logo;
	public Image fader;

	public TextFxUGUI t;
	public Animation a;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// The animation starts at once, while the fader waits 1.5 seconds and then fades out over
		// 2 seconds.
		if(Input.GetKeyDown(KeyCode.X))
		{
			fader.DOFade (0, 2).SetDelay (1.5f);
			a.Play ();
		}
	}
}
