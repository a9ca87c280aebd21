using System.Collections.Generic;
using KG2;
using UnityEngine;

/// <summary>
/// Building blocks of the second game's period scenes, as a scene file would lay them out: a root "World"
/// (WorldEventManager), one RoomEventManager per room named after its Room (children NPCs, Interactables,
/// PlayerPos/From&lt;Room&gt;, CameraBounds with left/right/top/bottom edges, solid Walls along them, Lights, PathFinder), the player
/// under its room's NPCs, NPC rigs ("&lt;Name&gt;Root/headBone/head", bodyBone/body, arm bones, shadow) and
/// ObjectInteractables. Rooms sit Spacing apart on x; positions are local to the room.
/// </summary>
public static class DayKit {
	public const float Spacing = 20f;

	public static WorldEventManager World(TimeOfDay t) {
		WorldEventManager w = Make.Add<WorldEventManager>("World");
		w.time = t;
		w.startWorldEvent = new WorldEventManager.BaseEvent();
		return w;
	}

	public static RoomEventManager Room(WorldEventManager w, Room r, int index) {
		RoomEventManager m = Make.Add<RoomEventManager>(r.ToString(), w.transform);
		m.transform.localPosition = new Vector3(index * Spacing, 0f);
		m.room = r;
		// The room's background art (LunchLady swaps the cafeteria's for the food fight's).
		m.gameObject.AddComponent<SpriteRenderer>();
		m.startFunction = new RoomEventManager.BaseEvent();
		for (int i = 0; i < 5; i++)
			m.RoomAction[i] = new RoomEventManager.RoomEvent { baseEvents = new List<RoomEventManager.BaseEvent>(), inactiveEvent = new RoomEventManager.BaseEvent() };
		foreach (string n in new[] { "NPCs", "Interactables", "PlayerPos" })
			Make.Go(n, m.transform);
		Transform bounds = Make.Go("CameraBounds", m.transform).transform;
		foreach (Vector3 v in new[] { new Vector3(-3f, 0f), new Vector3(3f, 0f), new Vector3(0f, 1.5f), new Vector3(0f, -1.5f) })
			Make.Go("Edge", bounds).transform.localPosition = v;
		// Solid walls just outside the edges keep walkers in the room.
		Transform walls = Make.Go("Walls", m.transform).transform;
		foreach (Vector4 v in new[] { new Vector4(-3.5f, 0f, 1f, 5f), new Vector4(3.5f, 0f, 1f, 5f), new Vector4(0f, 2f, 8f, 1f), new Vector4(0f, -2f, 8f, 1f) }) {
			BoxCollider2D b = Make.Add<BoxCollider2D>("Wall", walls);
			b.transform.localPosition = new Vector3(v.x, v.y);
			b.size = new Vector2(v.z, v.w);
		}
		Make.Add<Light>("Light", Make.Go("Lights", m.transform).transform).enabled = false;
		// With only a start node and a destination, paths are straight lines to the point. The destination's trigger is what
		// the start node's line of sight finds (PathNode.SetSeeDest), so the finder ends on it.
		PathFinder p = Make.Add<PathFinder>("PathFinder", m.transform);
		Make.Add<PathNode>("StartNode", p.transform);
		BoxCollider2D dest = Make.Add<BoxCollider2D>("Destination", p.transform);
		dest.isTrigger = true;
		dest.size = new Vector2(0.2f, 0.2f);
		m.pathFinder = p;
		return m;
	}

	public static Transform Entry(RoomEventManager r, Room from, Vector3 p) {
		Transform t = Make.Go("From" + from, r.transform.Find("PlayerPos")).transform;
		t.localPosition = p;
		return t;
	}

	/// <summary>A touch trigger that fades to the other room (its listener calls RoomEventManager.ChangeRoom).</summary>
	public static ObjectInteractable Door(RoomEventManager r, Room to, Vector3 p) {
		string s = to.ToString();
		return Touch(r, "DoorTo" + to, p, new Vector2(0.3f, 0.2f), () => r.ChangeRoom(s));
	}

	/// <summary>A trigger box with no sprite and no dialogue of its own whose touch runs touched.</summary>
	public static ObjectInteractable Touch(RoomEventManager r, string name, Vector3 p, Vector2 size, UnityEngine.Events.UnityAction touched) {
		ObjectInteractable o = Obj(r, name, p, size, sprite: false);
		o.activateOnTouch = true;
		o.dontLoadXML = true;
		o.GetComponent<BoxCollider2D>().isTrigger = true;
		o.triggeredEvent.AddListener(touched);
		return o;
	}

	/// <summary>Doors on the top wall of both rooms (slot a in room a, slot b in room b), each with the entry point
	/// just below the other side's door.</summary>
	public static void Connect(RoomEventManager a, int slotA, RoomEventManager b, int slotB) {
		Vector3 pa = new Vector3(-2.4f + 0.8f * slotA, 1.1f), pb = new Vector3(-2.4f + 0.8f * slotB, 1.1f), down = new Vector3(0f, 0.45f);
		Door(a, b.room, pa);
		Door(b, a.room, pb);
		Entry(a, b.room, pa - down);
		Entry(b, a.room, pb - down);
	}

	/// <summary>An object with dialogue from XML/Objects/&lt;Room&gt; starting at startIndex (unless dontLoadXML is
	/// set before the scene starts).</summary>
	public static ObjectInteractable Obj(RoomEventManager r, string name, Vector3 p, Vector2 size, int startIndex = 0, bool sprite = true) {
		GameObject g = Make.Go(name, r.transform.Find("Interactables"));
		g.transform.localPosition = p;
		g.AddComponent<BoxCollider2D>().size = size;
		if (sprite) g.AddComponent<SpriteRenderer>();
		ObjectInteractable o = g.AddComponent<ObjectInteractable>();
		o.triggeredEvent = new ObjectInteractable.MyEvent();
		o.startIndex = startIndex;
		return o;
	}

	public static ObjectInteractable Obj(RoomEventManager r, string name, Vector3 p, int startIndex = 0) {
		return Obj(r, name, p, new Vector2(0.2f, 0.2f), startIndex);
	}

	/// <summary>The objects of "Period Room Name x,y@node" lines (School: each of the school's periods) that stand in t,
	/// built with Obj, each with the text after a trailing '=' (null without).</summary>
	public static List<(ObjectInteractable o, string check)> Objs(TimeOfDay t, Dictionary<Room, RoomEventManager> rooms, string[] lines) {
		var objs = new List<(ObjectInteractable, string)>();
		bool school = t >= TimeOfDay.SchoolYardTime && t <= TimeOfDay.SupportTime;
		foreach (string line in lines) {
			string[] w = line.Split(' ');
			if (w[0] != t.ToString() && !(w[0] == "School" && school)) continue;
			string[] at = w[3].Split('@', '='), xy = at[0].Split(',');
			ObjectInteractable o = Obj(rooms[(Room)System.Enum.Parse(typeof(Room), w[1])], w[2], new Vector3(Float(xy[0]), Float(xy[1])), int.Parse(at[1]));
			objs.Add((o, at.Length > 2 ? at[2] : null));
		}
		return objs;
	}

	static float Float(string s) { return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }

	/// <summary>A cast character moved into another room's NPCs at a spot of its own, so the row the cast lines up in
	/// each room stays as it was.</summary>
	public static void Move(Component npc, RoomEventManager to, Vector3 p) {
		npc.transform.SetParent(to.transform.Find("NPCs"), false);
		npc.transform.localPosition = p;
	}

	/// <summary>Scenery a script finds by name (its SpriteRenderer, collider or animator).</summary>
	public static SpriteRenderer Prop(RoomEventManager r, string name, Vector3 p) {
		SpriteRenderer s = Make.Add<SpriteRenderer>(name, r.transform.Find("Interactables"));
		s.transform.localPosition = p;
		return s;
	}

	static void Rig(GameObject g, string root) {
		Transform body = Make.Go("bodyBone", Make.Go(root, g.transform).transform).transform;
		Make.Add<SpriteRenderer>("head", Make.Go("headBone", body.parent).transform);
		Make.Add<SpriteRenderer>("body", body);
		Make.Add<SpriteRenderer>("armRight", Make.Go("armRightBone", body).transform);
		Make.Add<SpriteRenderer>("armLeft", Make.Go("armLeftBone", body).transform);
		SpriteRenderer shadow = Make.Add<SpriteRenderer>("shadow", g.transform);
		shadow.gameObject.AddComponent<BoxCollider2D>().enabled = false;
		g.AddComponent<Animator>();
		g.AddComponent<AnimationEvents>();
	}

	public static PlayerController Player(RoomEventManager r, Vector3 p) {
		GameObject g = Make.Go("Player", r.transform.Find("NPCs"));
		g.transform.localPosition = p;
		g.AddComponent<Rigidbody2D>().gravityScale = 0f;
		g.AddComponent<BoxCollider2D>().size = new Vector2(0.09f, 0.04f);
		Rig(g, "PlayerRoot");
		g.AddComponent<DepthPositioner>();
		PlayerController pc = g.AddComponent<PlayerController>();
		pc.headSpriteRenderer = g.transform.Find("PlayerRoot/headBone/head").GetComponent<SpriteRenderer>();
		g.AddComponent<Shown>().Text = () => Where(pc);
		return pc;
	}

	static string F(Vector3 v) { return v.x.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "," + v.y.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture); }

	/// <summary>The player's line on the screen: room, position, what is in reach, and what else the room holds.</summary>
	static string Where(PlayerController pc) {
		RoomEventManager r = pc.transform.parent ? pc.transform.parent.GetComponentInParent<RoomEventManager>() : null;
		if (!r) return "";
		List<string> seen = new List<string>();
		foreach (Interactable i in r.GetComponentsInChildren<Interactable>())
			if (i.GetComponent<Collider2D>() && i.GetComponent<Collider2D>().enabled) seen.Add(i.name + " " + F(i.transform.localPosition));
		Interactable near = pc.GetInteractable();
		return r.room + " " + F(pc.transform.localPosition) + " " + pc.GetPlayerState() + (near ? ", by " + near.name : "") + "; here: " + string.Join("; ", seen);
	}
}
