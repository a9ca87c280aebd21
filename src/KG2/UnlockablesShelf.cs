/*
 * Shelf display that, once at start, reads the current save file and turns each unlocked item's
 * sprite white. Items still locked keep whatever colour they were given in the scene.
 */
using UnityEngine;

namespace KG2
{
    public class UnlockablesShelf : MonoBehaviour
    {
        public SpriteRenderer toolbelt;
        public SpriteRenderer pin;
        public SpriteRenderer aPlus;
        public SpriteRenderer plush;

        public SpriteRenderer chemical;
        public SpriteRenderer laser;

        public SpriteRenderer bomb;
        public SpriteRenderer remote;


        // Use this for initialization
        void Start()
        {
            // The save is read only here in Start, so unlocks gained while the shelf exists do not
            // show until it is created again.
            SaveData s = EnvironmentController.Instance.saveFile;

            // Each check is independent, so any mix of unlocked items shows correctly regardless
            // of order.
            if (s.UnlockedToolBelt)
            {
                toolbelt.color = Color.white;
            }
            if (s.UnlockedPin)
            {
                pin.color = Color.white;
            }
            if (s.UnlockedAPlus)
            {
                aPlus.color = Color.white;
            }
            if (s.UnlockedPlushie)
            {
                plush.color = Color.white;
            }

            if (s.UnlockedLaser)
            {
                laser.color = Color.white;
            }

            if (s.UnlockedChemical)
            {
                chemical.color = Color.white;
            }

            if (s.UnlockedBomb)
            {
                bomb.color = Color.white;
            }

            if (s.UnlockedRemote)
            {
                remote.color = Color.white;
            }
        }

        // Update is called once per frame
        void Update()
        {

        }
    }

}
