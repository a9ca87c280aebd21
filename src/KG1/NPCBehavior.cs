using UnityEngine;

namespace KG1 {
	[System.Serializable]
	public class TextureBlock {
		public Sprite face;
	}

	/// <summary>A character the player talks to: its faces, its dialogue colour and its current node.</summary>
	public class NPCBehavior : MonoBehaviour {
		public Sprite face, faceMO;
		public Color dialogueColor = Color.white;
		public TextureBlock defaultTextureBlock = new TextureBlock();
		public DialogueTreeKG1.DialogueNode currentConversation = new DialogueTreeKG1.DialogueNode();

		public DialogueTreeKG1.DialogueNode GetCurrentConversation() {
			return currentConversation;
		}
	}
}
