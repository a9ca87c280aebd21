/*
 * Keeps a name-keyed registry of the NPCBehaviors in the loaded scenes and uses it for lookups and
 * bulk moves or collider changes. RefreshNPCs rebuilds it in three passes: register every NPC,
 * initialise every NPC, then run CheckStatus with the current WorldEventManager time.
 */
using System.Collections.Generic;
using UnityEngine;

namespace KG2
{
    public class NPCManager : MonoBehaviour
    {
        public static NPCManager instance;
        Dictionary<string, NPCBehavior> npcs;
        public string monstermonOpponent;
        
        private void Awake()
        {
            instance = this;
        }

        void Start()
        {
            
        }

        public void RefreshNPCs()
        {
            // A new dictionary on each refresh discards NPCs from unloaded scenes. Two NPC objects
            // with the same GameObject name make Add throw.
            npcs = new Dictionary<string, NPCBehavior>();
            NPCBehavior[] arr = FindObjectsOfType<NPCBehavior>();
            TimeOfDay time = FindObjectOfType<WorldEventManager>().time;
            foreach (NPCBehavior n in arr)
            {
                npcs.Add(n.gameObject.name, n);
            }
            // All NPCs are registered and initialised first, so an NPC's CheckStatus can set
            // the node of any other (Felix sets Ted's at lunch).
            foreach(NPCBehavior n in arr)
            {
                n.InitializeNPC();
            }
            foreach(NPCBehavior n in arr)
            {
                n.CheckStatus(time);
            }
        }

        public NPCBehavior GetNPC(string x)
        {
            // An unknown name logs an error and returns null, so callers must handle null.
            if (npcs.ContainsKey(x))
            {
                return npcs[x];
            }

            Debug.LogError("Could not find " + x);
            return null;
        }

        public void MoveAllNpcsOffScreen()
        {
            foreach(KeyValuePair<string,NPCBehavior> n in npcs)
            {
                // Sends every NPC to x = 1000, well outside the view.
                n.Value.transform.position = new Vector3(1000, 0, 0);
            }
        }

        public void DisableAllNpcColliders()
        {
            foreach (KeyValuePair<string, NPCBehavior> n in npcs)
            {
                n.Value.SetCollider(false);
            }
        }
    }
}
