/*
 * Runs a demo title screen. The coroutine Start pops in the icon with a bounce, then scales in the
 * play and quit buttons one after the other, fades in a text object found by name and gives the
 * play button focus. Play and quit both lock the button group and fade a full-screen image to
 * opaque; only when the fade finishes does the game load or quit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class DemoTitleScreen : MonoBehaviour {

    public Image appleIcon;
    public Image fader;
    public GameObject playButton;
    public GameObject quitButton;
    public AudioSource popSound;
    public AudioSource confirmSound;

    IEnumerator Start()
    {
        appleIcon.rectTransform.DOScale(1f, 0.5f).SetDelay(1.5f).SetEase(Ease.OutBounce);
        yield return new WaitForSeconds(3);
        playButton.transform.DOScale(1f, 0.5f);
        yield return new WaitForSeconds(0.25f);
        quitButton.transform.DOScale(1f, 0.5f);
        yield return new WaitForSeconds(1f);
        GameObject.Find("TwitterPlug").GetComponent<Text>().DOFade(1f, 1f);
        EventSystem.current.SetSelectedGameObject(playButton);
    }

    public void StartDemo()
    {
        confirmSound.Play();
        DisableButtons();
        // When the fade completes, MasterScene replaces this scene and SchoolYardTime is loaded on
        // top of it in the same call.
        fader.DOFade(1f, 1f).OnComplete( () =>
        {
            SceneManager.LoadScene("MasterScene");
            SceneManager.LoadScene("SchoolYardTime", LoadSceneMode.Additive);
        });
    }

    public void PlayPop()
    {
        popSound.Play();
    }

    public void QuitDemo()
    {
        DisableButtons();
        fader.DOFade(1f, 1f).OnComplete( () =>
        {
            Application.Quit();
        });
    }

    void DisableButtons()
    {
        GameObject.Find("Buttons").GetComponent<CanvasGroup>().interactable = false;
    }

    void Update()
    {
        
    }
}
