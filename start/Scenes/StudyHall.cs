using System.Collections.Generic;
using KG2;
using UnityEngine;

/// <summary>
/// Recess study hall for a player sent there (ForceToStudyHall, from the principal's contraband check or the science
/// teacher's lunch): the recess scene's start event seats the player in the classroom (ScienceTeacher.CheckStudyHall),
/// once the period has loaded, as the smart class does in the morning; the big table that the teacher's shots in study
/// hall draw behind the player (KillPlayerStudyHall, ShootPlayerBrokeIntoStudyHall).
/// </summary>
public static class StudyHall {
	[PeriodPart]
	static void Wire(TimeOfDay t, Dictionary<Room, RoomEventManager> rooms) {
		if (t != TimeOfDay.RecessTime) return;
		DayKit.Prop(rooms[Room.DumbClassroom], "tableBig", new Vector3(0.6f, -0.9f));
		ScienceTeacher teacher = rooms[Room.DumbClassroom].GetComponentInChildren<ScienceTeacher>();
		rooms[Room.DumbClassroom].GetComponentInParent<WorldEventManager>().startWorldEvent.AddListener(() => teacher.StartCoroutine(SmartClass.AfterLoad(teacher.CheckStudyHall)));
	}
}
