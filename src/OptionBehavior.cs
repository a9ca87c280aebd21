/*
 * Links a menu option to the EventSystem so that hovering selects it and pointer exit clears the
 * selection. Losing selection calls the Selectable's pointer-exit handler to drop its hover look.
 * The option can also be made non-interactive and taken out of layout.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class OptionBehavior : MonoBehaviour, IPointerEnterHandler, IDeselectHandler, IPointerExitHandler
{
    public RectTransform rectTransform;
    public Text optionText;
    public Image itemIcon;
    public Image actionIcon;
    public Selectable selectable;

    LayoutElement mlayoutElement;
    Image mColor;

    void Start()
    {
        // SetSelectable and SetColor depend on these cached components, so they must not run
        // before Start.
        mlayoutElement = GetComponent<LayoutElement>();
        mColor = GetComponent<Image>();
    }

    public void SetSelectable(bool x)
    {
        selectable.interactable = x;
        // A non-interactable option is also ignored by the layout group, so the remaining options
        // close the gap.
        mlayoutElement.ignoreLayout = !x;
    }

    public void SetColor(Color x)
    {
        // The three-argument Color has alpha 1, so every channel rises by 0.25 and alpha rises by
        // 1. For example, (0.5, 0.2, 0.2, 1) becomes (0.75, 0.45, 0.45, 2).
        mColor.color = x + new Color(0.25f, 0.25f, 0.25f);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Skips the call while another selection change is in progress, and skips it when this
        // option is already selected.
        if(EventSystem.current.alreadySelecting == false && EventSystem.current.currentSelectedGameObject != gameObject)
            EventSystem.current.SetSelectedGameObject(gameObject);
    }

    public void OnDeselect(BaseEventData eventData)
    {
        selectable.OnPointerExit(null);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Clears the selection only if this option still holds it, so a selection already moved
        // elsewhere is left alone.
        if (EventSystem.current.currentSelectedGameObject == gameObject)
            EventSystem.current.SetSelectedGameObject(null);
    }
}
