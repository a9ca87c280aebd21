using System.Collections.Generic;
using KG2;
using UnityEngine;

/// <summary>
/// What the outfit and achievement methods find by name beside the objects Characters.Props places for them
/// (the side yard's green flower, Bob's body, Danner's jacket and the microwave in the lounge, Nugget's grave and the
/// office's costume box), as a PeriodPart run after Characters.Place: the cats' sprites that Cindy.GiveGravy (in class
/// at recess and support) and Nugget.GiveTenders (in the recess yard) show once Agnes has given them; every school period the principal's box in the office, whose
/// CheckOfficeBox picks node 10 with him there and 11 without; at recess the flower left on Nugget's grave
/// (LeaveYellowFlower, LeaveGreenFlower); at recess and support the lounge microwave's sprites that KillCat and
/// EnableGravy/Smoky/Tenders read.
/// </summary>
public static class Outfits {
	[PeriodPart]
	static void Place(TimeOfDay t, Dictionary<Room, RoomEventManager> rooms) {
		if (t == TimeOfDay.RecessTime || t == TimeOfDay.SupportTime)
			DayKit.Prop(rooms[Room.DumbClassroom], "Gravy", new Vector3(-1.4f, -0.9f)).enabled = false;
		if (t == TimeOfDay.RecessTime)
			DayKit.Prop(rooms[Room.Recess], "Tenders", new Vector3(1.4f, -0.9f)).enabled = false;
		if (t < TimeOfDay.SchoolYardTime || t > TimeOfDay.SupportTime) return;
		ObjectInteractable box = DayKit.Obj(rooms[Room.Office], "OfficeBox", new Vector3(1.8f, -0.9f), 10);
		box.GetComponent<BoxCollider2D>().isTrigger = true;
		box.triggeredEvent.AddListener(box.CheckOfficeBox);
		if (t == TimeOfDay.RecessTime)
			DayKit.Prop(rooms[Room.NuggetCave], "FlowerOffering", new Vector3(-2.1f, 0.05f)).enabled = false;
		if (t == TimeOfDay.RecessTime || t == TimeOfDay.SupportTime)
			foreach (string s in new[] { "MicrowaveOpen", "MicrowaveCat", "MicrowaveWindowLit", "MicrowaveBlood", "MicrowaveGravy", "MicrowaveSmoky", "MicrowaveTenders" })
				DayKit.Prop(rooms[Room.Lounge], s, new Vector3(-1.6f, 0.05f)).enabled = false;
	}
}
