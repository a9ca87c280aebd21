/*
 * Loads, on Awake, one dialogue node list per Room from a Resources text asset named after that
 * room under XML/Objects, skipping rooms with no asset. GetObjectDialogue builds a fresh Dialogue
 * from one room's list.
 */
using System.Collections.Generic;
using UnityEngine;
using DialogueTreeKG2;

namespace KG2
{
    public class XMLManager : MonoBehaviour
    {
        public static XMLManager instance;

        public Dictionary<Room, List<DialogueNode>> objectXMLs;

        private void Awake()
        {
            instance = this;

            objectXMLs = new Dictionary<Room, List<DialogueNode>>();

                foreach (Room r in System.Enum.GetValues(typeof(Room)))
                {
                    TextAsset t = Resources.Load("XML/Objects/" + r.ToString(), typeof(TextAsset)) as TextAsset;

                    if (t)
                    {
                        objectXMLs.Add(r, Dialogue.GetNodeList(t));
                    }
                }
        }

        public Dialogue GetObjectDialogue(Room r)
        {
            Dialogue d = new Dialogue();
            
            // Throws KeyNotFoundException for a room with no loaded asset; for duplicate NodeIDs
            // the first node is kept.
            foreach (DialogueNode node in objectXMLs[r])
            {
                if (!d.Nodes.ContainsKey(node.NodeID))
                    d.Nodes.Add(node.NodeID, node);
            }
            
            return d;
        }
    }
}
