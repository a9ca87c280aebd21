using System.Collections.Generic;
using KG2;
using UnityEngine;

/// <summary>
/// What the hall monitor's, Stevie's and the science teacher's scenes find in the rooms: the school yard's way in
/// from upstairs (the hall monitor's SendBackOutside fades the player there from the upstairs hall); at lunch the
/// hall monitor's two triggers downstairs (DisableTrigger, DisableTriggerNoUpstairs); in the morning Stevie's upstairs
/// trigger (DisableTriggerApplegate) and the smart class's second computer, which Jerome's walk back turns on
/// (SendJeromeBack); at support the grey locker upstairs that the hall monitor walks to (WalkToLocker);
/// at recess the boys' room stall that the science teacher shuts himself in (WalkToStall) and a study hall desk in the
/// classroom, where an action spent starts his walk out of study hall (LeaveStudyHall) and the last one brings him back.
/// </summary>
public static class HallwayStaff {
	[PeriodPart]
	static void Place(TimeOfDay t, Dictionary<Room, RoomEventManager> rooms) {
		if (t == TimeOfDay.SchoolYardTime)
			DayKit.Entry(rooms[Room.SchoolYard], Room.Upstairs, new Vector3(-2.4f, 0.65f));
		if (t == TimeOfDay.LunchTime) {
			Trigger(rooms[Room.Downstairs], "HallMonitorTrigger", new Vector3(-1.6f, 0.3f)).enabled = true;
			Trigger(rooms[Room.Downstairs], "HallMonitorTriggerBlockUpstairs", new Vector3(-1.6f, 0.5f));
		}
		if (t == TimeOfDay.MorningTime) {
			Trigger(rooms[Room.Downstairs], "StevieUpstairsTrigger", new Vector3(-1.6f, 0.5f));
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

	// A box the code switches on and off by name; nothing listens to its touch.
	static BoxCollider2D Trigger(RoomEventManager r, string name, Vector3 p) {
		BoxCollider2D b = DayKit.Prop(r, name, p).gameObject.AddComponent<BoxCollider2D>();
		b.isTrigger = true;
		b.enabled = false;
		return b;
	}
}
