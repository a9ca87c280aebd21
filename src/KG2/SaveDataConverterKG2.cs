/*
 * Migrates saves from PlayerPrefs to files once: only when none of the slot files 0, 1 and 2 exist
 * does Start walk the three slots, deserialize each "SaveFile" JSON string into a SaveData and
 * write it with SaveLoadFile.SaveKG2.
 */
using System.Text;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using System.Security.Cryptography;
//Converts save data stored in player prefs to save files.


namespace KG2 {
	public class SaveDataConverterKG2 : MonoBehaviour {
		private SaveData sd = new SaveData();

		// Use this for initialization
		void Start () {
            if (!File.Exists(SaveLoadFile.GenerateFilePathKG2(0))
                && !File.Exists(SaveLoadFile.GenerateFilePathKG2(1))
                && !File.Exists(SaveLoadFile.GenerateFilePathKG2(2))) {
                Debug.Log("Converting Saves");
                for (int i = 0; i < 3; ++i) {
                    // The "Empty" default marks a slot with no PlayerPrefs data; such a slot gets
                    // a blank SaveData(i) written, so all three files exist afterwards.
                    string result = PlayerPrefs.GetString("SaveFile" + i, "Empty");
                    print(result);
                    if (result != "Empty") {
                        //convert to save data instance
                        sd = JsonUtility.FromJson<SaveData>(result);
                        SaveLoadFile.SaveKG2(sd, i);
                    }
                    else {
                        sd = new SaveData(i);
                        SaveLoadFile.SaveKG2(sd, i);
                    }
                }
            }
            else {
                Debug.Log("not converting, data found in " + SaveLoadFile.GenerateFilePathKG1(1));
            }
        }
    }
}
