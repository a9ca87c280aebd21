using System.Collections.Generic;
using KG2;
using UnityEngine;

/// <summary>
/// Buggs's magnet lab at support: the upstairs trigger by Carla's locker that Buggs's walk there turns on, whose touch
/// runs Buggs.CarlaBuggsTrigger, and the body and arms of the science teacher's rig that PutOnJetPack swaps and hides.
/// The lab's props stand as the lab holds them before a lab is picked; ScienceTeacher.CheckStatus brings the chosen one in.
/// </summary>
public static class MagnetLab {
	[PeriodPart]
	static void Wire(TimeOfDay t, Dictionary<Room, RoomEventManager> rooms) {
		if (t != TimeOfDay.SupportTime) return;
		// The lab's props before the science teacher's CheckStatus picks a lab: the potted plant stays where the props line
		// puts it, the magnet base, chemistry set and press are parked out of view at y = 100 until the chosen one is brought in.
		Transform lab = rooms[Room.ScienceClassroom].transform.Find("Interactables");
		foreach (string n in new[] { "MagnetBase", "ChemistrySet", "HydraulicPress" })
			lab.Find(n).localPosition = new Vector3(0f, 100f);
		DayKit.Touch(rooms[Room.Upstairs], "CarlaBuggsTrigger", new Vector3(0.07f, 0.35f), new Vector2(0.5f, 0.3f),
			() => Object.FindObjectOfType<Buggs>().CarlaBuggsTrigger()).GetComponent<BoxCollider2D>().enabled = false;
		Transform root = rooms[Room.ScienceClassroom].GetComponentInChildren<ScienceTeacher>().transform.Find("ScienceTeacherRoot");
		foreach (string b in new[] { "Body_Bone/Body", "Arm_Left_Bone/Arm_Left", "Arm_Right_Bone/Arm_Right" }) {
			Transform parent = root;
			foreach (string n in b.Split('/'))
				parent = parent.Find(n) ?? Make.Go(n, parent).transform;
			parent.gameObject.AddComponent<SpriteRenderer>();
		}
	}
}
