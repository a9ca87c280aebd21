/*
 * Checks that both games' save data survives a write and a read by slot. It also checks that
 * opening the second game's title turns preference saves into slot files only once.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests {
	[Fact]
	public void Kg2SaveRoundTripsThroughFileAndPreference() {
		Harness.FreshData();
		Host.Reset();
		var save = new KG2.SaveData(2);
		save.Monstermon[7] = true;
		save.deck[0] = 7;
		save.SaveGame();
		KG2.SaveData loaded = new KG2.SaveData().LoadSave(2);
		Assert.True(loaded.Monstermon[7]);
		Assert.Equal(7, loaded.deck[0]);
		Assert.Equal(2, loaded.SaveSlot);
		// A second-game save goes both to a slot file and to the SaveFile preference as JSON.
		Assert.True(File.Exists(Path.Combine(Harness.DataPath, "SteamCloud_KG2_2.sav")));
		Assert.Equal(7, JsonUtility.FromJson<KG2.SaveData>(PlayerPrefs.GetString("SaveFile2")).deck[0]);
		// A slot never saved loads with its own slot number and a deck entry of -1.
		KG2.SaveData blank = new KG2.SaveData().LoadSave(0);
		Assert.Equal(0, blank.SaveSlot);
		Assert.Equal(-1, blank.deck[0]);
	}

	[Fact]
	public void Kg1SaveRoundTripsThroughFile() {
		Harness.FreshData();
		Host.Reset();
		var save = new KG1.SaveData(1);
		save.Day = 3;
		save.UnlockedPhone = true;
		save.SaveGame();
		KG1.SaveData loaded = new KG1.SaveData().LoadSave(1);
		Assert.Equal(3, loaded.Day);
		Assert.True(loaded.UnlockedPhone);
		Assert.True(File.Exists(Path.Combine(Harness.DataPath, "SteamCloud_KG1_1.sav")));
		// Loading a slot that has no file still reports that slot's number.
		Assert.Equal(2, new KG1.SaveData().LoadSave(2).SaveSlot);
	}

	/// <summary>
	/// Starting the second game's title scene runs the converter.
	/// </summary>
	static void RunConverter() { Harness.Begin("TitleScreenKG2", true); }

	[Fact]
	public void Kg2ConverterWritesSlotFilesFromPreferencesOnce() {
		Harness.FreshData();
		Host.Reset();
		var old = new KG2.SaveData(1);
		old.Day = 4;
		PlayerPrefs.SetString("SaveFile1", JsonUtility.ToJson(old));
		RunConverter();
		Assert.Equal(4, SaveLoadFile.LoadKG2(1).Day);
		// Slot 1 takes day 4 from the preference, while slots 0 and 2 get new files.
		Assert.Equal(1, SaveLoadFile.LoadKG2(0).Day);
		Assert.True(File.Exists(SaveLoadFile.GenerateFilePathKG2(2)));

		old.Day = 6;
		PlayerPrefs.SetString("SaveFile1", JsonUtility.ToJson(old));
		RunConverter();
		// The second run leaves slot 1 at day 4 even though the preference now says 6.
		Assert.Equal(4, SaveLoadFile.LoadKG2(1).Day);
	}
}
