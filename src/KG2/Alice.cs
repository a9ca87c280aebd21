/*
 * Slimes this NPC whenever its status is checked outside LairTime.
 */
using UnityEngine;
using DialogueTreeKG2;

namespace KG2
{
    public class Alice : NPCBehavior
    {
        public override void CheckStatus(TimeOfDay t)
        {
            if (t != TimeOfDay.LairTime)
            {
                GetSlimed();
            }
        }
    }
}
