/*
 * Drives the three-slot save selection screen. Choosing a slot either fades out and loads the game
 * scenes or, in erase mode, hands the slot to the confirmation panel. Erase mode is shown by red
 * slot titles and is left either by choosing a slot or by going back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using DG.Tweening;

namespace KG2
{
	public class FileSelectPanel : PanelBehavior
	{
		bool mErasing;
		public PanelBehavior titlePanel;
		public AreYouSurePanel areYouSurePanel;

		public UnityEngine.UI.Image faderFg;

		public UIFile[] fileButtons;
		public Text[] fileTitles;

		public Selectable eraseButton;

		public void SelectFile(int x)
		{
			// Stored in both branches, so the confirmation panel and the loaded scenes see the
			// same chosen slot.
			PlayerPrefs.SetInt("ActiveFile", x);

			GetComponent<CanvasGroup>().interactable = false;
			AudioController.instance.PlaySound("Confirm");

			if (!mErasing)
			{
				faderFg.DOFade(1, 1).OnComplete(() =>
					{
						// LoadScene replaces every open scene with MasterScene, and the bedroom
						// scene is then streamed in on top of it.
						SceneManager.LoadScene("MasterScene");
						SceneManager.LoadSceneAsync("BedroomTime", LoadSceneMode.Additive);
					});
			}
			else
			{
				CancelErasing();

				areYouSurePanel.UpdateWarningText(x);
				CallClose(areYouSurePanel);
			}
		}

		public void SetErasing()
		{
			mErasing = true;
			EventSystem.current.SetSelectedGameObject(firstSelected);
			eraseButton.interactable = false;

			for (int i = 0; i < 3; i++)
			{
				fileTitles[i].DOColor(Color.red, 0.25f);
			}
		}

		public void CancelErasing()
		{
			mErasing = false;
			EventSystem.current.SetSelectedGameObject(firstSelected);
			eraseButton.interactable = true;

			for (int i = 0; i < 3; i++)
			{
				fileTitles[i].DOColor(Color.yellow, 0.25f);
			}
		}

		/// <summary>
		/// While erasing, the first back press only leaves erase mode; a second press returns to
		/// the title panel.
		/// </summary>
		public void CallBack()
		{
			if (mErasing)
			{
				CancelErasing();
			}
			else
			{
				CallClose(titlePanel);
			}
		}

		public override void OnStartOpen()
		{
			base.OnStartOpen();

			eraseButton.interactable = true;

			for (int i = 0; i < 3; i++)
			{
				fileButtons[i].LoadSaveFile(i);
			}
		}
	}
}
