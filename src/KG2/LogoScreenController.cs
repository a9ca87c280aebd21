/*
 * Offsets each NPC's idle animation to a random point so NPCs do not move in step. After 1.75
 * seconds it triggers the logo's pop-in, plays a sound and fades the overlay image out over 1.5
 * seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

namespace KG2
{
    public class LogoScreenController : MonoBehaviour
    {
        public Animator logo;
        public Image fader;
        // Use this for initialization
        IEnumerator Start()
        {
            foreach(Animator a in FindObjectsOfType<Animator>())
            {
                // Only animators outside the UI layer whose grandparent is named "NPCs" are
                // affected. The third Play argument is a random normalized start time.
                if(a.gameObject.layer != LayerMask.NameToLayer("UI") && a.transform.parent.parent.name == "NPCs")
                {
                    a.Play("Idle", 0, Random.Range(0f, 1f));
                }
            }

            yield return new WaitForSeconds(1.75f);
            logo.SetTrigger("PopIn");
            AudioController.instance.PlaySound("Yay");
            fader.DOFade(0f, 1.5f);
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
