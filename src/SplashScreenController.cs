/*
 * Starts loading one of two title scenes, chosen by kg1, and holds its activation until 4.25
 * seconds have passed, so the splash stays at least that long.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SplashScreenController : MonoBehaviour {

	public bool kg1;


	private AsyncOperation a;

	IEnumerator Start () {
		if (kg1)
			a = SceneManager.LoadSceneAsync ("TitleScreenKG1");
		else
			a = SceneManager.LoadSceneAsync ("TitleScreenKG2");
		a.allowSceneActivation = false;

		yield return new WaitForSeconds (4.25f);

		a.allowSceneActivation = true;
	}

	// Update is called once per frame
	void Update () {
		
	}
}
