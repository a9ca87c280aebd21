using System.Collections.Generic;
using KG2;
using UnityEngine;

/// <summary>
/// Bob's objects where his code has them (a PeriodPart, run after Characters.Place). In the morning the ladder
/// under the girls' bathroom vent he fixes once Felix has started (Bob.CheckStatus switches its trigger and poles
/// on): the trigger answers through Bob.CheckBobOnLadder, as the scene's trigger event would, and KickOffLadder sets
/// the player down below it. At recess the bouquet he drops on his way to the lounge (Bob.DropFlowers shows it;
/// node 5800 of XML/Objects/Recess).
/// </summary>
public static class LadderAndFlowers {
	[PeriodPart]
	static void Place(TimeOfDay t, Dictionary<Room, RoomEventManager> rooms) {
		if (t == TimeOfDay.MorningTime) {
			Transform things = rooms[Room.BathroomGirl].transform.Find("Interactables");
			Transform ladder = things.Find("BobLadderTrigger");
			ladder.localPosition = new Vector3(2.03f, -0.1f);
			ladder.GetComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
			ladder.GetComponent<ObjectInteractable>().triggeredEvent.AddListener(() => Object.FindObjectOfType<Bob>().CheckBobOnLadder());
			things.Find("LadderPole1").localPosition = new Vector3(1.85f, -0.1f);
			things.Find("LadderPole2").localPosition = new Vector3(2.2f, -0.1f);
		}
		if (t == TimeOfDay.RecessTime) DayKit.Obj(rooms[Room.Recess], "Bouquet", new Vector3(1.9f, -0.75f), 5800).SetObjectStatus(false);
	}
}
