/*
 * Confirmation panel for erasing a file: SetFile stores the slot and fills in the message, and
 * both buttons close it and reopen the file-select panel.
 */
using UnityEngine.UI;

namespace KG1
{
  public class DeleteConfirmationPanel : PanelBehavior
  {
    public PanelBehavior fileSelect;
    private int mSelectedFile;
    public Text messageText;

    public void SetFile(int x)
    {
      mSelectedFile = x;
      messageText.text = "Are you sure you want to erase the contents of File " + x.ToString() + "? You will lose all unlocked special items, Monstermon cards, and money in your piggy bank.";
    }

    public void CallNo() => CallClose(fileSelect);

    public void CallYes() => CallClose(fileSelect);
  }
}
