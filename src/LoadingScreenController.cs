/*
 * Loads the Kindergarten scene asynchronously, showing a percentage in a text label each frame
 * until the load is done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingScreenController : MonoBehaviour {

	public Text loadingText;

	// Use this for initialization
	void Start () {
		StartCoroutine (LoadSceneAsync ("Kindergarten"));		
	}

	IEnumerator LoadSceneAsync(string levelName)
	{
		print ("started loading");
		// AsyncOperation: play a level while we load stuff in the background
		AsyncOperation op = SceneManager.LoadSceneAsync (levelName);

		int fakeProgress = 0;
		int fc = 0;

		while (op.isDone == false)
		{
			// Unity's load progress reaches 0.9 before the activation step, so dividing by 0.9
			// maps it onto 0 to 1.
			float p = Mathf.Clamp01 (op.progress / 0.9f);

			if (p < 0.8f)
			{
				// fake progress
				fc++;
				// Below 80% the label rises by 1 every 6 frames; at progress 0.81, p is 0.9 and
				// the label shows 90%.
				if (fc == 6)
				{
					fakeProgress++;
					fc = 0;
				}
				loadingText.text = "Loading " + fakeProgress + "%";
			} 
			else 
			{
				p = Mathf.RoundToInt(p*100);
				loadingText.text = "Loading " + p + "%";
			}

			yield return null;
		}

		print ("ended loading");
	}
}
