/*
 * Makes pointer hover act like navigation focus on a button: entering selects it, leaving
 * deselects it, and losing selection clears its hover highlight.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace KG2
{
    public class SelectableButtonBehavior : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IDeselectHandler, IPointerExitHandler
    {
        public void OnPointerEnter(PointerEventData eventData)
        {
            // alreadySelecting is checked because EventSystem rejects SetSelectedGameObject while
            // another selection change is running; the second check skips reselecting the current
            // object.
            if (!EventSystem.current.alreadySelecting && EventSystem.current.currentSelectedGameObject != gameObject)
                EventSystem.current.SetSelectedGameObject(gameObject);
        }

        //when clicking away from button unfocus it
        public void OnDeselect(BaseEventData eventData)
        {
            // Sends the Selectable a pointer exit so its hover highlight is dropped when focus
            // moves elsewhere.
            GetComponent<Selectable>().OnPointerExit((PointerEventData)null);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Clears the selection only if this button still holds it, so leaving a button does
            // not take focus from another one.
            if (EventSystem.current.currentSelectedGameObject == gameObject)
                EventSystem.current.SetSelectedGameObject((GameObject)null);
        }

        public void PlayPop()
        {
            AudioController.instance.PlaySound("DialoguePop");
        }
    }
}
