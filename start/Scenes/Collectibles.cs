using System.Collections.Generic;
using KG2;
using UnityEngine;

/// <summary>
/// The card objects the code finds by name, in the rooms its code has them (a PeriodPart, run after
/// Characters.Place): the class's cubbies with the card GetHermitFrog hides, open only while CheckCubbies lets them
/// be used (node 440 of XML/Objects/DumbClassroom), and at lunch the card under Ozzy's seat, whose collider his
/// GoToBathroom switches on (node 445 of XML/Objects/Cafeteria); upstairs, the hall monitor's cat, shown once GiveSmoky
/// has run.
/// </summary>
public static class Collectibles {
	// The cards and items that objects give: period (School: each of the school's), room, name, position and
	// its start node in XML/Objects/<Room> (@n). The soda machine upstairs (the cubbies above hold the bag Monty buys);
	// in class the toy chest's spinner (Characters) and the booger under a desk; at lunch the lunch cart's card and the
	// tomato in the lounge; at recess the card down the drain (the leg from Nugget's cave fishes it out), the card in
	// the tall tree, the toilet's card, the teacher's chair, the lounge's book and Nugget's plush pile in his cave; at
	// support the science room's slides, fish tank, fern and microscope.
	static readonly string[] Cards = {
		"School Upstairs UpstairsVendingMachine 2.2,0.8@5212", "MorningTime DumbClassroom Booger -0.6,-0.4@5205",
		"LunchTime Cafeteria CartMonstermonCard 2.4,-0.6@5210", "LunchTime Lounge TomatoMonstermonCard 1.6,0.3@5222",
		"RecessTime Recess DrainMonstermonCard 2.4,-0.6@5215", "RecessTime Recess TreeMonstermonCard 2.4,0.3@5218",
		"RecessTime BathroomBoy ToiletMonstermonCard 2.2,0.3@5220", "RecessTime DumbClassroom TeacherChair -0.6,0.3@5208",
		"RecessTime Lounge BookMonstermonCard 1.6,0.3@5224", "RecessTime NuggetCave PlushPile 2.2,0.3@5226",
		"SupportTime ScienceClassroom SlideBox 2.4,0.3@5230", "SupportTime ScienceClassroom FishTank 2.4,-0.2@5232",
		"SupportTime ScienceClassroom Fern 1.6,-0.8@5234", "SupportTime ScienceClassroom Microscope 2.4,-0.8@5236",
	};

	[PeriodPart]
	static void Place(TimeOfDay t, Dictionary<Room, RoomEventManager> rooms) {
		if (rooms.ContainsKey(Room.DumbClassroom)) {
			ObjectInteractable cubbies = DayKit.Obj(rooms[Room.DumbClassroom], "Cubbies", new Vector3(2.2f, 0.8f), 440);
			cubbies.triggeredEvent.AddListener(cubbies.CheckCubbies);
			DayKit.Prop(rooms[Room.DumbClassroom], "CubbyMonstermon", new Vector3(2.2f, 0.85f));
			DayKit.Prop(rooms[Room.DumbClassroom], "LighterInCubby", new Vector3(2.1f, 0.85f));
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
		DayKit.Objs(t, rooms, Cards);
	}
}
