using UnityEngine;

namespace KG2
{
    public class SplatNoiseMaker : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            
        }
    	
        // Update is called once per frame
        void Update()
        {
            
        }

        /// <summary>
        /// Every collision plays a splat, with no filtering on what was hit.
        /// </summary>
        void OnCollisionEnter2D(Collision2D collision)
        {
            // The upper bound of the int range is exclusive, so this picks GoreSplat1 or
            // GoreSplat2.
            int x = Random.Range(1, 3); //exclusive
            AudioController.instance.PlaySoundInterrupt("GoreSplat" + x);
        }
    }
}
