namespace DialogueTreeKG1 {
	/// <summary>A conversation node; the UI shows its DialogueText.</summary>
	[System.Serializable]
	public class DialogueNode {
		public string DialogueText;
	}

	/// <summary>An answer the player can choose: its text and what it needs (money, an item, an active mission).</summary>
	[System.Serializable]
	public class DialogueOption {
		public string OptionText;
		public float MoneyLock;
		public KG1.Item ItemToUse;
		public KG1.Mission MissionLock;
		public bool UsesAction;
		public bool IsAvailable = true;
		public bool isComplete;
	}
}
