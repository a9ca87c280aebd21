using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using KG2;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Marks a static method (TimeOfDay t, Dictionary&lt;Room, RoomEventManager&gt; rooms) that adds its own
/// characters and objects to every period scene as it is built (called in name order after the base layout).
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class PeriodPart : Attribute { }

/// <summary>
/// The period scenes, one per TimeOfDay name: the rooms of the period (the school, the bedroom or the lair),
/// the halls joining them, the player in the starting room, and the cast below. Loaded additively over
/// MasterScene.
/// </summary>
public static class Periods {
	static readonly Room[] School = { Room.SchoolYard, Room.SideYard, Room.Downstairs, Room.Upstairs, Room.DumbClassroom,
		Room.ScienceClassroom, Room.BathroomBoy, Room.BathroomGirl, Room.Cafeteria, Room.Lounge, Room.Office, Room.JanitorCloset,
		Room.Gym, Room.Recess, Room.Dumpster, Room.Underground, Room.NuggetCave, Room.Closet, Room.Woods };
	static readonly Room[] Lair = { Room.Lair, Room.Sanctum, Room.Pedestal };

	// Doors: room, its door slot on the top wall, the room it leads to, that room's slot (the school yard's way to the side
	// yard is SideYardPassage's).
	static readonly (Room a, int sa, Room b, int sb)[] Halls = {
		(Room.SchoolYard, 0, Room.Downstairs, 0), (Room.Downstairs, 1, Room.Upstairs, 0),
		(Room.Downstairs, 2, Room.DumbClassroom, 0), (Room.Downstairs, 3, Room.Cafeteria, 0), (Room.Downstairs, 4, Room.BathroomBoy, 0),
		(Room.Downstairs, 5, Room.Office, 0), (Room.Downstairs, 6, Room.Gym, 0), (Room.Downstairs, 7, Room.JanitorCloset, 0),
		(Room.Upstairs, 1, Room.ScienceClassroom, 0), (Room.Upstairs, 2, Room.BathroomGirl, 0), (Room.Upstairs, 3, Room.Lounge, 0),
		(Room.Cafeteria, 1, Room.Recess, 0), (Room.Recess, 1, Room.Dumpster, 0), (Room.Recess, 2, Room.NuggetCave, 0),
		(Room.JanitorCloset, 1, Room.Underground, 0), (Room.SideYard, 1, Room.Woods, 0),
		(Room.Lair, 0, Room.Sanctum, 0), (Room.Sanctum, 1, Room.Pedestal, 0),
	};

	public static readonly Dictionary<TimeOfDay, Room> Start = new Dictionary<TimeOfDay, Room> {
		{ TimeOfDay.BedroomTime, Room.Bedroom }, { TimeOfDay.SchoolYardTime, Room.SchoolYard },
		{ TimeOfDay.MorningTime, Room.DumbClassroom }, { TimeOfDay.LunchTime, Room.Cafeteria }, { TimeOfDay.RecessTime, Room.Recess },
		{ TimeOfDay.SupportTime, Room.Gym }, { TimeOfDay.EndTime, Room.SchoolYard }, { TimeOfDay.LairTime, Room.Lair },
		{ TimeOfDay.Lair2Time, Room.Lair }, { TimeOfDay.EndOfWorldTime, Room.SchoolYard },
	};

	public static readonly Vector3 PlayerStart = new Vector3(0f, 0f);

	// Who stands where in which period: script, name, room, position, dialogue colour.
	static readonly (TimeOfDay t, Type type, string name, Room room, Vector3 pos, Color c)[] Cast = {
		(TimeOfDay.SchoolYardTime, typeof(Principal), "Principal", Room.SchoolYard, new Vector3(-0.8f, 0.5f), new Color(0.6f, 0.6f, 0.9f)),
		(TimeOfDay.SchoolYardTime, typeof(Felix), "Felix", Room.SchoolYard, new Vector3(0.8f, 0f), new Color(0.9f, 0.7f, 0.4f)),
		(TimeOfDay.MorningTime, typeof(Felix), "Felix", Room.DumbClassroom, new Vector3(0.8f, 0f), new Color(0.9f, 0.7f, 0.4f)),
	};

	static Room[] RoomsOf(TimeOfDay t) {
		if (t == TimeOfDay.BedroomTime) return new[] { Room.Bedroom };
		return t == TimeOfDay.LairTime || t == TimeOfDay.Lair2Time ? Lair : School;
	}

	[SceneBuilder("BedroomTime")] static void BedroomTime() { Build(TimeOfDay.BedroomTime); }
	[SceneBuilder("SchoolYardTime")] static void SchoolYardTime() { Build(TimeOfDay.SchoolYardTime); }
	[SceneBuilder("MorningTime")] static void MorningTime() { Build(TimeOfDay.MorningTime); }
	[SceneBuilder("LunchTime")] static void LunchTime() { Build(TimeOfDay.LunchTime); }
	[SceneBuilder("RecessTime")] static void RecessTime() { Build(TimeOfDay.RecessTime); }
	[SceneBuilder("SupportTime")] static void SupportTime() { Build(TimeOfDay.SupportTime); }
	[SceneBuilder("EndTime")] static void EndTime() { Build(TimeOfDay.EndTime); }
	[SceneBuilder("LairTime")] static void LairTime() { Build(TimeOfDay.LairTime); }
	[SceneBuilder("Lair2Time")] static void Lair2Time() { Build(TimeOfDay.Lair2Time); }
	[SceneBuilder("EndOfWorldTime")] static void EndOfWorldTime() { Build(TimeOfDay.EndOfWorldTime); }

	public static void Build(TimeOfDay t) {
		// Started alone (dotnet run -- SchoolYardTime), the period stays empty and brings up the day's MasterScene
		// with itself loaded over it, as a day runs.
		if (!SceneManager.GetSceneByName("MasterScene").isLoaded) {
			SceneManager.LoadScene("MasterScene");
			SceneManager.LoadSceneAsync(t.ToString(), LoadSceneMode.Additive);
			return;
		}
		WorldEventManager w = DayKit.World(t);
		Dictionary<Room, RoomEventManager> rooms = new Dictionary<Room, RoomEventManager>();
		Room[] list = RoomsOf(t);
		for (int i = 0; i < list.Length; i++)
			rooms[list[i]] = DayKit.Room(w, list[i], i);
		foreach (var h in Halls)
			if (rooms.ContainsKey(h.a) && rooms.ContainsKey(h.b))
				DayKit.Connect(rooms[h.a], h.sa, rooms[h.b], h.sb);
		DayKit.Player(rooms[Start[t]], PlayerStart);
		foreach (var c in Cast)
			if (c.t == t) Characters.Npc(c.name, rooms[c.room].transform.Find("NPCs"), c.pos, c.type.Name).dialogueColor = c.c;
		if (t == TimeOfDay.BedroomTime) Bedroom(w, rooms[Room.Bedroom]);
		if (t == TimeOfDay.SchoolYardTime) {
			DayKit.Obj(rooms[Room.SchoolYard], "FrontDoor", new Vector3(1.6f, 0.6f), 0);
			DayKit.Obj(rooms[Room.SchoolYard], "Flagpole", new Vector3(2.2f, -0.2f), 1);
		}
		// RoomEventManager.EndRoomDefault (the last action spent where no room event ends the period) interacts with
		// "RoomEnder" at node 0; it stands in the closet, a room no script uses (in the lair's periods, in the lair), whose
		// objects file holds that node. As a scene wires it, its event loads the next period of the school day.
		Room ender = rooms.ContainsKey(Room.Closet) ? Room.Closet : Room.Lair;
		if (rooms.ContainsKey(ender)) {
			ObjectInteractable roomEnder = DayKit.Obj(rooms[ender], "RoomEnder", Vector3.zero, 0);
			roomEnder.GetComponent<BoxCollider2D>().enabled = false;
			if (t >= TimeOfDay.SchoolYardTime && t <= TimeOfDay.SupportTime || t == TimeOfDay.LairTime)
				roomEnder.triggeredEvent.AddListener(() => EnvironmentController.Instance.FadeOutScene(t + 1));
		}
		foreach (MethodInfo m in Parts) m.Invoke(null, new object[] { t, rooms });
	}

	static MethodInfo[] sParts;
	static IEnumerable<MethodInfo> Parts {
		get {
			if (sParts == null)
				sParts = typeof(Periods).Assembly.GetTypes()
					.SelectMany(x => x.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					.Where(m => m.GetCustomAttribute<PeriodPart>() != null)
					.OrderBy(m => m.DeclaringType.Name + "." + m.Name).ToArray();
			return sParts;
		}
	}

	// The bedroom: the tutorial object (its nodes 10, 12, 13, 15, 17 are the tutorials), the door to school, the
	// wardrobe, card shelf, item chest and mission map, and the trophies InitializeBedroom lights up.
	static void Bedroom(WorldEventManager w, RoomEventManager r) {
		w.startWorldEvent.AddListener(w.InitializeBedroom);
		DayKit.Obj(r, "TutorialObject", new Vector3(-2.2f, 0.6f), 0);
		DayKit.Obj(r, "BedroomDoor", new Vector3(0f, 1.1f), 1);
		DayKit.Obj(r, "Wardrobe", new Vector3(-1.4f, 0.6f), 2);
		DayKit.Obj(r, "Bookshelf", new Vector3(-0.7f, 0.6f), 3);
		DayKit.Obj(r, "ItemChest", new Vector3(0.7f, 0.6f), 4);
		DayKit.Obj(r, "MissionMap", new Vector3(1.4f, 0.6f), 5);
		string[] trophies = { "APlus", "ToolBelt", "ApplesoftPin", "MonstermonPlush", "Chemical", "Laser", "Bomb", "Remote" };
		for (int i = 0; i < trophies.Length; i++)
			DayKit.Prop(r, trophies[i], new Vector3(-1.75f + 0.5f * i, 1.4f)).color = new Color(0f, 0f, 0f, 0.5f);
	}
}
