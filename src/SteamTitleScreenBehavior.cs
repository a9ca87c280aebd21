/*
 * Runs a title screen that serves two games. It sets mixer volumes from stored preferences, loads
 * three save slots per game into file cards and moves decorative characters to reflect progress.
 * currentState tracks which menu is open; button callbacks change it, and Update maps the Planner
 * button to the matching back action. Picking a slot opens its action buttons, which can start
 * that game or open a confirmation before its data is erased. The first game's scene is loaded
 * asynchronously at start and only activated after the fade to black.
 */
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using KG2;
using UnityEngine.EventSystems;
using Duality;
using DG.Tweening;
using Spine.Unity;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using KG1;
using Audio;
using PanelBehavior = KG1.PanelBehavior;
using SelectableButtonBehavior = KG2.SelectableButtonBehavior;

public class SteamTitleScreenBehavior : MonoBehaviour {

    public Text versionText;
    /// <summary>
    /// Chooses which game's saves and character animations Start sets up when nintendoSwitch is
    /// false; together with nintendoSwitch it also decides whether the first game's scene is
    /// preloaded.
    /// </summary>
    public bool KG1;

    public UnityEngine.Audio.AudioMixer mixer;

    /// <summary>
    /// While currentState is loading, Update ignores input; Start switches to mainmenu after the
    /// one-second fade-in.
    /// </summary>
    public enum SceneState {loading, mainmenu, kg1, kg1FileSelected, kg2, kg2FileSelected, erasekg1, erasekg2, settings};

    public Rewired.Player mInput;
    public Image faderPanel;

    //different panels
    public PanelBehavior mainMenuButtons, settingsPanel;

    //main menu components

    public GameObject playKG1Button, playKG2Button, settingsButton;

    public CanvasGroup canvasGroup;

    //kindergarten
    public Image KG1Fade;
    public Transform KG1Characters;

    /// <summary>
    /// Filled in Start only on the KG1 branch; SetKG1s pauses or resumes them through timeScale.
    /// </summary>
    SkeletonAnimation[] kg1s;

    public GameObject billy, billyHood, lily, NuggetHood;

    //kindergarten files
    public PanelBehavior kg1FilesPanel;
    public KG1.UIFile[] kg1File;
    public PanelBehavior kg1FileButtonsPanel;
    /// <summary>
    /// Shrunk while a slot's buttons are open and scaled back in by the back coroutine.
    /// </summary>
    public SelectableButtonBehavior kg1FileSelectedBackButton;

    //kindergarten 2
    public Image KG2Fade;
    public Transform KG2Characters;
    /// <summary>
    /// Filled in Start when KG1 is false; SetKG2s changes their speed under the same condition.
    /// </summary>
    Animator[] kg2s;
    public PanelBehavior kg2FilesPanel;
    public KG2.UIFile[] kg2File;
    public PanelBehavior kg2FileButtonsPanel;
    public SelectableButtonBehavior kg2FileSelectedBackButton;

    //are you sure panel
    public PanelBehavior areYouSure;
    /// <summary>
    /// Given focus first whenever an erase prompt opens.
    /// </summary>
    public GameObject dontDelete;
    public Text eraseKG1Text, eraseKG2Text;

    /// <summary>
    /// Zero-based slot index (0 to 2) shared by both games' card arrays; set when a card is
    /// submitted and read by the play, erase and back actions.
    /// </summary>
    int fileSelected;

    //red school yard
    public SpriteRenderer schoolYard;
    public Sprite redSchoolYard;

    bool nintendoSwitch;

    /// <summary>
    /// Holds the background load of the first game's scene with activation held back; CallPlayKG1
    /// releases it.
    /// </summary>
    AsyncOperation preloadKG1;

    public SceneState currentState;

    void Awake()
    {
        // Stored volumes are linear from 0 to 1 with 0.5 as default; values above 1 fall back to
        // 0.5, and values under 0.01 are raised to 0.000001 so Log10 stays finite.
        float musicOn = PlayerPrefs.GetFloat("MusicVolume", 0.5f);

        if(musicOn > 1) musicOn = 0.5f;
        if(musicOn < 0.01f) musicOn = 0.000001f;
        // Music is converted with a factor of 10: 0.5 gives about -3 dB and the floor 0.000001
        // gives -60 dB.
        mixer.SetFloat("MusicVolume", Mathf.Log10(musicOn) * 10f);

        float sfxOn = PlayerPrefs.GetFloat("SFXVolume", 0.5f);

        if(sfxOn > 1) sfxOn = 0.5f;
        if(sfxOn < 0.01f) sfxOn = 0.000001f;
        // SFX uses a factor of 20, so 0.5 maps to about -6 dB and the floor to -120 dB.
        mixer.SetFloat("SFXVolume", Mathf.Log10(sfxOn) * 20f);
    }

	IEnumerator Start () 
    {
        Application.backgroundLoadingPriority = UnityEngine.ThreadPriority.Normal;
        if(KG1 || nintendoSwitch)
        {
            // With allowSceneActivation false the scene loads but does not replace this one until
            // CallPlayKG1 sets it true.
            preloadKG1 = SceneManager.LoadSceneAsync("Kindergarten");
            preloadKG1.allowSceneActivation = false;
        }
        //which game is gonna run?

        //get all save data from kindergarten and kindergarten 2
        if(!nintendoSwitch)
        {
            versionText.text = "v" + Application.version + " Steam";
            if(KG1)
            {
                LoadKG1SaveData();
                kg1s = KG1Characters.GetComponentsInChildren<SkeletonAnimation>();
            }
            else
            {
                LoadKG2SaveData();
                kg2s = KG2Characters.GetComponentsInChildren<Animator>();
            }
        }
        else
        {
            LoadKG1SaveData();
            LoadKG2SaveData();
        }


        mInput = ReInput.players.GetPlayer(0);

		//transition to scene
		faderPanel.color = new Color(0f,0f,0f,1f);
		// The canvas group becomes interactable only after the one-second wait below, which
		// matches the fade length.
		faderPanel.DOFade(0f, 1f).OnComplete( () =>
		{
			AudioController.instance.PlaySound("Yay");
		});
        yield return new WaitForSeconds(1f);
        canvasGroup.interactable = true;
        UpdateSceneState(SceneState.mainmenu);
        mainMenuButtons.CallOpen();
	}

    /// <summary>
    /// Loads slots 0 to 2 into the three cards. Any slot that beat the game moves Billy to a fixed
    /// position, and any slot that ended the world switches the school yard to its red sprite
    /// unless nintendoSwitch is set. Both are plain assignments, so several qualifying slots give
    /// the same result as one.
    /// </summary>
    public void LoadKG1SaveData()
    {
        for(int i = 0; i < 3; i++)
        {
            kg1File[i].LoadSaveFile(i);

            if(kg1File[i].BeatTheGame())
            {
                billy.transform.position = new Vector3(-15.58f, -6.48f, 0f);
            }

            if(kg1File[i].EndedTheWorld() && !nintendoSwitch)
            {
                schoolYard.sprite = redSchoolYard;
            }
        }
    }

    /// <summary>
    /// Each reveal adds 10 to z, so the two flags let it happen at most once: with slots 0 and 2
    /// both beaten, Lily and the hooded Billy move 10, not 20. NuggetHood needs a slot that both
    /// beat the game and ended the world.
    /// </summary>
    public void LoadKG2SaveData()
    {
        bool lilyBilly = false;
        bool nuggetHood = false;
        for(int i = 0; i < 3; i++)
        {
            kg2File[i].LoadSaveFile(i);

            if(kg2File[i].BeatTheGame())
            {
                if(!lilyBilly)
                {
                    lilyBilly = true;
                    lily.transform.position = lily.transform.position + new Vector3(0, 0, 10);
                    billyHood.transform.position = billyHood.transform.position + new Vector3(0, 0, 10);
                }
                if(kg2File[i].EndedTheWorld() && !nuggetHood)
                {
                    nuggetHood = true;
                    NuggetHood.transform.position = NuggetHood.transform.position + new Vector3(0, 0, 10);
                }
            }
        }
    }

    void Update()
    {
		if(currentState == SceneState.loading) return;

        // Planner acts as back, undoing one menu level according to currentState; mainmenu and
        // settings have no entry here.
        if(mInput.GetButtonDown("Planner"))
        {
            if(currentState == SceneState.kg1) CloseKG1Files();
            else if(currentState == SceneState.kg2) CloseKG2Files();
            else if(currentState == SceneState.erasekg1) CloseAreYouSure();
            else if(currentState == SceneState.erasekg2) CloseAreYouSure();
            else if(currentState == SceneState.kg1FileSelected) KG1BackToFileSelect();
            else if(currentState == SceneState.kg2FileSelected) KG2BackToFileSelect();
        }
    }

    /// <summary>
    /// Highlight hook for the first game's button: it stores that button as the main menu's first
    /// selection, shows the second game's overlay, hides the first game's, and runs only the first
    /// game's characters.
    /// </summary>
    public void SelectKG1()
    {
        mainMenuButtons.firstSelected = playKG1Button;
        KG2Fade.enabled = true;
        KG1Fade.enabled = false;
        SetKG1s(1);
        SetKG2s(0);
    }

    public void SelectKG2()
    {
        mainMenuButtons.firstSelected = playKG2Button;
        KG2Fade.enabled = false;
        KG1Fade.enabled = true;
        SetKG1s(0);
        SetKG2s(1);
    }

    /// <summary>
    /// Settings keeps both overlays hidden and quit shows both; in both cases all characters
    /// animate.
    /// </summary>
    public void SelectSettings()
    {
        mainMenuButtons.firstSelected = settingsButton;
        KG2Fade.enabled = false;
        KG1Fade.enabled = false;
        SetKG1s(1);
        SetKG2s(1);
    }

    public void SelectQuit()
    {
        KG2Fade.enabled = true;
        KG1Fade.enabled = true;
        SetKG1s(1);
        SetKG2s(1);
    }

    /// <summary>
    /// x scales animation speed: 1 plays normally and 0 freezes the characters.
    /// </summary>
    void SetKG1s(float x)
    {
		if(KG1 || nintendoSwitch)
		{
			foreach(SkeletonAnimation s in kg1s)
			{
				s.timeScale = x;
			}

		}
    }

    void SetKG2s(float x)
    {
        if(!KG1)
        {
            foreach(Animator a in kg2s)
            {
                a.speed = x;
            }
        }
    }

    public void SubmitKG1()
    {
        OpenKg1Files();
    }

    public void OpenKg1Files()
    {
        // After the first submit the state becomes kg1, so repeated submits during the panel
        // transition do nothing.
        if(currentState == SceneState.mainmenu)
        {
            mainMenuButtons.CallClose(kg1FilesPanel);
            UpdateSceneState(SceneState.kg1);
        }
    }

    public void CloseKG1Files()
    {
        // firstSelected is reset to this game's button before mainMenuButtons is handed to the
        // close call.
        mainMenuButtons.firstSelected = playKG1Button;
        kg1FilesPanel.CallClose(mainMenuButtons);
        UpdateSceneState(SceneState.mainmenu);
    }

    /// <summary>
    /// The two cards not chosen shrink away over 0.2 s, and the action-button panel is placed at
    /// the chosen card's y minus 1600: for a card at y 1200, the panel lands at (0, -400).
    /// </summary>
    public void SubmitKG1Button(int x)
    {
        fileSelected = x;

        for(int i = 0; i < 3; i++)
        {
            if(i != x)
            {
                //scale away 
                kg1File[i].transform.DOScale(0, 0.2f);
            }
            else
            {
                //move panel to where it should be and scale it backup
                kg1FileButtonsPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, kg1File[i].GetComponent<RectTransform>().anchoredPosition.y - 1600);

            }
        }
        kg1FileSelectedBackButton.transform.DOScale(0, 0.2f);
        // The cards stop taking input while the slot's buttons are open; the back coroutine turns
        // it on again.
        kg1FilesPanel.GetComponent<CanvasGroup>().interactable = false;
        kg1FileButtonsPanel.gameObject.SetActive(true);
        kg1FileButtonsPanel.CallOpen();

        
        UpdateSceneState(SceneState.kg1FileSelected);
        AudioController.instance.PlaySound("Confirm");
    }

    public void KG1BackToFileSelect()
    {
        // The state changes first, so a second Planner press during the 0.15 s delay goes to
        // CloseKG1Files instead of running this again.
        UpdateSceneState(SceneState.kg1);
        kg1FileButtonsPanel.CallClose();
        StartCoroutine(KG1BackToFileSelectCoroutine());
    }

    IEnumerator KG1BackToFileSelectCoroutine()
    {
        // The slot buttons get 0.15 s to start closing before the cards scale back to full size.
        yield return new WaitForSeconds(0.15f);
        kg1FilesPanel.GetComponent<CanvasGroup>().interactable = true;
        for(int i = 0; i < 3; i++)
        {
            //scale back in
            kg1File[i].transform.DOScale(1f, 0.2f);

            //make sure the proper button is selected
            EventSystem.current.SetSelectedGameObject(kg1File[fileSelected].gameObject);
        }
        kg1FileSelectedBackButton.transform.DOScale(1f, 0.2f);
    }

    /// <summary>
    /// ActiveFile is written only once the fade finishes, then the preloaded scene may activate;
    /// this needs preloadKG1 from Start, which is only created when KG1 or nintendoSwitch is set.
    /// </summary>
    public void CallPlayKG1()
    {
        canvasGroup.interactable = false;
        AudioController.instance.PlaySound("Confirm");
        faderPanel.DOFade(1f, 1f).OnComplete( () =>
        {
            PlayerPrefs.SetInt("ActiveFile", fileSelected);
            preloadKG1.allowSceneActivation = true;
        });
    }

    public void EraseKG1()
    {
        // A new, empty slot can't be erased and plays the Failed sound instead.
        if(!kg1File[fileSelected].IsNewFile())
        {
            kg1FileButtonsPanel.CallClose();
            eraseKG1Text.enabled = true;
            // The slot number shown is 1-based, so slot 0 reads #1; only this game's prompt text
            // is shown.
            eraseKG1Text.text = "Are you sure you want to erase Kindergarten save file #" + (fileSelected + 1).ToString() + "? You will lose all unlocked items and Monstermon Cards.";
            eraseKG2Text.enabled = false;
            // This side is tinted half-transparent red while the prompt is open; CloseAreYouSure
            // restores the usual dark tint.
            KG1Fade.color = new Color(1f, 0, 0, 0.5f);
            KG1Fade.enabled = true;

            areYouSure.gameObject.SetActive(true);
            areYouSure.CallOpen();
            EventSystem.current.SetSelectedGameObject(dontDelete);

            UpdateSceneState(SceneState.erasekg1);
        }
        else
        {
            AudioController.instance.PlaySound("Failed");
        }
    }

    public void SubmitKG2()
    {
        OpenKg2Files();
    }

    public void OpenKg2Files()
    {
        // Same state guard as OpenKg1Files: repeated submits after the first are ignored.
        if(currentState == SceneState.mainmenu)
        {
            mainMenuButtons.CallClose(kg2FilesPanel);
            UpdateSceneState(SceneState.kg2);
        }
    }

    public void CloseKG2Files()
    {
        mainMenuButtons.firstSelected = playKG2Button;
        kg2FilesPanel.CallClose(mainMenuButtons);
        UpdateSceneState(SceneState.mainmenu);
    }

    /// <summary>
    /// Mirrors SubmitKG1Button with the second game's cards, action panel and back button.
    /// </summary>
    public void SubmitKG2Button(int x)
    {
        fileSelected = x;

        for(int i = 0; i < 3; i++)
        {
            if(i != x)
            {
                //scale away 
                kg2File[i].transform.DOScale(0, 0.2f);
            }
            else
            {
                //move panel to where it should be and scale it backup
                kg2FileButtonsPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, kg2File[i].GetComponent<RectTransform>().anchoredPosition.y - 1600);

            }
        }
        kg2FileSelectedBackButton.transform.DOScale(0, 0.2f);
        kg2FilesPanel.GetComponent<CanvasGroup>().interactable = false;
        kg2FileButtonsPanel.gameObject.SetActive(true);
        kg2FileButtonsPanel.CallOpen();
        
        UpdateSceneState(SceneState.kg2FileSelected);
        AudioController.instance.PlaySound("Confirm");
    }

    public void KG2BackToFileSelect()
    {
        // As on the first game's side, the state changes before the delay, so a second back press
        // closes the file list.
        UpdateSceneState(SceneState.kg2);
        kg2FileButtonsPanel.CallClose();
        StartCoroutine(KG2BackToFileSelectCoroutine());
    }

    IEnumerator KG2BackToFileSelectCoroutine()
    {
        yield return new WaitForSeconds(0.15f);
        kg2FilesPanel.GetComponent<CanvasGroup>().interactable = true;
        for(int i = 0; i < 3; i++)
        {
            //scale back in
            kg2File[i].transform.DOScale(1f, 0.2f);

            //make sure the proper button is selected
            EventSystem.current.SetSelectedGameObject(kg2File[fileSelected].gameObject);
        }
        kg2FileSelectedBackButton.transform.DOScale(1f, 0.2f);
    }

    /// <summary>
    /// ActiveFile is stored before the fade, and nothing is preloaded: after the fade MasterScene
    /// replaces this scene and BedroomTime loads asynchronously on top, with background loading
    /// priority raised to High.
    /// </summary>
    public void CallPlayKG2()
    {
        canvasGroup.interactable = false;
        AudioController.instance.PlaySound("Confirm");
        PlayerPrefs.SetInt("ActiveFile", fileSelected);
        faderPanel.DOFade(1f, 1f).OnComplete( () =>
        {
            Application.backgroundLoadingPriority = ThreadPriority.High;
            SceneManager.LoadScene("MasterScene");
            SceneManager.LoadSceneAsync("BedroomTime", LoadSceneMode.Additive);
        });
    }

    IEnumerator LoadKG2Master()
    {
        AsyncOperation loadMaster = SceneManager.LoadSceneAsync("MasterScene", LoadSceneMode.Single);

        while(!loadMaster.isDone)
        {
            yield return null;
        }
    }

    IEnumerator LoadKG2()
    {
        print("set app priority");
        Application.backgroundLoadingPriority = ThreadPriority.High;
        AsyncOperation loadBedroom = SceneManager.LoadSceneAsync("BedroomTime", LoadSceneMode.Additive);

        while(!loadBedroom.isDone)
        {
            yield return null;
        }

        print("reset app priority");
        Application.backgroundLoadingPriority = ThreadPriority.Low;
    }

    public void EraseKG2()
    {
        // Same empty-slot check and prompt as EraseKG1, but the confirmation panel is moved to the
        // anchored position (979, 1215) before it opens.
        if(!kg2File[fileSelected].IsNewFile())
        {
            kg2FileButtonsPanel.CallClose();
            eraseKG2Text.enabled = true;
            eraseKG2Text.text = "Are you sure you want to erase Kindergarten 2 save file #" + (fileSelected + 1).ToString() + "? You will lose all unlocked items and Monstermon Cards. This will not erase your Kindergarten save data.";
            eraseKG1Text.enabled = false;

            areYouSure.GetComponent<RectTransform>().anchoredPosition = new Vector2(979, 1215);
            KG2Fade.color = new Color(1f, 0, 0, 0.5f);
            KG2Fade.enabled = true;

            areYouSure.gameObject.SetActive(true);
            areYouSure.CallOpen();
            EventSystem.current.SetSelectedGameObject(dontDelete);

            UpdateSceneState(SceneState.erasekg2);

        }
        else
        {
            AudioController.instance.PlaySound("Failed");
        }
    }

    public void SubmitSettings()
    {
        // currentState is not changed, so it stays mainmenu while settings are shown and Planner
        // has no effect.
        mainMenuButtons.CallClose(settingsPanel);
    }

    public void UpdateSceneState(SceneState s)
    {
        currentState = s;
    }

    public void ConfirmErase()
    {
        // Each game's slot is cleared on its card and in its save file through SaveLoadFile.
        if(currentState == SceneState.erasekg1)
        {
            kg1File[fileSelected].EraseData();
            SaveLoadFile.EraseKG1Data(fileSelected);
        }
        else if(currentState == SceneState.erasekg2)
        {
            kg2File[fileSelected].EraseData();
            SaveLoadFile.EraseKG2Data(fileSelected);
        }
        // This has to run while the erase state is still set, because CloseAreYouSure picks the
        // side to restore from currentState.
        CloseAreYouSure();
    }

    /// <summary>
    /// Also the Planner back action for both erase states: the overlay goes back to black at 0.65
    /// alpha and is hidden, the slot buttons reopen and the state returns to file-selected; in any
    /// other state only the prompt closes.
    /// </summary>
    public void CloseAreYouSure()
    {
        areYouSure.CallClose();
        if(currentState == SceneState.erasekg1)
        {
            KG1Fade.enabled = false;
            KG1Fade.color = new Color(0f, 0f, 0f, 0.65f);
            kg1FileButtonsPanel.gameObject.SetActive(true);
            kg1FileButtonsPanel.CallOpen();
            UpdateSceneState(SceneState.kg1FileSelected);
        }
        else if(currentState == SceneState.erasekg2)
        {
            KG2Fade.enabled = false;
            KG2Fade.color = new Color(0f, 0f, 0f, 0.65f);
            kg2FileButtonsPanel.gameObject.SetActive(true);
            kg2FileButtonsPanel.CallOpen();
            UpdateSceneState(SceneState.kg2FileSelected);
        }
    }

    /// <summary>
    /// Input is blocked at once; the application quits only after the one-second fade to black
    /// ends.
    /// </summary>
    public void CallQuit()
    {
        canvasGroup.interactable = false;
        AudioController.instance.PlaySound("Confirm");
        faderPanel.DOFade(1f, 1f).OnComplete( () =>
        {
            Application.Quit();
        });
    }

    /// <summary>
    /// True on every frame the Interact button is held, not only on the frame it is first pressed.
    /// </summary>
    public bool InteractHeld()
    {
        return mInput.GetButton("Interact");
    }
}
