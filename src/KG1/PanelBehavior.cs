/*
 * Base class for animated UI panels. CallOpen and CallClose only set the Animator's Open bool. The
 * OnStart and OnComplete hooks handle interactivity, focus and a one-time LoadData. After closing,
 * they open a queued panel and deactivate this one, and CallClose(p) is how panels hand off to
 * each other.
 */
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;

namespace KG1
{
  [RequireComponent(typeof (Animator))]
  [RequireComponent(typeof (CanvasGroup))]
  public class PanelBehavior : MonoBehaviour
  {
    protected CanvasGroup mCanvasGroup;
    private Animator mAnimator;
    private bool mDataLoaded;
    public GameObject firstSelected;
    protected PanelBehavior pNextPanel;
    protected Player mInput;

    private void Start() => mInput = ReInput.players.GetPlayer(0);

    private void Update()
    {
      if (!mCanvasGroup.interactable)
        return;
      // When nothing is selected, as after the mouse leaves a button, pressing up or down puts
      // focus back on firstSelected.
      if (!EventSystem.current.currentSelectedGameObject && (double) mInput.GetAxisRaw("Vertical") != 0.0)
        EventSystem.current.SetSelectedGameObject(firstSelected);
    }

    public virtual void OnStartOpen()
    {
      if (mDataLoaded)
        return;
      LoadData();
      mDataLoaded = true;
    }

    public virtual void LoadData()
    {
    }

    public virtual void OnCompleteOpen()
    {
      mCanvasGroup.interactable = true;
      EventSystem.current.SetSelectedGameObject(firstSelected);
    }

    public virtual void OnStartClose() => mCanvasGroup.interactable = false;

    public virtual void OnCompleteClose()
    {
      if ((bool) pNextPanel)
      {
        pNextPanel.CallOpen();
        pNextPanel = null;
      }
      gameObject.SetActive(false);
    }

    public void OnEnable()
    {
      mCanvasGroup = GetComponent<CanvasGroup>();
      mAnimator = GetComponent<Animator>();
      mInput = ReInput.players.GetPlayer(0);
    }

    public void CallOpen() => mAnimator.SetBool("Open", true);

    public void CallClose() => mAnimator.SetBool("Open", false);

    public void CallClose(PanelBehavior p)
    {
      pNextPanel = p;
      // Activated now so that its OnEnable caches its components before the queued CallOpen
      // reaches it.
      p.gameObject.SetActive(true);
      CallClose();
    }
  }
}
