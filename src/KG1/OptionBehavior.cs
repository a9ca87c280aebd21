/*
 * Hover and selection glue for one option-menu entry: hovering selects it through the EventSystem
 * only while the player is in the option state, and leaving or deselecting clears that.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace KG1
{
  public class OptionBehavior : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IDeselectHandler, IPointerExitHandler
  {
    public RectTransform rectTransform;
    public Text optionText;
    public Image itemIcon;
    public Image actionIcon;
    public Selectable selectable;
    private LayoutElement mlayoutElement;
    private Image mColor;

    private void Start()
    {
      mlayoutElement = GetComponent<LayoutElement>();
      mColor = GetComponent<Image>();
    }

    /// <summary>
    /// Hidden options also drop out of the layout, so the rest close ranks; this needs Start to
    /// have cached the LayoutElement.
    /// </summary>
    public void SetSelectable(bool x)
    {
      selectable.interactable = x;
      mlayoutElement.ignoreLayout = !x;
    }

    public void SetColor(Color x)
    {
      if (x == Color.black)
        mColor.color = Color.cyan;
      else
        mColor.color = x + new Color(0.5f, 0.5f, 0.5f);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
      if (EventSystem.current.alreadySelecting || EventSystem.current.currentSelectedGameObject == gameObject || PlayerController.instance.GetPlayerState() != PlayerState.OptionState)
        return;
      EventSystem.current.SetSelectedGameObject(gameObject);
      selectable.OnSelect(null);
      GetComponent<Animator>().SetTrigger("Highlighted");
    }

    public void OnDeselect(BaseEventData eventData) => selectable.OnPointerExit(null);

    public void OnPointerExit(PointerEventData eventData)
    {
      if (EventSystem.current.currentSelectedGameObject != gameObject)
        return;
      EventSystem.current.SetSelectedGameObject(null);
    }
  }
}
