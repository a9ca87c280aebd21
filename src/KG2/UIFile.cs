using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;
using Rewired;

namespace KG2 {
	/// <summary>
	/// Save-slot card. It loads a slot and shows progress counts, unlocked items and completion
	/// highlights.
	/// </summary>
	public class UIFile : MonoBehaviour {

		#region variables
		public Text tuesdayText, monstermonText, hairstyleText;
		public Image toolbelt, pin, aplus, plushie, laser, chemical, bomb, remote;
		public GameObject emptyFile, usedFile;
		//nugget and billy behind the desk
		public Image lilyFace, billyFace, monstermonSprite;
		//nugget face sprite
		public Sprite nuggetFace;
		//shine objects
		public GameObject shine, mmShine;
		//private variable for holding save data
		private SaveData mData;
		#endregion

		//called to load into values for a save slot
		public void LoadSaveFile(int x){
			//create new instance of savedata
			mData = new SaveData();
			
			//load save data
			mData = mData.LoadSave(x);
			//if savedata exists
			if(!mData.newFile){
				//turn on oncompletes if any are activated
				if(mData.TotalOutfits() == 30){
					hairstyleText.color = Color.yellow;
					hairstyleText.GetComponent<Outline>().enabled = true;
					shine.SetActive(true);
				}
				if(mData.TotalMonstermon() == 50){
					monstermonText.color = Color.yellow;
					monstermonText.GetComponent<Outline>().enabled = true;
					// mmShine may be unassigned on some cards, so it is checked before use.
					if(mmShine){
						mmShine.SetActive(true);
					}
				}

				emptyFile.SetActive(false);
				usedFile.SetActive(true);
				//load values
				tuesdayText.text = "Tuesday #" + mData.Day;
				monstermonText.text = mData.TotalMonstermon() + "/50";
				hairstyleText.text = mData.TotalOutfits() + "/30";
				// Item icons stay in their default tint unless unlocked.
				if(mData.UnlockedToolBelt){
					toolbelt.color = Color.white;
				}
				if(mData.UnlockedPin){
					pin.color = Color.white;
				}
				if(mData.UnlockedAPlus){
					aplus.color = Color.white;
				}
				if(mData.UnlockedPlushie){
					plushie.color = Color.white;
				}
				if(mData.UnlockedLaser){
					laser.color = Color.white;
				}
				if(mData.UnlockedChemical){
					chemical.color = Color.white;
				}
				if(mData.UnlockedBomb){
					bomb.color = Color.white;
				}
				if(mData.UnlockedRemote){
					remote.color = Color.white;
				}

				if(mData.BeatTheGame){
					lilyFace.enabled = true;
					billyFace.enabled = true;
				}

				if(mData.EndedTheWorld){
					monstermonSprite.sprite = nuggetFace;
				}
			}
			else{
				//file is new
				EraseData();
			}
		}



		/// <summary>
		/// Swaps the card to the empty view and resets mData to a blank new file, so IsNewFile
		/// returns true afterwards.
		/// </summary>
		public void EraseData(){
			//activate empty
			emptyFile.SetActive(true);
			usedFile.SetActive(false);
			mData = new SaveData();
		}

		public bool IsNewFile(){
			return mData.newFile;
		}
		public bool BeatTheGame(){
			return mData.BeatTheGame;
		}
		public bool EndedTheWorld(){
			return mData.EndedTheWorld;
		}
	}
}
