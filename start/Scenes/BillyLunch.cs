using System.Collections.Generic;
using KG2;
using UnityEngine;

/// <summary>
/// Billy's lunch: the lounge trigger TradeBombs turns on, and what Nugget's jackhammer dig (Nugget.DigHoleInCafeteria)
/// finds by name: the jackhammer, its dust, the hole in the cafeteria floor with its masks, and the hole and lit
/// microwave in the lounge where he comes up.
/// </summary>
public static class BillyLunch {
	[PeriodPart]
	static void Wire(TimeOfDay t, Dictionary<Room, RoomEventManager> rooms) {
		if (t != TimeOfDay.LunchTime) return;
		RoomEventManager cafeteria = rooms[Room.Cafeteria], lounge = rooms[Room.Lounge];
		ObjectInteractable bombTrigger = DayKit.Obj(lounge, "JeromeBombTriggerLounge", new Vector3(-1.2f, 0.5f), 60);
		bombTrigger.GetComponent<BoxCollider2D>().enabled = false;
		ObjectInteractable hole = DayKit.Obj(cafeteria, "NuggetHoleCafeteria", new Vector3(-0.661f, -1.0f), 7);
		hole.SetObjectStatus(false);
		// The looks the dig swaps to (SwapSprites 0 and 1), art a scene file would hold.
		hole.alternateSprites = new[] { Resources.Load<Sprite>("Art/NuggetHoleCafeteriaAlt"), Resources.Load<Sprite>("Art/NuggetHoleCafeteriaAlt") };
		DayKit.Prop(cafeteria, "JackHammerObject", new Vector3(-0.661f, -0.9f)).enabled = false;
		DayKit.Prop(cafeteria, "JackHammerParticles", new Vector3(-0.661f, -0.95f)).gameObject.AddComponent<ParticleSystem>();
		foreach (string mask in new[] { "NuggetHoleMaskCafeteria", "NuggetCafeteriaCounterMask" })
			DayKit.Prop(cafeteria, mask, new Vector3(-0.661f, -1.0f)).gameObject.AddComponent<SpriteMask>().enabled = false;
		DayKit.Obj(lounge, "NuggetHoleLounge", new Vector3(-0.6f, -0.4f), 65).SetObjectStatus(false);
		DayKit.Prop(lounge, "MicrowaveWindowLit", new Vector3(0.8f, 0.6f)).enabled = false;
	}
}
