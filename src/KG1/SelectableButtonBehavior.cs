/*
 * Makes a button follow the mouse through EventSystem selection. Entering selects it, and leaving
 * while it is selected clears the selection. Deselecting sends the Selectable a pointer exit so
 * its hover look ends. PlayPop plays the dialogue pop sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace KG1
{
  public class SelectableButtonBehavior : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IDeselectHandler, IPointerExitHandler
  {
    public void OnPointerEnter(PointerEventData eventData)
    {
      if (EventSystem.current.alreadySelecting || EventSystem.current.currentSelectedGameObject == gameObject)
        return;
      EventSystem.current.SetSelectedGameObject(gameObject);
    }

    public void OnDeselect(BaseEventData eventData) => GetComponent<Selectable>().OnPointerExit(null);

    public void OnPointerExit(PointerEventData eventData)
    {
      if (EventSystem.current.currentSelectedGameObject != gameObject)
        return;
      EventSystem.current.SetSelectedGameObject(null);
    }

    public void PlayPop() => SFXManager.Instance.PlaySound("DialoguePop");
  }
}
