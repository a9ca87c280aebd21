/*
 * Runs the title screen: sets the audio mixer volumes from saved settings, loads the three save
 * slot panels and then plays a timed intro of fade-in, text animation, logo and buttons. Meanwhile
 * the camera pans slowly through five shots 100 units apart, fading between them and looping
 * forever, with pan speed and zoom set by the screen's aspect ratio.
 */
using UnityEngine;
using UnityEngine.UI;
using TextFx;
using DG.Tweening;
using UnityEngine.Audio;
using System.Collections;

namespace KG2
{
	public class TitleScreenCamera : MonoBehaviour
	{
		public AudioMixer mixer;
		public Image faderPanel;
		public Image faderPanelFG;
		public TextFxUGUI kgText;
		public Animator logo;
		public PanelBehavior titleButtons;
		public Text versionNumber;

		public UIFile[] kg2File;

		public float camMoveSpeed;
		public float startOffset;
		public Camera cam;
		float aspect;

		void Awake()
		{
			// Frame rate cap only applies with vSync off; the opaque foreground covers the scene
			// until Start fades it out.
			Application.targetFrameRate = 60;
			QualitySettings.vSyncCount = 0;
			faderPanelFG.color = new Color(0, 0, 0, 1);
		}

		IEnumerator Start()
		{
			float vol = PlayerPrefs.GetFloat("MusicVolume", 0.5f);
			// Out-of-range saved volumes fall back to 0.5, and near-silent ones become 0.000001 so
			// Log10 stays finite: 0.000001 gives -120 dB and 0.5 gives about -6 dB.
			if (vol > 1.0)
			{
				vol = 0.5f;
			}
			if (vol < 0.01f)
				vol = 0.000001f;
			mixer.SetFloat("MusicVolume", Mathf.Log10(vol) * 20);

			vol = PlayerPrefs.GetFloat("SFXVolume", 0.5f);
			if (vol > 1.0)
			{
				vol = 0.5f;
			}
			if (vol < 0.01f)
				vol = 0.000001f;
			mixer.SetFloat("SFXVolume", Mathf.Log10(vol) * 20);
			CheckAspect();
			// Waits one frame before loading the save slots and starting the intro.
			yield return null;
			for (int i = 0; i < 3; ++i)
				kg2File[i].LoadSaveFile(i);
			versionNumber.text = "v" + Application.version + " Steam";
			faderPanelFG.DOFade(0, 1);
			Animator[] enemies = FindObjectsOfType<Animator>();
			AudioController.instance.FadeInMusicTitleScreen();
			foreach (Animator a in enemies)
				if (a.gameObject.layer != 5 && a.transform.parent.parent.name == "NPCs")
					a.Play("Idle", 0, Random.Range(0.0f, 1.0f));

			GameObject.Find("JanitorCafeteria/JanitorRoot").GetComponent<Animator>().SetBool("IsMopping", true);

			StartCoroutine(RunCamera());
			yield return new WaitForSeconds(1.0f);
			kgText.AnimationManager.PlayAnimation(0f, 0);
			yield return new WaitForSeconds(1.5f);
			logo.SetTrigger("PopIn");
			AudioController.instance.PlaySound("DialoguePop");
			AudioController.instance.PlaySound("Yay");
			yield return new WaitForSeconds(1.0f);
			titleButtons.gameObject.SetActive(true);
			titleButtons.CallOpen();
		}

		IEnumerator RunCamera()
		{
			// Each shot jumps 100 units right, shows for 9 seconds at half fade and then fades to
			// black for 1 second.
			for (int i = 0; i < 5; ++i)	
			{
				transform.position = new Vector3(i * 100 - startOffset, 0, -10);
				faderPanel.DOFade(0.5f, 1);
				yield return new WaitForSeconds(9);
				faderPanel.DOFade(1, 1);
				yield return new WaitForSeconds(1);
			}
			// Starts a fresh copy of itself, so the five-shot cycle repeats for the rest of the
			// scene.
			StartCoroutine(RunCamera());
		}

		void Update()
		{
			// Pans continuously; RunCamera's position reset at each shot keeps the drift bounded.
			transform.Translate(new Vector3(camMoveSpeed * Time.deltaTime, 0));
		}

		public void CheckAspect()
		{
			aspect = GetComponent<Camera>().aspect;

			// Screens wider than 2.1 (e.g. 21:9, about 2.33) get a slower pan, smaller offset and
			// tighter view.
			if (aspect > 2.1f)
			{
				camMoveSpeed = 0.08f;
				startOffset = 0.35f;
				cam.orthographicSize = 0.9f;
			}
			else
			{
				camMoveSpeed = 0.1f;
				startOffset = 0.45f;
				cam.orthographicSize = 1.2f;
			}
		}

	}

}
