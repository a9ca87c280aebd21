using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace DialogueTreeKG2
{
	/// <summary>
	/// One character's (or one room's objects') dialogue tree: nodes by NodeID and the node the
	/// next interaction starts from. The XML is a root element "Dialogue" holding DialogueNode
	/// elements, each with its Options list of DialogueOption elements.
	/// </summary>
	public class Dialogue
	{
		public Dictionary<int, DialogueNode> Nodes = new Dictionary<int, DialogueNode>();
		public int currentConversation;

		static XmlSerializer sSerializer;

		public DialogueNode GetCurrentNode()
		{
			return Nodes[currentConversation];
		}

		public static List<DialogueNode> GetNodeList(TextAsset ta)
		{
			if (sSerializer == null)
				sSerializer = new XmlSerializer(typeof(List<DialogueNode>), new XmlRootAttribute("Dialogue"));
			StringReader reader = new StringReader(ta.text);
			List<DialogueNode> nodes = (List<DialogueNode>)sSerializer.Deserialize(reader);
			reader.Close();
			return nodes;
		}

		/// <summary>
		/// When a NodeID appears more than once, the first node is kept.
		/// </summary>
		public static Dialogue LoadDialogue(TextAsset ta)
		{
			Dialogue d = new Dialogue();
			foreach (DialogueNode n in GetNodeList(ta))
				if (!d.Nodes.ContainsKey(n.NodeID))
					d.Nodes.Add(n.NodeID, n);
			return d;
		}
	}
}
