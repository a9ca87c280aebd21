using System.ComponentModel;

namespace KG1 {
	public enum PlayerState {
		WalkState,
		DialogueState,
		OptionState,
		AnimState,
		PauseState,
		PlannerState,
		TutorialState,
		NullState,
	}

	/// <summary>Rooms in the order the day reaches them; furthestRoom compares by this order.</summary>
	public enum Room {
		Bedroom,
		Hallway,
		Classroom,
		Playground,
	}

	/// <summary>Item names double as sprite names under Resources "KG1/Items/".</summary>
	public enum Item {
		None,
		BillyNote,
		KeyMold,
		LunchPass,
		Phone,
		PrincipalKey,
		Flower,
		BlueEyesGoldDragon,
	}

	/// <summary>The planner reads each mission's text from its Description.</summary>
	public enum Mission {
		None,
		[Description("Help Cindy.")] Cindy,
		[Description("Help Jerome.")] Jerome,
		[Description("Help Monty.")] Monty,
	}

	/// <summary>Same order as Mission, which is cast to it.</summary>
	public enum MissionSpanish {
		None,
		[Description("Ayuda a Cindy.")] Cindy,
		[Description("Ayuda a Jerome.")] Jerome,
		[Description("Ayuda a Monty.")] Monty,
	}

	/// <summary>Names match the Monstermon Items; the day complete screen shows the Description.</summary>
	public enum MonsterMon {
		[Description("Blue Eyes Gold Dragon")] BlueEyesGoldDragon,
	}
}
