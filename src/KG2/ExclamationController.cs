/*
 * Moves a single exclamation marker onto the current Interactable and parents it there so it
 * follows. It plays an intro animation on attach and an outro on detach.
 */
using UnityEngine;

namespace KG2
{
    public class ExclamationController : MonoBehaviour
    {
        Transform t;
        Interactable mCurrentInteractable;
        Animation mAnimation;

        void Start()
        {
            t = transform;
            mAnimation = GetComponent<Animation>();
        }

        void Update()
        {

        }

        public void AttachExclamation(Interactable i)
        {
            if (mCurrentInteractable != i)//don't need to reattach
            {
                mCurrentInteractable = i;
                // heightOffset lifts the marker above the interactable. Subtracting its z places
                // the marker at world z 0.
                t.position = i.transform.position + new Vector3(0f, i.heightOffset, -i.transform.position.z);
                t.SetParent(i.transform);
                mAnimation.Play("Exclamation_Intro");
            }
        }

        public void DetachExclamation()
        {
            mCurrentInteractable = null;
            t.SetParent(null);
            mAnimation.Play("Exclamation_Outro");
            // Unparented and with its rotation reset, the marker keeps no tilt picked up from the
            // last interactable.
            t.eulerAngles = Vector3.zero;
        }
    }
}
