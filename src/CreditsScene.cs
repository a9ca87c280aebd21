/*
 * Scrolls the credits list upward each frame, faster while any button is held, until the bottom
 * marker's anchored y reaches zero. It then fades out the list, shows and hides a thank-you
 * message, fades out the music and loads the splash screen.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditsScene : MonoBehaviour
{
    public RectTransform listofNames;

    public CanvasGroup listofNamesGroup;
    public AudioSource music;

    public float speedMultiplier;
    public float scrollSpeed;

    public float baseSpeed;

    Rewired.Player p;
    public CanvasGroup thanksForPlaying;
    public RectTransform bottomLine;

    float height;

    void Start()
    {
        height = listofNamesGroup.GetComponent<RectTransform>().rect.height;
        p = ReInput.players.GetPlayer(0);
        StartCoroutine(RunCredits());
        music.DOFade(1f, 0.5f);
    }

    IEnumerator RunCredits()
    {
        yield return new WaitForSeconds(0.5f);
        // bottomLine moves by the same amount as the list, so the loop ends when the end of the
        // credits reaches the marker's anchor.
        while(bottomLine.anchoredPosition.y < 0)
        {
            // The move uses the speed chosen on the previous frame, so a button press or release
            // takes effect one frame later; the first frame uses scrollSpeed's inspector value.
            listofNames.position += new Vector3(0, scrollSpeed * Time.deltaTime);
            bottomLine.position += new Vector3(0, scrollSpeed * Time.deltaTime);
            if(p.GetAnyButton())
            {
                // With baseSpeed 100 and speedMultiplier 3, holding any button scrolls 300 units
                // per second.
                scrollSpeed = baseSpeed * speedMultiplier;
            }
            else
            {
                scrollSpeed = baseSpeed;
            }
            yield return null;
        }
        yield return new WaitForSeconds(3);
        listofNamesGroup.DOFade(0f, 1f);
        yield return new WaitForSeconds(1f);
        thanksForPlaying.DOFade(1f, 1f);
        yield return new WaitForSeconds(3);
        thanksForPlaying.DOFade(0f, 1f);
        music.DOFade(0f, 2f);
        yield return new WaitForSeconds(3);
        SceneManager.LoadScene("SplashScreen");
    }
}
