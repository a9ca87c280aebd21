using System.Collections.Generic;
using KG2;
using UnityEngine;

/// <summary>
/// What the hall monitor's, Stevie's and the science teacher's scenes find in the rooms: the school yard's way in
/// from upstairs (the hall monitor's SendBackOutside fades the player there from the upstairs hall); the guards' triggers,
/// each opening his talk when touched: at lunch the hall monitor's two on the stairs up (his node 0; DisableTrigger,
/// DisableTriggerNoUpstairs, GiveLighterLunch), in the morning Stevie's at the door out to the school yard (node 0;
/// DisableStevieTrigger) and on the stairs up (node 7101; DisableTriggerApplegate), at recess his at the cafeteria's door to
/// the hall (node 20; DisableCafeteriaTrigger); in the morning the smart class's second computer, which Jerome's walk back
/// turns on (SendJeromeBack); at support the grey locker upstairs that the hall monitor walks to (WalkToLocker);
/// at recess the boys' room stall that the science teacher shuts himself in (WalkToStall) and a study hall desk in the
/// classroom, where an action spent starts his walk out of study hall (LeaveStudyHall) and the last one brings him back.
/// </summary>
public static class HallwayStaff {
	[PeriodPart]
	static void Place(TimeOfDay t, Dictionary<Room, RoomEventManager> rooms) {
		if (t == TimeOfDay.SchoolYardTime)
			DayKit.Entry(rooms[Room.SchoolYard], Room.Upstairs, new Vector3(-2.4f, 0.65f));
		if (t == TimeOfDay.LunchTime) {
			Guard(rooms[Room.Downstairs], "HallMonitorTrigger", -1.6f, 0.75f, () => Object.FindObjectOfType<HallMonitor>().Interact(0));
			Guard(rooms[Room.Downstairs], "HallMonitorTriggerBlockUpstairs", -1.6f, 0.6f, () => Object.FindObjectOfType<HallMonitor>().Interact(0)).enabled = false;
		}
		if (t == TimeOfDay.RecessTime)
			Guard(rooms[Room.Cafeteria], "StevieCafeteriaTrigger", -2.4f, 0.75f, () => Object.FindObjectOfType<Stevie>().Interact(20));
		if (t == TimeOfDay.MorningTime) {
			Guard(rooms[Room.Downstairs], "StevieTrigger", -2.4f, 0.75f, () => Object.FindObjectOfType<Stevie>().Interact(0));
			Guard(rooms[Room.Downstairs], "StevieUpstairsTrigger", -1.6f, 0.75f, () => Object.FindObjectOfType<Stevie>().Interact(7101)).enabled = false;
			DayKit.Obj(rooms[Room.ScienceClassroom], "Computer2", new Vector3(2.6f, 0.9f)).GetComponent<BoxCollider2D>().enabled = false;
		}
		if (t == TimeOfDay.SupportTime)
			DayKit.Obj(rooms[Room.Upstairs], "GreyLocker", new Vector3(0.6f, -0.2f));
		if (t == TimeOfDay.RecessTime) {
			ObjectInteractable stall = DayKit.Obj(rooms[Room.BathroomBoy], "BoysStall2", new Vector3(-1.15f, 0.1f), new Vector2(0.3f, 0.2f));
			stall.GetComponent<BoxCollider2D>().isTrigger = true;
			stall.alternateSprites = new[] { Resources.Load<Sprite>("Art/BoysStall2Alt") };
			DayKit.Obj(rooms[Room.DumbClassroom], "StudyHallDesk", new Vector3(2.7f, -1.35f), 5500);
		}
	}

	// A guard's box that the code switches on and off by name, h high down from the top wall at the door at x, so each way to the door
	// crosses it first (the entry below the door stays clear of it); its touch opens his talk, as SmartClass's CarlaHallMonitorTrigger.
	static BoxCollider2D Guard(RoomEventManager r, string name, float x, float h, UnityEngine.Events.UnityAction talk) {
		return DayKit.Touch(r, name, new Vector3(x, 1.5f - h / 2), new Vector2(0.6f, h), talk).GetComponent<BoxCollider2D>();
	}
}
