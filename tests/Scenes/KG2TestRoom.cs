/*
 * Registers a builder for the KG2TestRoom scene. It lays out a camera, the dialogue UI, audio, the
 * managers, and a world and room event manager, then places the player, TestKid and a box under
 * the room's NPCs object. Every event slot is filled with empty events, so the room runs no
 * scripted events. The EnvironmentController comes last, with no flags, no item sprites, an empty
 * inventory and five actions.
 */
using System.Collections.Generic;
using KG2;
using UnityEngine;

/// <summary>
/// A one-room period for the dialogue tests: the player, one NPC ("TestKid") and one box, with the
/// UI and managers a day scene holds. The room is Room.None, so its dialogue comes from
/// XML/TestKid/TestKidNone and XML/Objects/None. Objects are made in the order their Start must
/// run (camera and UI before the EnvironmentController).
/// </summary>
static class KG2TestRoomScene {
	[SceneBuilder("KG2TestRoom")]
	static void Build() {
		Make.Add<Camera>("Main Camera").gameObject.AddComponent<CameraController>();
		// The dialogue tests look for option buttons named Option1 to Option6.
		MasterScene.DialogueUI(6);
		Make.EventSystem();
		AudioSource music = Make.Add<AudioSource>("MusicManager");
		AudioController audio = Make.Add<AudioController>("AudioController");
		// Every music field of the AudioController is pointed at the one MusicManager source.
		foreach (string f in new[] { "bedroomTheme", "endDayTheme", "mainTheme", "earlyLairTheme", "lairTheme", "endWorldTheme", "currentMusic" })
			Make.Set(audio, f, music);
		Make.Add<Animation>("Exclamation").gameObject.AddComponent<ExclamationController>();
		Make.Add<XMLManager>("XMLManager");
		Make.Add<NPCManager>("NPCManager");

		WorldEventManager world = Make.Add<WorldEventManager>("World");
		world.time = TimeOfDay.MorningTime;
		// The empty start events give the world and the room nothing to run.
		world.startWorldEvent = new WorldEventManager.BaseEvent();

		RoomEventManager room = Make.Add<RoomEventManager>("None", world.transform);
		room.room = Room.None;
		room.startFunction = new RoomEventManager.BaseEvent();
		// Fills the first five room action slots with empty events.
		for (int i = 0; i < 5; i++)
			room.RoomAction[i] = new RoomEventManager.RoomEvent { baseEvents = new List<RoomEventManager.BaseEvent>(), inactiveEvent = new RoomEventManager.BaseEvent() };
		Transform bounds = Make.Go("CameraBounds", room.transform).transform;
		// Four edges at x ±5 and y ±3 mark the camera bounds.
		foreach (Vector3 v in new[] { new Vector3(-5, 0), new Vector3(5, 0), new Vector3(0, 3), new Vector3(0, -3) })
			Make.Go("Edge", bounds).transform.localPosition = v;
		Transform npcs = Make.Go("NPCs", room.transform).transform;

		GameObject p = Make.Go("Player", npcs);
		p.transform.localPosition = new Vector3(-1f, 0f);
		// Zero gravity keeps the player's body from falling.
		p.AddComponent<Rigidbody2D>().gravityScale = 0f;
		BoxCollider2D pc = p.AddComponent<BoxCollider2D>();
		pc.size = new Vector2(0.09f, 0.04f);
		p.AddComponent<Animator>();
		PlayerController player = p.AddComponent<PlayerController>();
		player.headSpriteRenderer = Make.Add<SpriteRenderer>("head", p.transform);
		Make.Add<SpriteRenderer>("body", p.transform);
		Make.Add<SpriteRenderer>("shadow", p.transform);

		// The object is named TestKid, the name the tests use to look up the NPC.
		GameObject kid = Make.Go("TestKid", npcs);
		kid.AddComponent<BoxCollider2D>().size = new Vector2(0.1f, 0.05f);
		kid.AddComponent<Animator>();
		Make.Add<SpriteRenderer>("head", kid.transform);
		kid.AddComponent<NPCBehavior>().dialogueColor = new Color(0.5f, 0.7f, 1f);

		GameObject box = Make.Go("TestBox", npcs);
		// The box sits one unit above the player's start, and its collider is a trigger.
		box.transform.localPosition = new Vector3(-1f, 1f);
		BoxCollider2D bc = box.AddComponent<BoxCollider2D>();
		bc.isTrigger = true;
		bc.size = new Vector2(0.2f, 0.2f);
		box.AddComponent<ObjectInteractable>().triggeredEvent = new ObjectInteractable.MyEvent();

		EnvironmentController env = Make.Add<EnvironmentController>("EnvironmentController");
		env.Flags = new string[0];
		env.Items = new Sprite[0];
		env.inventory = new List<Item>();
		// Five actions, which the action option test brings down to 4.
		env.currentActions = 5;
	}
}
