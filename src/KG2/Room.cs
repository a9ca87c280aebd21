/*
 * Names locations. None is 0 and is the default, and Pedestal, being declared last, has the
 * highest value.
 */
using UnityEngine;

namespace KG2 {
	public enum Room {
		None,
		BathroomBoy,
		BathroomGirl,
		Bedroom,
		Cafeteria,
		Downstairs,
		DumbClassroom,
		Dumpster,
		Gym,
		JanitorCloset,
		Lair,
		Lounge,
		Office,
		Recess,
		SchoolYard,
		ScienceClassroom,
		SideYard,
		Underground,
		Upstairs,
		Closet,
		NuggetCave,
		Sanctum,
		Woods,
		Pedestal
	}
}
