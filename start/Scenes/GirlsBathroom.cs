using System.Collections.Generic;
using KG2;
using UnityEngine;

/// <summary>
/// Billy's lunch in the girls' bathroom and the recess after it. At lunch, with Cindy recruited, the teacher's code
/// puts her by the open stall 3 (Teacher.CheckStatus), so she moves there from the cast's place; Lily's stall 2 starts
/// on its own node (@270 of XML/Objects/BathroomGirl: the knock, ObjectInteractable.KnockOnLilyStall); Lily's bathroom scene (Lily.SetTeacherBathroomScene)
/// and the stab (the knife's node @275: ObjectInteractable.PlayerWalkToStabPoint, StabTeacher) find Buggs's knife, the kill trigger, the
/// knife that ends in the teacher and its blood. At recess after the teacher's death Carla pulls the dumpster's gate
/// open and turns its office trigger off (Carla.CheckStatus), and the teacher lies dead in the bathroom with the
/// trigger on her body (Teacher.CheckStatus; its node @280, where her outfit is taken).
/// </summary>
public static class GirlsBathroom {
	[PeriodPart]
	static void Wire(TimeOfDay t, Dictionary<Room, RoomEventManager> rooms) {
		EnvironmentController env = EnvironmentController.Instance;
		if (t == TimeOfDay.RecessTime && env != null && env.ContainsFlag(Flag.BillyKilledApplegate)) {
			RoomEventManager dumpster = rooms[Room.Dumpster];
			DayKit.Obj(dumpster, "Gate", new Vector3(2.2f, 0.6f), 20);
			ObjectInteractable office = DayKit.Obj(dumpster, "OfficeTrigger", new Vector3(-2.2f, 0.6f), new Vector2(0.3f, 0.2f), sprite: false);
			office.dontLoadXML = true;
			// The teacher's body lies in the girls' bathroom (Teacher.CheckStatus), and its trigger with it.
			Transform body = rooms[Room.Recess].transform.Find("Interactables/ApplegateBodyTrigger");
			body.SetParent(rooms[Room.BathroomGirl].transform.Find("Interactables"), false);
			body.localPosition = new Vector3(0.831f, -0.552f);
			ObjectInteractable trigger = body.gameObject.AddComponent<ObjectInteractable>();
			trigger.triggeredEvent = new ObjectInteractable.MyEvent();
			trigger.startIndex = 280;
		}
		if (t != TimeOfDay.LunchTime) return;
		RoomEventManager bathroom = rooms[Room.BathroomGirl];
		bathroom.transform.Find("Interactables/GirlStall2Open").GetComponent<ObjectInteractable>().startIndex = 270;
		if (env != null && env.ContainsFlag(Flag.BillyRecruitedCindy) && !env.ContainsFlag(Flag.TeacherSearchingForPills)) {
			DayKit.Move(rooms[Room.Cafeteria].GetComponentInChildren<Teacher>(true), bathroom, new Vector3(0.831f, -0.552f));
		}
		DayKit.Obj(bathroom, "BuggsKnife", new Vector3(-1.6f, 0.3f), 275).SetObjectStatus(false);
		ObjectInteractable kill = DayKit.Obj(bathroom, "TeacherKillTrigger", new Vector3(0.6f, -0.3f), new Vector2(0.3f, 0.3f), sprite: false);
		kill.dontLoadXML = true;
		kill.GetComponent<BoxCollider2D>().enabled = false;
		DayKit.Prop(bathroom, "BuggsKnifeForTeacher", new Vector3(0.9f, -0.4f));
		DayKit.Prop(bathroom, "TeacherStabbedBloodStream", new Vector3(0.9f, -0.4f)).gameObject.AddComponent<ParticleSystem>();
	}
}
