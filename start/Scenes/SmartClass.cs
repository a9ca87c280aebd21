using System.Collections;
using System.Collections.Generic;
using KG2;
using UnityEngine;

/// <summary>
/// The morning scene's start event that seats a player who joined the smart class in the science classroom
/// (ScienceTeacher.CheckStartInSmartClass). The engine starts a loaded scene's objects once the loader has set the
/// scene up; here Start runs while the period is still loading, so the call waits for the load to end.
/// </summary>
public static class SmartClass {
	[PeriodPart]
	static void Wire(TimeOfDay t, Dictionary<Room, RoomEventManager> rooms) {
		if (t != TimeOfDay.MorningTime) return;
		ScienceTeacher teacher = rooms[Room.ScienceClassroom].GetComponentInChildren<ScienceTeacher>();
		rooms[Room.ScienceClassroom].GetComponentInParent<WorldEventManager>().startWorldEvent.AddListener(() => teacher.StartCoroutine(AfterLoad(teacher)));
	}

	static IEnumerator AfterLoad(ScienceTeacher teacher) {
		while (EnvironmentController.Instance.changing)
			yield return null;
		teacher.CheckStartInSmartClass();
	}
}
