using System.Collections;
using System.Collections.Generic;
using KG2;
using UnityEngine;

/// <summary>
/// The morning's smart class and Carla's way out of it. The morning scene's start event seats a player who joined
/// the smart class in the science classroom (ScienceTeacher.CheckStartInSmartClass); the engine starts a loaded
/// scene's objects once the loader has set the scene up, here Start runs while the period is still loading, so the
/// call waits a frame and for the load to end. The support period's start event does the same with the gym teacher's
/// Teacher.CheckPaidLab: a player who paid the lab fee starts in the science room, others hear the gym teacher first
/// and change into gym clothes. The science room's door out runs the teacher's check (CheckLeaveSmartClassroom), as the
/// class's, the recess yard's and the gym's run the teacher's (Teacher.CheckLeaveRoom, CheckLeaveRecess, CheckLeaveGym).
/// The two triggers Carla's walk out turns on: the hall monitor's upstairs, whose touch has him stop them
/// (HallMonitor.DisableCarlaMonitorTrigger) and Stevie's downstairs, whose touch starts her talk with Stevie
/// (Carla.StartStevieConversation).
/// </summary>
public static class SmartClass {
	[PeriodPart]
	static void Wire(TimeOfDay t, Dictionary<Room, RoomEventManager> rooms) {
		if (t == TimeOfDay.SupportTime) {
			Teacher gym = rooms[Room.Gym].GetComponentInChildren<Teacher>();
			rooms[Room.Gym].GetComponentInParent<WorldEventManager>().startWorldEvent.AddListener(() => gym.StartCoroutine(AfterLoad(gym.CheckPaidLab)));
			Ask(rooms[Room.Gym], Room.Downstairs, gym.CheckLeaveGym);
		}
		// The teacher's rooms' ways out ask him first: the class's in the morning (Teacher.CheckLeaveRoom), the recess yard's
		// to the cafeteria at recess (CheckLeaveRecess) and the gym's at support (CheckLeaveGym, above).
		if (t == TimeOfDay.RecessTime) Ask(rooms[Room.Recess], Room.Cafeteria, rooms[Room.Recess].GetComponentInChildren<Teacher>().CheckLeaveRecess);
		if (t != TimeOfDay.MorningTime) return;
		Ask(rooms[Room.DumbClassroom], Room.Downstairs, rooms[Room.DumbClassroom].GetComponentInChildren<Teacher>().CheckLeaveRoom);
		ScienceTeacher teacher = rooms[Room.ScienceClassroom].GetComponentInChildren<ScienceTeacher>();
		rooms[Room.ScienceClassroom].GetComponentInParent<WorldEventManager>().startWorldEvent.AddListener(() => teacher.StartCoroutine(AfterLoad(teacher.CheckStartInSmartClass)));
		// The science room's door out asks the teacher first (CheckLeaveSmartClassroom): in the smart class he has his
		// say before he lets the player go (ChangeToUpstairs); on other mornings it leads upstairs as a door does.
		Ask(rooms[Room.ScienceClassroom], Room.Upstairs, teacher.CheckLeaveSmartClassroom);
		ObjectInteractable monitor = DayKit.Obj(rooms[Room.Upstairs], "CarlaHallMonitorTrigger", new Vector3(-1.6f, 0.3f), new Vector2(0.3f, 0.2f), sprite: false);
		ObjectInteractable stevie = DayKit.Obj(rooms[Room.Downstairs], "StevieCarlaTrigger", new Vector3(-1.6f, 0.3f), new Vector2(0.3f, 0.2f), sprite: false);
		monitor.dontLoadXML = stevie.dontLoadXML = monitor.activateOnTouch = stevie.activateOnTouch = true;
		stevie.triggeredEvent.AddListener(rooms[Room.ScienceClassroom].GetComponentInChildren<Carla>().StartStevieConversation);
		// The hall monitor's trigger, touched, has him stop the two (HallMonitor@16) with a line that switches it off.
		monitor.triggeredEvent.AddListener(() => Object.FindObjectOfType<HallMonitor>().Interact(16));
		monitor.GetComponent<BoxCollider2D>().enabled = stevie.GetComponent<BoxCollider2D>().enabled = false;
	}

	// A room's plain door to another that runs a handler instead of walking straight through.
	static void Ask(RoomEventManager r, Room to, UnityEngine.Events.UnityAction check) {
		ObjectInteractable door = r.transform.Find("Interactables/DoorTo" + to).GetComponent<ObjectInteractable>();
		door.triggeredEvent.RemoveAllListeners();
		door.triggeredEvent.AddListener(check);
	}

	internal static IEnumerator AfterLoad(System.Action start) {
		yield return null;
		while (EnvironmentController.Instance.changing)
			yield return null;
		start();
	}
}
