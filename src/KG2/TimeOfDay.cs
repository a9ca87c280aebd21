/*
 * Lists day phases in declaration order, with BedroomTime as 0 and the default.
 */
using UnityEngine;

namespace KG2 {
	public enum TimeOfDay {
		BedroomTime,
		SchoolYardTime,
		MorningTime,
		LunchTime,
		RecessTime,
		SupportTime,
		EndTime,
		LairTime,
		Lair2Time,
		EndOfWorldTime,
	}
}
