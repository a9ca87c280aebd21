using System.Collections.Generic;
using System.Linq;
using KG2;
using UnityEngine;

/// <summary>
/// The second half of ObjectInteractable's data-only methods: the school's objects whose nodes run them, in
/// the rooms and periods where their code acts (a PeriodPart, run after Characters, Collectibles and HallwayStaff).
/// Objects: period (School: each of the school's), room, name, position and start node in XML/Objects/&lt;Room&gt; (@n).
/// At lunch the condiments (InteractWithCondiments); in class the firecracker cubby (LeaveFirecracker, and
/// PopFirecracker in the morning, with the teacher there), the money in a cubby (TakeCubbyMoney) and the teacher's pass
/// stamp (MarkPassBook); upstairs the soda machine's coin return (GetVendingCoupon); in the office the red book
/// (GetRedBook) and the bolted door up to the hall (UnlockMainOffice); in the lounge the mug (TakeMug); in the recess yard a
/// dodgeball before recess (TakeDodgeball); in Nugget's cave the coins in the dirt (GetNuggetCaveMoney); in the morning's smart class
/// the test computers (TakeAssessment, which sets both to node 7). The boys' stalls at lunch (Characters) start at their
/// own nodes (@6760 UseStall1, @6765 UseStall2, with the third look SwapSprites(2) shows once the stall is left); the cubbies
/// (Collectibles) start at @440 and the lounge's hole (BillyLunch) at @65.
/// </summary>
public static class SchoolFixtures {
	static readonly string[] Objects = {
		"LunchTime Cafeteria Condiments 1.0,0.9@6710",
		"SchoolYardTime DumbClassroom FirecrackerCubby -2.1,0.9@6700", "LunchTime DumbClassroom FirecrackerCubby -2.1,0.9@6700",
		"RecessTime DumbClassroom FirecrackerCubby -2.1,0.9@6700", "SupportTime DumbClassroom FirecrackerCubby -2.1,0.9@6700",
		"RecessTime DumbClassroom MoneyInCubby -1.8,0.9@6705", "School DumbClassroom PassStamp 1.4,0.9@6708",
		"SchoolYardTime Upstairs VendingCoinReturn 2.6,0.5@6780",
		"LunchTime Office RedBook -1.49,0.3@6720", "School Office OfficeUpstairsDoor 2.6,0.9@6722",
		"RecessTime Lounge Mug 2.2,-0.6@6725", "MorningTime Recess Dodgeball 2.4,-0.9@6750",
		"RecessTime NuggetCave CaveCoins 2.4,-0.6@6790", "MorningTime ScienceClassroom Computer1 2.2,0.9@6730",
		"MorningTime Downstairs Elevator -0.97,-0.45@6770", "LunchTime Downstairs Elevator -0.97,-0.45@6770",
		"RecessTime Downstairs Elevator -0.97,-0.45@6770", "SupportTime Downstairs Elevator -0.97,-0.45@6770",
		"RecessTime Underground UndergroundElevator -0.97,0.75@6771", "SupportTime Underground UndergroundElevator -0.97,0.75@6771",
		"School SchoolYard NuggetBars -2.8,-0.6@6745=RunBarsInteract", "LunchTime Underground UndergroundBars 2.6,0.75@6747",
		"RecessTime Underground UndergroundBars 2.6,0.75@6747", "SupportTime Underground UndergroundBars 2.6,0.75@6747",
		"EndTime SchoolYard WayHome -2.8,-0.3@6795", "School Downstairs ClosetTrigger 2.7,0.3@6772",
		"School Upstairs ScienceDoorLock -2.7,0.3@6783", "RecessTime Recess BeeTree 1.574,0.55@6740",
		"RecessTime Recess RockWall 2.75,-1.05@6742", "LunchTime Cafeteria SpiderWeb 2.7,0.6@6715",
		"RecessTime DumbClassroom PennyCubby -1.5,0.9@6718", "LunchTime BathroomGirl LilyVent 2.6,-0.9@6735",
		"RecessTime Recess WallTop 2.9,0.05@7820", "RecessTime NuggetCave ShelfButton -1.0,0.9@7830",
	};

	[PeriodPart]
	static void Place(TimeOfDay t, Dictionary<Room, RoomEventManager> rooms) {
		bool school = t >= TimeOfDay.SchoolYardTime && t <= TimeOfDay.SupportTime;
		// The drain's bars look down to Nugget when used (RunBarsInteract), as ObjectChecks wires its checks.
		foreach (var (o, check) in DayKit.Objs(t, rooms, Objects))
			if (check != null) ObjectChecks.Wire(o, check);
		if (!school) return;
		// The elevator's doors in the hall and under the school (PlayerGetInElevator, PlayerGetInUndergroundElevator) where
		// Characters and UndergroundFight do not already place them.
		if (t == TimeOfDay.RecessTime || t == TimeOfDay.SupportTime)
			foreach (string s in new[] { "ElevatorDoorLeft", "ElevatorDoorRight" })
				DayKit.Prop(rooms[Room.Downstairs], s, new Vector3(s.EndsWith("Left") ? -1.09f : -0.85f, 0.2f));
		if (t == TimeOfDay.SupportTime)
			foreach (string s in new[] { "ElevatorUndergroundDoorLeft", "ElevatorUndergroundDoorRight" })
				DayKit.Prop(rooms[Room.Underground], s, new Vector3(s.EndsWith("Left") ? -1.09f : -0.85f, 0.2f));
		// Penny's goo downstairs at recess and by the dumpster at support: the trigger her fall (Penny.EnableGooObjects) and
		// the janitor's support (Janitor.CheckStatus) switch on, where a glob is scooped up (GetGlob; @6775 of
		// XML/Objects/Downstairs, @6777 of XML/Objects/Dumpster).
		Room gooRoom = t == TimeOfDay.RecessTime ? Room.Downstairs : Room.Dumpster;
		Transform goo = t == TimeOfDay.RecessTime || t == TimeOfDay.SupportTime ? rooms[gooRoom].transform.Find("Interactables/GooTrigger") : null;
		if (goo) {
			ObjectInteractable o = goo.gameObject.AddComponent<ObjectInteractable>();
			o.triggeredEvent = new ObjectInteractable.MyEvent();
			o.startIndex = gooRoom == Room.Downstairs ? 6775 : 6777;
			goo.GetComponent<BoxCollider2D>().enabled = false;
		}
		// The bee tree's hive (ShakeTree drops its holder, CallBees sends the bees) and the rock wall's edge (GetOnWall).
		if (t == TimeOfDay.RecessTime) {
			Transform holder = Make.Go("BeehiveHolder", rooms[Room.Recess].transform.Find("Interactables")).transform;
			holder.localPosition = new Vector3(1.574f, 0.75f);
			SpriteRenderer hive = DayKit.Prop(rooms[Room.Recess], "Beehive", Vector3.zero);
			hive.transform.SetParent(holder, false);
			hive.gameObject.AddComponent<Animation>();
			hive.gameObject.AddComponent<BoxCollider2D>().enabled = false;
			hive.gameObject.AddComponent<DepthPositioner>();
			DayKit.Prop(rooms[Room.Recess], "BeesObject", new Vector3(1.574f, 0.8f));
			DayKit.Prop(rooms[Room.Recess], "BeesRoot", new Vector3(1.574f, 0.8f)).gameObject.AddComponent<Animator>();
			DayKit.Prop(rooms[Room.Recess], "FallWallLeft", new Vector3(0.62f, -0.015f)).gameObject.AddComponent<EdgeCollider2D>().enabled = false;
			// Nugget's card shelf in his cave, which the button under it raises at fifty cards (PressMonstermonButton).
			MonstermonPanelBuilder.Shelf(rooms[Room.NuggetCave].transform.Find("Interactables")).transform.localPosition = new Vector3(-1f, 1.6f);
			// Stevie's arm is parked out of sight until Monty's laser throws it from him (Stevie.GetShotByMonty); then it
			// is picked up (GetStevieArm, @6785 of XML/Objects/Cafeteria).
			Transform arm = rooms[Room.Cafeteria].transform.Find("Interactables/StevieArm");
			ObjectInteractable a = arm.gameObject.AddComponent<ObjectInteractable>();
			a.triggeredEvent = new ObjectInteractable.MyEvent();
			a.startIndex = 6785;
			arm.localPosition = new Vector3(0f, 10f);
		}
		// The firecracker shows only once it is hidden (LeaveFirecracker; the teacher's morning start shows it again);
		// in the morning, with the teacher in class, the cubby starts at nodes that light it (@6706, @6701), otherwise at ones
		// where it waits (@6703).
		ObjectInteractable cubby = rooms[Room.DumbClassroom].transform.Find("Interactables/FirecrackerCubby").GetComponent<ObjectInteractable>();
		cubby.startIndex = t == TimeOfDay.MorningTime ? 6706 : 6700;
		cubby.alternateFlag = Flag.FirecrackerInCubby.ToString();
		cubby.alternateStartIndex = t == TimeOfDay.MorningTime ? 6701 : 6703;
		cubby.GetComponent<SpriteRenderer>().enabled = false;
		cubby.transform.localPosition = new Vector3(-2.1f, 0.9f);
		if (t == TimeOfDay.LunchTime)
			foreach (string s in new[] { "BoysStall1", "BoysStall2" }) {
				ObjectInteractable stall = rooms[Room.BathroomBoy].transform.Find("Interactables/" + s).GetComponent<ObjectInteractable>();
				stall.startIndex = s == "BoysStall1" ? 6760 : 6765;
				stall.alternateSprites = new[] { 0, 1, 2 }.Select(i => Resources.Load<Sprite>("Art/" + s + "Alt" + i)).ToArray();
			}
		if (t == TimeOfDay.MorningTime)
			rooms[Room.ScienceClassroom].transform.Find("Interactables/Computer2").GetComponent<ObjectInteractable>().startIndex = 6730;
	}
}
