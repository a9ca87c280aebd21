/*
 * Runs a title screen that chooses between two games. A state enum gates input. Start fades in
 * from black, loads both game cards from the active save slot, and only then leaves the loading
 * state. Highlighting a card animates that game's characters and dims the other card, and
 * submitting opens its button panel. Erase opens a shared confirmation prompt over the card, and
 * the "Planner" button steps back one level. Play fades to black and then loads that game's
 * scenes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Spine.Unity;
using KG1;
using KG2;
using Rewired;
using UnityEngine.EventSystems;
using TMPro;

public class SwitchTitleScreenBehavior : MonoBehaviour
{
    public Image faderPanel;
    public Image KG1Fade;
    public Image KG2Fade;

    public Transform KG1Characters;
    public Transform KG2Characters;
    SkeletonAnimation[] kg1s;
    Animator[] kg2s;

    public Transform billy;
    public KG1.UIFile kg1File;
    public KG2.UIFile kg2File;

    public CanvasGroup canvasGroup;

    public Selectable KG1Play;
    public Selectable KG1Erase;
    public Selectable KG2Play;
    public Selectable KG2Erase;

    /// <summary>
    /// Overwritten in Start with Rewired player 0.
    /// </summary>
    public Player mInput;

    public Animator kg1ButtonsAnim;
    public CanvasGroup kg1ButtonsCV;
    public Animator kg2ButtonsAnim;
    public CanvasGroup kg2ButtonsCV;
    public BlankPanel areYouSure;
    public GameObject dontDelete;
    public Text eraseKG1Text;
    public Text eraseKG2Text;

    AsyncOperation loadKG1;

    public enum SceneState
    {
        loading,
        mainmenu,
        kg1,
        kg1FileSelected,
        kg2,
        kg2FileSelected,
        erasekg1,
        erasekg2,
        settings
    }

    public SceneState currentState;

    IEnumerator Start()
    {
        kg1s = KG1Characters.GetComponentsInChildren<SkeletonAnimation>();
        kg2s = KG2Characters.GetComponentsInChildren<Animator>();

        mInput = ReInput.players.GetPlayer(0);

        // The cards show each game's active slot.
        kg1File.LoadSaveFile(PlayerPrefs.GetInt("ActiveFile", 0));
        kg2File.LoadSaveFile(PlayerPrefs.GetInt("ActiveFile", 0));

        canvasGroup.interactable = true;

        faderPanel.color = new Color(0, 0, 0, 1);

        // Fades the black overlay to transparent over one second and plays Yay when the fade
        // finishes.
        faderPanel.DOFade(0, 1).OnComplete(() =>
        {
            KG2.AudioController.instance.PlaySound("Yay");
        });

        // Waits out the same second, so the state stays at loading and Update ignores the back
        // button during the fade.
        yield return new WaitForSeconds(1);
        canvasGroup.interactable = true;

        UpdateSceneState(SceneState.mainmenu);
    }

    void Update()
    {
        if (currentState != SceneState.loading)
        {

            // From kg1 or kg2, back returns focus to the card and closes its panel. From an erase
            // state, back closes the prompt. Every other state ignores the button.
            if (mInput.GetButtonDown("Planner"))
            {
                switch (currentState)
                {
                    case SceneState.kg1:
                        EventSystem.current.SetSelectedGameObject(kg1File.gameObject);
                        kg1ButtonsAnim.SetBool("Open", false);
                        kg1ButtonsCV.interactable = false;
                        UpdateSceneState(SceneState.mainmenu);
                        break;
                    case SceneState.kg2:
                        EventSystem.current.SetSelectedGameObject(kg2File.gameObject);
                        kg2ButtonsAnim.SetBool("Open", false);
                        kg2ButtonsCV.interactable = false;
                        UpdateSceneState(SceneState.mainmenu);
                        break;
                    case SceneState.erasekg1:
                        CloseAreYouSure();
                        break;
                    case SceneState.erasekg2:
                        CloseAreYouSure();
                        break;
                }
            }
        }
    }

    IEnumerator WaitForSwitchData()
    {
        yield return null;
    }

    public void SelectKG1()
    {
        KG2Fade.enabled = true;
        KG1Fade.enabled = false;

        // Spine timeScale 1 animates the highlighted game's characters, and 0 freezes the others;
        // the enabled fade image dims the other card.
        SetKG1s(1);
        SetKG2s(0);
    }

    public void SubmitKG1()
    {
        // Works only from the main menu, so repeated submits while the panel is open do not move
        // focus again.
        if(currentState == SceneState.mainmenu)
        {
            kg1ButtonsAnim.SetBool("Open", true);
            kg1ButtonsCV.interactable = true;
            EventSystem.current.SetSelectedGameObject(KG1Play.gameObject);
            UpdateSceneState(SceneState.kg1);
        }
    }

    public void SubmitKG2()
    {
        if (currentState == SceneState.mainmenu)
        {
            kg2ButtonsAnim.SetBool("Open", true);
            kg2ButtonsCV.interactable = true;
            EventSystem.current.SetSelectedGameObject(KG2Play.gameObject);
            UpdateSceneState(SceneState.kg2);
        }
    }

    public void SelectKG2()
    {
        KG2Fade.enabled = false;
        KG1Fade.enabled = true;

        SetKG1s(0);
        SetKG2s(1);
    }

    void SetKG1s(float x)
    {
        foreach (SkeletonAnimation s in kg1s)
        {
            s.timeScale = x;
        }
    }

    void SetKG2s(float x)
    {
        foreach (Animator a in kg2s)
        {
            a.speed = x;
        }
    }

    public void CallPlayKG1()
    {
        canvasGroup.interactable = false;
        KG2.AudioController.instance.PlaySound("Confirm");
        // PreloadKG1 assigns loadKG1 a frame later, and the one-second fade gives it time before
        // the completion callback reads it.
        StartCoroutine(PreloadKG1());
        
        faderPanel.DOFade(1, 1).OnComplete(() =>
        {
            print("started loading");
            // Lets the preloaded scene activate once the screen is fully black.
            loadKG1.allowSceneActivation = true;
        });
    }

    public void CallPlayKG1(int file)
    {
    }

    public void CallPlayKG2()
    {
        canvasGroup.interactable = false;
        KG2.AudioController.instance.PlaySound("Confirm");

        faderPanel.DOFade(1, 1).OnComplete(() =>
        {
            // Single-mode LoadScene replaces the open scenes, and BedroomTime is requested
            // additively right after it.
            SceneManager.LoadScene("MasterScene");
            SceneManager.LoadSceneAsync("BedroomTime", LoadSceneMode.Additive);
        });
    }

    public void EraseKG1()
    {
        eraseKG1Text.enabled = true;
        eraseKG2Text.enabled = false;

        // The prompt sits over the KG1 card, mirrored at x 979 for KG2, and the card's fade turns
        // half-transparent red.
        areYouSure.GetComponent<RectTransform>().anchoredPosition = new Vector2(-979, 1215);
        KG1Fade.color = new Color(1, 0, 0, 0.5f);
        KG1Fade.enabled = true;

        areYouSure.animator.SetBool("Open", true);
        areYouSure.canvasGroup.interactable = true;

        // Focus starts on dontDelete instead of a confirm control.
        EventSystem.current.SetSelectedGameObject(dontDelete);
        UpdateSceneState(SceneState.erasekg1);
    }

    public void EraseKG2()
    {
        eraseKG1Text.enabled = false;
        eraseKG2Text.enabled = true;

        areYouSure.GetComponent<RectTransform>().anchoredPosition = new Vector2(979, 1215);
        KG2Fade.color = new Color(1, 0, 0, 0.5f);
        KG2Fade.enabled = true;

        areYouSure.animator.SetBool("Open", true);
        areYouSure.canvasGroup.interactable = true;
        EventSystem.current.SetSelectedGameObject(dontDelete);
        UpdateSceneState(SceneState.erasekg2);
    }

    public void UpdateSceneState(SceneState s)
    {
        currentState = s;
    }

    /// <summary>
    /// Erases the active slot of the game whose prompt is open, then closes the prompt.
    /// </summary>
    public void ConfirmErase()
    {
        // In any other state nothing is erased, but the prompt still closes.
        if (currentState == SceneState.erasekg1)
        {
            kg1File.EraseData();
            // Clears both the card's displayed data and the stored save for the active slot.
            SaveLoadFile.EraseKG1Data(PlayerPrefs.GetInt("ActiveFile", 0));
        }
        else if (currentState == SceneState.erasekg2)
        {
            kg2File.EraseData();
            SaveLoadFile.EraseKG2Data(PlayerPrefs.GetInt("ActiveFile", 0));
        }
        // Runs while the state is still an erase state, so CloseAreYouSure knows which game's
        // panel to return to.
        CloseAreYouSure();
    }

    public void CloseAreYouSure()
    {
        areYouSure.animator.SetBool("Open", false);
        areYouSure.canvasGroup.interactable = false;

        if (currentState == SceneState.erasekg1)
        {
            EventSystem.current.SetSelectedGameObject(KG1Play.gameObject);
            KG1Fade.enabled = false;
            // Restores the dark 0.65-alpha dimming color in place of the red set by EraseKG1.
            KG1Fade.color = new Color(0, 0, 0, 0.65f);
            UpdateSceneState(SceneState.kg1);
        }
        else if (currentState == SceneState.erasekg2)
        {
            EventSystem.current.SetSelectedGameObject(KG2Play.gameObject);
            KG2Fade.enabled = false;
            KG2Fade.color = new Color(0, 0, 0, 0.65f);
            UpdateSceneState(SceneState.kg2);
        }
    }

    IEnumerator PreloadKG1()
    {
        yield return null;

        loadKG1 = SceneManager.LoadSceneAsync("Kindergarten");
        // With activation held back, the async load stops at 0.9 progress until the fade callback
        // sets the flag to true.
        loadKG1.allowSceneActivation = false;
    }
}
