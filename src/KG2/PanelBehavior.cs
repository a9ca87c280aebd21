/*
 * Base class for animated UI panels. CallOpen and CallClose only set the Animator's Open bool. The
 * On hooks carry the rest: loading data on the first open, enabling input and focus once opening
 * completes, and disabling input when closing starts. When closing completes, a queued next panel
 * is opened, or otherwise control goes back to the player. While interactable, Update also
 * restores navigation focus and lets the Pause button close the panel during gameplay.
 */
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace KG2
{
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(CanvasGroup))]
    public class PanelBehavior : MonoBehaviour
    {
        

        protected CanvasGroup mCanvasGroup;

        private Animator mAnimator;

        /// <summary>
        /// Guards LoadData so each derived panel parses its XML only once per instance.
        /// </summary>
        private bool mDataLoaded;

        public GameObject firstSelected;

        /// <summary>
        /// Set by CallClose(PanelBehavior) and consumed in OnCompleteClose; null means the close
        /// returns to gameplay.
        /// </summary>
        protected PanelBehavior pNextPanel;

        protected Player mInput;

        private void Start()
        {
            mInput = ReInput.players.GetPlayer(0);
        }

        private void Update()
        {
            if(mCanvasGroup.interactable)
            {
                // If nothing is selected, for example after the pointer cleared the selection,
                // vertical input puts focus back on firstSelected so navigation can resume.
                if(!EventSystem.current.currentSelectedGameObject && mInput.GetAxisRaw("Vertical") != 0)
                {
                    EventSystem.current.SetSelectedGameObject(firstSelected);
                }

                if(mInput.GetButtonDown("Pause"))
                {
                    // Pause closes the panel only outside the title screen and while the player is
                    // in the pause state, hiding the background first.
                    if(!SceneManager.GetActiveScene().name.Contains("TitleScreen") 
                        && FindObjectOfType<PlayerController>().GetPlayerState() == PlayerState.PauseState)
                    {
                        FindObjectOfType<UIController>().HideBackgroundPanel();
                        CallClose();
                    }
                    
                }
            }
        }

        /*! \brief  Wakes up panel and loads all relevant xml data at the start of open animation
         
         */
        public virtual void OnStartOpen()
        {
            if (mDataLoaded == false)                               //only load data the very first time panel is used
            {
                LoadData();
                mDataLoaded = true;
            }
                
        }

        /*! \brief  Derived classes will handle the loading of specialized panel data files
        */
        public virtual void LoadData()
        {

        }

        public virtual void OnCompleteOpen()
        {
            // Input is enabled only once the open completes, then focus goes to firstSelected.
            mCanvasGroup.interactable = true;
            EventSystem.current.SetSelectedGameObject(firstSelected);
        }

        public virtual void OnStartClose()
        {
            AudioController.instance.PlaySound("Confirm");
            mCanvasGroup.interactable = false;
        }

        public virtual void OnCompleteClose()
        {
            if (pNextPanel)
            {
                // Clears the queued panel after opening it, so a later close without a target
                // returns to gameplay.
                pNextPanel.CallOpen();
                pNextPanel = null;
            }
            else
            {
                if(FindObjectOfType<PlayerController>() != null)
                    FindObjectOfType<PlayerController>()?.RestorePlayerState();
            }
            gameObject.SetActive(false);
        }
        public void OnEnable()
        {
            // OnEnable runs before Start, so the components and input player are cached before the
            // first Update; Start fetches the same player again.
            mCanvasGroup = GetComponent<CanvasGroup>();
            mAnimator = GetComponent<Animator>();

            //handles input between KG2 and Rewired player
            mInput = ReInput.players.GetPlayer(0);         //Player ID 0 - the one and only player
        }

        public void CallOpen()
        {
            mAnimator.SetBool("Open", true);
        }

        public void CallClose()
        {
            mAnimator.SetBool("Open", false);
        }

        public void CallClose(PanelBehavior p)
        {
            pNextPanel = p;
            // Activates the target now, so it is active by the time OnCompleteClose calls its
            // CallOpen.
            p.gameObject.SetActive(true);
            CallClose();
        }
    }
}
