/*
 * Death screen: ShowDeath stops the music, fades in a dark red tint and opens the panel, and its
 * three buttons restart the room, reload the day or go back to the title scene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace KG1
{
  public class DeathPanel : PanelBehavior
  {
    public Text titleText;
    public Text descriptionText;
    public Image faderPanel;

    public void ShowDeath(string s)
    {
      // Only this exact message switches the title to Billy's death.
      if (s == "Don't blend Billy.")
        titleText.text = "Billy died.";
      else
        titleText.text = "You died.";
      descriptionText.text = s;
      SFXManager.Instance.StopMusic();
      // Starts at zero alpha so the tint rises to 0.6 over a quarter second.
      faderPanel.color = new Color(0.375f, 0.0f, 0.0f, 0.0f);
      faderPanel.DOFade(0.6f, 0.25f);
      CallOpen();
    }

    public override void OnCompleteOpen()
    {
      base.OnCompleteOpen();
      SFXManager.Instance.PlaySound("DeathTone");
    }

    public void CallRestartRoom()
    {
      CallClose();
      SFXManager.Instance.PlaySound("Confirm");
      EnvironmentController.Instance.RestartRoom();
    }

    public void CallRestartDay()
    {
      SFXManager.Instance.PlaySound("Confirm");
      // Input is blocked and the panel fades out while the tint turns opaque black over one
      // second; the load runs only when that tween completes.
      mCanvasGroup.blocksRaycasts = false;
      mCanvasGroup.DOFade(0.0f, 1f);
      faderPanel.DOColor(new Color(0.0f, 0.0f, 0.0f, 1f), 1f).OnComplete(() => UIController.instance.LoadKG1());
    }

    public void CallQuit()
    {
      SFXManager.Instance.PlaySound("Confirm");
      mCanvasGroup.blocksRaycasts = false;
      mCanvasGroup.DOFade(0.0f, 1f);
      faderPanel.DOColor(new Color(0.0f, 0.0f, 0.0f, 1f), 1f).OnComplete(() => UnityEngine.SceneManagement.SceneManager.LoadScene("TitleScreenKG1"));
    }
  }
}
