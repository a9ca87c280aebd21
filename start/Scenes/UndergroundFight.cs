using System.Collections.Generic;
using KG2;
using UnityEngine;

/// <summary>
/// Bob's fight for Billy's mission. At lunch the closet holds the spot he walks in at, his weapons shelf with the axe and its blood, which
/// Bob.BobGetAxe takes into his hand, and the underground the creature that LeaveCloset sends him to fight (named
/// "Creature" there, as Bob's code finds it). At recess, once he went down (BillySavedBob), Bob stands in the
/// underground by the elevator whose doors OpenElevator and PlayerGetInElevatorLair move, and the way in from Nugget's
/// cave that MoveAllToElevator takes.
/// </summary>
public static class UndergroundFight {
	[PeriodPart]
	static void Wire(TimeOfDay t, Dictionary<Room, RoomEventManager> rooms) {
		if (t != TimeOfDay.LunchTime && t != TimeOfDay.RecessTime) return;
		RoomEventManager underground = rooms[Room.Underground];
		if (t == TimeOfDay.LunchTime) {
			RoomEventManager closet = rooms[Room.JanitorCloset];
			// Bob comes in from the boys' bathroom's side (EnterClosetLunch).
			DayKit.Entry(closet, Room.BathroomBoy, new Vector3(-2.4f, -1.2f));
			DayKit.Obj(closet, "WeaponsShelf", new Vector3(-0.057f, 0f), 51);
			DayKit.Prop(closet, "BobAxe", new Vector3(-0.057f, 0.1f));
			DayKit.Prop(closet, "BobAxeInHand", new Vector3(-0.057f, -0.2f)).enabled = false;
			foreach (string p in new[] { "AxeBlood", "AxeBloodSplash" })
				DayKit.Prop(closet, p, new Vector3(-0.057f, 0.1f)).gameObject.AddComponent<ParticleSystem>();
			Characters.Npc("Creature", underground.transform.Find("NPCs"), new Vector3(-0.3f, -0.5f), "CreatureBehavior");
			return;
		}
		// Penny's MoveAllToElevator brings everyone in from Nugget's cave.
		DayKit.Entry(underground, Room.NuggetCave, new Vector3(-1.6f, -0.3f));
		DayKit.Prop(underground, "ElevatorUndergroundDoorLeft", new Vector3(-1.09f, 0.2f));
		DayKit.Prop(underground, "ElevatorUndergroundDoorRight", new Vector3(-0.85f, 0.2f));
		EnvironmentController env = EnvironmentController.Instance;
		if (env != null && env.ContainsFlag(Flag.BillySavedBob))
			DayKit.Move(rooms[Room.Recess].GetComponentInChildren<Bob>(true), underground, new Vector3(-0.4f, -0.3f));
	}
}
