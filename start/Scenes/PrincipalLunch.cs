using System.Collections.Generic;
using KG2;
using UnityEngine;

/// <summary>
/// What the principal's lunch scene in the office finds by name (Principal.PutBookAway): the red book on his
/// desk, and its shelved copy, hidden until he puts the book away.
/// </summary>
public static class PrincipalLunch {
	[PeriodPart]
	static void Place(TimeOfDay t, Dictionary<Room, RoomEventManager> rooms) {
		if (t != TimeOfDay.LunchTime) return;
		DayKit.Prop(rooms[Room.Office], "RedBookOnDesk", new Vector3(-0.4f, -0.1f));
		DayKit.Prop(rooms[Room.Office], "RedBook", new Vector3(-1.49f, 0.2f)).enabled = false;
	}
}
