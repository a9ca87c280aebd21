using System;
using System.Collections.Generic;
using System.Linq;
using KG2;
using UnityEngine;

/// <summary>
/// Every character of the second game and the gameplay objects its code names, placed in
/// the period scenes where the code gives them a role. Day's period builder runs Place (a PeriodPart) after its own layout.
/// </summary>
public static class Characters {
	// NPC[=class when not named after it], then "Period:Room[@x,y]" for each period the character is in
	// (room-local; without a position the room's characters stand in a row along the bottom, clear of
	// day's cast and the player's start).
	static readonly string[] Cast = {
		"Felix SchoolYardTime:SchoolYard MorningTime:DumbClassroom LunchTime:Cafeteria RecessTime:Recess SupportTime:Gym EndTime:SchoolYard",
		"Ted SchoolYardTime:SchoolYard MorningTime:DumbClassroom LunchTime:Cafeteria RecessTime:Recess SupportTime:Gym EndTime:SchoolYard",
		"Nugget SchoolYardTime:SideYard MorningTime:Downstairs LunchTime:Cafeteria RecessTime:Recess SupportTime:Gym EndTime:SchoolYard LairTime:Lair Lair2Time:Lair EndOfWorldTime:SchoolYard",
		"Penny SchoolYardTime:SideYard MorningTime:DumbClassroom LunchTime:Office RecessTime:Recess SupportTime:ScienceClassroom@0.4,-1.2 EndTime:SchoolYard LairTime:Lair Lair2Time:Lair",
		"Principal SchoolYardTime:SchoolYard MorningTime:Office LunchTime:Office RecessTime:Recess SupportTime:Office EndTime:SchoolYard@0,1 LairTime:Lair Lair2Time:Lair EndOfWorldTime:SchoolYard",
		"Teacher SchoolYardTime:SchoolYard MorningTime:DumbClassroom LunchTime:Cafeteria RecessTime:Recess SupportTime:Gym EndTime:SchoolYard EndOfWorldTime:SchoolYard",
		"Monty SchoolYardTime:SchoolYard MorningTime:DumbClassroom LunchTime:Cafeteria RecessTime:Recess SupportTime:ScienceClassroom@-2.4,-1.2 EndTime:SchoolYard",
		"Stevie SchoolYardTime:Upstairs MorningTime:Downstairs LunchTime:Downstairs RecessTime:Cafeteria SupportTime:Cafeteria",
		"HallMonitor SchoolYardTime:Upstairs MorningTime:Upstairs LunchTime:Downstairs RecessTime:Upstairs SupportTime:Upstairs",
		"LunchLady SchoolYardTime:Cafeteria MorningTime:SideYard LunchTime:Cafeteria RecessTime:Cafeteria SupportTime:Cafeteria",
		"Carla SchoolYardTime:SchoolYard MorningTime:ScienceClassroom LunchTime:Cafeteria RecessTime:Recess@-1.89,0.21 SupportTime:Gym@0.4,-1.2 EndTime:SchoolYard",
		"Cindy SchoolYardTime:SchoolYard MorningTime:DumbClassroom LunchTime:Cafeteria RecessTime:DumbClassroom SupportTime:ScienceClassroom@1.2,-1.2 EndTime:SchoolYard",
		"Jerome SchoolYardTime:SchoolYard MorningTime:DumbClassroom LunchTime:Cafeteria RecessTime:DumbClassroom SupportTime:Gym@-0.8,-1.2 EndTime:SchoolYard",
		"Buggs SchoolYardTime:SchoolYard MorningTime:DumbClassroom LunchTime:Cafeteria RecessTime:Recess SupportTime:Gym@0.8,-1.2 EndTime:SchoolYard",
		"Ozzy SchoolYardTime:SchoolYard MorningTime:DumbClassroom LunchTime:Cafeteria RecessTime:Recess SupportTime:ScienceClassroom EndTime:SchoolYard",
		"Billy MorningTime:DumbClassroom LunchTime:Underground@-100,0 RecessTime:NuggetCave SupportTime:Gym@-0.4,-1.2 EndTime:SchoolYard LairTime:Lair Lair2Time:Lair SchoolYardTime:SchoolYard@1.4,-1.25",
		"Bob SchoolYardTime:SchoolYard@2.366,-0.84 MorningTime:BathroomGirl RecessTime:Recess SupportTime:Recess EndTime:SchoolYard",
		"Janitor MorningTime:BathroomBoy LunchTime:Cafeteria RecessTime:JanitorCloset SupportTime:Dumpster EndTime:SchoolYard",
		"ScienceTeacher MorningTime:ScienceClassroom LunchTime:Lounge RecessTime:DumbClassroom SupportTime:ScienceClassroom",
		"Lily LunchTime:Underground RecessTime:Underground EndTime:SchoolYard LairTime:Lair Lair2Time:Lair EndOfWorldTime:SchoolYard",
		"Madison EndTime:SchoolYard LairTime:Lair Lair2Time:Lair EndOfWorldTime:SchoolYard",
		"Alice LairTime:Lair Lair2Time:Lair",
		"Ron LairTime:Lair Lair2Time:Lair",
		"Agnes RecessTime:Dumpster SupportTime:Dumpster",
		"Creature1=CreatureBehavior RecessTime:Underground LairTime:Lair Lair2Time:Lair",
	};

	const string Parked = "Closet";

	// What the clips fire: animator (a character's name, '*' for every character, or an object's name),
	// parameter (bool set true, or trigger), message to the animator's object, seconds into the clip[, then again
	// every so many seconds while the bool stays true (a looping clip)].
	static readonly string[] Clips = {
		"* PushButton PickUpObject 0.3", "* IsPunching ReleaseItem 0.1", "* Kiss SetKissingExpression 0", "* Kiss PlayKissSound 0.3",
		"* Kiss SetNeutralExpression 1", "* Snap SnapFingers 0.2", "Cindy IsPunching CauseFlinch 0.1", "Teacher IsAttacking CauseFlinch 0.4",
		"Janitor IsAttacking HitWithMop 0.4 0.5", "LunchLady IsAttacking KillWithSpoon 0.4", "ScienceTeacher Shoot ShootCharacter 0.5",
		"Creature1 Roar Roar 0.3", "Creature1 Lift StabPlayer 0.5", "Creature1 Lift CheckStab 0.5", "Creature1 Lift SprayBlood 1",
		"Creature1 Lift ThrowPlayer 2", "ClawRoot Drop CheckGrab 1", "ClawRoot GrabFinal FinalGrab 1", "Beast Roar PlayRoar 0.3",
		"PiranhaPlant Bite TakeBiteOutOfPlayer 0.5", "PiranhaPlant Bite PlayChewSound 0.8", "Nugget IsDigging DigHole 0.3 1", "Nugget IsDigging CheckStopDig 0.9 1",
		"LaserCannon Fire_Cannon FireLaser 0.5",
	};

	static void ClipEvents(Animator a, string owner) {
		foreach (string[] c in Clips.Select(l => l.Split(' ')).Where(c => c[0] == owner || c[0] == "*" && a.GetComponentInParent<NPCBehavior>()))
			if (c.Length > 4) a.OnParameter(c[1], true, c[2], float.Parse(c[3], System.Globalization.CultureInfo.InvariantCulture), float.Parse(c[4], System.Globalization.CultureInfo.InvariantCulture));
			else a.OnParameter(c[1], true, c[2], float.Parse(c[3], System.Globalization.CultureInfo.InvariantCulture));
	}

	// Period (School: each of the school's), room, then the objects there that the characters' code finds by name:
	// Name:kinds; each has a SpriteRenderer and a box trigger (s: a solid box instead), kinds add c circle collider, r Rigidbody2D, o ObjectInteractable
	// (its node in XML/Objects/<Room> is its start index @n), p ParticleSystem, m SpriteMask,
	// a Animator, x its box switched off, plus the gameplay script named after '+'.
	static readonly string[] Props = {
		"SchoolYardTime SchoolYard Poster:+Poster Arrow:+InteractableArrowBehavior",
		"MorningTime DumbClassroom BillyDumbClassTrigger TeacherKickOutTrigger FirecrackerCubby:o ToyChest:o@5202 FidgetSpinner NuggetBloodPathDumbClass Doll SpatCollider OzzyCubby:o@40 InhalerInCubby RemoteDumbClass",
		"MorningTime Downstairs NuggetBloodSideToDumb StevieHeadBloodStream:p StevieBloodSplatter:p ElevatorDoorRight ElevatorDoorLeft",
		"MorningTime ScienceClassroom DannerKickOutTrigger",
		"MorningTime BathroomGirl BobLadderTrigger:ox AirVentHigh:o Ladder LadderPole1:sx LadderPole2:sx LadderWallBlocker:s",
		"LunchTime Cafeteria SpiderJar:o@100 OnionMonstermonCard NuggetBloodPathCafeteriaLunch VeganMealSprite CafeteriaPuddle LaserCannon:a+MontyLaserCannon LabSignUp:o@110",
		"LunchTime Cafeteria Burger1FoodFight:r Burger2FoodFight:r SlopBuggs SlopCindy SlopNugget SlopOzzy LunchCounterTrigger CafeteriaCounterDoor FoodFightColliders CafeteriaBaseColliders",
		"LunchTime Downstairs NuggetBloodSideToDumb NuggetDownstairsBloodLunch StevieBloodPuddle StevieBloodSplatter:p StevieHeadBloodStream:p ElevatorDoorRight ElevatorDoorLeft",
		"LunchTime Cafeteria Burger1 EmptyObject Shovel:o@120 NuggetBox:o@130 CondimentsMask:m",
		"LunchTime Cafeteria Burger2 Burger3 CarlaLunchLadyDistraction:ox@5610",
		"RecessTime Cafeteria Burger1 Burger2 Burger3 LunchCounterTrigger CafeteriaCounterDoor",
		"SupportTime Cafeteria Burger1 Burger2 Burger3 LunchCounterTrigger CafeteriaCounterDoor",
		"SupportTime ScienceClassroom ChemistrySetBurned ChemistrySetFire:p ChemistrySetBurst:p",
		"SchoolYardTime SideYard NullFlower",
		"SupportTime Recess NuggetHole:ox@20",
		"RecessTime Cafeteria LaserCannon:a+MontyLaserCannon StevieArm:r+DepthPositioner StevieArmItemBloodStream:p StevieArmBloodStream:p StevieBloodSplatter:p",
		"LunchTime Office LoungeTrigger", "RecessTime Office LoungeTrigger:x",
		"LunchTime Office PrincipalComputer:ox@200 PrinterDocument PrinterEnvelope PrincipalPrinter:ox@210",
		"LunchTime Underground BillyBoxTrigger:o",
		"LunchTime BathroomGirl GirlStall2Open:o GirlStall3Open:o BobBody:o@5340 BobBody/BobRoot:a",
		"LunchTime JanitorCloset ChainsawShelf:o ChainsawShelfProp JanitorChainsaw",
		"LunchTime BathroomBoy BoysStall1:o BoysStall2:o Stall1SpriteMask:m Stall2SpriteMask:m",
		"RecessTime Recess NuggetHole:o@20 NuggetHoleSpriteMask:m SpiderJarRecessSprite SpiderParticles:p FelixRecessTrigger BobMopRecess TeacherStickRecess FelixBlockRecessEscapeTriggerHorizontal FelixBlockRecessEscapeTriggerVertical RecessBloodTrail1 RecessBloodTrail2 CafeteriaTrigger ApplegateBodyTrigger TeacherStabbedBloodStream:p BuggsKnifeForTeacher MontyScrewTrigger:o@30 MontyScrewX OrangeLocker:o@40 ShovelSprite DirtParticles:p NuggetHoleMask:m NuggetParticles:p",
		"RecessTime Gym DodgeballMiddle:c+Dodgeball DodgeballLeft:c+Dodgeball",
		"RecessTime Cafeteria NuggetBloodPathCafeteriaLunch NuggetBloodPathCafeteriaRecess1 NuggetBloodPathCafeteriaRecess2 NuggetBloodHeadBang",
		"RecessTime DumbClassroom NuggetBloodPathDumbClass DumbClassroomToyCar:o@43",
		"RecessTime Downstairs NuggetBloodSideToDumb NuggetDownstairsBloodLunch ToyCarTrigger:o@40 ToyCarDownstairs PennyGoo1 PennyGoo2 PennyGoo3 GooTrigger",
		"RecessTime Underground CreatureTrigger PlayerHeadBloodStream:p PlayerHeadBloodExplosion:p PlayerHeadBloodSplatter:p ArmBladeMask:m LilyHeadBloodSplatter:p",
		"RecessTime ScienceClassroom DeadDannerScene PiranhaPlant:a+PiranhaPlantBehavior+PiranhaPlantAnimationEvents",
		"RecessTime JanitorCloset BobBloodPuddle BobBloodStains ChainsawShelfProp PoisonWarning:o@35",
		"RecessTime Dumpster DumpsterOpenLeft DumpsterOpenRight Splat:+SplatNoiseMaker",
		"SupportTime Gym DodgeballMiddle:c+Dodgeball NuggetDownstairsBloodGym",
		"SupportTime Gym DodgeballBottom:c+Dodgeball",
		"SupportTime DumbClassroom JeromeBloodStream:p JeromeStick",
		"SupportTime ScienceClassroom ChemistrySet:o HydraulicPress:o@60 MagnetBase:o PottedPlant:o PiranhaPlant:a+PiranhaPlantBehavior+PiranhaPlantAnimationEvents+DepthPositioner MicroscopeTable:o@56 PiranhaPlantTrigger:ox@30 JeromeBomb CindyBody:ox HydraulicArm JeromeBombCrusher JeromeBombCrushed Computer1:ox Computer2:ox LaserCannon:a+MontyLaserCannon JetPackParticles:p CeilingParticles:p PennyHead PennyHeadBloodStream:p PennyBodyBloodStream:p",
		"SupportTime Dumpster DeadBodyBags:o@10 Gate:o@20 GooTrigger StevieBody:o@30 StevieSplatter DumpsterOpenLeft DumpsterOpenRight",
		"SupportTime Cafeteria NuggetBloodPathCafeteriaLunch NuggetBloodPathCafeteriaRecess2",
		"SupportTime Recess RecessBloodTrail1 RecessBloodTrail2 NuggetHoleSpriteMask:m BobMopRecess TeacherStickRecess",
		"SupportTime DumbClassroom NuggetBloodPathDumbClass DollTrigger:ox@7810",
		"SupportTime Downstairs NuggetBloodSideToDumb NuggetDownstairsBloodLunch",
		"EndTime SchoolYard BobAxeInHand",
		"EndOfWorldTime SchoolYard LightningBolt:a Atomizer:+NPCAtomizer",
		"LairTime Lair Atomizer:+NPCAtomizer",
		"Lair2Time Lair Atomizer:+NPCAtomizer",
		"School Woods WoodsPath:+WoodsBehavior",
		"SchoolYardTime SideYard Flower:o@0 RedFlowers:o@2 NuggetGrate:o@5 NuggetSpriteMask:m GreenFlower:o@5310",
		"LunchTime Lounge LoungeFlower:o@40",
		"RecessTime Lounge LoungeFlower:o@7825 DannerJacket:o@5350 Microwave:o@5360 MonstermonCardLounge:opx@7827",
		"RecessTime Dumpster DumpsterFlower:o@0",
		"SupportTime Lounge LoungeFlower:o@7825 DannerJacket:o@5350 Microwave:o@5360 MonstermonCardLounge:opx@7827",
		"RecessTime NuggetCave NuggetBurialNuggets:ox@5301",
		"RecessTime Office CostumeBox:o@5370",
		"LunchTime ScienceClassroom JeromeBomb",
		"MorningTime DumbClassroom SprayBottleDumbClassroom SprayParticles:p PlayerHeadBloodStream:p PlayerHeadBloodSplatter:p",
		"RecessTime DumbClassroom SprayBottleDumbClassroom SprayParticles:p",
		"LunchTime BathroomGirl PlayerHeadBloodStream:p PlayerHeadBloodSplatter:p",
		"SupportTime Dumpster PlayerHeadBloodStream:p PlayerHeadBloodSplatter:p",
		"SupportTime ScienceClassroom ScienceFork:o@7815",
		"SchoolYardTime SchoolYard BlueSwingSprite:+Animation RedSwingSprite:+Animation YellowSwingSprite:+Animation SwingMonstermonCard:opx@5790",
		"SchoolYardTime SchoolYard PennyLaser GrateParticles:p",
		"RecessTime Recess Gate:o@6150",
		"SupportTime ScienceClassroom Doll",
		"SupportTime Gym Basketball:cxr+DepthPositioner BasketballTarget:sx BasketballFloor:sx BasketballFloorMiddle:sx",
	};

	/// <summary>Adds the period's characters and objects to the rooms day's period builder made.</summary>
	[PeriodPart]
	static void Place(TimeOfDay t, Dictionary<Room, RoomEventManager> rooms) {
		string p = t.ToString();
		HashSet<string> placed = new HashSet<string>(rooms.Values.SelectMany(r => r.GetComponentsInChildren<NPCBehavior>(true)).Select(n => n.name));
		Dictionary<Room, int> row = new Dictionary<Room, int>();
		foreach (string line in Cast) {
			string[] w = line.Split(' ');
			string spot = w.Skip(1).FirstOrDefault(s => s.StartsWith(p + ":"));
			string[] id = w[0].Split('=');
			// The school's periods hold everyone of the school: those without a part wait in the closet.
			if (spot == null && School(t) && w.Skip(1).Any(x => School((TimeOfDay)Enum.Parse(typeof(TimeOfDay), x.Split(':')[0]))))
				spot = p + ":" + Parked;
			if (spot == null || placed.Contains(id[0])) continue;
			string[] at = spot.Substring(p.Length + 1).Split('@');
			Room r = (Room)Enum.Parse(typeof(Room), at[0]);
			row[r] = row.TryGetValue(r, out int i) ? i + 1 : 0;
			Vector3 pos = at.Length > 1 ? V(at[1]) : new Vector3(-2.4f + 0.4f * (row[r] % 12), -1.2f - 0.25f * (row[r] / 12));
			Npc(id[0], RoomOf(rooms, r).transform.Find("NPCs"), pos, id.Length > 1 ? id[1] : id[0]);
		}
		foreach (string line in Props.Where(l => l.StartsWith(p + " ") || School(t) && l.StartsWith("School "))) {
			string[] w = line.Split(' ');
			Transform room = RoomOf(rooms, (Room)Enum.Parse(typeof(Room), w[1])).transform;
			for (int i = 2; i < w.Length; i++) Prop(room, w[i].Replace('_', ' ')).localPosition = new Vector3(-2.6f + 0.25f * i, 0f);
		}
	}

	static bool School(TimeOfDay t) { return t >= TimeOfDay.SchoolYardTime && t <= TimeOfDay.SupportTime; }

	static Vector3 V(string s) {
		float[] f = s.Split(',').Select(x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
		return new Vector3(f[0], f[1]);
	}

	static RoomEventManager RoomOf(Dictionary<Room, RoomEventManager> rooms, Room r) {
		if (!rooms.ContainsKey(r)) rooms[r] = DayKit.Room(rooms.Values.First().GetComponentInParent<WorldEventManager>(), r, rooms.Count);
		return rooms[r];
	}

	static GameObject Path(Transform t, string path) {
		foreach (string n in path.Split('/')) t = t.Find(n) ?? Make.Go(n, t).transform;
		return t.gameObject;
	}

	/// <summary>
	/// A character as its rig holds it: collider and depth on the root; "&lt;Name&gt;Root" with the
	/// animator, its clip events and the bones the code looks up; a shadow and a scorch mark.
	/// </summary>
	public static NPCBehavior Npc(string name, Transform npcs, Vector3 pos, string cls = null) {
		GameObject g = Make.Go(name, npcs);
		g.transform.localPosition = pos;
		g.AddComponent<BoxCollider2D>().size = new Vector2(0.1f, 0.05f);
		g.AddComponent<DepthPositioner>();
		GameObject root = Make.Go(name + "Root", g.transform);
		Animator a = root.AddComponent<Animator>();
		root.AddComponent<AnimationEvents>();
		foreach (string b in new[] { "headBone/head", "bodyBone/body", "bodyBone/armRightBone/armRight", "bodyBone/armLeftBone/armLeft", "legRightBone/legRight", "legLeftBone/legLeft",
			"armLeftBone/armLeft", "armRightBone/armRight", "armRight", "body", "bodyBone/body/New bone" })
			Path(root.transform, b).AddComponent<SpriteRenderer>();
		GameObject shadow = Path(g.transform, "shadow");
		shadow.AddComponent<SpriteRenderer>();
		shadow.AddComponent<BoxCollider2D>().enabled = false;
		Path(g.transform, "ScorchMark").AddComponent<SpriteRenderer>();
		Type type = typeof(NPCBehavior).Assembly.GetType("KG2." + (cls ?? name)) ?? typeof(NPCBehavior);
		if (type == typeof(CreatureBehavior)) {
			root.AddComponent<CreatureAnimationEvents>();
			Make.Go("armBlade", root.transform);
		}
		NPCBehavior n = (NPCBehavior)g.AddComponent(type);
		// The janitor's bloody look swaps four sprites (ApplySprites reads 1 to 3), art a scene file would hold.
		if (n is Janitor janitor) janitor.mBloodySprites = Enumerable.Range(0, 4).Select(i => Resources.Load<Sprite>("Art/JanitorBloody" + i)).ToArray();
		ClipEvents(a, name);
		// The lunch lady's food-fight look: the art for her first four renderers.
		// Stevie's shadow, scaled when Monty's laser takes his arm.
		if (n is Stevie) Path(g.transform, "Shadow");
		if (n is LunchLady lady) lady.foodFight = Enumerable.Repeat(Resources.Load<Sprite>("Art/LunchLadyFoodFight"), 4).ToArray();
		// Billy's and Nugget's head art, which GetShot copies a hole into when the lunch lady's call has Penny shoot them.
		if (n is Billy || n is Nugget) {
			root.transform.Find("headBone/head").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Art/" + name + "Head");
			// And the blood of the shot: the prefabs GetShot instantiates and plays.
			foreach (string p in new[] { "Prefabs/BloodExplosion", "Prefabs/BloodStream" })
				if (!Resources.Load<GameObject>(p).GetComponent<ParticleSystem>()) Resources.Load<GameObject>(p).AddComponent<ParticleSystem>();
		}
		// Her look behind the counter (ChangeToDecolor), for her trips to the kitchen.
		if (n is LunchLady kitchen) kitchen.decoloredSprites = Enumerable.Repeat(Resources.Load<Sprite>("Art/LunchLadyDecolored"), 4).ToArray();
		n.dialogueColor = Color.white;
		return n;
	}

	static Transform Prop(Transform room, string spec) {
		string[] w = (spec + ":").Split(':');
		string kinds = w[1].Split('+', '@')[0];
		GameObject g = Path(room, "Interactables/" + w[0]);
		g.AddComponent<SpriteRenderer>();
		BoxCollider2D box = g.AddComponent<BoxCollider2D>();
		box.isTrigger = !kinds.Contains('s');
		box.enabled = !kinds.Contains('x');
		box.size = new Vector2(0.1f, 0.1f);
		if (kinds.Contains('c')) g.AddComponent<CircleCollider2D>();
		if (kinds.Contains('r')) g.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
		if (kinds.Contains('p')) g.AddComponent<ParticleSystem>();
		if (kinds.Contains('m')) g.AddComponent<SpriteMask>().enabled = false;
		if (kinds.Contains('a')) ClipEvents(g.AddComponent<Animator>(), g.name);
		if (kinds.Contains('o')) {
			ObjectInteractable o = g.AddComponent<ObjectInteractable>();
			o.triggeredEvent = new ObjectInteractable.MyEvent();
			if (w[1].Contains('@')) o.startIndex = int.Parse(w[1].Split('@')[1]);
			// The looks SwapSprites(0) and (1) change to (a stall's door closing, a hole dug deeper), art a scene file would hold.
			o.alternateSprites = new[] { Resources.Load<Sprite>("Art/" + g.name + "Alt"), Resources.Load<Sprite>("Art/" + g.name + "Alt") };
		}
		foreach (string s in w[1].Split('@')[0].Split('+').Skip(1)) {
			Type type = typeof(NPCBehavior).Assembly.GetType("KG2." + s) ?? typeof(NPCBehavior).Assembly.GetType(s) ?? typeof(Animation).Assembly.GetType("UnityEngine." + s);
			if (type == typeof(Dodgeball)) g.AddComponent<Rigidbody2D>().gravityScale = 0f;
			Component c = g.AddComponent(type);
			if (c is Poster poster) poster.posters = new[] { Resources.Load<Sprite>("Art/Poster") };
		}
		return g.transform;
	}
}
