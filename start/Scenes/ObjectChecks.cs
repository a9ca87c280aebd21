using System.Collections.Generic;
using KG2;
using UnityEngine;

/// <summary>
/// The school's doors, vents and fixtures whose ObjectInteractable checks run from their nodes in
/// XML/Objects/&lt;Room&gt; (a PeriodPart, run after Characters.Place), each at the right edge of its room (x 2.85), clear of the
/// rooms' door and entry rows, or, where a hall joins the rooms it checks the way between, on that hall's door slot in its
/// place: period (School: each of the school's), room, name, position, start node (@n) and the check it runs when used (=Method).
/// Downstairs, the side door (ChangeToSideyard), the boys' room door (CheckEnterBoysRoomWithCarla at recess, when Carla
/// follows from study hall; CheckEnterBoysRoomWithJerome the rest of the day), the cafeteria door
/// (CheckEnterCafeteriaWithJerome), the office door (CheckOfficeDoor) and the closet door (CheckJanitorCloset); upstairs,
/// the lounge door (CheckChangeToLounge), the science door (CheckUnlockedScience) and the main office door
/// (CheckUnlockedOffice); in the office its back door (CheckDumpsterDoorStatus) and its way out (CheckLockedInOffice);
/// the closet's way out (CheckEnterDownstairsWithLily); the edge of the woods in the side yard (CheckChangeToWoods,
/// CheckNuggetFollow); the girls' bathroom's low vent (CheckGirlVentStatus) and high vent (EnterGirlVentHigh), whose
/// other end, ScienceAirVentHigh, it swaps; the science room's vent (CheckGirlVentStatusScienceClassroom), the leg
/// (CheckLegInteract), at support the light switch (CheckLightsOut) and at lunch Jerome's device (GetDevice); Agnes's
/// dumpster at recess and support (BangOnDumpster); the recess trampoline (CheckTrampoline); the tunnel down from
/// Nugget's cave (CheckUndergroundEntrance); the ladder underground at lunch (EndUnderground); the first stall's toilet
/// in the boys' room at lunch (ClogStall); at lunch the cafeteria's way out to the hall (StopLeavingLunch from its node,
/// with the lunch lady's SendToDownstairs and the principal's pass's SendToOffice); the lounge's blue flower at recess and support (GetBlueFlowerLounge). Nodes of
/// objects placed elsewhere: Ozzy's cubby in class in the morning (Characters, @40) looks again through CheckOzzyCubby; the bedroom's item chest (Periods.Bedroom, @4) asks for the guides (CheckTellAboutGuide).
/// </summary>
public static class ObjectChecks {
	static readonly string[] Checks = {
		"School Downstairs SideDoor 2.85,-1.0@6600", "School Downstairs CafeteriaDoor 0,1.1@6606", "School Downstairs OfficeDoor 1.6,1.1@6608=CheckOfficeDoor",
		"School Downstairs ClosetDoor 3.2,1.1@6612=CheckJanitorCloset", "RecessTime Downstairs BoysRoomDoor 0.8,1.1@6602",
		"SchoolYardTime Downstairs BoysRoomDoor 0.8,1.1@6604", "MorningTime Downstairs BoysRoomDoor 0.8,1.1@6604",
		"LunchTime Downstairs BoysRoomDoor 0.8,1.1@6604", "SupportTime Downstairs BoysRoomDoor 0.8,1.1@6604",
		"School Upstairs LoungeDoor 0,1.1@6614", "School Upstairs ScienceDoor -1.6,1.1@6616", "School Upstairs MainOfficeDoor 2.85,-0.4@6618=CheckUnlockedOffice",
		"School Office BackDoor 2.85,-1.0@6620=CheckDumpsterDoorStatus", "School Office OfficeExit -2.4,1.1@6622=CheckLockedInOffice",
		"School JanitorCloset ClosetExit -2.4,1.1@6624", "School SideYard WoodsEdge -1.6,1.1@6626=CheckChangeToWoods",
		"School BathroomGirl GirlVent 2.85,-1.0@6630=CheckGirlVentStatus", "School BathroomGirl HighVent 2.85,-0.7@6632",
		"School ScienceClassroom ScienceVent 2.85,-1.0@6634=CheckGirlVentStatusScienceClassroom", "School ScienceClassroom ScienceAirVentHigh 2.85,-0.7@6636",
		"School ScienceClassroom ScienceLeg 2.85,-0.4@51=CheckLegInteract", "SupportTime ScienceClassroom LightSwitch 2.85,-0.1@6640=CheckLightsOut",
		"LunchTime ScienceClassroom JeromeDevice 2.85,-0.1@6642", "RecessTime Dumpster DumpsterLid 2.85,-1.0@6644",
		"SupportTime Dumpster DumpsterLid 2.85,-1.0@6644", "RecessTime Recess Trampoline -1.89,0.21@6646=CheckTrampoline",
		"School NuggetCave CaveTunnel 2.85,-1.0@666=CheckUndergroundEntrance", "LunchTime Underground UndergroundLadder 2.85,-1.0@6650",
		"LunchTime BathroomBoy StallToilet 2.85,-1.0@6652", "LunchTime Cafeteria CafeteriaExit -2.4,1.1@6712", "RecessTime Lounge BlueFlowerLounge 2.85,-1.0@6656", "SupportTime Lounge BlueFlowerLounge 2.85,-1.0@6656",
	};


	// Where the checks fade to a room the halls don't join: the room, the room the player comes from (the code looks for
	// PlayerPos/From<Room>). At recess UndergroundFight gives the way in from Nugget's cave its own spot.
	static readonly (Room to, Room from)[] Ways = {
		(Room.SideYard, Room.Downstairs), (Room.Dumpster, Room.Office), (Room.Upstairs, Room.Office), (Room.Office, Room.Upstairs),
		(Room.Underground, Room.NuggetCave), (Room.ScienceClassroom, Room.BathroomGirl), (Room.BathroomGirl, Room.ScienceClassroom),
	};

	// A check that shows its object's node (a locked door, a vent, the leg) runs when the object is used, as a scene wires it;
	// run from an option, the dialogue it opens would be closing already. The node it shows names it again ("Try it again").
	internal static void Wire(ObjectInteractable o, string check) {
		o.triggeredEvent.AddListener((UnityEngine.Events.UnityAction)System.Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), o, check));
	}

	[PeriodPart]
	static void Place(TimeOfDay t, Dictionary<Room, RoomEventManager> rooms) {
		bool school = t >= TimeOfDay.SchoolYardTime && t <= TimeOfDay.SupportTime;
		foreach (var (o, check) in DayKit.Objs(t, rooms, Checks)) {
			o.GetComponent<BoxCollider2D>().isTrigger = true;
			if (check != null) Wire(o, check);
			// A check on a hall's door slot is that way's one door: it takes the plain door's place and is used on touch as it was.
			foreach (Transform d in o.transform.parent)
				if (d.name.StartsWith("DoorTo") && (d.localPosition - o.transform.localPosition).sqrMagnitude < 0.01f) {
					Object.Destroy(d.gameObject);
					o.activateOnTouch = true;
					o.GetComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.2f);
				}
		}
		if (!school) return;
		foreach (var w in Ways)
			if (!(t == TimeOfDay.RecessTime && w.to == Room.Underground))
				DayKit.Entry(rooms[w.to], w.from, new Vector3(1.2f, 0.65f));
	}
}
