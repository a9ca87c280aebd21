/*
 * Serializable dialogue data: each node holds text, a speaker name, a function name and options,
 * and each option carries a destination node ID, flags, a money amount, an item and an action
 * setting. Nodes are linked through integer IDs rather than references.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace DialogueTreeKG2
{
	[System.Serializable]
	public class DialogueNode
	{
		public int NodeID = -1;
		public int JumpNode = -2;
		public int ResolutionID = -1;
		public string DialogueText;
		public List<DialogueOption> Options;
		public string NPC;
		public string FunctionCall;

		public DialogueNode()
		{
			Options = new List<DialogueOption> ();
		}

		public DialogueNode(string text)
		{
			DialogueText = text;
			Options = new List<DialogueOption> ();
		}

	}

	[System.Serializable]
	public class DialogueOption
	{
		public string OptionText;
		public int DestinationID;
		public int ResolutionID;
    public string FunctionCall;
    public KG2.Flag Flag;
    public KG2.Flag BlockFlag;
    public KG2.Flag SetFlag;
    public float MoneyLock;  
    public KG2.Item ItemToUse;
    public bool UsesAction;  
		/// <summary>
		/// This constructor leaves DestinationID at 0, unlike the text constructor's -1.
		/// </summary>
		public DialogueOption() {}

    public DialogueOption(string t)
		{
			OptionText = t;
			DestinationID = -1; // used as flag to tell me if it's valid
		}

	}

}
