using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.IO;
using System.Xml.Serialization;
using DG.Tweening;
using Rewired;

//Controls behavior of Wardrobe Panel

namespace KG2 {
	/// <summary>
	/// Wardrobe screen with 30 hair and 30 outfit slots. Slot 28 shows a seasonal variant picked by
	/// the current month. Hair and outfit are shown here and only written to the save when the
	/// player applies them.
	/// </summary>
	public class WardrobePanel : PanelBehavior {
		#region variables
		//xml
		public TextAsset clothingInfoXML;
		public TextAsset wardrobePanelXML;
		//Panels to hold the selectable buttons
		public Transform selectableHairPanel, selectableOutfitPanel;
		//Scalable panels
		public RectTransform scalableHair, scalableOutfit;
		//Sprites so we can sort
		public Sprite[] HairStyles, Outfits, Arms;
		[HideInInspector]
		private int mCurrentHair, mCurrentOutfit;
		//Information for the hairstyles
		private ClothingInfoList clothingInfo;
		//mapped out buttons
		private Selectable[] mHairButtons, mOutfitButtons;
		//Text comp for the curent title
		public Text wardrobeTitle, applyText, hairDescription, outfitDescription;
		//test body sprites
		public Image hairSprite, bodySprite, arm1Sprite, arm2Sprite;

		//location panel
		public GameObject locationPanel;
		public Text locationText;
		//seasonal index
		int SeasonalIndex = 28;
		#endregion

		// Use this for initialization
		void Start () {
			//Load Data
			WardrobePanelData wpd = new WardrobePanelData();
			wpd = wpd.LoadData(wardrobePanelXML);
			wardrobeTitle.text = wpd.TitleText;
			applyText.text = wpd.ApplyText;
			//get current outfit
			mCurrentHair = EnvironmentController.Instance.saveFile.CurrentHairStyle;
			// Saved values above 29 have no button, so they fall back to slot 28, the seasonal
			// slot. Negative values are not clamped.
			if (mCurrentHair > 29){
				mCurrentHair = 28;
			}
			mCurrentOutfit = EnvironmentController.Instance.saveFile.CurrentOutfit;
			if (mCurrentOutfit > 29){
				mCurrentOutfit = 28;
			}
			//load clothing info
			clothingInfo = new ClothingInfoList();
			// The clothing info must load before AssignButtonFunctions, because the select
			// callbacks read it.
			clothingInfo = clothingInfo.LoadClothingData(clothingInfoXML);

			//assign selectable buttons
			mHairButtons = selectableHairPanel.GetComponentsInChildren<Selectable>();
			// Both panels need at least 30 Selectable children in order, since button index equals
			// clothing index.
			mOutfitButtons = selectableOutfitPanel.GetComponentsInChildren<Selectable>();


			//set seasonal index
			int month = System.DateTime.Now.Month;
			//spring
			if(month >= 3 && month <= 5){
				// Months 12 to 2 keep the default of 28, so winter uses the slot-28 sprites
				// unchanged. The spring, summer and fall sources are 32, 34 and 30.
				SeasonalIndex = 32;
			}
			//summer
			else if (month >= 6 && month <= 8){
				SeasonalIndex = 34;
			}
			//fall
			else if (month >= 9 && month <= 11){
				SeasonalIndex = 30;
			}
			//assign seasonal outfit/hair
			HairStyles[28] = HairStyles[SeasonalIndex];
			Outfits[28] = Outfits[SeasonalIndex];
			Arms[28] = Arms[SeasonalIndex];

			// Buttons must be built before SetHair and SetOutfit run, because those index the
			// button arrays.
			AssignButtonFunctions();
			SetHair(mCurrentHair);
			SetOutfit(mCurrentOutfit);
		}

		private void Update(){	
			// Pause closes the wardrobe without applying, so the choices are discarded.
			if (ReInput.players.GetPlayer(0).GetButtonDown("Pause")){
				FindObjectOfType<UIController>().HideBackgroundPanel();
				CallClose();
			}
		}

		//called to assign the right functions based on what is unlocked
		void  AssignButtonFunctions (){
			// Builds one Submit trigger per unlocked slot for each of hair and outfit, and greys
			// out locked slots. Triggers are added, not replaced, so a second call on the same
			// buttons would double the callbacks.
			SaveData sd = EnvironmentController.Instance.saveFile;
			//running the loop for every button
			for(int i = 0; i < 30; ++i){
				//so functions remember a proper index
				int x = i;
				//set sprite to whatever corresponding sprite
				mHairButtons[x].transform.Find("ButtonColor/ButtonBorder/BaseHead/Hair").GetComponent<Image>().sprite = HairStyles[x];
				mOutfitButtons[x].transform.Find("ButtonColor/ButtonBorder/BaseOutfit").GetComponent<Image>().sprite = Outfits[x];
				//if it is unlocked, allow it to be clicked
				if(sd.Outfits[x]){
					EventTrigger.Entry entry = new EventTrigger.Entry();
					entry.eventID = EventTriggerType.Submit;
					entry.callback.AddListener( (eventData) => { SetHair(x); } );
					mHairButtons[x].GetComponent<EventTrigger>().triggers.Add(entry);

					//turn on border based on current hair
					if(mCurrentHair == x){						
						mHairButtons[x].transform.Find("ButtonColor").GetComponent<Image>().color = new Color(0f, 1f, 0f, 0.5f);
					}
				}
				//if not, hide the hair but turn the background black
				else{
					mHairButtons[x].transform.Find("ButtonColor/ButtonBorder/BaseHead/Hair").GetComponent<Image>().color = Color.black;
					mHairButtons[x].transform.Find("ButtonColor/ButtonBorder/BaseHead").GetComponent<Image>().color = Color.black;
					mHairButtons[x].transform.Find("ButtonColor").GetComponent<Image>().color = new Color(0f,0f,0f,0.5f);
				}

				//if it is unlocked, allow it to be clicked
				if(sd.Outfits[x]){
					EventTrigger.Entry entry = new EventTrigger.Entry();
					entry.eventID = EventTriggerType.Submit;
					entry.callback.AddListener( (eventData) => { SetOutfit(x); } );
					mOutfitButtons[x].GetComponent<EventTrigger>().triggers.Add(entry);

					//turn on border based on current outfit
					if(mCurrentOutfit == x){						
						mOutfitButtons[x].transform.Find("ButtonColor").GetComponent<Image>().color = new Color(0f, 1f, 0f, 0.5f);
					}
				}
				//if not, hide the outfit but turn the background black
				else{
					mOutfitButtons[x].transform.Find("ButtonColor/ButtonBorder/BaseOutfit").GetComponent<Image>().color = Color.black;
					mOutfitButtons[x].transform.Find("ButtonColor").GetComponent<Image>().color = new Color(0f,0f,0f,0.5f);
				}
			}
			// Location hints on select are shown only after the game has been beaten.
			if(EnvironmentController.Instance.saveFile.BeatTheGame){
				AssignSelectFunctions();
			}
		}

		void AssignSelectFunctions(){
			locationPanel.SetActive(true);
			for(int i = 0; i < 30; ++i){
				//so functions remember a proper index
				int x = i;

				//Assign select functions for onselect
				EventTrigger.Entry selectEntry = new EventTrigger.Entry();
				selectEntry.eventID = EventTriggerType.Select;
				selectEntry.callback.AddListener( (eventData) => { SelectOutfit(x); } );
				mHairButtons[x].GetComponent<EventTrigger>().triggers.Add(selectEntry);
				// One entry is shared by both buttons, so selecting hair x or outfit x shows the
				// same location text.
				mOutfitButtons[x].GetComponent<EventTrigger>().triggers.Add(selectEntry);
			}
		}

		//called on select of outfit and hair options, sets locations panel text
		void SelectOutfit(int x){
			locationText.text = clothingInfo.GetOutfitLocation(x);
		}

		//called on submit of a hairstyle
		void SetHair(int x){			
			//removes border
			mHairButtons[mCurrentHair].transform.Find("ButtonColor").GetComponent<Image>().color = new Color(0f,0f,0f,0f);
			//sets border on new hair
			mHairButtons[x].transform.Find("ButtonColor").GetComponent<Image>().color = new Color(0f, 1f, 0f, 0.5f);
			//Plays Sound
			AudioController.instance.PlaySound("Confirm");
			//sets the current hairstyle
			mCurrentHair = x;
			hairDescription.text = clothingInfo.GetHairDescription(x);
			hairSprite.sprite = HairStyles[x];
			scalableHair.DOKill();
			scalableHair.localScale = Vector3.zero;
			scalableHair.DOScale(1f, 0.2f);
		}

		/// <summary>
		/// Mirrors SetHair: it moves the green border, plays the sound and pops the preview. Both
		/// arm images use the same sprite.
		/// </summary>
		void SetOutfit(int x){
			//removes border
			mOutfitButtons[mCurrentOutfit].transform.Find("ButtonColor").GetComponent<Image>().color = new Color(0f,0f,0f,0f);
			//sets border on new outfit
			mOutfitButtons[x].transform.Find("ButtonColor").GetComponent<Image>().color = new Color(0f,1f,0f,0.5f);
			//Plays Sound
			AudioController.instance.PlaySound("Confirm");
			mCurrentOutfit = x;
			outfitDescription.text = clothingInfo.GetOutfitDescription(x);
			bodySprite.sprite = Outfits[x];
			arm1Sprite.sprite = Arms[x];
			arm2Sprite.sprite = Arms[x];

			scalableOutfit.DOKill();
			scalableOutfit.localScale = Vector3.zero;
			scalableOutfit.DOScale(1f, 0.2f);
		}


		//called to close panel and apply chosen
		public void ApplyOutfit(){
			// The choices are stored on the save before SaveGame runs, so the written file holds
			// the new look.
			EnvironmentController.Instance.saveFile.CurrentHairStyle = mCurrentHair;
			EnvironmentController.Instance.saveFile.CurrentOutfit = mCurrentOutfit;

			PlayerController player = FindObjectOfType<PlayerController>();

			// The player visuals update before RestorePlayerState and CallClose.
			player.GetFaceSprites(mCurrentHair);
			player.ApplyOutfit(mCurrentOutfit);


			//save game
			EnvironmentController.Instance.saveFile.SaveGame();

			FindObjectOfType<UIController>().HideBackgroundPanel();
			player.RestorePlayerState();
			// The achievement fires if either choice differs from slot 0, the default look.
			if(mCurrentHair != 0 || mCurrentOutfit !=0){
				SteamScript.UnlockAchievement("FirstOutfit");
			}
			CallClose();
		}


		//Serialized Classes
		public class WardrobePanelData{    
			public string TitleText;
			public string ApplyText;
			//load local XML data
			public WardrobePanelData LoadData (TextAsset ta){      
				//Create an instance of the XmlSerializer Class.
				//Tell it what class type to expect (WardrobePanelData).
				XmlSerializer serializer = new XmlSerializer(typeof(WardrobePanelData));
				//Create a StringReader to read the saved XML data.
				StringReader stringReader = new StringReader(ta.text);
				//Pass the string of data into the deserializer
				WardrobePanelData clothingData = (WardrobePanelData)serializer.Deserialize(stringReader);
				// Deserialize throws on malformed XML, and in that case Close is never reached.
				stringReader.Close();

				return clothingData;
			}
			
		}
	}
}
