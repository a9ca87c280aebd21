/*
 * One cell of the hint grid. It stays locked with "???" text until InitializeHint fills it, and
 * selecting it shows its text in the hints panel and clears its new flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace KG1
{
  public class HintButtonBehavior : MonoBehaviour
  {
    public Image icon;
    public Text numberText;
    public Text newText;
    public Text lockedText;
    public Image color;
    public HintsPanelBehavior hintsPanel;
    private string hintText = "???";
    public string MonstermonName;

    public void InitializeHint(string s, bool isNew, Sprite face, Color c, int number)
    {
      lockedText.enabled = false;
      icon.enabled = true;
      icon.sprite = face;
      numberText.enabled = true;
      numberText.text = number.ToString();
      hintText = s;
      color.color = c;
      newText.enabled = isNew;
    }

    public void SelectHint()
    {
      SFXManager.Instance.PlaySound("DialoguePop");
      hintsPanel.UpdateHintText(hintText);
      // The sibling index is used as the hint index, so grid order must match the hint and save
      // arrays.
      EnvironmentController.Instance.saveFile.newHints[transform.GetSiblingIndex()] = false;
      newText.enabled = false;
    }
  }
}
