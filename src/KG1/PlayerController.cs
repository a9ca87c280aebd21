using System.Collections.Generic;
using Rewired;
using UnityEngine;

namespace KG1 {
	/// <summary>
	/// The first game's player as the interface layer sees it: state, face, money, items, and the
	/// pause button, which stores the state and opens the pause panel.
	/// </summary>
	public class PlayerController : MonoBehaviour {
		public static PlayerController instance;

		public Sprite face, faceMO;
		public float money;
		public List<Item> inventory = new List<Item>();
		public List<Item> monstermon = new List<Item>();

		private PlayerState mState = PlayerState.WalkState;
		private PlayerState mStoredState = PlayerState.WalkState;

		private void Awake() {
			instance = this;
		}

		private void Update() {
			if (!ReInput.players.GetPlayer(0).GetButtonDown("Pause"))
				return;
			// Pressing pause again while paused closes the menu or its open subpanel.
			if (mState == PlayerState.PauseState) {
				UIController.instance.OpenPausePanel();
				return;
			}
			if (mState != PlayerState.WalkState && mState != PlayerState.DialogueState && mState != PlayerState.OptionState)
				return;
			mStoredState = mState;
			mState = PlayerState.PauseState;
			UIController.instance.OpenPausePanel();
			// The menu ignores the press in the frame it is still closing.
			if (!UIController.instance.pausePanel.IsOpen)
				ResetState();
		}

		public void SetPlayerState(PlayerState s) {
			mState = s;
		}

		public PlayerState GetPlayerState() {
			return mState;
		}

		/// <summary>Back to the state the player was in when the pause menu opened.</summary>
		public void ResetState() {
			mState = mStoredState;
		}

		public bool HasItem(Item i) {
			return i == Item.None || inventory.Contains(i);
		}

		/// <summary>The Monstermon picked up today, shown on the day complete screen.</summary>
		public List<Item> MonstermonList() {
			return monstermon;
		}
	}
}
