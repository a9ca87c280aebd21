using System.Collections.Generic;
using KG2;
using UnityEngine;

/// <summary>
/// Issue 36: the outfit objects and the props their code finds by name, in the rooms and periods where the code acts (a
/// PeriodPart, run after Characters.Place). In the school yard the cats' props Cindy.GiveGravy and Nugget.GiveTenders
/// show, and the side yard's green flower (ObjectInteractable.GetGreenFlower); every school period the principal's box
/// in the office (CheckOfficeBox: node 10 with him there, 11 without) and the holiday costume box; at lunch Bob's body in
/// the girls' bathroom (there only after the janitor's morning, Janitor.CheckStatus); at recess the grave Nugget.BuryNugget
/// shows in his cave with the flower left on it (LeaveYellowFlower, LeaveGreenFlower, UnlockAltarAchievement); at recess
/// and support Mr. Danner's jacket in the lounge and its microwave with the cat sprites KillCat and EnableGravy/Smoky/Tenders
/// read.
/// </summary>
public static class Outfits {
	[PeriodPart]
	static void Place(TimeOfDay t, Dictionary<Room, RoomEventManager> rooms) {
		if (t == TimeOfDay.SchoolYardTime) {
			DayKit.Prop(rooms[Room.SchoolYard], "Gravy", new Vector3(-1.4f, -0.9f)).enabled = false;
			DayKit.Prop(rooms[Room.SideYard], "Tenders", new Vector3(1.4f, -0.9f)).enabled = false;
			DayKit.Obj(rooms[Room.SideYard], "GreenFlower", new Vector3(2.2f, -0.9f), 5310);
		}
		if (t < TimeOfDay.SchoolYardTime || t > TimeOfDay.SupportTime) return;
		ObjectInteractable box = DayKit.Obj(rooms[Room.Office], "OfficeBox", new Vector3(1.8f, -0.9f), 10);
		box.triggeredEvent.AddListener(box.CheckOfficeBox);
		DayKit.Obj(rooms[Room.Office], "CostumeBox", new Vector3(2.4f, -0.9f), 5370);
		if (t == TimeOfDay.LunchTime) {
			Transform bob = rooms[Room.BathroomGirl].transform.Find("Interactables/BobBody");
			ObjectInteractable body = bob.gameObject.AddComponent<ObjectInteractable>();
			body.triggeredEvent = new ObjectInteractable.MyEvent();
			body.startIndex = 5340;
		}
		if (t == TimeOfDay.RecessTime) {
			DayKit.Obj(rooms[Room.NuggetCave], "NuggetBurialNuggets", new Vector3(1.0f, -0.9f), 5301).SetObjectStatus(false);
			DayKit.Prop(rooms[Room.NuggetCave], "FlowerOffering", new Vector3(1.0f, -0.85f)).enabled = false;
		}
		if (t == TimeOfDay.RecessTime || t == TimeOfDay.SupportTime) {
			RoomEventManager lounge = rooms[Room.Lounge];
			DayKit.Obj(lounge, "DannerJacket", new Vector3(-1.0f, 0.6f), 5350);
			DayKit.Obj(lounge, "Microwave", new Vector3(0.8f, 0.5f), 5360);
			foreach (string s in new[] { "MicrowaveOpen", "MicrowaveCat", "MicrowaveWindowLit", "MicrowaveBlood", "MicrowaveGravy", "MicrowaveSmoky", "MicrowaveTenders" })
				DayKit.Prop(lounge, s, new Vector3(0.8f, 0.6f)).enabled = false;
		}
	}
}
