/*
 * Shows the confirmation before a save slot is erased. The texts come from an XML asset, and the
 * slot index comes from the "ActiveFile" preference that FileSelectPanel.SelectFile writes. Yes
 * erases that slot through SaveLoadFile. Both buttons return to the file-select panel, which
 * reloads its slot buttons each time it opens.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;

namespace KG1
{
  public class AreYouSurePanel : PanelBehavior
  {
    public TextAsset areYouSureXML;
    public FileSelectPanel fileSelectPanel;
    public Text noText;
    public Text yesText;
    public Text warningText;
    private int mActiveFile;

    public override void LoadData()
    {
      AreYouSureData areYouSureData = new AreYouSureData();
      AreYouSureData data = areYouSureData.LoadAreYouSureData(areYouSureXML);
      // Run on every open (OnStartOpen), so this index and the warning text follow the file chosen last.
      mActiveFile = PlayerPrefs.GetInt("ActiveFile");
      // The stored index is zero-based and the "#" in the XML shows it one-based, so slot 0 reads
      // as file 1.
      data.WarningText = data.WarningText.Replace("#", (mActiveFile + 1).ToString());
      warningText.text = data.WarningText;
      noText.text = data.NoText;
      yesText.text = data.YesText;
    }

    public override void OnStartOpen() => LoadData();

    public void CallBack()
    {
      CallClose(fileSelectPanel);
    }

    public void CallErase()
    {
      SaveLoadFile.EraseKG1Data(mActiveFile);
      CallBack();
    }

    public class AreYouSureData
    {
      public string WarningText;
      public string NoText;
      public string YesText;

      /// <summary>
      /// Ignores the instance it is called on and returns a new object read from the asset;
      /// XmlSerializer maps the public fields to elements of the same names.
      /// </summary>
      public AreYouSureData LoadAreYouSureData(TextAsset ta)
      {
        XmlSerializer xmlSerializer = new XmlSerializer(typeof (AreYouSureData));
        StringReader stringReader = new StringReader(ta.text);
        AreYouSureData areYouSureData = (AreYouSureData) xmlSerializer.Deserialize((TextReader) stringReader);
        stringReader.Close();
        return areYouSureData;
      }
    }
  }
}
