using System.Collections.Generic;
using KG2;
using UnityEngine;

/// <summary>
/// The lair, the last day's end and the end of the world, as their scenes would hold them. In the lair
/// (LairTime, which runs on into the showdown as Lair2Time) the party stands by the walkway, the principal and the three
/// kids in the container, Nugget above the ceiling, the creatures (Creature2, Creature3 and Monty's cannon join the
/// cast's Creature1) out of sight until the kids turn; the three claws with their switches (the switch's node says where
/// the claw hangs: red 0 to 2, green 3 and 4, blue 5 to 7), whose grab clip calls CheckGrab and whose final grab calls
/// FinalGrab; the beast in the acid pool, the triggers by Billy, Lily and the first creature, and the effects the
/// scripts find by name. The sanctum holds the card circle (fifty cards, five torches). Lair2Time loaded alone (the
/// showdown restarted) is the same lair as the first inhale leaves it. At the end of the world the principal stands up
/// front, Nugget in the middle of the yard, with the rest of the school the end of the world dissolves or strikes.
/// Characters move here rather than on the cast's lines, so the rows other missions' routes rely on stay as they were.
/// </summary>
public static class LairScene {
	[PeriodPart]
	static void Wire(TimeOfDay t, Dictionary<Room, RoomEventManager> rooms) {
		// The lair's kids Alice and Ron come back up for the last day's end (WorldEventManager.RunFinalDay, Madison's
		// StaggerWalks): they wait below the school yard's bottom edge.
		if (t == TimeOfDay.EndTime) {
			Transform yard = rooms[Room.SchoolYard].transform.Find("NPCs");
			Characters.Npc("Alice", yard, new Vector3(-0.248f, -1.9f));
			Characters.Npc("Ron", yard, new Vector3(-0.427f, -1.9f));
		}
		if (t == TimeOfDay.EndOfWorldTime) {
			Transform yard = rooms[Room.SchoolYard].transform.Find("NPCs");
			Place(yard, "Principal", 0f, 1f);
			Place(yard, "Nugget", 0.25f, -0.84f);
			Body(rooms[Room.SchoolYard], "PrincipalExplosion");
			EndOfWorld(rooms, yard);
			return;
		}
		if (t != TimeOfDay.LairTime && t != TimeOfDay.Lair2Time) return;
		RoomEventManager r = rooms[Room.Lair];
		Transform npcs = r.transform.Find("NPCs");
		Place(npcs, "Nugget", -1.658f, 1.6f);
		Place(npcs, "Lily", 0.5f, -0.28f);
		Place(npcs, "Billy", 0.3f, -0.9f);
		Place(npcs, "Penny", -0.822f, 0.166f);
		Place(npcs, "Principal", -0.6f, 0.9f);
		Place(npcs, "Madison", -0.2f, 0.6f);
		Place(npcs, "Alice", 0f, 0.6f);
		Place(npcs, "Ron", 0.2f, 0.6f);
		Place(npcs, "Creature1", 0f, 3f);
		Characters.Npc("Creature2", npcs, new Vector3(0.2f, 3f), "CreatureBehavior");
		Characters.Npc("Creature3", npcs, new Vector3(0.4f, 3f), "CreatureBehavior");
		Characters.Npc("Monty", npcs, new Vector3(2.6f, 1.3f));

		Transform props = Make.Go("Props", r.transform).transform;
		foreach (string p in new[] { "FlashOfLight", "ContainerGlass", "WalkWay", "PennyLaser", "AcidDoorLeft", "AcidDoorRight", "AcidDoorMask" })
			Make.Add<SpriteRenderer>(p, props);
		foreach (string p in new[] { "GlassShatterParticles", "AcidExplosion", "AcidPoolRise", "Particle Inhale", "Creature1Explosion", "Creature1Stream",
			"Creature2Explosion", "Creature2Stream", "Creature3Explosion", "Creature3Stream", "RubbleParticles", "RubbleParticlesNugget",
			"BeastEyeExplosion", "BeastDrillStream" })
			Make.Add<ParticleSystem>(p, props);
		foreach (string p in new[] { "AcidPoolMask", "MouthMask", "EyeMask" })
			Make.Add<SpriteMask>(p, props).enabled = false;
		// The acid pit's edge (solid once the pit opens) and the floor that catches Billy's head, down by the pool.
		foreach (string p in new[] { "AcidPoolCollider", "BillyCatcher" }) {
			BoxCollider2D c = Make.Add<BoxCollider2D>(p, props);
			c.transform.localPosition = new Vector3(-2f, -1.2f);
			c.size = new Vector2(1f, 0.4f);
			c.enabled = false;
		}
		Make.Add<Light>("AcidLight", props).enabled = false;
		foreach (string p in new[] { "PennyDeadHead", "BillyDeadHead", "JackHammerObject" })
			Make.Add<SpriteRenderer>(p, props).gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
		Body(r, "PennyExplodedBody");
		GameObject cannon = Make.Go("LaserCannon", props);
		cannon.AddComponent<Animator>();
		cannon.AddComponent<MontyLaserCannon>();

		GameObject beast = Make.Go("Beast", props);
		beast.transform.localPosition = new Vector3(-2f, -1.52f);
		beast.AddComponent<SpriteRenderer>();
		beast.AddComponent<Animator>();
		beast.AddComponent<BeastAnimationEvents>();
		beast.AddComponent<BeastBehavior>();

		// The switches and their claws, the three triggers (Billy's and Lily's wait for the creatures to start on them)
		// and the kids' container.
		Claw(props, "Red", DayKit.Obj(r, "RedSwitch", new Vector3(0.4f, 0.5f), 1), 0f);
		Claw(props, "Green", DayKit.Obj(r, "GreenSwitch", new Vector3(0.8f, 0.5f), 3), -1f);
		Claw(props, "Blue", DayKit.Obj(r, "BlueSwitch", new Vector3(1.2f, 0.5f), 6), 0f);
		DayKit.Obj(r, "BillyTrigger", new Vector3(-0.8f, 0.5f), 20).GetComponent<BoxCollider2D>().enabled = false;
		DayKit.Obj(r, "LilyTrigger", new Vector3(-0.4f, 0.5f), 25).GetComponent<BoxCollider2D>().enabled = false;
		DayKit.Obj(r, "Creature1Trigger", new Vector3(1.6f, -0.8f), 28);
		DayKit.Obj(r, "KidContainer", new Vector3(0f, 1.3f), 30);

		// The sanctum's circle of the fifty cards and its five torches.
		Transform sanctum = rooms[Room.Sanctum].transform.Find("Interactables");
		Transform circle = Make.Go("MonstermonCircle", sanctum).transform;
		for (int i = 0; i < 50; i++)
			Make.Add<SpriteRenderer>("Card" + i, circle).transform.localPosition = new Vector3(Mathf.Cos(i * 0.1257f), Mathf.Sin(i * 0.1257f));
		circle.gameObject.AddComponent<MonstermonCircle>();
		for (int i = 0; i < 5; i++)
			Make.Add<Light>("Light", Make.Add<ParticleSystem>("Torch" + i, sanctum).transform).enabled = false;
		if (t == TimeOfDay.Lair2Time) Showdown(r, npcs, props);
	}

	// The showdown restarted (Lair2Time loaded on its own): the lair as LairTime's steps leave it at the first inhale, where
	// Lily's CreatureInhale1 takes the snapshot. Penny blown up (BlowUpPennyCoroutine), the kids turned and out of the
	// broken container (WaitShowCreatures), the claws where their kills left them (green over the floor, blue over Billy's
	// corner), the pit open (OpenAcidPit), the principal in the acid (DropInAcid), the beast risen with the walkway and the
	// red claw moved aside (BeastRise), and the creatures inhaled, Lily and Billy pulled half a step (Inhale1).
	static void Showdown(RoomEventManager r, Transform npcs, Transform props) {
		Transform things = r.transform.Find("Interactables");
		things.Find("PennyExplodedBody").localPosition = npcs.Find("Penny").localPosition;
		foreach (string n in new[] { "Penny", "Madison", "Alice", "Ron" })
			Place(npcs, n, 0f, 100f);
		Place(npcs, "Principal", -1.686f, -1.571f);
		npcs.Find("Principal").localEulerAngles = new Vector3(0f, 0f, -3.5f);
		// SetUpLair's colliders: the principal's and Monty's off for the rest of the lair.
		foreach (string n in new[] { "Principal", "Monty" }) {
			npcs.Find(n).GetComponent<BoxCollider2D>().enabled = false;
			npcs.Find(n).GetComponent<NPCBehavior>().SetOverrideCollider(true);
		}
		Place(npcs, "Lily", 0f, -0.28f);
		Place(npcs, "Billy", 0.314f, -0.75f);
		foreach (string n in new[] { "Creature1", "Creature2", "Creature3" })
			Place(npcs, n, -4f, -0.54f);
		props.Find("ContainerGlass").GetComponent<SpriteRenderer>().enabled = false;
		props.Find("AcidPoolCollider").GetComponent<BoxCollider2D>().enabled = true;
		props.Find("AcidDoorLeft").localPosition = new Vector3(-0.8f, 0f);
		props.Find("AcidDoorRight").localPosition = new Vector3(0.8f, 0f);
		props.Find("AcidDoorMask").position = new Vector3(100f, 100f, 0f);
		props.Find("AcidLight").GetComponent<Light>().intensity = 1f;
		props.Find("AcidPoolMask").GetComponent<SpriteMask>().enabled = true;
		props.Find("Beast").localPosition = new Vector3(-2f, -0.25f);
		props.Find("WalkWay").localPosition = new Vector3(-3.2f, 0f);
		props.Find("Red Claw").localPosition = new Vector3(1.75f, 1.2f);
		props.Find("Green Claw").localPosition = new Vector3(0f, 1.2f);
		props.Find("Blue Claw").localPosition = new Vector3(1.75f, 1.2f);
		things.Find("RedSwitch").GetComponent<ObjectInteractable>().startIndex = 2;
		things.Find("GreenSwitch").GetComponent<ObjectInteractable>().startIndex = 4;
		things.Find("BlueSwitch").GetComponent<ObjectInteractable>().startIndex = 7;
		things.Find("BillyTrigger").GetComponent<ObjectInteractable>().startIndex = 22;
		things.Find("LilyTrigger").GetComponent<ObjectInteractable>().startIndex = 26;
		things.Find("Creature1Trigger").GetComponent<BoxCollider2D>().enabled = false;
	}

	// The red school yard's chain (Principal.CindyDissolve to StrikePrincipal, the teacher's and the janitor's strikes):
	// the ones the principal's nodes dissolve stand in a row at the back of the yard, those the lightning strikes (each
	// with its "<Name>Explosion" body) down the sides; the lunch lady waits downstairs until CallLunchLadyEnd brings her
	// out, Stevie and the hall monitor stand upstairs by the monitors (ShowMonitors), Billy and Lily underground
	// (Stevie's CutToUnderground) and Agnes at the dumpster (Billy's FadeToDumpster). FinalColliders (StrikeOzzy switches
	// them on) close the yard's two doors; the teacher's model is the SkinnedMeshRenderer GetStruckByLightning hides.
	static void EndOfWorld(Dictionary<Room, RoomEventManager> rooms, Transform yard) {
		string[] dissolved = { "Cindy", "Ted", "Monty", "Bob", "Jerome", "ScienceTeacher", "Penny" };
		for (int i = 0; i < dissolved.Length; i++)
			Art(Characters.Npc(dissolved[i], yard, new Vector3((i < 4 ? -2.2f : -1.3f) + 0.5f * i, 0.7f)));
		string[] struck = { "Buggs", "Carla", "Felix", "Ozzy" };
		for (int i = 0; i < struck.Length; i++) {
			Characters.Npc(struck[i], yard, new Vector3(i < 2 ? -2.2f : 2.2f, i % 2 == 0 ? 0.1f : -0.5f));
			Body(rooms[Room.SchoolYard], struck[i] + "Explosion");
		}
		Characters.Npc("Janitor", yard, new Vector3(1.6f, 0.3f));
		Body(rooms[Room.SchoolYard], "JanitorExplodedBody");
		Body(rooms[Room.SchoolYard], "TeacherExplodedBody");
		Make.Add<SkinnedMeshRenderer>("TeacherMesh", yard.Find("Teacher"));
		Art(Characters.Npc("LunchLady", rooms[Room.Downstairs].transform.Find("NPCs"), new Vector3(0.4f, -0.6f)));
		Characters.Npc("Stevie", rooms[Room.Upstairs].transform.Find("NPCs"), new Vector3(-0.4f, 0.2f));
		Art(Characters.Npc("HallMonitor", rooms[Room.Upstairs].transform.Find("NPCs"), new Vector3(0.4f, 0.2f)));
		Body(rooms[Room.SchoolYard], "StevieExplosion");
		Characters.Npc("Billy", rooms[Room.Underground].transform.Find("NPCs"), new Vector3(0.3f, -0.3f));
		DayKit.Move(yard.Find("Lily"), rooms[Room.Underground], new Vector3(-0.3f, -0.3f));
		Art(rooms[Room.Underground].transform.Find("NPCs/Lily").GetComponent<NPCBehavior>());
		Art(Characters.Npc("Agnes", rooms[Room.Dumpster].transform.Find("NPCs"), new Vector3(0.3f, -0.3f)));
		Transform walls = Make.Go("FinalColliders", rooms[Room.SchoolYard].transform.Find("Interactables")).transform;
		foreach (float x in new[] { -2.4f, -1.6f }) {
			BoxCollider2D c = Make.Add<BoxCollider2D>("Door", walls);
			c.transform.localPosition = new Vector3(x, 1.1f);
			c.size = new Vector2(0.6f, 0.3f);
			c.enabled = false;
		}
	}

	// The art of a character the atomizer samples pixel by pixel (NPCAtomizer.AtomizeSprite reads each sprite's texture).
	static void Art(NPCBehavior n) {
		foreach (SpriteRenderer s in n.GetComponentsInChildren<SpriteRenderer>(true))
			if (s.sprite == null) s.sprite = Resources.Load<Sprite>("Art/" + n.name);
	}

	static void Place(Transform npcs, string name, float x, float y) {
		Transform n = npcs.Find(name);
		n.localPosition = new Vector3(x, y);
	}

	// An exploded body: its pieces with rigid bodies, found by name or type when someone blows up.
	static void Body(RoomEventManager r, string name) {
		GameObject g = Make.Go(name, r.transform.Find("Interactables"));
		g.transform.localPosition = new Vector3(0f, 100f);
		ExplodedBodyBehavior b = g.AddComponent<ExplodedBodyBehavior>();
		b.explosion = Make.Add<ParticleSystem>("Explosion", g.transform);
		foreach (string p in new[] { "head", "body", "arm1", "arm2", "leg1", "leg2" }) {
			SpriteRenderer s = Make.Add<SpriteRenderer>(p, g.transform);
			s.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
			Make.Set(b, p, s);
		}
	}

	// A claw hanging over the lair ("<Colour> Claw/ClawRoot"), whose grab clip calls CheckGrab and final grab FinalGrab a
	// second in, with what it grabs held under its grip. A grab of the principal opens his node for the first creature
	// still alive (@0, @2, @4: Creature1/2/3KillPlayer), or @6 once all three are dead.
	static void Claw(Transform props, string colour, ObjectInteractable controls, float x) {
		Transform claw = Make.Go(colour + " Claw", props).transform;
		claw.localPosition = new Vector3(x, 1.2f);
		GameObject root = Make.Go("ClawRoot", claw);
		root.AddComponent<SpriteRenderer>();
		Animator a = root.AddComponent<Animator>();
		a.OnParameter("Grab", true, "CheckGrab", 1f);
		a.OnParameter("GrabFinal", true, "FinalGrab", 1f);
		ClawAnimationEvents e = root.AddComponent<ClawAnimationEvents>();
		e.interactable = controls;
		e.clawParent = Make.Go("Grip", root.transform).transform;
	}
}
