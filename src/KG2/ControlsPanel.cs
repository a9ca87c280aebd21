/*
 * Steps through a fixed array of tutorial pages, one active at a time, and returns to the help
 * panel when paging past either end.
 */
using UnityEngine;
using UnityEngine.UI;

namespace KG2
{
    public class ControlsPanel : PanelBehavior
    {
        public GameObject[] tutorials;

        int mIndex;

        public PanelBehavior helpPanel;

        public override void OnCompleteOpen()
        {
            base.OnCompleteOpen();

            // Turns off the page left showing from the last visit, then always restarts at page 0,
            // so the array needs at least one page.
            if (mIndex != 0)
            {
                tutorials[mIndex].SetActive(false);
            }

            mIndex = 0;
            tutorials[mIndex].SetActive(true);
        }


        public void NextPanel()
        {
            AudioController.instance.PlaySound("Confirm");


            // With three pages, Next from index 2 and Prev from index 0 both close the panel.
            if(mIndex < tutorials.Length - 1)
            {
                tutorials[mIndex].SetActive(false);
                mIndex++;
                tutorials[mIndex].SetActive(true);
            }
            else{
                CallClose(helpPanel);
            }

        }

        public void PrevPanel()
        {
            AudioController.instance.PlaySound("Confirm");


            if(mIndex > 0)
            {
                tutorials[mIndex].SetActive(false);
                mIndex--;
                tutorials[mIndex].SetActive(true);
            }
            else{
                CallClose(helpPanel);
            }

        }

    }
}
