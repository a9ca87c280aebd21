/*
 * Represents one mission entry on the mission map. It stays dimmed until SetButtonEnabled
 * brightens its faces, sets its title and description, and marks it active. The unlocked-item icon
 * is brightened only if the save file records that mission's item. Pointer hover moves the
 * EventSystem selection onto the button and pointer exit clears it, so mouse and keyboard
 * selection stay in step.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace KG2
{
	public class MissionButton : MonoBehaviour, IPointerEnterHandler, IDeselectHandler, IPointerExitHandler
	{
		public Text title;
		public Image face1, face2;

		public Image[] arrows;

		public Item itemToUnlock;

		public Image unlockedItem;

		bool isActive;

		private string mDescription;

		public void SetButtonEnabled(string t, string description)
		{
			face1.color = Color.white;

			// face2 is optional; only face1 is required.
			if (face2)
			{
				face2.color = Color.white;	
			}
			title.text = t;
			mDescription = description;

			isActive = true;

			if (CheckItemUnlock())
			{
				unlockedItem.color = Color.white;
			}
		}

		/// <summary>
		/// Maps the mission's item to its save-file flag. Any item not listed, Item.Deck included,
		/// reports false.
		/// </summary>
		bool CheckItemUnlock()
		{
			switch (itemToUnlock)
			{
			case Item.APlus:
				return EnvironmentController.Instance.saveFile.UnlockedAPlus;
			
			case Item.ToolBelt:
				return EnvironmentController.Instance.saveFile.UnlockedToolBelt;
			
			case Item.ApplesoftPin:
				return EnvironmentController.Instance.saveFile.UnlockedPin;
			
			case Item.LaserCutter:
				return EnvironmentController.Instance.saveFile.UnlockedLaser;
			
			case Item.MonstermonPlushie:
				return EnvironmentController.Instance.saveFile.UnlockedPlushie;
			
			case Item.Chemical:
				return EnvironmentController.Instance.saveFile.UnlockedChemical;
			
			case Item.UltraBomb:
				return EnvironmentController.Instance.saveFile.UnlockedBomb;
			
			case Item.PennyController:
				return EnvironmentController.Instance.saveFile.UnlockedRemote;
			
			default:
				return false;
			}

		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			// Skips the call while the EventSystem is already changing selection, because
			// selecting during a selection change is rejected.
			if (!EventSystem.current.alreadySelecting)
			{
				if (EventSystem.current.currentSelectedGameObject != gameObject)
				{
					EventSystem.current.SetSelectedGameObject(gameObject);
				}
			}
		}

		public void OnDeselect(BaseEventData eventData)
		{
            // When keyboard or gamepad selection leaves, the Selectable is told the pointer has
            // exited so its hover highlight is dropped too.
            GetComponent<Selectable>().OnPointerExit(null);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			// Clears the selection only if it still belongs to this button, so a selection that
			// has already moved elsewhere is left alone.
			if (EventSystem.current.currentSelectedGameObject == gameObject)
			{
				EventSystem.current.SetSelectedGameObject(null);
			}
		}

		public void PlayPop()
		{
			AudioController.instance.PlaySound("DialoguePop");
		}

        public string GetDescription()
        {
            return mDescription;
        }

        public void ShowAllArrows()
        {
            foreach (Image arrow in arrows)
            {
                arrow.enabled = true;
            }
        }

        public void HideArrows()
        {
            foreach (Image arrow in arrows)
            {
                arrow.enabled = false;
            }
        }

        public bool IsActive()
        {
            return isActive;
        }
	}
}
