/*
 * Plays the roar sound together with a one-second camera shake.
 */
using UnityEngine;

namespace KG2
{
    public class BeastAnimationEvents : MonoBehaviour
    {
        public void PlayRoar()
        {
            AudioController.instance.PlaySound("BeastRoar");
            FindObjectOfType<CameraController>().CameraShake(1.0f);
        }
    }
}
