using System.Collections.Generic;
using KG2;
using UnityEngine;

/// <summary>
/// Nugget's dodgeball at support (Teacher.StartDodgeball and Nugget's gym steps). Once his nuggets are down his cave
/// (Flag.NuggetDroppedNuggets) the gym holds the court the code finds by name: the squares of both sides under
/// "DodgeballSquares", the three balls (kinematic until thrown, then falling onto the floor of their row), the floors
/// a rolling ball keeps to, the hit zones the balls touch, and the leg the player blocks with. Carla and Buggs stand
/// in the gym at support, where the cast places them. The leg
/// itself the player takes in Nugget's cave at recess (ObjectInteractable.TakeLeg, node 10 of Objects/NuggetCave).
/// </summary>
public static class DodgeballCourt {
	// Rows: top, mid, low; columns: our back and front, the other side's front and back. Our top front stands a
	// little lower, so the ball rolled from our top back goes past the player there.
	const float Top = -0.4f, Mid = -0.636f, Low = -0.86f, Back = -0.9f, Front = -0.27f, OppFront = 0.45f, OppBack = 1f;

	[PeriodPart]
	static void Wire(TimeOfDay t, Dictionary<Room, RoomEventManager> rooms) {
		if (t == TimeOfDay.RecessTime)
			DayKit.Obj(rooms[Room.NuggetCave], "Leg", new Vector3(-1.2f, -1.4f), 10);
		EnvironmentController env = EnvironmentController.Instance;
		if (t != TimeOfDay.SupportTime || env == null || !env.ContainsFlag(Flag.NuggetDroppedNuggets)) return;
		Transform gym = rooms[Room.Gym].transform.Find("Interactables");
		Transform squares = Make.Go("DodgeballSquares", gym).transform;
		foreach (var (name, x, y) in new[] { ("DodgeballSquareTopBack", Back, Top), ("DodgeballSquareTopFront", Front, Top - 0.09f),
				("DodgeballSquareMidBack", Back, Mid), ("DodgeballSquareMidFront", Front, Mid), ("DodgeballSquareLowBack", Back, Low),
				("DodgeballSquareLowFront", Front, Low), ("OpposingSquareTopFront", OppFront, Top), ("OpposingSquareTopBack", OppBack, Top),
				("OpposingSquareMidFront", OppFront, Mid), ("OpposingSquareMidBack", OppBack, Mid), ("OpposingSquareLowFront", OppFront, Low),
				("OpposingSquareLowBack", OppBack, Low) })
			DayKit.Prop(rooms[Room.Gym], name, new Vector3(x, y)).transform.SetParent(squares, false);
		foreach (SpriteRenderer s in squares.GetComponentsInChildren<SpriteRenderer>()) s.enabled = false;
		foreach (var (name, y) in new[] { ("DodgeballTop", Top), ("DodgeballMiddle", Mid), ("DodgeballBottom", Low) }) {
			Transform b = gym.Find(name) ?? Make.Go(name, gym).transform;
			if (!b.GetComponent<KG2.Dodgeball>()) {
				b.gameObject.AddComponent<SpriteRenderer>();
				BoxCollider2D box = b.gameObject.AddComponent<BoxCollider2D>();
				box.isTrigger = true;
				box.size = new Vector2(0.1f, 0.1f);
				b.gameObject.AddComponent<CircleCollider2D>();
				b.gameObject.AddComponent<Rigidbody2D>();
				b.gameObject.AddComponent<KG2.Dodgeball>();
			}
			b.localPosition = new Vector3(0.1f, y);
			b.GetComponent<CircleCollider2D>().radius = 0.04f;
			b.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
			b.GetComponent<Rigidbody2D>().gravityScale = 1f;
		}
		// A floor under each row, its top just below a ball resting there; the code switches them on as the balls need them.
		foreach (var (name, y) in new[] { ("DodgeballFloorTop", Top), ("DodgeballFloorMid", Mid), ("DodgeballFloorLow", Low) }) {
			BoxCollider2D floor = Make.Add<BoxCollider2D>(name, gym);
			floor.transform.localPosition = new Vector3(0.1f, y - 0.065f);
			floor.size = new Vector2(2.8f, 0.04f);
			floor.enabled = false;
		}
		foreach (var (name, x, y) in new[] { ("FelixTrigger", OppFront - 0.1f, Low), ("TedTrigger", OppBack - 0.1f, Low),
				("JeromeTrigger", OppFront - 0.1f, Top), ("NuggetTrigger", Front + 0.12f, Mid), ("CatchTrigger", Back + 0.3f, Mid) }) {
			BoxCollider2D zone = Make.Add<BoxCollider2D>(name, gym);
			zone.transform.localPosition = new Vector3(x, y);
			zone.size = new Vector2(0.1f, 0.2f);
			zone.isTrigger = true;
			zone.enabled = false;
		}
		DayKit.Prop(rooms[Room.Gym], "UsableLeg", new Vector3(-2.6f, 1.3f)).enabled = false;
	}
}
