/*
 * Animation event targets for the piranha plant. One plays the chewing sound; the other bites the
 * player's face and plays a gore splat, but only once the FailedFlower flag is set.
 */
using UnityEngine;

namespace KG2
{
    public class PiranhaPlantAnimationEvents : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
        
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void TakeBiteOutOfPlayer()
        {
            if (EnvironmentController.Instance.ContainsFlag(Flag.FailedFlower))
            {
                FindObjectOfType<PlayerController>().GetFaceEaten();
                AudioController.instance.PlaySound("GoreSplat2");
            }
        }

        public void PlayChewSound()
        {
            AudioController.instance.PlaySound("PlantEating");
        }
    }


}
