/*
 * Hint catalogue and the panel that shows it. Start collects the grid buttons, builds per-NPC
 * colours and faces, then reads the hint list from XML and fills each button whose hint the save
 * marks as unlocked. UnlockHint and its variants update a button, show the unlock notice and set
 * the save's unlocked and new flags.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Xml.Serialization;

namespace KG1
{
  public class Hint
  {
    public string NPC;
    public int Number;
    public string Description;
  }

  public class HintList
  {
    public Hint[] Hints;
  }

  public class HintsPanelBehavior : PanelBehavior
  {
    private HintList mHints;
    public TextAsset hintDataXML;
    public Text hintText;
    public Transform hintGrid;
    private HintButtonBehavior[] hintButtons;
    /// <summary>
    /// Keyed by the NPC names used in the XML; a hint whose NPC is missing here throws when it is
    /// looked up.
    /// </summary>
    private Dictionary<string, Color> colors = new Dictionary<string, Color>();
    private Dictionary<string, Sprite> faces = new Dictionary<string, Sprite>();
    public Sprite[] facesArray;

    private void Start()
    {
      hintButtons = hintGrid.GetComponentsInChildren<HintButtonBehavior>();
      float a = 0.35f;
      // The General and Monstermon entries are fully transparent, so those hints get no tint.
      colors.Add("General", new Color(0.0f, 0.0f, 0.0f, 0.0f));
      colors.Add("Cindy", new Color(1f, 0.8f, 1f, a));
      colors.Add("Jerome", new Color(1f, 0.9f, 1f, a));
      colors.Add("Teacher", new Color(0.9f, 0.6f, 1f, a));
      colors.Add("Buggs", new Color(0.69f, 0.65f, 0.55f, a));
      colors.Add("Nugget", new Color(1f, 0.6f, 0.47f, a));
      colors.Add("Monty", new Color(0.63f, 1f, 0.74f, a));
      colors.Add("Lily", new Color(0.7f, 1f, 1f, a));
      colors.Add("Monstermon", new Color(0.0f, 0.0f, 0.0f, 0.0f));
      // facesArray needs at least nine sprites, in this order.
      faces.Add("General", facesArray[0]);
      faces.Add("Cindy", facesArray[1]);
      faces.Add("Jerome", facesArray[2]);
      faces.Add("Teacher", facesArray[3]);
      faces.Add("Buggs", facesArray[4]);
      faces.Add("Nugget", facesArray[5]);
      faces.Add("Monty", facesArray[6]);
      faces.Add("Lily", facesArray[7]);
      faces.Add("Monstermon", facesArray[8]);
      InitializeHintData();
    }

    public void InitializeHintData()
    {
      XmlSerializer xmlSerializer = new XmlSerializer(typeof(HintList));
      StringReader stringReader = new StringReader(hintDataXML.text);
      mHints = (HintList) xmlSerializer.Deserialize(stringReader);
      stringReader.Close();
      // Walks a fixed 75 entries, so the XML list, the save's hint arrays and the grid each need
      // at least that many; locked hints keep the button's default "???".
      for (int i = 0; i < 75; ++i)
      {
        if (EnvironmentController.Instance.saveFile.hints[i])
        {
          if (i < 48 && i > 72)
            hintButtons[i].InitializeHint(mHints.Hints[i].Description, EnvironmentController.Instance.saveFile.newHints[i], faces[mHints.Hints[i].NPC], colors[mHints.Hints[i].NPC], mHints.Hints[i].Number);
          else if (EnvironmentController.Instance.saveFile.BeatTheGame && EnvironmentController.Instance.saveFile.Monstermon.Contains(hintButtons[i].MonstermonName))
            hintButtons[i].InitializeHint("(Unlocked) " + mHints.Hints[i].Description, EnvironmentController.Instance.saveFile.newHints[i], faces[mHints.Hints[i].NPC], colors[mHints.Hints[i].NPC], mHints.Hints[i].Number);
          else
            hintButtons[i].InitializeHint(mHints.Hints[i].Description, EnvironmentController.Instance.saveFile.newHints[i], faces[mHints.Hints[i].NPC], colors[mHints.Hints[i].NPC], mHints.Hints[i].Number);
        }
      }
    }

    public void UnlockHint(int i)
    {
      // Hints that are already unlocked are left alone, so the notice and the new flag appear only
      // once.
      if (EnvironmentController.Instance.saveFile.hints[i])
        return;
      hintButtons[i].InitializeHint(mHints.Hints[i].Description, true, faces[mHints.Hints[i].NPC], colors[mHints.Hints[i].NPC], mHints.Hints[i].Number);
      StartCoroutine(FindObjectOfType<UIController>().ShowUnlockHint());
      EnvironmentController.Instance.saveFile.hints[i] = true;
      EnvironmentController.Instance.saveFile.newHints[i] = true;
    }

    public void UnlockHint(string npc, int u)
    {
      // Only the first hint that matches both NPC and number is unlocked; if nothing matches,
      // nothing happens.
      for (int i = 0; i < mHints.Hints.Length; ++i)
      {
        if (mHints.Hints[i].NPC == npc && mHints.Hints[i].Number == u)
        {
          UnlockHint(i);
          break;
        }
      }
    }

    public void UnlockAllHintsForNPC(string n)
    {
      for (int i = 0; i < 75; ++i)
      {
        if (mHints.Hints[i].NPC == n)
          UnlockHint(i);
      }
    }

    public void UpdateHintText(string x) => hintText.text = x;
  }
}
