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

	/// <summary>The rooms the files and jobs name; the day starts in the bedroom.</summary>
	public enum Room {
		Bedroom,
		Classroom,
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
	}

	/// <summary>Same order as Mission, which is cast to it.</summary>
	public enum MissionSpanish {
		None,
		[Description("Ayuda a Cindy.")] Cindy,
		[Description("Ayuda a Jerome.")] Jerome,
	}

	/// <summary>Names match the Monstermon Items; the day complete screen shows the Description.</summary>
	public enum MonsterMon {
		[Description("Blue Eyes Gold Dragon")] BlueEyesGoldDragon,
	}
}
