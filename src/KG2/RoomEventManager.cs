/*
 * Manages a room's scripted actions: five numbered slots, each holding a queue of events that play
 * in order, plus a start event, lights and the default room ending. RunRoomAction fires a slot's
 * next event and then starts a coroutine that plays each later event once the player is back in
 * WalkState. Other scripts fill or clear the slots at runtime through the Add and Remove methods,
 * and each change refreshes the UI panel. The Next, Current and TwoDown helpers choose a slot from
 * EnvironmentController.Instance.currentActions rather than taking an index.
 */
namespace KG2
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.Events;

	public class RoomEventManager : MonoBehaviour
	{
		/// <summary>
		/// UnityEvent with a flag that RunStartFunction reads to clear its listeners after one
		/// invocation.
		/// </summary>
		[Serializable]
		public class BaseEvent : UnityEvent
		{
			public bool oneShot = false;
			public Event roomEvent;
		}

		/// <summary>
		/// One action slot; runIndex marks the next event in baseEvents to play.
		/// </summary>
		[Serializable]
		public class RoomEvent
		{
			public int runIndex;
			public List<BaseEvent> baseEvents;
			public BaseEvent inactiveEvent;
			public Sprite icon;

			/// <summary>
			/// Plays the event at runIndex and advances it, so the events play in list order; once
			/// runIndex reaches Count, calls do nothing.
			/// </summary>
			public void RunCurrentEvent()
			{
				if (runIndex < baseEvents.Count)
				{
					baseEvents[runIndex].Invoke();
					++runIndex;
				}
			}

			public int GetEventNumber()
			{
				return baseEvents.Count;
			}
		}

		public Room room;
		public RoomEvent[] RoomAction = new RoomEvent[5];
		public PathFinder pathFinder;

		GameObject mLights;

		public BaseEvent startFunction = null;
		/// <summary>
		/// Rooms other than the Bedroom hand control back to the player before the start listeners
		/// run.
		/// </summary>
		public void RunStartFunction()
		{
			if (room != Room.Bedroom)
				FindObjectOfType<PlayerController>().SetPlayerState(PlayerState.WalkState);

			startFunction.Invoke();
			if (startFunction.oneShot)
				startFunction.RemoveAllListeners();
		}
		

		public void RunRoomAction(int x)
		{
			if (x < RoomAction.Length && x > -1)
			{
				// Slot 4 with no events falls back to the default room ending; the RunCurrentEvent
				// call after it then does nothing.
				if (x == 4 && RoomAction[4].GetEventNumber() == 0)
				{
					EndRoomDefault();
				}
				RoomAction[x].RunCurrentEvent();
				// One call plays the whole queue: the first event now and each later one after the
				// player returns to WalkState.
				StartCoroutine(WaitForNextRoomAction(RoomAction[x]));
			}
			else
				Debug.LogError("Tried to run room index that doesn't exist.");
		}

		IEnumerator WaitForNextRoomAction(RoomEvent r)
		{
			// Skips a frame so the event just invoked can change the player state before the
			// check.
			yield return null;
			while (FindObjectOfType<PlayerController>().GetPlayerState() != PlayerState.WalkState)
				yield return null;
			r.RunCurrentEvent();
			// Only starts another wait while events remain, so the chain stops after the last one.
			if (r.runIndex < r.baseEvents.Count)
				StartCoroutine(WaitForNextRoomAction(r));
		}

		public int GetRoomActionNumber(int x)
		{
			return RoomAction[x].baseEvents.Count;
		}

		public void RunInactiveAction(int x)
		{
			RoomAction[x].inactiveEvent.Invoke();
		}

		public void ChangeRoom(string s)
		{
			EnvironmentController.Instance.FadeOutRoom((Room)Enum.Parse(typeof(Room), s));
		}

		public void AddRoomAction(int i, Sprite x, UnityAction d)
		{
			if (x == null)
				print("Empty sprite added");
			// Only slots 0 to 4 exist, so other indices are logged and ignored.
			if (i > 4 || i < 0)
			{
				print("Unable to add action " + d + " at " + i);
				return;
			}
			if(x)
				RoomAction[i].icon = x;
			BaseEvent r = new BaseEvent();
			r.AddListener(d);
			RoomAction[i].baseEvents.Add(r);

			FindObjectOfType<UIController>().RefreshApplePanel();
		}

		public void AddRoomAction(int i, Sprite x, UnityAction d, UnityAction inactiveAction)
		{
			if (i > 4 || i < 0)
			{
				print("Unable to add action " + d + " at " + i);
				return;
			}

			if (x != null)
				RoomAction[i].icon = x;
			BaseEvent r = new BaseEvent();
			r.AddListener(d);
			RoomAction[i].baseEvents.Add(r);

			RoomAction[i].inactiveEvent.AddListener(inactiveAction);
			FindObjectOfType<UIController>().RefreshApplePanel();
		}

		public void AddInactiveRoomAction(int i, UnityAction d)
		{
			RoomAction[i].inactiveEvent.AddListener(d);
		}

		/// <summary>
		/// Sets the icon even when x is null, so a null sprite clears it; order must lie between 0
		/// and the current event count for List.Insert.
		/// </summary>
		public void AddRoomAction(int roomIndex, Sprite x, UnityAction d, int order)
		{
			RoomAction[roomIndex].icon = x;
			BaseEvent r = new BaseEvent();
			r.AddListener(d);
			RoomAction[roomIndex].baseEvents.Insert(order, r);
			FindObjectOfType<UIController>().RefreshApplePanel();
		}

		public void AddRoomAction(int i, Sprite x, UnityAction d, UnityAction inactiveAction, int order)
		{
			if (x != null)
				RoomAction[i].icon = x;
			BaseEvent r = new BaseEvent();
			r.AddListener(d);
			RoomAction[i].baseEvents.Insert(order, r);
			RoomAction[i].inactiveEvent.AddListener(inactiveAction);
			FindObjectOfType<UIController>().RefreshApplePanel();
		}
		
		public void AddNextRoomAction(Sprite x, UnityAction d, UnityAction inactiveAction)
		{
			// Slot is counted back from the action count, e.g. currentActions 3 gives slot 2.
			AddRoomAction(5 - EnvironmentController.Instance.currentActions, x, d, inactiveAction);
		}

		public void AddCurrentRoomAction(UnityAction d, int x)
		{
			// One slot below AddNextRoomAction (currentActions 3 gives slot 1); the null sprite
			// clears the slot's icon.
			AddRoomAction(4 - EnvironmentController.Instance.currentActions, null, d, x);
		}

		public void AddNextRoomAction(Sprite x, UnityAction d)
		{
			AddRoomAction(5 - EnvironmentController.Instance.currentActions, x, d);
		}

		public void AddNextRoomAction(Sprite x, UnityAction d, int o)
		{
			AddRoomAction(5 - EnvironmentController.Instance.currentActions, x, d, null, o);
		}

		public void AddTwoDownRoomAction(Sprite x, UnityAction d, int o)
		{
			// One slot above AddNextRoomAction, e.g. currentActions 3 gives slot 3.
			AddRoomAction(6 - EnvironmentController.Instance.currentActions, x, d, o);
		}

		/// <summary>
		/// Emptied events stay in the list, so the slot's event count and runIndex are unchanged;
		/// the icon is cleared inside the loop, so a slot with no events keeps its icon.
		/// </summary>
		public void RemoveRoomAction(int i, UnityAction d)
		{
			foreach (BaseEvent r in RoomAction[i].baseEvents)
			{
				r.RemoveListener(d);
				RoomAction[i].icon = null;
			}
			FindObjectOfType<UIController>().RefreshApplePanel();
		}

		public void RemoveAllRoomActions(int i)
		{
			foreach (BaseEvent r in RoomAction[i].baseEvents)
			{
				r.RemoveAllListeners();
				RoomAction[i].icon = null;
			}
			FindObjectOfType<UIController>().RefreshApplePanel();
		}


		public void AddStartAction(UnityAction d)
		{
			startFunction.AddListener(d);
		}

		public void AddStartAction(UnityAction d, bool x)
		{
			startFunction.AddListener(d);
			startFunction.oneShot = x;
		}

		public void RemoveStartAction(UnityAction d)
		{
			startFunction.RemoveListener(d);
		}

		public void RemoveAllStartActions()
		{
			startFunction.RemoveAllListeners();
		}

		void Awake()
		{
			if (!pathFinder)
				pathFinder = GetComponentInChildren<PathFinder>();
		}

		public void SwapLights(string s, bool inRoom)
		{
			mLights = transform.Find(s).gameObject;
			SetLights(inRoom);
		}

		public void InitializeLights()
		{
			Transform lights = transform.Find("Lights");
			if (lights)
				mLights = lights.gameObject;
		}

		/// <summary>
		/// Finds the "Lights" child on first use; lights turn on only when x is true and the
		/// LightsAreOut flag is not set.
		/// </summary>
		public void SetLights(bool x)
		{
			if (!mLights)
				InitializeLights();
			if (mLights)
				foreach (Light light in mLights.GetComponentsInChildren<Light>())
					light.enabled = x && !EnvironmentController.Instance.ContainsFlag(Flag.LightsAreOut);
		}

		/// <summary>
		/// Locks the player into AnimState, rings the bell and has the RoomEnder object start its
		/// wait with 1.0 and 0.
		/// </summary>
		public void EndRoomDefault()
		{
			FindObjectOfType<PlayerController>().SetPlayerState(PlayerState.AnimState);
			AudioController.instance.PlaySound("Bell");
			GameObject.Find("RoomEnder").GetComponent<ObjectInteractable>().StartWaitToInteract(1.0f, 0);
		}
	}
}
