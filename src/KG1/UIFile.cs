/*
 * Summary card for one save slot. LoadSaveFile reads the slot and either shows the empty card or
 * fills the used card with the day, the Monstermon count, item icons and an ending face. The three
 * queries read the loaded data.
 */
using UnityEngine;
using UnityEngine.UI;

namespace KG1
{
  public class UIFile : MonoBehaviour
  {
    public Text mondayText;
    public Text monstermonText;
    public Image keyMold;
    public Image flower;
    public Image lunchPass;
    public Image phone;
    public Image key;
    public Image note;
    public Image billyFace;
    public Sprite nuggetFace;
    public GameObject emptyFile;
    public GameObject usedFile;
    private SaveData mData;

    public void LoadSaveFile(int x)
    {
      // The result of LoadSave replaces the object built for this call.
      mData = new SaveData(x);
      mData = mData.LoadSave(x);
      if (!mData.newFile)
      {
        emptyFile.SetActive(false);
        usedFile.SetActive(true);
        mondayText.text = "Monday #" + mData.Day.ToString();
        monstermonText.text = mData.TotalMonstermon().ToString() + "/25";
        // Unlocked items are turned white; locked ones keep their scene tint.
        if (mData.UnlockedKeyMold)
          keyMold.color = Color.white;
        if (mData.UnlockedFlower)
          flower.color = Color.white;
        if (mData.UnlockedLunchPass)
          lunchPass.color = Color.white;
        if (mData.UnlockedPhone)
          phone.color = Color.white;
        if (mData.UnlockedNote)
          note.color = Color.white;
        if (mData.UnlockedKey)
          key.color = Color.white;
        if (mData.BeatTheGame)
          billyFace.enabled = true;
        // Billy's face appears only after beating the game, and ending the world swaps it for
        // Nugget's; the early return skips that swap.
        if (!mData.EndedTheWorld)
          return;
        billyFace.sprite = nuggetFace;
      }
      else
        EraseData();
    }

    public void EraseData()
    {
      emptyFile.SetActive(true);
      usedFile.SetActive(false);
      mData = new SaveData();
    }

    public bool IsNewFile() => mData.newFile;

    public bool BeatTheGame() => mData.BeatTheGame;

    public bool EndedTheWorld() => mData.EndedTheWorld;
  }
}
