using System;
using System.Collections.Generic;
using System.Linq;
using KG2;
using UnityEngine;

/// <summary>
/// Issue 12: every character of the second game and the gameplay objects its code names, placed in
/// the period scenes where the code gives them a role. Day's period builders call Place once.
/// </summary>
public static class Characters {
	// NPC, then "Period:Room[@x,y]" for each period the character is in (room-local positions;
	// without one the characters of a room stand in a row).
	static readonly string[] Cast = {
		"Felix SchoolYardTime:SchoolYard MorningTime:DumbClassroom LunchTime:Cafeteria RecessTime:Gym SupportTime:Gym EndTime:SchoolYard",
		"Ted SchoolYardTime:SchoolYard MorningTime:DumbClassroom LunchTime:Cafeteria RecessTime:Recess SupportTime:Gym EndTime:SchoolYard",
		"Nugget SchoolYardTime:SideYard MorningTime:Downstairs LunchTime:Cafeteria RecessTime:Recess SupportTime:Gym EndTime:SchoolYard LairTime:Lair Lair2Time:Lair EndOfWorldTime:SchoolYard",
		"Penny SchoolYardTime:SideYard MorningTime:DumbClassroom LunchTime:Office RecessTime:Recess SupportTime:DumbClassroom EndTime:SchoolYard LairTime:Lair Lair2Time:Lair",
		"Principal SchoolYardTime:SchoolYard MorningTime:Office LunchTime:Office RecessTime:Recess SupportTime:Office EndTime:SchoolYard@0,1 LairTime:Lair Lair2Time:Lair EndOfWorldTime:SchoolYard",
		"Teacher SchoolYardTime:SchoolYard MorningTime:DumbClassroom LunchTime:Cafeteria RecessTime:Recess SupportTime:Gym EndTime:SchoolYard",
		"Monty SchoolYardTime:SchoolYard MorningTime:DumbClassroom LunchTime:Cafeteria RecessTime:Recess SupportTime:ScienceClassroom EndTime:SchoolYard",
		"Stevie SchoolYardTime:Upstairs MorningTime:DumbClassroom LunchTime:Downstairs RecessTime:Cafeteria SupportTime:Cafeteria",
		"HallMonitor SchoolYardTime:Upstairs MorningTime:Upstairs LunchTime:Downstairs RecessTime:Upstairs SupportTime:Upstairs",
		"LunchLady SchoolYardTime:Downstairs MorningTime:SideYard LunchTime:Cafeteria RecessTime:Cafeteria SupportTime:Cafeteria",
		"Carla SchoolYardTime:SchoolYard MorningTime:ScienceClassroom LunchTime:Cafeteria RecessTime:DumbClassroom SupportTime:ScienceClassroom EndTime:SchoolYard",
		"Cindy SchoolYardTime:SchoolYard MorningTime:DumbClassroom LunchTime:Cafeteria RecessTime:DumbClassroom SupportTime:DumbClassroom EndTime:SchoolYard",
		"Jerome SchoolYardTime:SchoolYard MorningTime:DumbClassroom LunchTime:Cafeteria RecessTime:DumbClassroom SupportTime:Gym EndTime:SchoolYard",
		"Buggs SchoolYardTime:SchoolYard MorningTime:DumbClassroom LunchTime:Cafeteria RecessTime:Recess SupportTime:ScienceClassroom EndTime:SchoolYard",
		"Ozzy SchoolYardTime:SchoolYard MorningTime:DumbClassroom LunchTime:Cafeteria RecessTime:Recess SupportTime:Gym EndTime:SchoolYard",
		"Billy MorningTime:DumbClassroom LunchTime:Cafeteria RecessTime:NuggetCave SupportTime:Gym EndTime:SchoolYard LairTime:Lair Lair2Time:Lair",
		"Bob MorningTime:BathroomGirl LunchTime:JanitorCloset RecessTime:Recess SupportTime:Recess EndTime:SchoolYard",
		"Janitor MorningTime:BathroomBoy LunchTime:Cafeteria RecessTime:JanitorCloset SupportTime:Dumpster EndTime:SchoolYard",
		"ScienceTeacher MorningTime:ScienceClassroom LunchTime:Lounge RecessTime:ScienceClassroom SupportTime:ScienceClassroom",
		"Lily LunchTime:Underground RecessTime:Underground EndTime:SchoolYard LairTime:Lair Lair2Time:Lair EndOfWorldTime:SchoolYard",
		"Madison EndTime:SchoolYard LairTime:Lair Lair2Time:Lair EndOfWorldTime:SchoolYard",
		"Alice LairTime:Lair Lair2Time:Lair",
		"Ron LairTime:Lair Lair2Time:Lair",
		"Agnes RecessTime:Dumpster SupportTime:Dumpster",
	};

	// Period, room, then the objects there that the characters' code finds by name:
	// Name:kinds, kinds s SpriteRenderer, b box trigger, c circle collider, o ObjectInteractable
	// (its node in XML/Objects/<Room> is its start index @n), p ParticleSystem, m SpriteMask,
	// a Animator, plus the gameplay script named after '+'.
	static readonly string[] Props = {
		"SchoolYardTime SchoolYard Poster:s+Poster Arrow:s+InteractableArrowBehavior",
		"MorningTime DumbClassroom BillyDumbClassTrigger:b TeacherKickOutTrigger:b FirecrackerCubby:bso ToyChest:bso FidgetSpinner:s SpiderJar:bso@100 NuggetBloodPathDumbClass:s",
		"MorningTime Downstairs NuggetBloodSideToDumb:s StevieTrigger:b",
		"MorningTime ScienceClassroom DannerKickOutTrigger:b",
		"MorningTime BathroomGirl BobLadderTrigger:b Ladder:s LadderPole1:s LadderPole2:s LadderWallBlocker:b",
		"LunchTime Cafeteria NuggetBloodPathCafeteriaLunch:s VeganMealSprite:s CafeteriaPuddle:s LaserCannon:s+MontyLaserCannon",
		"LunchTime Downstairs NuggetBloodSideToDumb:s NuggetDownstairsBloodLunch:s StevieBloodPuddle:s StevieBloodSplatter:s StevieHeadBloodStream:p",
		"LunchTime Office LoungeTrigger:b",
		"RecessTime Recess NuggetHole:bso@20 NuggetHoleSpriteMask:m SpiderJarRecessSprite:s SpiderParticles:p FelixRecessTrigger:b BobMopRecess:s TeacherStickRecess:s FelixBlockRecessEscapeTriggerHorizontal:b FelixBlockRecessEscapeTriggerVertical:b RecessBloodTrail1:s RecessBloodTrail2:s CafeteriaTrigger:b ApplegateBodyTrigger:b TeacherStabbedBloodStream:p BuggsKnifeForTeacher:s",
		"RecessTime Gym DodgeballMiddle:cs+Dodgeball DodgeballLeft:cs+Dodgeball",
		"RecessTime Cafeteria NuggetBloodPathCafeteriaLunch:s NuggetBloodPathCafeteriaRecess1:s NuggetBloodPathCafeteriaRecess2:s NuggetBloodHeadBang:s StevieCafeteriaTrigger:b",
		"RecessTime DumbClassroom NuggetBloodPathDumbClass:s",
		"RecessTime Downstairs NuggetBloodSideToDumb:s NuggetDownstairsBloodLunch:s",
		"RecessTime NuggetCave Creature1:sb+CreatureBehavior CreatureTrigger:b",
		"RecessTime ScienceClassroom DeadDannerScene:s PiranhaPlant:s+PiranhaPlantBehavior",
		"RecessTime JanitorCloset BobBloodPuddle:s BobBloodStains:s ChainsawShelfProp:s",
		"RecessTime Dumpster DumpsterOpenLeft:s DumpsterOpenRight:s Splat:s+SplatNoiseMaker",
		"SupportTime Gym DodgeballMiddle:cs+Dodgeball NuggetDownstairsBloodGym:s",
		"SupportTime ScienceClassroom ChemistrySet:bso HydraulicPress:bso MagnetBase:bso PottedPlant:bso PiranhaPlant:s+PiranhaPlantBehavior",
		"SupportTime Dumpster DeadBodyBags:s Gate:bs GooTrigger:b StevieBody:s StevieSplatter:s DumpsterOpenLeft:s DumpsterOpenRight:s",
		"SupportTime Cafeteria NuggetBloodPathCafeteriaLunch:s NuggetBloodPathCafeteriaRecess2:s",
		"SupportTime Recess RecessBloodTrail1:s RecessBloodTrail2:s",
		"SupportTime DumbClassroom NuggetBloodPathDumbClass:s DollTrigger:b",
		"SupportTime Downstairs NuggetBloodSideToDumb:s NuggetDownstairsBloodLunch:s",
		"EndTime SchoolYard BobAxeInHand:s TeacherExplodedBody:s+ExplodedBodyBehavior",
		"LairTime Lair Atomizer:s+NPCAtomizer",
		"Lair2Time Lair Beast:sa+BeastBehavior Red_Claw:sa+ClawAnimationEvents Atomizer:s+NPCAtomizer AcidPoolRise:p WalkWay:s JackHammerObject:s",
		"EndOfWorldTime SchoolYard Woods:s+WoodsBehavior",
	};

	/// <summary>Adds the period's characters and objects to the world day's builder made.</summary>
	public static void Place(Transform world, TimeOfDay t) {
		string p = t.ToString();
		HashSet<string> placed = new HashSet<string>(world.GetComponentsInChildren<NPCBehavior>(true).Select(n => n.name));
		Dictionary<Room, int> row = new Dictionary<Room, int>();
		foreach (string line in Cast) {
			string[] w = line.Split(' ');
			string spot = w.Skip(1).FirstOrDefault(s => s.StartsWith(p + ":"));
			if (spot == null || placed.Contains(w[0])) continue;
			string[] at = spot.Substring(p.Length + 1).Split('@');
			Room r = (Room)Enum.Parse(typeof(Room), at[0]);
			row[r] = row.TryGetValue(r, out int i) ? i + 1 : 0;
			Vector3 pos = at.Length > 1 ? V(at[1]) : new Vector3(-1.2f + 0.3f * (row[r] % 8), -0.6f - 0.25f * (row[r] / 8));
			Npc(w[0], RoomOf(world, r).Find("NPCs"), pos);
		}
		foreach (string line in Props.Where(l => l.StartsWith(p + " "))) {
			string[] w = line.Split(' ');
			Transform room = RoomOf(world, (Room)Enum.Parse(typeof(Room), w[1]));
			for (int i = 2; i < w.Length; i++) Prop(room, w[i].Replace('_', ' '));
		}
	}

	static Vector3 V(string s) {
		float[] f = s.Split(',').Select(x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
		return new Vector3(f[0], f[1]);
	}

	/// <summary>The room's transform under the world; made (as day makes rooms) when day's period has none.</summary>
	static Transform RoomOf(Transform world, Room r) {
		RoomEventManager m = world.GetComponentsInChildren<RoomEventManager>(true).FirstOrDefault(x => x.room == r);
		return m ? m.transform : MakeRoom(world, r);
	}

	static Transform MakeRoom(Transform world, Room r) {
		RoomEventManager m = Make.Add<RoomEventManager>(r.ToString(), world);
		m.room = r;
		m.startFunction = new RoomEventManager.BaseEvent();
		for (int i = 0; i < 5; i++)
			m.RoomAction[i] = new RoomEventManager.RoomEvent { baseEvents = new List<RoomEventManager.BaseEvent>(), inactiveEvent = new RoomEventManager.BaseEvent() };
		foreach (string n in new[] { "NPCs", "Interactables", "PlayerPos", "Lights" }) Make.Go(n, m.transform);
		Transform bounds = Make.Go("CameraBounds", m.transform).transform;
		foreach (Vector3 v in new[] { new Vector3(-2, 0), new Vector3(2, 0), new Vector3(0, 1.5f), new Vector3(0, -1.5f) })
			Make.Go("Edge", bounds).transform.localPosition = v;
		m.pathFinder = Make.Add<PathFinder>("PathFinder", m.transform);
		Make.Add<PathNode>("StartNode", m.pathFinder.transform);
		Make.Go("Destination", m.pathFinder.transform);
		return m.transform;
	}

	static GameObject Path(Transform t, string path) {
		foreach (string n in path.Split('/')) t = t.Find(n) ?? Make.Go(n, t).transform;
		return t.gameObject;
	}

	/// <summary>
	/// A character as its rig holds it: collider and depth on the root; "&lt;Name&gt;Root" with the
	/// animator, its clip events and the bones the code looks up; a shadow and a scorch mark.
	/// </summary>
	public static NPCBehavior Npc(string name, Transform npcs, Vector3 pos) {
		GameObject g = Make.Go(name, npcs);
		g.transform.localPosition = pos;
		g.AddComponent<BoxCollider2D>().size = new Vector2(0.1f, 0.05f);
		g.AddComponent<DepthPositioner>();
		GameObject root = Make.Go(name + "Root", g.transform);
		Animator a = root.AddComponent<Animator>();
		root.AddComponent<AnimationEvents>();
		// The pick up clip takes the item at its middle; the throw clip lets go of it.
		a.OnParameter("PushButton", true, "PickUpObject", 0.3f);
		a.OnParameter("IsPunching", true, "ReleaseItem", 0.1f);
		foreach (string b in new[] { "headBone/head", "bodyBone/body", "bodyBone/armRightBone/armRight", "bodyBone/armLeftBone/armLeft", "legRightBone/legRight", "legLeftBone/legLeft" })
			Path(root.transform, b).AddComponent<SpriteRenderer>();
		GameObject shadow = Path(g.transform, "shadow");
		shadow.AddComponent<SpriteRenderer>();
		shadow.AddComponent<BoxCollider2D>().enabled = false;
		Path(g.transform, "ScorchMark").AddComponent<SpriteRenderer>();
		Type type = typeof(NPCBehavior).Assembly.GetType("KG2." + name) ?? typeof(NPCBehavior);
		NPCBehavior n = (NPCBehavior)g.AddComponent(type);
		n.dialogueColor = Color.white;
		return n;
	}

	static void Prop(Transform room, string spec) {
		string[] w = spec.Split(':');
		string kinds = w[1].Split('+', '@')[0];
		GameObject g = Path(room, "Interactables/" + w[0]);
		if (kinds.Contains('s')) g.AddComponent<SpriteRenderer>();
		if (kinds.Contains('b')) g.AddComponent<BoxCollider2D>().isTrigger = true;
		if (kinds.Contains('c')) g.AddComponent<CircleCollider2D>();
		if (kinds.Contains('p')) g.AddComponent<ParticleSystem>();
		if (kinds.Contains('m')) g.AddComponent<SpriteMask>().enabled = false;
		if (kinds.Contains('a')) g.AddComponent<Animator>();
		if (kinds.Contains('o')) {
			ObjectInteractable o = g.AddComponent<ObjectInteractable>();
			o.triggeredEvent = new ObjectInteractable.MyEvent();
			if (w[1].Contains('@')) o.startIndex = int.Parse(w[1].Split('@')[1]);
		}
		if (w[1].Contains('+')) {
			string s = w[1].Split('+')[1];
			Type type = typeof(NPCBehavior).Assembly.GetType("KG2." + s) ?? typeof(NPCBehavior).Assembly.GetType(s);
			if (type == typeof(Dodgeball)) g.AddComponent<Rigidbody2D>().gravityScale = 0f;
			g.AddComponent(type);
		}
	}
}
