using System.Collections.Generic;
using KG2;
using UnityEngine;

/// <summary>
/// Issue 28: the card objects the code finds by name, in the rooms its code has them (a PeriodPart, run after
/// Characters.Place): the class's cubbies with the card GetHermitFrog hides, open only while CheckCubbies lets them
/// be used (node 440 of XML/Objects/DumbClassroom), and at lunch the card under Ozzy's seat, whose collider his
/// GoToBathroom switches on (node 445 of XML/Objects/Cafeteria); upstairs, the hall monitor's cat, shown once GiveSmoky
/// has run.
/// </summary>
public static class Collectibles {
	[PeriodPart]
	static void Place(TimeOfDay t, Dictionary<Room, RoomEventManager> rooms) {
		if (rooms.ContainsKey(Room.DumbClassroom)) {
			ObjectInteractable cubbies = DayKit.Obj(rooms[Room.DumbClassroom], "Cubbies", new Vector3(2.2f, 0.8f), 440);
			cubbies.triggeredEvent.AddListener(cubbies.CheckCubbies);
			DayKit.Prop(rooms[Room.DumbClassroom], "CubbyMonstermon", new Vector3(2.2f, 0.85f));
		}
		if (rooms.ContainsKey(Room.Upstairs))
			DayKit.Prop(rooms[Room.Upstairs], "HallMonitorCat", new Vector3(1.2f, 0.9f)).enabled = false;
		if (t == TimeOfDay.LunchTime) {
			GameObject card = rooms[Room.Cafeteria].transform.Find("Interactables/OnionMonstermonCard").gameObject;
			card.GetComponent<BoxCollider2D>().enabled = false;
			ObjectInteractable o = card.AddComponent<ObjectInteractable>();
			o.triggeredEvent = new ObjectInteractable.MyEvent();
			o.startIndex = 445;
		}
	}
}
