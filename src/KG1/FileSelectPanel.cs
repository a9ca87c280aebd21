/*
 * Title-menu slot picker with a normal mode and an erase mode. Picking a slot stores its index in
 * the "ActiveFile" preference. In normal mode it then fades to black and loads the Kindergarten
 * scene; in erase mode it leaves erase mode and hands over to the confirmation panel. Back leaves
 * erase mode first and closes to the title only on a second press.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace KG1
{
  public class FileSelectPanel : PanelBehavior
  {
    private bool mErasing;
    public PanelBehavior titlePanel;
    public PanelBehavior areYouSurePanel;
    public Image faderFg;
    public UIFile[] fileButtons;
    public Text[] fileTitles;
    public Image border;
    public Selectable eraseButton;

    public void SelectFile(int x)
    {
      PlayerPrefs.SetInt("ActiveFile", x);
      GetComponent<CanvasGroup>().interactable = false;
      SFXManager.Instance.PlaySound("Confirm");
      if (!mErasing)
      {
        faderFg.DOFade(1f, 1f).OnComplete(() => UnityEngine.SceneManagement.SceneManager.LoadScene("Kindergarten"));
      }
      else
      {
        CancelErasing();
        CallClose(areYouSurePanel);
      }
    }

    public void SetErasing()
    {
      mErasing = true;
      UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(firstSelected);
      eraseButton.interactable = false;
      // Assumes at least three titles; red marks erase mode and CancelErasing restores yellow.
      for (int index = 0; index < 3; ++index)
        fileTitles[index].DOColor(Color.red, 0.25f);
    }

    public void CancelErasing()
    {
      mErasing = false;
      UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(firstSelected);
      eraseButton.interactable = true;
      for (int index = 0; index < 3; ++index)
        fileTitles[index].DOColor(Color.yellow, 0.25f);
    }

    public void CallBack()
    {
      if (mErasing)
        CancelErasing();
      else
        CallClose(titlePanel);
    }

    public override void OnStartOpen()
    {
      base.OnStartOpen();
      // Runs on every open, so the slot summaries show erasures made since the last open.
      for (int index = 0; index < 3; ++index)
        fileButtons[index].LoadSaveFile(index);
    }
  }
}
