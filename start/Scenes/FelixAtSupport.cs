using System.Collections.Generic;
using KG2;
using UnityEngine;

/// <summary>
/// Felix's plot against Ted at support (a PeriodPart, run after Characters.Place): out back in the recess yard, where
/// Felix.FelixLeaveGym sends him, the touch triggers his code switches on. FelixRecessTrigger, in front of the
/// doors, keeps the player in the yard until Felix has his mop or stick (node @29 of XML/Felix/FelixRecess,
/// PlayerWalkBackRecess); once Ted is pushed (KnockTedIntoHole) the two escape triggers send the player back to the
/// sandbox (nodes @5827, @5828).
/// </summary>
public static class FelixAtSupport {
	[PeriodPart]
	static void Place(TimeOfDay t, Dictionary<Room, RoomEventManager> rooms) {
		if (t != TimeOfDay.SupportTime) return;
		Trigger(rooms[Room.Recess], "FelixRecessTrigger", new Vector3(-1.2f, 1.2f), new Vector2(3f, 0.6f), 29);
		Trigger(rooms[Room.Recess], "FelixBlockRecessEscapeTriggerHorizontal", new Vector3(-1.2f, 1.2f), new Vector2(3f, 0.6f), 5827);
		Trigger(rooms[Room.Recess], "FelixBlockRecessEscapeTriggerVertical", new Vector3(0f, -1.45f), new Vector2(6f, 0.1f), 5828);
	}

	static void Trigger(RoomEventManager r, string name, Vector3 p, Vector2 size, int node) {
		DayKit.Touch(r, name, p, size, () => Object.FindObjectOfType<Felix>().Interact(node)).GetComponent<BoxCollider2D>().enabled = false;
	}
}
