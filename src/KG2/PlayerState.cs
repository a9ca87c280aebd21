/*
 * Lists player states, with WalkState as 0 and the default, not NullState.
 */
namespace KG2 {
	public enum PlayerState {
		WalkState,
		WalkNoInteractState,
		OptionState,
		AnimState,
		PauseState,
		NullState,
		DialogueState,
		DeadState,
		AssignmentsState,
		MonstermonState,
	}
}
