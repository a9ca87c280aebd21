/*
 * Slimes Ron on every CheckStatus call except the one for LairTime.
 */
using UnityEngine;
using DG.Tweening;

namespace KG2
{
    public class Ron : NPCBehavior
    {
        public override void CheckStatus(TimeOfDay t)
        {
            if(t != TimeOfDay.LairTime)
            {
                GetSlimed();
            }
        }

    }
}
