/*
 * Drives the pause overlay. A translucent fader blocks clicks while it is open. The open call also
 * acts as a toggle: it first backs out of the hints or settings sub-panel, and only then closes
 * pause itself. Three private flags track which layer is showing, and IsOpen reports whether any
 * of them is set. Closing sets `closing`, which turns open calls into no-ops until a coroutine
 * clears it and the pause flag one frame later. Restart and quit close the menu without resetting
 * the player, then fade to black before loading.
 */
using TMPro;
using UnityEngine.UI;

using UnityEngine.SceneManagement;
using UnityEngine;
using DG.Tweening;
using System.Collections;

namespace KG1 {
  public class PauseMenu : PanelBehavior {
    public Image faderPanel;
    public HintsPanelBehavior hintsPanel;
    public SettingsPanel settingsPanelSwitch;
    public SettingsPanel settingsPanelSteam;
    public bool mTutorial = false;
    private bool mHintsOpen = false;
    private bool mSettingsOpen = false;
    private bool mPauseOpen = false;
    public bool closing = false;

    public bool IsOpen {
      get {
        return mPauseOpen || mHintsOpen || mSettingsOpen;
      }
    }

    public void UnlockHint(string npc, int u) {
      // Activates the hints panel before unlocking, in case it has never been shown.
      if(!hintsPanel.isActiveAndEnabled) {
        hintsPanel.gameObject.SetActive(true);
      }
      hintsPanel.UnlockHint(npc, u);
    }

    public void UnlockAllHints(string npc) {
      hintsPanel.UnlockAllHintsForNPC(npc);
    }

    public void OpenPauseMenu() {
      // Ignored while a close is still pending, or once CallHelp has set `mTutorial`; nothing in
      // this class clears that flag again.
      if(closing || mTutorial)
        return;

      if (mHintsOpen) {
        mHintsOpen = false;
        hintsPanel.CallClose(this);
        SFXManager.Instance.PlaySound("Confirm");
      } else if(mSettingsOpen) {
        mSettingsOpen = false;
        settingsPanelSwitch.CallClose(this);
        SFXManager.Instance.PlaySound("Confirm");
      } else {
        if(!mPauseOpen) {

          // Fades to 30% opacity over a quarter second and captures raycasts so clicks do not
          // reach the game behind it.
          faderPanel.DOFade(0.3f, 0.25f);
          faderPanel.raycastTarget = true;
          mPauseOpen = true;
        CallOpen();
        } else {
          SFXManager.Instance.PlaySound("Confirm");
          ClosePauseMenu(false);
        }
      }
    }

    public void ClosePauseMenu(bool restart) {
      closing = true;
      faderPanel.raycastTarget = false;
      SFXManager.Instance.PlaySound("Confirm");
      faderPanel.DOFade(0f, 0.25f);
      if(!restart) {
        // The restart and quit paths skip this, because they reload the room or the scene instead.
        PlayerController.instance.ResetState();
      }
      StartCoroutine(WaitForPauseClose());
      CallClose();
    }

    private IEnumerator WaitForPauseClose() {
      // Waiting one frame keeps `closing` true for the rest of the current frame, so input handled
      // in that same frame cannot reopen the menu.
      yield return null;
      closing = false;
      mPauseOpen = false;
      FindObjectOfType<UIController>().ResetOptionsAfterPause();
      
    }

    public void CallRestartRoom() {
      // If the furthest room reached is the bedroom, a room restart becomes a full day restart.
      if(EnvironmentController.Instance.furthestRoom == Room.Bedroom) {
        CallRestartDay();
      } else {
        ClosePauseMenu(true);
        EnvironmentController.Instance.RestartRoom();
      }
      
    }

    public void CallRestartDay() {
      ClosePauseMenu(true);
      SFXManager.Instance.PlaySound("Confirm");
      faderPanel.DOFade(1f, 0.25f).OnComplete(() =>
      {
        UIController.instance.LoadKG1();
      });
    }
    public void CallQuit() {
      ClosePauseMenu(true);
      SFXManager.Instance.PlaySound("Confirm");
      faderPanel.DOFade(1f, 0.25f).OnComplete(() =>
      {
        SceneManager.LoadScene("TitleScreenKG1");
      });
    }

    public void OpenHintsMenu() {
      SFXManager.Instance.PlaySound("Confirm");
      mHintsOpen = true;
      CallClose(hintsPanel);
    }

    public void OpenSettingsMenu() {
      SFXManager.Instance.PlaySound("Confirm");
      mSettingsOpen = true;
      CallClose(settingsPanelSwitch);
    }

    public void CallHelp() {
      SFXManager.Instance.PlaySound("Confirm");
      mPauseOpen = false;
      mTutorial = true;
      CallClose();
      FindObjectOfType<UIController>().StartTutorial(false);
    }
  }
}
