using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace KG1 {
	/// <summary>
	/// The day's state: the active slot's save, the room the player is in and the furthest one reached.
	/// Entering a room snapshots money and items; RestartRoom puts them back.
	/// </summary>
	public class EnvironmentController : MonoBehaviour {
		public static EnvironmentController Instance;
		public static Room currentRoom;

		public Room startRoom = Room.Bedroom;
		public Room furthestRoom;
		public bool isSpanish;
		public bool waitForNextTalk;
		public SaveData saveFile;
		public Image faderPanel;

		private float mRoomMoney;
		private List<Item> mRoomItems = new List<Item>();
		private Vector3 mRoomStart;

		private void Awake() {
			Instance = this;
			// The title screen stores the chosen slot in ActiveFile before loading the day.
			saveFile = SaveLoadFile.LoadKG1(PlayerPrefs.GetInt("ActiveFile", 0));
			currentRoom = startRoom;
			furthestRoom = startRoom;
		}

		private void Start() {
			PlayerController p = PlayerController.instance;
			mRoomMoney = p.money;
			mRoomItems = new List<Item>(p.inventory);
			mRoomStart = p.transform.position;
			UIController.instance.StoreUI();
		}

		public void RestartRoom() {
			PlayerController p = PlayerController.instance;
			p.money = mRoomMoney;
			p.inventory = new List<Item>(mRoomItems);
			p.transform.position = mRoomStart;
			UIController.instance.ForceResetUI();
			UIController.instance.ResetUI();
			UIController.instance.ValidateInventory(p.inventory);
			UIController.instance.UpdateMoneyText(false);
			faderPanel.DOColor(new Color(0f, 0f, 0f, 0f), 0.5f);
			waitForNextTalk = false;
			p.SetPlayerState(PlayerState.WalkState);
		}
	}
}
