using System.Collections.Generic;
using KG2;
using UnityEngine;

/// <summary>
/// The way between the school yard and the side yard, and Nugget's grate, where their code has them (a PeriodPart,
/// run after Characters.Place). The school yard's side of the way is "SchoolYard/Interactables/SideYardTrigger" at the
/// yard's right edge, past Bob's post, where Monty rolls through (Monty.RollAway); the side yard's is at its left edge,
/// where Nugget walks back (Nugget.NuggetReturnToSY). Before school, while Bob guards it, the trigger's box is off: the
/// code switches it on (Monty.MoveBob, Bob.WalkToNugget, Bob.MoveBob) and off again (Bob.FreeNugget). The grate, with
/// Nugget under it, stands in the school yard where Bob kneels to it (Bob.WalkToNugget) and Penny's laser hits it;
/// Penny waits there too, as her bell comes in from the school yard (Penny.EndSideYard).
/// </summary>
public static class SideYardPassage {
	[PeriodPart]
	static void Place(TimeOfDay t, Dictionary<Room, RoomEventManager> rooms) {
		if (!rooms.ContainsKey(Room.SchoolYard) || !rooms.ContainsKey(Room.SideYard)) return;
		RoomEventManager yard = rooms[Room.SchoolYard], side = rooms[Room.SideYard];
		ObjectInteractable way = DayKit.Door(yard, Room.SideYard, new Vector3(2.85f, -0.85f));
		way.name = "SideYardTrigger";
		way.GetComponent<BoxCollider2D>().enabled = t != TimeOfDay.SchoolYardTime;
		DayKit.Door(side, Room.SchoolYard, new Vector3(-2.85f, -0.85f));
		DayKit.Entry(yard, Room.SideYard, new Vector3(2.5f, -0.6f));
		DayKit.Entry(side, Room.SchoolYard, new Vector3(-2.4f, -0.6f));
		if (t != TimeOfDay.SchoolYardTime) return;
		Transform things = yard.transform.Find("Interactables"), sideThings = side.transform.Find("Interactables");
		foreach (string n in new[] { "NuggetGrate", "NuggetSpriteMask" }) {
			Transform g = sideThings.Find(n);
			g.SetParent(things, false);
			g.localPosition = new Vector3(1.92f, 0f);
		}
		DayKit.Move(side.transform.Find("NPCs/Nugget"), yard, new Vector3(1.92f, -0.06f));
		DayKit.Move(side.transform.Find("NPCs/Penny"), yard, new Vector3(0.8f, -1.2f));
	}
}
