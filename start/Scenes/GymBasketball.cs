using System.Collections.Generic;
using KG2;
using UnityEngine;

/// <summary>
/// The basketball in the gym at support (a PeriodPart, run after Characters.Place builds the props and DodgeballCourt
/// its court): the ball Carla and Jerome pull at by the bleachers (Teacher.WalkToBleachers), the wall by the teacher's
/// head it is thrown at (Carla.ThrowBallAtTeacher, node 0 of XML/Carla/CarlaGym), and the floors it lands on there and
/// under the hoop side where Carla's and Jerome's throws come down (GoGetBall).
/// </summary>
public static class GymBasketball {
	[PeriodPart]
	static void Place(TimeOfDay t, Dictionary<Room, RoomEventManager> rooms) {
		if (t != TimeOfDay.SupportTime) return;
		Transform props = rooms[Room.Gym].transform.Find("Interactables");
		Transform ball = props.Find("Basketball");
		ball.localPosition = new Vector3(-1.4f, -0.45f);
		ball.GetComponent<DepthPositioner>().overrideDepth = true;
		CircleCollider2D circle = ball.GetComponent<CircleCollider2D>();
		circle.radius = 0.05f;
		circle.enabled = false;
		// Thrown from where they pull, it comes down past the teacher's head at the bleachers (1.2, -0.065).
		ball.GetComponent<Rigidbody2D>().gravityScale = 0.75f;
		foreach (var (name, x, y, w, h) in new[] { ("BasketballTarget", 1.2f, 0.15f, 0.06f, 0.3f),
				("BasketballFloor", 1.1f, -0.35f, 0.6f, 0.04f), ("BasketballFloorMiddle", -1.9f, -0.62f, 1f, 0.04f) }) {
			Transform p = props.Find(name);
			p.localPosition = new Vector3(x, y);
			p.GetComponent<BoxCollider2D>().size = new Vector2(w, h);
		}
	}
}
