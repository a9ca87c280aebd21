/*
 * Runs a clickable scene object's dialogue and the story actions tied to it. On Start it loads the
 * object dialogue for the enclosing room from XMLManager and moves to startIndex. It also sets
 * depth and label height from its collider or sprite, then hides the object or switches it to its
 * alternate sprite and node, based on EnvironmentController flags and items. Interact either fires
 * triggeredEvent or opens the dialogue through the base class, and DoBaseFunction and
 * DoJumpFunction then move dialogue.currentConversation by the chosen option or the node's jump
 * link. A node's FunctionCall string goes through MonoBehaviour.Invoke, which finds the small
 * private methods below by name, so renaming one breaks the dialogue data that names it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TMPro;
using Anima2D;
using Steamworks;
using Rewired;

namespace KG2
{
    /// <summary>
    /// Builds on Interactable, which supplies dialogue, player, UI, lastSelectedOption,
    /// heightOffset, UpdateOptions and the Interact overloads used throughout; none of these are
    /// declared in this class.
    /// </summary>
    public class ObjectInteractable : Interactable
    {
        /// <summary>
        /// [Serializable] lets Unity store the listeners assigned in the Inspector along with the
        /// component.
        /// </summary>
        [Serializable]
        public class MyEvent : UnityEvent { }

        /// <summary>
        /// If this holds any persistent listener at Start, or gets one through AddTriggerEvent,
        /// Interact runs the listeners and never opens this object's dialogue.
        /// </summary>
        public MyEvent triggeredEvent;

        public bool activateOnTouch;
        /// <summary>
        /// When false, Start overwrites z with the collider's bottom y; set it to keep the z placed
        /// in the scene.
        /// </summary>
        public bool manualSetDepth = false;
        /// <summary>
        /// Picks between triggeredEvent and dialogue in Interact; Start and AddTriggerEvent only
        /// ever set it to true, and nothing sets it back to false.
        /// </summary>
        private bool mUseFunction = false;
        /// <summary>
        /// Node the dialogue is moved to after loading, and the node ResetToStart returns to.
        /// </summary>
        public int startIndex = 0;

        /// <summary>
        /// Exchanged with the renderer's sprite by the no-argument SwapSprites. Start fills it with
        /// the current sprite when it is empty, so a swap with nothing assigned shows the same
        /// sprite.
        /// </summary>
        public Sprite alternateSprite;
        /// <summary>
        /// Indexed by SwapSprites(x) and SwapSprites(x, l) for any x of 0 or more. UseStall reads
        /// entries 0 and 2 and ClogStall reads entry 1, so a stall object needs at least three
        /// entries.
        /// </summary>
        public Sprite[] alternateSprites;

        /// <summary>
        /// Start hides the object when the player holds this item or the disableFlag below is set;
        /// both strings go straight to EnvironmentController.
        /// </summary>
        public string disableItem = null;
        public string disableFlag = null;
        /// <summary>
        /// Read only when the object was not hidden; when the flag is set, Start swaps sprites and
        /// moves to alternateStartIndex.
        /// </summary>
        public string alternateFlag = null;
        public int alternateStartIndex = 0;

        /// <summary>
        /// Skips the dialogue load in Start. DoNormalInteract and the other dialogue methods still
        /// read dialogue, so such an object has to get it another way or rely on triggeredEvent
        /// alone.
        /// </summary>
        public bool dontLoadXML = false;


        //----
        //Helper Functions
        //----


        private string FindRoomEventManager()
        {
            // Walks up from the parent until some ancestor carries a RoomEventManager and returns
            // that room as text. The loop ends only when it finds one, so the object has to sit
            // under such a manager.
            Transform tempTrans = transform.parent;
            while(tempTrans.GetComponent<RoomEventManager>() == null)
            {
                tempTrans = tempTrans.parent;
            }
            return tempTrans.GetComponent<RoomEventManager>().room.ToString();
        }
        /// <summary>
        /// Same upward walk, but it returns the Room value itself; Start uses it to choose which
        /// room's object dialogue to load.
        /// </summary>
        private Room FindRoom()
        {
            Transform tempTrans = transform.parent;
            while (tempTrans.GetComponent<RoomEventManager>() == null)
            {
                tempTrans = tempTrans.parent;
            }
            return tempTrans.GetComponent<RoomEventManager>().room;
        }
        /// <summary>
        /// Order matters here. The dialogue loads before the alternateFlag branch calls
        /// SetCurrentConversation, and alternateSprite gets its default before SwapSprites can
        /// exchange it.
        /// </summary>
        public override void Start()
        {
            base.Start();
            // GetPersistentEventCount counts only listeners saved with the component. Runtime
            // listeners are handled by AddTriggerEvent, which sets the mode itself.
            if (triggeredEvent.GetPersistentEventCount() > 0)
                mUseFunction = true;

            if(!dontLoadXML)
            {
                // The dialogue depends on the enclosing room, so the same prefab placed in another
                // room reads that room's nodes.
                dialogue = XMLManager.instance.GetObjectDialogue(FindRoom());
                dialogue.currentConversation = startIndex;
            }

            if (!manualSetDepth)
            {
                // Example: a collider spanning y -0.5 to 0.3 gives z = -0.5, so depth follows the
                // object's foot rather than its centre.
                transform.position = new Vector3(transform.position.x, transform.position.y,
                                                 GetComponent<Collider2D>().bounds.min.y);
            }

            // A zero offset is treated as unset. It becomes half the sprite's height plus 0.05, or
            // half the BoxCollider2D's height plus 0.05 when there is no SpriteRenderer; a sprite
            // 0.4 tall gives 0.2 + 0.05 = 0.25.
            if(heightOffset == 0)
            {
                if(GetComponent<SpriteRenderer>())
                    heightOffset = GetComponent<SpriteRenderer>().bounds.extents.y + 0.05f;
                else
                    heightOffset = GetComponent<BoxCollider2D>().bounds.extents.y + 0.05f;
            }

            if(alternateSprite == null)
            {
                if(GetComponent<SpriteRenderer>())
                    alternateSprite = GetComponent<SpriteRenderer>().sprite;
            }

            // Hiding wins: when the disable conditions and alternateFlag both hold, only
            // SetObjectStatus(false) runs and the sprite and node stay unchanged.
            if(EnvironmentController.Instance.ContainsFlag(disableFlag) || EnvironmentController.Instance.HasItem(disableItem))
            {
                SetObjectStatus(false);
            }
            else if(EnvironmentController.Instance.ContainsFlag(alternateFlag))
            {
                // Without a SpriteRenderer the swap changes nothing, but the conversation still
                // moves to alternateStartIndex.
                SwapSprites();
                SetCurrentConversation(alternateStartIndex);
            }
        }

        /// <summary>
        /// In event mode base.Interact is skipped entirely and the listeners take over. The public
        /// Check methods below have the matching shape: each ends in DoNormalInteract, a room
        /// change or an NPC's Interact.
        /// </summary>
        public override void Interact()
        {
            if(mUseFunction)
            {
                triggeredEvent.Invoke();
            }
            else
            {
                base.Interact();    //all interacts need to call base.Interact
                DoNormalInteract();
            }
        }

        /// <summary>
        /// Adds a runtime listener and switches this object to event mode for the rest of its life.
        /// UnlockCloset uses it so later uses of the door go straight to JanitorCloset. Listeners
        /// accumulate, so two calls run both delegates.
        /// </summary>
        public void AddTriggerEvent(UnityAction d)
        {
            triggeredEvent.AddListener(d);
            mUseFunction = true;
        }

        public override bool ActivateOnTouch()
        {
            return activateOnTouch;
        }

        /// <summary>
        /// Shows the current node. With no NPC named, the text appears with the player's face and a
        /// light grey tint of 0.8 on each channel. Otherwise the named NPC speaks, gets an
        /// exclamation marker, and the player turns toward it. The options panel is refreshed last
        /// from the same node.
        /// </summary>
        public override void DoNormalInteract()
        {
            var node = dialogue.GetCurrentNode();

            //set the text
            if(string.IsNullOrEmpty(node.NPC))
            {
                UI.StartDialogue(dialogue.GetCurrentNode().DialogueText, player.face, player.faceMO, new Color(0.8f, 0.8f, 0.8f));

            }
            else
            {
                // FindObjectOfType searches the loaded scene on every call, and the scene needs an
                // ExclamationController for AttachExclamation to have a target.
                var exclamations = UnityEngine.Object.FindObjectOfType<ExclamationController>();
                exclamations.AttachExclamation(GetNPC(node.NPC));

                UI.StartDialogue(node.DialogueText, NPCManager.instance.GetNPC(node.NPC));

                player.SetDirection(GetNPC(node.NPC));
            }

            //set the options
            UI.UpdateOptionsPanel(GetCurrentOptions());
        }

        /// <summary>
        /// Acts on lastSelectedOption.DestinationID. Above -1 it moves to that node and keeps
        /// talking. Exactly -1 closes the dialogue and uses ResolutionID to choose where the next
        /// talk starts. Below -1 it only releases the player and returns early, skipping SetFlag
        /// and UpdateOptions.
        /// </summary>
        public override void DoBaseFunction()
        {
            if (lastSelectedOption.DestinationID > -1)
            {
                dialogue.currentConversation = lastSelectedOption.DestinationID;
                // Started as a coroutine, so this method goes on to start the next node's text
                // without waiting for HideOptions to finish.
                StartCoroutine(UI.HideOptions(false));

                // When no NPC is named, the exclamation attaches to this object; in the NPC branch
                // it attaches to the speaker, who also gets a turn-around check.
                if (string.IsNullOrEmpty(GetCurrentConversation().NPC))
                {
                    var exclamations = UnityEngine.Object.FindObjectOfType<ExclamationController>();
                    exclamations.AttachExclamation(this);

                    UI.StartDialogue(GetCurrentConversation().DialogueText, player.face, player.faceMO, new Color(0.8f, 0.8f, 0.8f));
                }
                else
                {
                    //this is a bit more complicated

                    //get the npc that this is referring to
                    NPCBehavior npc = UnityEngine.Object.FindObjectOfType<NPCManager>().GetNPC(GetCurrentConversation().NPC);

                    var exclamations = UnityEngine.Object.FindObjectOfType<ExclamationController>();
                    exclamations.AttachExclamation(npc);

                    npc.CheckTurnAround();

                    UI.StartDialogue(GetCurrentConversation().DialogueText, npc);
                }

            }
            else if (lastSelectedOption.DestinationID == -1)
            {
                UI.CollapseDialogue();    //Closes out the dialogue and options
                player.SetInteractable(null);
                // ResolutionID sets the next visit's node: above 0 jumps there, -1 rewinds to node
                // 0, and 0 or anything below -1 leaves currentConversation on the node just shown.
                // Example: ResolutionID 5 makes the next Interact open node 5.
                if(lastSelectedOption.ResolutionID > 0)
                {
                    dialogue.currentConversation = lastSelectedOption.ResolutionID;
                }
                else if(lastSelectedOption.ResolutionID == -1)
                {
                    //start at the beginning for the next interaction
                    dialogue.currentConversation = 0;
                }
            }
            else
            {
                // Reached for DestinationID below -1, e.g. -2; the dialogue UI is not collapsed
                // here and no flag is set.
                player.SetInteractable(null);

                //nothing to do here
                return;
            }

            //set a flag if any
            if(lastSelectedOption.SetFlag != Flag.None)
                EnvironmentController.Instance.AddFlag(lastSelectedOption.SetFlag);

            //do this last since it manages the previous two lists
            UpdateOptions();
        }

        /// <summary>
        /// Converts the current node's option list to an array for the UI; GetOptionCount depends
        /// on this throwing when there is no node or list.
        /// </summary>
        public override DialogueTreeKG2.DialogueOption[] GetCurrentOptions()
        {
            return dialogue.GetCurrentNode().Options.ToArray();
        }

        /// <summary>
        /// Plays the confirm sound and runs the current node's FunctionCall. It then follows
        /// JumpNode when it is above -1. With no jump it closes the dialogue and parks
        /// currentConversation on ResolutionID when that is 0 or more.
        /// </summary>
        public override void DoJumpFunction()
        {
            //play the confirm
            UI.PlaySoundEffect("Confirm");

            if(!string.IsNullOrEmpty(GetCurrentConversation().FunctionCall))
            {
                // FunctionCall is read from the node being left, before the jump below, and must
                // name a method of this component. Invoke finds it by name, and that is how the
                // private methods below are reached.
                Invoke(GetCurrentConversation().FunctionCall, 0); //call it immediately
            }

            //check if we have jumps available
            if (dialogue.GetCurrentNode().JumpNode > -1)
            {
                //set the next node to the jump node
                dialogue.currentConversation = GetCurrentConversation().JumpNode;
                // Same speaker choice as DoBaseFunction, except the player also turns toward the
                // NPC here.
                if (string.IsNullOrEmpty(GetCurrentConversation().NPC))
                {
                    UI.StartDialogue(GetCurrentConversation().DialogueText, player.face, player.faceMO, new Color(0.8f, 0.8f, 0.8f));
                }
                else
                {
                    NPCBehavior npc = UnityEngine.Object.FindObjectOfType<NPCManager>().GetNPC(GetCurrentConversation().NPC);

                    var exclamations = UnityEngine.Object.FindObjectOfType<ExclamationController>();
                    exclamations.AttachExclamation(npc);

                    npc.CheckTurnAround();
                    player.SetDirection(npc);
                    UI.StartDialogue(GetCurrentConversation().DialogueText, npc);

                }

            }
            else
            {
                UI.CollapseDialogue();    //Closes out the dialogue and options
                player.SetInteractable(null);
                // Unlike DoBaseFunction, ResolutionID 0 counts as a target here, and -1 leaves the
                // position where it is rather than rewinding to 0.
                if (GetCurrentConversation().ResolutionID > -1)
                {
                    dialogue.currentConversation = GetCurrentConversation().ResolutionID;
                }

                return;
            }
            if (string.IsNullOrEmpty(GetCurrentConversation().NPC))
            {
                UI.StartDialogue(GetCurrentConversation().DialogueText, player.face, player.faceMO, new Color(0.8f, 0.8f, 0.8f));
            }
            else
            {
                NPCBehavior npc = UnityEngine.Object.FindObjectOfType<NPCManager>().GetNPC(GetCurrentConversation().NPC);
                UI.StartDialogue(GetCurrentConversation().DialogueText, npc);
            }

            // Runs only on the jump path; the close path returned before reaching it.
            UpdateOptions();
        }

        /// <summary>
        /// Any exception while reading options, such as a missing node or option list, is reported
        /// as zero options instead of being thrown.
        /// </summary>
        public override int GetOptionCount()
        {
            try
            {
                return GetCurrentOptions().Length;
            }
            catch
            {
                return 0;
            }
        }

        //----
        //Conversation Handling Methods
        //----

        public void SetObjectStatus(bool x)
        {
            // The collider is always toggled. The sprite is toggled only when a SpriteRenderer
            // exists, and child objects and other renderers are left as they are.
            GetComponent<Collider2D>().enabled = x;
            if(GetComponent<SpriteRenderer>())
                GetComponent<SpriteRenderer>().enabled = x;
        }
        /// <summary>
        /// Sets the node the next DoNormalInteract shows; there is no range check, so the index has
        /// to exist in the loaded tree.
        /// </summary>
        public void SetCurrentConversation(int x)
        {
            dialogue.currentConversation = x;
        }

        /// <summary>
        /// Calling it twice restores the original sprite; without a SpriteRenderer it changes
        /// nothing.
        /// </summary>
        public void SwapSprites()
        {
            //should just swap between the current and alternate sprite
            if(GetComponent<SpriteRenderer>())
            {
                Sprite temp = GetComponent<SpriteRenderer>().sprite;
                GetComponent<SpriteRenderer>().sprite = alternateSprite;
                alternateSprite = temp;
            }
        }

        /// <summary>
        /// Sets rather than exchanges. Any x of 0 or more picks alternateSprites[x], and any
        /// negative x picks alternateSprite, which itself stays as it is. Unlike the no-argument
        /// form, it assumes a SpriteRenderer.
        /// </summary>
        public void SwapSprites(int x)
        {
            if (x > -1)
            {
                GetComponent<SpriteRenderer>().sprite = alternateSprites[x];
            }
            else
            {
                GetComponent<SpriteRenderer>().sprite = alternateSprite;
            }
        }

        /// <summary>
        /// Same sprite choice as SwapSprites(x), then sets sortingOrder to l. UseStall calls (0, 1)
        /// on entry and (2, -9) on exit.
        /// </summary>
        public void SwapSprites(int x, int l)
        {
            if (x > -1)
            {
                GetComponent<SpriteRenderer>().sprite = alternateSprites[x];
            }
            else
            {
                GetComponent<SpriteRenderer>().sprite = alternateSprite;
            }

            GetComponent<SpriteRenderer>().sortingOrder = l;
        }

        /// <summary>
        /// Looks a character up by name through NPCManager.instance; the story methods pass fixed
        /// names.
        /// </summary>
        private NPCBehavior GetNPC(string s)
        {
            return NPCManager.instance.GetNPC(s);
        }

        //----
        //Custom Event Methods
        //----
        public void StartWaitToInteract(float t, int i)
        {
            // After t seconds, the coroutine calls Interact(i) on this object.
            // SetObjectStatus(false) does not stop the coroutine, because it leaves the GameObject
            // active.
            StartCoroutine(WaitToInteract(t, i));
        }

        protected IEnumerator WaitToInteract(float t, int i)
        {
            yield return new WaitForSeconds(t);
            Interact(i);
        }

        /// <summary>
        /// Same delay, but it calls the plain Interact, which fires triggeredEvent instead when
        /// this object is in event mode.
        /// </summary>
        public void StartWaitToInteract(float t)
        {
            StartCoroutine(WaitToInteract(t));
        }

        protected IEnumerator WaitToInteract(float t)
        {
            yield return new WaitForSeconds(t);
            Interact();
        }

        /// <summary>
        /// Each of these forwards to the first UIController found in the scene.
        /// </summary>
        public void OpenWardrobe()
        {
            UnityEngine.Object.FindObjectOfType<UIController>().OpenWardrobe();
        }

        public void OpenMonstermon()
        {
            UnityEngine.Object.FindObjectOfType<UIController>().OpenMonstermon();
        }

        public void OpenUnlockables()
        {
            UnityEngine.Object.FindObjectOfType<UIController>().OpenUnlockables();
        }

        /// <summary>
        /// Being private, it is reachable through Invoke by name from a dialogue FunctionCall, not
        /// by direct calls from other scripts.
        /// </summary>
        private void OpenMissionMap()
        {
            UnityEngine.Object.FindObjectOfType<UIController>().OpenMissionMap();
        }

        /// <summary>
        /// Fades out the whole scene toward SchoolYardTime and starts mainTheme, passing false as
        /// ChangeMusic's second argument.
        /// </summary>
        private void GoToSchoolYard()
        {
            EnvironmentController.Instance.FadeOutScene(TimeOfDay.SchoolYardTime);
            AudioController.instance.ChangeMusic(AudioController.instance.mainTheme, false);
        }

        /// <summary>
        /// Runs at most one prompt per call, checked in order: new file, first item unlock without
        /// itemTutorial, beaten game without TellAboutGuides, then 10 or more Monstermon without
        /// toldAboutDeck. Each branch locks the player in AnimState, marks its save field, reopens
        /// this object at a fixed node after 1 second and saves. Example: newFile false,
        /// UnlockedPin true and itemTutorial false leads to node 17.
        /// </summary>
        public void CheckStartTutorial()
        {
            SaveData x = EnvironmentController.Instance.saveFile;
            if (x.newFile)
            {
                player.SetPlayerState(PlayerState.AnimState);
				EnvironmentController.Instance.saveFile.newFile = false;
                StartWaitToInteract(1f, 10);
                EnvironmentController.Instance.saveFile.SaveGame();
            }
            else if ((x.UnlockedAPlus || x.UnlockedPin || x.UnlockedToolBelt) && !x.itemTutorial)
            {
                player.SetPlayerState(PlayerState.AnimState);
                x.itemTutorial = true;
                StartWaitToInteract(1f, 17);
                x.SaveGame();
            }
            else if (x.BeatTheGame && !x.TellAboutGuides)
            {
                player.SetPlayerState(PlayerState.AnimState);
                StartWaitToInteract(1f, 15);
                x.TellAboutGuides = true;
                x.SaveGame();
            }
            else if (x.TotalMonstermon() >= 10 && !x.toldAboutDeck)
            {
                player.SetPlayerState(PlayerState.AnimState);
                x.toldAboutDeck = true;
                StartWaitToInteract(1f, 13);
                x.SaveGame();
            }
        }
		
		/// <summary>
		/// Calls the plain Interact, so it shows whatever node is current, or fires triggeredEvent
		/// in event mode. TellAboutGuides is then set and saved, so the prompt runs once per save.
		/// </summary>
		public void CheckTellAboutGuide()
		{
			if(EnvironmentController.Instance.saveFile.BeatTheGame && !EnvironmentController.Instance.saveFile.TellAboutGuides)
			{
				Interact();
                EnvironmentController.Instance.saveFile.TellAboutGuides = true;
				EnvironmentController.Instance.saveFile.SaveGame();
			}
		}

        /// <summary>
        /// With neither UnscrewedNuggetBars nor PennyFreedNugget set, Nugget talks during
        /// SchoolYardTime and this object's current node shows at other times. With either flag set
        /// but no BillyStartedMission, it moves to Underground. Otherwise it shows node 3.
        /// </summary>
        public void RunBarsInteract()
        {
            if(!EnvironmentController.Instance.ContainsFlag(Flag.UnscrewedNuggetBars) && !EnvironmentController.Instance.ContainsFlag(Flag.PennyFreedNugget))
            {
                if(UnityEngine.Object.FindObjectOfType<WorldEventManager>().time == TimeOfDay.SchoolYardTime)
                {
                    GetNPC("Nugget").Interact();
                }
				else
				{
					DoNormalInteract();
				}
            }else if(!EnvironmentController.Instance.ContainsFlag(Flag.BillyStartedMission)){
                EnvironmentController.Instance.FadeOutRoom(Room.Underground);
            }else{
				SetCurrentConversation(3);
                DoNormalInteract();
			}
        }

        /// <summary>
        /// Unlocks indices 0 through 49, fifty calls in all; PressMonstermonButton looks for a
        /// total of exactly 50.
        /// </summary>
        public void TestMonstermon()
        {
            for(int i = 0; i < 50; i++)
            {
                EnvironmentController.Instance.UnlockMonstermon(i);
            }
        }

        /// <summary>
        /// Hides this object after adding the item. If the follower is named Nugget, Nugget stops
        /// following and starts node 0 half a second later while the player is held in AnimState.
        /// </summary>
        private void TakeBlueFlower()
        {
            EnvironmentController.Instance.GetItem(Item.BlueFlower);
            SetObjectStatus(false);

            if(EnvironmentController.Instance.GetFollowerName() == "Nugget")
            {
                player.SetPlayerState(PlayerState.AnimState);
                GetNPC("Nugget").StopFollowingPlayer();
                GetNPC("Nugget").StartWaitToInteract(0.5f, 0);
            }
        }
        /// <summary>
        /// Hands this interaction to Nugget at node 0 instead of this object's dialogue.
        /// </summary>
        public void CheckNuggetFollow()
        {
            GetNPC("Nugget").Interact(0);
        }

        /// <summary>
        /// With Nugget following, the current node shows and the room does not change; otherwise it
        /// moves to Woods.
        /// </summary>
        public void CheckChangeToWoods()
        {
            if(EnvironmentController.Instance.GetFollowerName() == "Nugget")
            {
                DoNormalInteract();
            }else{
                EnvironmentController.Instance.FadeOutRoom(Room.Woods);
            }
        }

        private void GetFidgeter()
        {
            EnvironmentController.Instance.GetItem(Item.FidgetSpinner);
        }

        /// <summary>
        /// Goes through UnlockMonstermon, which also hides this object and releases the player when
        /// the object's name contains MonstermonCard.
        /// </summary>
        private void UnlockPlushCard()
        {
            UnlockMonstermon(42);
        }

        /// <summary>
        /// LeaveFirecracker, GetFirecracker and PopFirecracker toggle the same FirecrackerCubby
        /// renderer. GameObject.Find finds only active objects, so FirecrackerCubby has to stay
        /// active and only its renderer changes.
        /// </summary>
        private void LeaveFirecracker()
        {
            EnvironmentController.Instance.UseItem(Item.Firecracker);
            GameObject.Find("FirecrackerCubby").GetComponent<SpriteRenderer>().enabled = true;
        }

        private void GetFirecracker()
        {
            EnvironmentController.Instance.GetItem(Item.Firecracker);
            GameObject.Find("FirecrackerCubby").GetComponent<SpriteRenderer>().enabled = false;
            EnvironmentController.Instance.RemoveFlag(Flag.FirecrackerInCubby);
        }

        /// <summary>
        /// Turns the firecracker in the cubby into a FirecrackerPopped item and sets off the
        /// teacher. With TeacherSnap2 already set it runs RunTeacherFreakOut; otherwise the teacher
        /// starts node 111 after one second.
        /// </summary>
        private void PopFirecracker()
        {
            player.SetPlayerState(PlayerState.AnimState);
            GameObject.Find("FirecrackerCubby").GetComponent<SpriteRenderer>().enabled = false;
            EnvironmentController.Instance.RemoveFlag(Flag.FirecrackerInCubby);
            AudioController.instance.PlaySound("Firecracker");
            EnvironmentController.Instance.GetItem(Item.FirecrackerPopped);

            //teacher reaction
            if(EnvironmentController.Instance.ContainsFlag(Flag.TeacherSnap2))
            {
                StartCoroutine(RunTeacherFreakOut());
            }else{
                GetNPC("Teacher").StartWaitToInteract(1f, 111);
            }
        }

        /// <summary>
        /// Timeline: 1s wait, then the ticking sound. The teacher's own movement is switched off
        /// and the teacher shakes for 6s (strength 0.01, vibrato 90, randomness 90) while the
        /// camera pans right. 7s later the camera targets the teacher and shakes, movement is
        /// handed back, node 3 starts and Teacher.SetSnap3 runs. The shake ends 1s before the wait
        /// does.
        /// </summary>
        private IEnumerator RunTeacherFreakOut()
        {
            yield return new WaitForSeconds(1f);

            AudioController.instance.PlaySound("Ticking");

            GetNPC("Teacher").overrideMovementCode = true;
            GetNPC("Teacher").transform.DOShakePosition(6f, 0.01f, 90, 90, false, false);
            UnityEngine.Object.FindObjectOfType<CameraController>().SlowPanRight();

            yield return new WaitForSeconds(7f);

            GetNPC("Teacher").SetCameraTarget();
            UnityEngine.Object.FindObjectOfType<CameraController>().CameraShake();

            GetNPC("Teacher").overrideMovementCode = false;
            GetNPC("Teacher").Interact(3);
            UnityEngine.Object.FindObjectOfType<Teacher>().SetSnap3();
        }

        /// <summary>
        /// During RecessTime it also turns on the ToyCarTrigger collider; at other times only the
        /// item is added.
        /// </summary>
        private void GetCar()
        {
            EnvironmentController.Instance.GetItem(Item.ToyCar);

            if(UnityEngine.Object.FindObjectOfType<WorldEventManager>().time == TimeOfDay.RecessTime)
            {
                GameObject.Find("ToyCarTrigger").GetComponent<BoxCollider2D>().enabled = true;
            }

        }

        /// <summary>
        /// If the teacher is distracted or not in DumbClassroom, the current node shows. Otherwise,
        /// without StartInSmartClass this object jumps to node 60, and with that flag the teacher
        /// starts node 110 instead.
        /// </summary>
        public void CheckCubbies()
        {
            if(EnvironmentController.Instance.ContainsFlag(Flag.DistractedTeacher) ||
               GetNPC("Teacher").GetCurrentRoom() != Room.DumbClassroom)
            {
                DoNormalInteract();
            }else{
                if(!EnvironmentController.Instance.ContainsFlag(Flag.StartInSmartClass))
                {
                    SetCurrentConversation(60);
                    DoNormalInteract();
                }else
                {
                    GetNPC("Teacher").Interact(110);
                }
            }
        }

        private void ResetToStart()
        {
            SetCurrentConversation(startIndex);
        }

        private void GetLighterFromCubby()
        {
            EnvironmentController.Instance.GetItem(Item.BagOfWeed);
            GameObject.Find("LighterInCubby").GetComponent<SpriteRenderer>().enabled = false;
        }

        private void TakeCubbyMoney()
        {
            EnvironmentController.Instance.GetMoney(3);
            GameObject.Find("MoneyInCubby").GetComponent<SpriteRenderer>().enabled = false;
        }

        /// <summary>
        /// With the teacher distracted or away from DumbClassroom, the node shows once
        /// OzzyGaveBattery is set, and before that Ozzy starts node 5. With the teacher present,
        /// the teacher starts node 60.
        /// </summary>
        public void CheckOzzyCubby()
        {
            if(EnvironmentController.Instance.ContainsFlag(Flag.DistractedTeacher) ||
               GetNPC("Teacher").GetCurrentRoom() != Room.DumbClassroom)
            {
                if(EnvironmentController.Instance.ContainsFlag(Flag.OzzyGaveBattery))
                {
                    DoNormalInteract();
                }else{
                    GetNPC("Ozzy").Interact(5);
                }
            }else{
                GetNPC("Teacher").Interact(60);
            }
        }

        /// <summary>
        /// Along with the item, TookInhaler is added so other scripts can check that this cubby was
        /// emptied.
        /// </summary>
        private void GetInhaler()
        {
            EnvironmentController.Instance.GetItem(Item.Inhaler);
            GameObject.Find("InhalerInCubby").GetComponent<SpriteRenderer>().enabled = false;
            EnvironmentController.Instance.AddFlag(Flag.TookInhaler);
        }

        private void TakeSpiders()
        {
            EnvironmentController.Instance.GetItem(Item.SpiderJar);
            SetObjectStatus(false);
        }

        /// <summary>
        /// SetActive(false) hides the whole object; later GameObject.Find calls for Mug return
        /// null, because Find skips inactive objects.
        /// </summary>
        private void TakeMug()
        {
            EnvironmentController.Instance.GetItem(Item.Mug);
            GameObject.Find("Mug").SetActive(false);
        }

        /// <summary>
        /// Each of these three only adds its flag; CheckLightsOut reads ChangeToMagnets.
        /// </summary>
        private void ChangeToChemistry()
        {
            EnvironmentController.Instance.AddFlag(Flag.ChangeToChemistry);
        }
        private void ChangeToMagnets()
        {
            EnvironmentController.Instance.AddFlag(Flag.ChangeToMagnets);
        }
        private void ChangeToRobotics()
        {
            EnvironmentController.Instance.AddFlag(Flag.ChangeToRobotics);
        }

        private void GetElectrocuted()
        {
            player.GetElectrocuted();
        }

        /// <summary>
        /// Moves both Computer1 and Computer2 to node 7, so either shows that node on its next
        /// normal interaction. The science teacher then starts node 25 after one second.
        /// </summary>
        private void TakeAssessment()
        {
            GameObject.Find("Computer1").GetComponent<ObjectInteractable>().SetCurrentConversation(7);
            GameObject.Find("Computer2").GetComponent<ObjectInteractable>().SetCurrentConversation(7);
            player.SetPlayerState(PlayerState.AnimState);
            GetNPC("ScienceTeacher").StartWaitToInteract(1f, 25);
        }

        /// <summary>
        /// With UnscrewedGirlVent: from BathroomGirl it moves to ScienceClassroom. From elsewhere
        /// it shows node 77 when the science teacher is in ScienceClassroom and LightsAreOut is
        /// unset, and otherwise moves to BathroomGirl. Without the flag, the same teacher check
        /// chooses between node 77 and the current node.
        /// </summary>
        public void CheckGirlVentStatusScienceClassroom()
        {
            if(EnvironmentController.Instance.ContainsFlag(Flag.UnscrewedGirlVent))
            {
                if(EnvironmentController.currentRoom == Room.BathroomGirl)
                {
                    EnvironmentController.Instance.FadeOutRoom(Room.ScienceClassroom);
                }else{
                    if(GetNPC("ScienceTeacher").GetCurrentRoom() == Room.ScienceClassroom && !EnvironmentController.Instance.ContainsFlag(Flag.LightsAreOut))
                    {
                        SetCurrentConversation(77);
                        DoNormalInteract();
                    }else{
                        EnvironmentController.Instance.FadeOutRoom(Room.BathroomGirl);
                    }
                }
            }else{
                if(GetNPC("ScienceTeacher").GetCurrentRoom() == Room.ScienceClassroom && !EnvironmentController.Instance.ContainsFlag(Flag.LightsAreOut))
                {
                    SetCurrentConversation(77);
                    DoNormalInteract();
                }else{
                    DoNormalInteract();
                }
            }
        }

        private void GetDoll()
        {
            EnvironmentController.Instance.GetItem(Item.Doll);
            SetObjectStatus(false);
        }
        private void GetDollFromChest()
        {
            EnvironmentController.Instance.GetItem(Item.Doll);
        }
        /// <summary>
        /// Besides taking the item and hiding JeromeBomb's renderer, it moves Carla to node 112.
        /// </summary>
        private void GetJeromeBombCindy()
        {
            EnvironmentController.Instance.GetItem(Item.JeromeBomb);
            GameObject.Find("JeromeBomb").GetComponent<SpriteRenderer>().enabled = false;
            GetNPC("Carla").SetCurrentConversation(112);
        }

        private void PlaceJeromeBomb()
        {
            EnvironmentController.Instance.UseItem(Item.JeromeBomb);
            GameObject.Find("JeromeBombCrusher").GetComponent<SpriteRenderer>().enabled = true;
            SetObjectStatus(false);
        }

        /// <summary>
        /// Moves HydraulicArm to local y 0.11 over 1s at a steady rate. WaitToRaiseCrusher takes
        /// over 2s later, and the player stays in AnimState until one of its branches changes that.
        /// </summary>
        private void StartCrusher()
        {
            player.SetPlayerState(PlayerState.AnimState);

            var hydraulic = GameObject.Find("HydraulicArm").transform;
            hydraulic.transform.DOLocalMoveY(0.11f, 1f).SetEase(Ease.Linear);

            StartCoroutine(WaitToRaiseCrusher(hydraulic));
            AudioController.instance.PlaySound("AcidDoorOpen");
        }

        /// <summary>
        /// After 2s the bomb sprite on the crusher is hidden and one of three outcomes runs.
        /// Without CarlaBombPlacedInCrusher, the arm goes back to 0.211 and the player is freed a
        /// second later. With that flag and CarlaDeactivatedBomb, the arm goes back, the crushed
        /// sprite shows and Carla starts node 115. With the flag alone, the explosion branch runs.
        /// </summary>
        private IEnumerator WaitToRaiseCrusher(Transform t)
        {
            yield return new WaitForSeconds(2f);

            AudioController.instance.PlaySound("AcidDoorOpen");

            GameObject.Find("JeromeBombCrusher").GetComponent<SpriteRenderer>().enabled = false;

            if(EnvironmentController.Instance.ContainsFlag(Flag.CarlaBombPlacedInCrusher))
            {
                if(EnvironmentController.Instance.ContainsFlag(Flag.CarlaDeactivatedBomb))
                {
                    t.DOLocalMoveY(0.211f, 1f).SetEase(Ease.Linear);
                    GetNPC("Carla").StartWaitToInteract(1f, 115);
                    GameObject.Find("JeromeBombCrusher").GetComponent<SpriteRenderer>().enabled = false;
                    GameObject.Find("JeromeBombCrushed").GetComponent<SpriteRenderer>().enabled = true;
                }else{
                    player.Explode();
                    player.SetPlayerState(PlayerState.AnimState);

					UnityEngine.Object.FindObjectOfType<CameraController>().CameraShake(0.25f);
                    UI.CallDeath(67, 3f);

                    // HydraulicPress is moved 20 units below the spot where HydraulicBaseDestroyed
                    // is placed at the same x, and the burst particles play.
                    GameObject.Find("HydraulicPress").transform.localPosition = new Vector3(-1.885f, -20.64f, 0);
                    GameObject.Find("HydraulicBaseDestroyed").transform.localPosition = new Vector3(-1.885f, -0.64f, 0f);
                    GameObject.Find("HydraulicBurst").GetComponent<ParticleSystem>().Play();

                }
            }else{
                t.DOLocalMoveY(0.211f, 1f).SetEase(Ease.Linear);
                yield return new WaitForSeconds(1f);
                player.SetPlayerState(PlayerState.WalkState);
            }
        }

        /// <summary>
        /// Shows node 52 when the science teacher is in ScienceClassroom outside MorningTime, and
        /// node 51 otherwise.
        /// </summary>
        public void CheckLegInteract()
        {
            if(GetNPC("ScienceTeacher").GetCurrentRoom() == Room.ScienceClassroom &&
               UnityEngine.Object.FindObjectOfType<WorldEventManager>().time != TimeOfDay.MorningTime)
            {
                SetCurrentConversation(52);
            }else{
                SetCurrentConversation(51);
            }

            DoNormalInteract();
        }

        /// <summary>
        /// First step of a fixed feeding order: blue, yellow, purple, red, green. Each later step
        /// checks the previous step's flag. Blue has no prerequisite, and every successful step
        /// except green reopens node 32 after one second.
        /// </summary>
        private void FeedBlueFlower()
        {
            player.SetPlayerState(PlayerState.AnimState);
            UnityEngine.Object.FindObjectOfType<PiranhaPlantBehavior>().CallBite();
            EnvironmentController.Instance.UseItem(Item.BlueFlower);
            EnvironmentController.Instance.AddFlag(Flag.FedBlueFlower);
            UnityEngine.Object.FindObjectOfType<PiranhaPlantBehavior>().CallNod();

            StartWaitToInteract(1f, 32);
        }
        private void FeedYellowFlower()
        {
            player.SetPlayerState(PlayerState.AnimState);
            EnvironmentController.Instance.UseItem(Item.YellowFlower);
            UnityEngine.Object.FindObjectOfType<PiranhaPlantBehavior>().CallBite();

            // Out of order, e.g. yellow before blue, the flower is still used up and the bite
            // still plays, but only FailedFlower is added: no nod, no step flag, no follow-up
            // node.
            if(!EnvironmentController.Instance.ContainsFlag(Flag.FedBlueFlower))
            {
                EnvironmentController.Instance.AddFlag(Flag.FailedFlower);
                return;
            }

            UnityEngine.Object.FindObjectOfType<PiranhaPlantBehavior>().CallNod();
            EnvironmentController.Instance.AddFlag(Flag.FedYellowFlower);

            StartWaitToInteract(1f, 32);
        }
        private void FeedPurpleFlower()
        {
            player.SetPlayerState(PlayerState.AnimState);
            EnvironmentController.Instance.UseItem(Item.PurpleFlower);
            UnityEngine.Object.FindObjectOfType<PiranhaPlantBehavior>().CallBite();

            if(!EnvironmentController.Instance.ContainsFlag(Flag.FedYellowFlower))
            {
                EnvironmentController.Instance.AddFlag(Flag.FailedFlower);
                return;
            }

            UnityEngine.Object.FindObjectOfType<PiranhaPlantBehavior>().CallNod();
            EnvironmentController.Instance.AddFlag(Flag.FedPurpleFlower);

            StartWaitToInteract(1f, 32);

        }
        private void FeedRedFlower()
        {
            player.SetPlayerState(PlayerState.AnimState);
            EnvironmentController.Instance.UseItem(Item.RedFlower);
            UnityEngine.Object.FindObjectOfType<PiranhaPlantBehavior>().CallBite();

            if(!EnvironmentController.Instance.ContainsFlag(Flag.FedPurpleFlower))
            {
                EnvironmentController.Instance.AddFlag(Flag.FailedFlower);
                return;
            }

            UnityEngine.Object.FindObjectOfType<PiranhaPlantBehavior>().CallNod();
            EnvironmentController.Instance.AddFlag(Flag.FedRedFlower);

            StartWaitToInteract(1f, 32);
        }
        /// <summary>
        /// Last step: on success the plant dances and the player gets WalkState back at once
        /// instead of a follow-up node.
        /// </summary>
        private void FeedGreenFlower()
        {
            player.SetPlayerState(PlayerState.AnimState);
            EnvironmentController.Instance.UseItem(Item.GreenFlower);
            UnityEngine.Object.FindObjectOfType<PiranhaPlantBehavior>().CallBite();

            if(!EnvironmentController.Instance.ContainsFlag(Flag.FedRedFlower))
            {
                EnvironmentController.Instance.AddFlag(Flag.FailedFlower);
                return;
            }

            EnvironmentController.Instance.AddFlag(Flag.FedGreenFlower);

            UnityEngine.Object.FindObjectOfType<PiranhaPlantBehavior>().CallDance();
            player.SetPlayerState(PlayerState.WalkState);

        }

        /// <summary>
        /// Sets the flag, moves to JanitorCloset now, and puts this door in event mode so later
        /// uses also go straight there.
        /// </summary>
        private void UnlockCloset()
        {
            EnvironmentController.Instance.AddFlag(Flag.UnlockedCloset);
            EnvironmentController.Instance.FadeOutRoom(Room.JanitorCloset);

            AddTriggerEvent(delegate
                {
                    EnvironmentController.Instance.FadeOutRoom(Room.JanitorCloset);
                });
        }

        /// <summary>
        /// Outside RecessTime the door opens once UnlockedCloset is set. During recess it opens
        /// only with CarlaCanEnterCloset, so an unlocked closet still shows the dialogue at recess
        /// without that flag.
        /// </summary>
        public void CheckJanitorCloset()
        {
            if(UnityEngine.Object.FindObjectOfType<WorldEventManager>().time != TimeOfDay.RecessTime)
            {
                if(EnvironmentController.Instance.ContainsFlag(Flag.UnlockedCloset))
                {
                    EnvironmentController.Instance.FadeOutRoom(Room.JanitorCloset);
                }else{
                    DoNormalInteract();
                }
            }else{
                if(EnvironmentController.Instance.ContainsFlag(Flag.CarlaCanEnterCloset))
                {
                    EnvironmentController.Instance.FadeOutRoom(Room.JanitorCloset);
                }else{
                    DoNormalInteract();
                }
            }
        }

        /// <summary>
        /// Both stall methods run the same coroutine and differ only in the stall number, which
        /// decides which UsingStall flag is cleared.
        /// </summary>
        private void UseStall1()
        {
            StartCoroutine(UseStall(1));
        }
        private void UseStall2()
        {
            StartCoroutine(UseStall(2));
        }
        /// <summary>
        /// Shows alternateSprites[0] at sortingOrder 1, disables the player's collider and waits
        /// 0.5s. At LunchTime it then runs BathroomBoy room action 4 - currentActions;
        /// currentActions 3 gives action 1.
        /// </summary>
        private IEnumerator UseStall(int x)
        {
            player.SetPlayerState(PlayerState.AnimState);
            SwapSprites(0,1);
            player.SetColliderEnabled(false);

            yield return new WaitForSeconds(0.5f);

            if(UnityEngine.Object.FindObjectOfType<WorldEventManager>().time == TimeOfDay.LunchTime)
            {
                EnvironmentController.Instance.GetRoomEventManager(Room.BathroomBoy).RunRoomAction(4 - EnvironmentController.Instance.currentActions);
            }

            // The player leaves the stall if any of these holds: OzzyEnteredBathroom unset,
            // OzzyUsedBathroom set, stall 2, or not LunchTime. Only stall 1 at lunch, with Ozzy
            // entered but not yet used, skips the exit, and the player then stays in AnimState
            // with the collider off.
            if(!EnvironmentController.Instance.ContainsFlag(Flag.OzzyEnteredBathroom) ||
               EnvironmentController.Instance.ContainsFlag(Flag.OzzyUsedBathroom) ||
               x == 2 ||
               UnityEngine.Object.FindObjectOfType<WorldEventManager>().time != TimeOfDay.LunchTime)
            {
                yield return new WaitForSeconds(1f);

                AudioController.instance.PlaySound("ToiletFlush");

                yield return new WaitForSeconds(1f);

                // Exit sprite alternateSprites[2] with sortingOrder -9, about 2s after the entry
                // wait.
                SwapSprites(2,-9);

                player.SetPlayerState(PlayerState.WalkState);
                player.SetColliderEnabled(true);

                if(x == 1)
                    EnvironmentController.Instance.RemoveFlag(Flag.UsingStall1);
                else
                    EnvironmentController.Instance.RemoveFlag(Flag.UsingStall2);
            }
        }

        /// <summary>
        /// Uses sprite index 1 without touching sortingOrder, spends ToiletPaper and adds a clog
        /// event on the Janitor component; ClogStallGirl uses the exchanging SwapSprites instead.
        /// </summary>
        private void ClogStall()
        {
            SwapSprites(1);
            EnvironmentController.Instance.UseItem(Item.ToiletPaper);
            AudioController.instance.PlaySound("ToiletFlush");

            UnityEngine.Object.FindObjectOfType<Janitor>().AddToiletClogEvent();
        }

        /// <summary>
        /// Uses up SprayBottle and EmptyJar in exchange for a SpiderJar.
        /// </summary>
        private void SpraySpiders()
        {
            EnvironmentController.Instance.UseItem(Item.SprayBottle);
            EnvironmentController.Instance.UseItem(Item.EmptyJar);
            EnvironmentController.Instance.GetItem(Item.SpiderJar);
        }

        private void GiveToiletPaper()
        {
            EnvironmentController.Instance.UseItem(Item.ToiletPaper);
        }

        /// <summary>
        /// With Jerome following, Jerome starts node 0. Otherwise an unscrewed vent links
        /// BathroomGirl and ScienceClassroom in both directions, chosen from the static
        /// currentRoom, and a closed vent shows the current node.
        /// </summary>
        public void CheckGirlVentStatus()
        {
            if(EnvironmentController.Instance.GetFollowerName() == "Jerome")
            {
                GetNPC("Jerome").Interact(0);
            }else{

                if(EnvironmentController.Instance.ContainsFlag(Flag.UnscrewedGirlVent))
                {
                    if(EnvironmentController.currentRoom == Room.BathroomGirl)
                    {
                        EnvironmentController.Instance.FadeOutRoom(Room.ScienceClassroom);
                    }else{
                        EnvironmentController.Instance.FadeOutRoom(Room.BathroomGirl);
                    }
                }else{
                    DoNormalInteract();
                }
            }

        }

        private void GetVendingCoupon()
        {
            EnvironmentController.Instance.GetItem(Item.VendingMachineCoupon);
        }

        private void ClogStallGirl()
        {
            SwapSprites();
            EnvironmentController.Instance.UseItem(Item.ToiletPaper);
            AudioController.instance.PlaySound("ToiletFlush");
        }

        /// <summary>
        /// Does nothing while Bob is in BathroomGirl. Otherwise it moves to ScienceClassroom, and
        /// the FadeOutRoom callback sets the player's local position to (-2.3, 0.63). The
        /// ScienceAirVentHigh sprite swap and OnScienceTopShelf are applied during this call rather
        /// than in the callback.
        /// </summary>
        public void EnterGirlVentHigh()
        {
            if(GetNPC("Bob").GetCurrentRoom() != Room.BathroomGirl)
            {
                EnvironmentController.Instance.FadeOutRoom(Room.ScienceClassroom,
                                                           delegate
                                                               {
                                                                   player.transform.localPosition = new Vector3(-2.3f,0.63f);
                                                               });

                GameObject.Find("ScienceAirVentHigh").GetComponent<ObjectInteractable>().SwapSprites();
                EnvironmentController.Instance.AddFlag(Flag.OnScienceTopShelf);
            }
        }

        /// <summary>
        /// Plays two knocks 0.25s apart, swaps the stall sprite and disables its BoxCollider2D.
        /// Lily is placed at (1.266, -0.143) and starts node 0 after 1s.
        /// </summary>
        private void KnockOnLilyStall()
        {
            AudioController.instance.PlaySound("Knock");
            AudioController.instance.PlaySoundOnDelay("Knock", 0.25f);

            SwapSprites();
            GetComponent<BoxCollider2D>().enabled = false;
            GetNPC("Lily").SetPosition(new Vector3(1.266f,-0.143f));

            player.SetPlayerState(PlayerState.AnimState);
            GetNPC("Lily").StartWaitToInteract(1f, 0);
        }
        /// <summary>
        /// Lily starts node 20 from WalkToPlayer's callback, after her walk rather than at once.
        /// </summary>
        private void LilyEscapeVent()
        {
            player.SetPlayerState(PlayerState.AnimState);
            GetNPC("Lily").WalkToPlayer(delegate{ GetNPC("Lily").Interact(20);});
        }

        /// <summary>
        /// Lily stops following. This object and the TeacherKillTrigger collider are switched off,
        /// and the player walks for 1s to (1.14, -0.5534). On arrival the punch trigger fires and
        /// StabTeacher follows 0.4s later.
        /// </summary>
        private void PlayerWalkToStabPoint()
        {
            GetNPC("Lily").StopFollowingPlayer();
            player.SetPlayerState(PlayerState.AnimState);
            SetObjectStatus(false);

            GameObject.Find("TeacherKillTrigger").GetComponent<BoxCollider2D>().enabled = false;

            player.WalkToPoint(new Vector3(1.14f,-0.5534f), 1f, delegate
                {
                    player.SetAnimatorTrigger("SinglePunch");
                    // The string lookup reaches the private StabTeacher by name, so renaming that
                    // method breaks this call.
                    Invoke("StabTeacher", 0.4f);
                    player.SetDirection(false);
                });
        }
        /// <summary>
        /// Starts the teacher at node 26, then adds the knife, blood and sound effects. Buggs then
        /// walks to (0.677, -0.602), and on arrival is given a neutral face, Flail off, automatic
        /// depth, his own movement, collider, shadow and sort order 0.
        /// </summary>
        private void StabTeacher()
        {
            GetNPC("Teacher").Interact(26);

            //Add the knife to the hand
            GameObject knife = GameObject.Find("BuggsKnifeForTeacher");
            // Parenting the knife to this bone path makes it follow the teacher's animation;
            // transform.Find returns null if the path in the hierarchy differs.
            knife.transform.SetParent(GetNPC("Teacher").transform.Find("TeacherRoot/bodyBone/body/New bone"));
            knife.transform.localPosition = new Vector3(0.121f,0.146f, 0.000002f);

            GameObject.Find("TeacherStabbedBloodStream").GetComponent<ParticleSystem>().Play();
            AudioController.instance.PlaySound("GoreSplat2");

            GetNPC("Teacher").SetAnimatorTrigger("Stabbed");

            var Buggs = GetNPC("Buggs");
            Buggs.WalkToPoint(new Vector3(0.677f, -0.602f), 0.25f, delegate
                {
                    Buggs.SetFacialExpression(FacialExpression.Neutral);
                    Buggs.SetAnimatorBool("Flail", false);
                    Buggs.GetComponent<DepthPositioner>().overrideDepth = false;
                    Buggs.overrideMovementCode = false;
                    Buggs.SetCollider(true);
                    Buggs.ShowShadow();
                    Buggs.SetSpriteOrder(0);
                });

            GetNPC("Teacher").SetAnimatorTrigger("ClearFace");
        }
        private void UnlockBobOutfit()
        {
            EnvironmentController.Instance.UnlockFullOutfit(18);
        }

        private void UnlockApplegateOutfit()
        {
            EnvironmentController.Instance.UnlockFullOutfit(15);
        }

        private void GetCartCard()
        {
            UnlockMonstermon(2);
        }

        private void GetTrashBags()
        {
            EnvironmentController.Instance.GetItem(Item.TrashBags);
        }

        private void GetChainsaw()
        {
            EnvironmentController.Instance.GetItem(Item.Chainsaw);
            GameObject.Find("ChainsawShelfProp").GetComponent<SpriteRenderer>().enabled = false;
        }

        private void GetShovel()
        {
            EnvironmentController.Instance.GetItem(Item.Shovel);
        }
        private void GetStevie()
        {
            EnvironmentController.Instance.GetItem(Item.StevieBody);
            GameObject.Find("StevieBody").SetActive(false);
        }

        /// <summary>
        /// Adds the item and registers a DumbClassroom start action in which Carla interacts at
        /// node 10.
        /// </summary>
        private void GetDevice()
        {
            EnvironmentController.Instance.GetItem(Item.JeromeBomb);
            EnvironmentController.Instance.GetRoomEventManager(Room.DumbClassroom).AddStartAction(delegate {GetNPC("Carla").Interact(10);});
        }

        /// <summary>
        /// Registers a JanitorCloset next-room action with alternateSprite, PoisonPlayer and
        /// PoisonPlayerInactive. PoisonPlayerInactive adds AddPoisonDeathEvent back as a start
        /// action of that room, so the two methods can keep re-registering each other.
        /// </summary>
        private void AddPoisonDeathEvent()
        {
            EnvironmentController.Instance.GetRoomEventManager(Room.JanitorCloset).AddNextRoomAction(alternateSprite,PoisonPlayer,PoisonPlayerInactive);
        }

        private void PoisonPlayer()
        {
            player.GetPoisoned();
        }

        private void PoisonPlayerInactive()
        {
            EnvironmentController.Instance.GetRoomEventManager(Room.JanitorCloset).AddStartAction(AddPoisonDeathEvent);
        }

        /// <summary>
        /// While Billy is in Cafeteria, Billy's dialogue runs instead of this object's.
        /// </summary>
        public void InteractWithCondiments()
        {
            if(GetNPC("Billy").GetCurrentRoom() == Room.Cafeteria)
            {
                GetNPC("Billy").Interact();
            }else{
                DoNormalInteract();
            }
        }

        private void ThrowAwayHead()
        {
            EnvironmentController.Instance.UseItem(Item.BobHead);
        }

        /// <summary>
        /// Hides this object and moves Nugget's conversation to node 30.
        /// </summary>
        private void GetNuggetBox()
        {
            EnvironmentController.Instance.GetItem(Item.NuggetBox);
            SetObjectStatus(false);

            NPCManager.instance.GetNPC("Nugget").SetCurrentConversation(30);
        }
        /// <summary>
        /// Stops the blood particles before taking the arm and hiding this object.
        /// </summary>
        private void GetStevieArm()
        {
            GameObject.Find("StevieArmItemBloodStream").GetComponent<ParticleSystem>().Stop();
            EnvironmentController.Instance.GetItem(Item.StevieArm);
            SetObjectStatus(false);
        }

        /// <summary>
        /// With Jerome following, Jerome starts node 20. Otherwise Lounge opens unless Stevie is in
        /// Cafeteria, in which case Stevie's current node plays.
        /// </summary>
        public void CheckChangeToLounge()
        {
            if(EnvironmentController.Instance.GetFollowerName() == "Jerome")
            {
                GetNPC("Jerome").Interact(20);
            }else{
                if(GetNPC("Stevie").GetCurrentRoom() != Room.Cafeteria)
                {
                    EnvironmentController.Instance.FadeOutRoom(Room.Lounge);
                }else{
                    GetNPC("Stevie").Interact();
                }
            }
        }

        /// <summary>
        /// At node 1 it skips the dialogue and goes through ChangeToLoungeHole; at any other node
        /// the node shows.
        /// </summary>
        public void InteractCafeteriaHole()
        {
            if(dialogue.currentConversation == 1)
            {
                ChangeToLoungeHole();
            }else{
                DoNormalInteract();
            }
        }
        /// <summary>
        /// The FadeOutRoom callback sets the arrival position, local (0, -0.91).
        /// </summary>
        private void ChangeToLoungeHole()
        {
            EnvironmentController.Instance.FadeOutRoom(Room.Lounge,
                                                       delegate
                                                           {
                                                               player.transform.localPosition = new Vector3(0f,-0.91f);
                                                           });
        }
        /// <summary>
        /// currentActions of exactly 1 shows node 70. Otherwise Billy in Cafeteria gives node 30.
        /// With Billy gone, Downstairs opens when the LunchLady is distracted or away; if not, the
        /// camera targets her and node 63 shows, or 605 when BillyRecruitedBuggs and
        /// BillyRecruitedCindy are both set and currentActions is at least 4. Example: both flags
        /// with currentActions 2 gives node 63.
        /// </summary>
        public void StopLeavingLunch()
        {
            if(EnvironmentController.Instance.currentActions == 1)
            {
                SetCurrentConversation(70);
                DoNormalInteract();
            }else{

                if(GetNPC("Billy").GetCurrentRoom() != Room.Cafeteria)
                {
                    if(EnvironmentController.Instance.ContainsFlag(Flag.LunchLadyDistracted) ||
                       GetNPC("LunchLady").GetCurrentRoom() != Room.Cafeteria)
                    {
                        EnvironmentController.Instance.FadeOutRoom(Room.Downstairs);
                    }else{
                        GetNPC("LunchLady").SetCameraTarget();

                        if(EnvironmentController.Instance.ContainsFlag(Flag.BillyRecruitedBuggs) &&
                           EnvironmentController.Instance.ContainsFlag(Flag.BillyRecruitedCindy))
                        {
                            if(EnvironmentController.Instance.currentActions < 4)
                            {
                                SetCurrentConversation(63);
                            }else{
                                SetCurrentConversation(605);
                            }
                        }else{
                            SetCurrentConversation(63);
                        }

                        DoNormalInteract();
                    }
                }else{
                    SetCurrentConversation(30);
                    DoNormalInteract();
                }
            }

        }

        /// <summary>
        /// Exchanges PassBook for PassBookBathroom.
        /// </summary>
        private void MarkPassBook()
        {
            EnvironmentController.Instance.UseItem(Item.PassBook);
            EnvironmentController.Instance.GetItem(Item.PassBookBathroom);
        }

        /// <summary>
        /// SendToDownstairs and SendToOffice both clear the CameraController target before the
        /// fade; SendToOffice also uses up PrincipalPass.
        /// </summary>
        private void SendToDownstairs()
        {
            UnityEngine.Object.FindObjectOfType<CameraController>().ClearTarget();
            EnvironmentController.Instance.FadeOutRoom(Room.Downstairs);
        }

        private void SendToOffice()
        {
            UnityEngine.Object.FindObjectOfType<CameraController>().ClearTarget();
            EnvironmentController.Instance.UseItem(Item.PrincipalPass);
            EnvironmentController.Instance.FadeOutRoom(Room.Office);
        }

        /// <summary>
        /// Uses up the car, shows ToyCarDownstairs and hides this object.
        /// </summary>
        private void LeaveCar()
        {
            EnvironmentController.Instance.UseItem(Item.ToyCar);
            GameObject.Find("ToyCarDownstairs").GetComponent<SpriteRenderer>().enabled = true;
            SetObjectStatus(false);
        }

        private void GetGlob()
        {
            EnvironmentController.Instance.GetItem(Item.GreenGoo);
        }

        private void GetInElevatorUnderground()
        {
            PlayerGetInElevator(Room.Underground);
        }

        /// <summary>
        /// The steps are chained through DOTween OnComplete callbacks. The doors open to plus and
        /// minus 0.362 over 1s, the player walks 1s to (-0.97, 0.1), and the doors take
        /// sortingOrder 0 and close to plus and minus 0.115 over 1s. The room then fades, and its
        /// callback resets the doors to -9 and re-enables the player collider.
        /// </summary>
        private void PlayerGetInElevator(Room d)
        {
            player.SetPlayerState(PlayerState.AnimState);
            player.SetColliderEnabled(false);
            AudioController.instance.PlaySound("Elevator");

            var EDoorRight = GameObject.Find("ElevatorDoorRight");
            var EDoorLeft = GameObject.Find("ElevatorDoorLeft");

            EDoorRight.transform.DOLocalMoveX(0.362f, 1f);
            EDoorLeft.transform.DOLocalMoveX(-0.362f, 1f).OnComplete(delegate
            {
                player.WalkToPoint(new Vector3(-0.97f, 0.1f), 1f, delegate
                {
                    EDoorLeft.GetComponent<SpriteRenderer>().sortingOrder = 0;
                    EDoorRight.GetComponent<SpriteRenderer>().sortingOrder = 0;

                    EDoorRight.transform.DOLocalMoveX(0.115f, 1f);
                    EDoorLeft.transform.DOLocalMoveX(-0.115f, 1f).OnComplete( delegate
                        {
                            EnvironmentController.Instance.FadeOutRoom(d, delegate
                            {
                                EDoorLeft.GetComponent<SpriteRenderer>().sortingOrder = -9;
                                EDoorRight.GetComponent<SpriteRenderer>().sortingOrder = -9;
                                player.SetColliderEnabled(true);
                            });
                        });
                });
            });

            // These checks run as soon as the call is made, while the doors are still opening, not
            // at the end of the chain.
            if(d == Room.Lair)
            {
                GetNPC("Lily").WalkStraightLine(new Vector3(-1.127f, 0.1f), 1f);
                GetNPC("Billy").WalkStraightLine(new Vector3(-1.08f, 0.166f), 1f);
                GetNPC("Penny").WalkStraightLine(new Vector3(-0.822f, 0.166f), 1f);
            }

            if(d == Room.Underground)
            {
                // ElevatorUnderground moves to node 2 before the fade and has to exist and be
                // active in the current scene for Find to succeed.
                GameObject.Find("ElevatorUnderground").GetComponent<ObjectInteractable>().SetCurrentConversation(2);
            }
        }

        /// <summary>
        /// If Stevie is not Downstairs, it moves to SideYard and registers a Downstairs start
        /// action, passing true. If Stevie is Downstairs, his store conversation is set and he
        /// starts node 70 after 1s.
        /// </summary>
        private void ChangeToSideyard()
        {
            if(GetNPC("Stevie").GetCurrentRoom() != Room.Downstairs)
            {
                EnvironmentController.Instance.FadeOutRoom(Room.SideYard);

                EnvironmentController.Instance.GetRoomEventManager(Room.Downstairs).AddStartAction(delegate {
                    if(EnvironmentController.Instance.currentActions == 1)
                    {
                        //walk carla up front
                        player.SetPlayerState(PlayerState.AnimState);
                        // currentActions is read when the action runs, not when it is registered.
                        // At 1, Carla is placed at (-0.02, 1.5), walks for 2s to (0.138, 0) and
                        // starts node 15, while Stevie is set with SetDirection(false) and
                        // dontTurnAround; otherwise Stevie becomes the camera target and starts
                        // node 71.
                        EnvironmentController.Instance.SetCharacterRoom(GetNPC("Carla").transform, Room.Downstairs, new Vector3(-0.02f, 1.5f));
                        GetNPC("Carla").SetCameraTarget();
                        GetNPC("Carla").WalkToPoint(new Vector3(0.138f, 0f), 2f, delegate
                            {
                                GetNPC("Carla").SetDirection(true);
                                GetNPC("Carla").Interact(15);
                                GetNPC("Stevie").SetDirection(false);
                                GetNPC("Stevie").dontTurnAround = true;
                            });
                    }else{
                        GetNPC("Stevie").SetCameraTarget();
                        GetNPC("Stevie").Interact(71);
                    }
                },true);
            }else{
                GetNPC("Stevie").SetStoreConversation();
                player.SetPlayerState(PlayerState.AnimState);
                GetNPC("Stevie").StartWaitToInteract(1f, 70);
            }
        }

        /// <summary>
        /// With Carla following, CarlaRanJanitorErrand lets the player into BathroomBoy,
        /// CarlaRunJanitorErrand has Carla start node 21, and neither has her start node 20. Ran is
        /// checked first, so it wins when both flags are set.
        /// </summary>
        public void CheckEnterBoysRoomWithCarla()
        {
            if(EnvironmentController.Instance.GetFollowerName() == "Carla")
            {
                if(EnvironmentController.Instance.ContainsFlag(Flag.CarlaRanJanitorErrand))
                {
                    EnvironmentController.Instance.FadeOutRoom(Room.BathroomBoy);
                }else if(EnvironmentController.Instance.ContainsFlag(Flag.CarlaRunJanitorErrand))
                {
                    GetNPC("Carla").Interact(21);
                }else{
                    GetNPC("Carla").Interact(20);
                }
            }else{
                EnvironmentController.Instance.FadeOutRoom(Room.BathroomBoy);
            }
        }
        /// <summary>
        /// Same gate as the Carla one: the named follower starts a fixed node instead of the room
        /// change, and without that follower the room opens directly.
        /// </summary>
        public void CheckEnterBoysRoomWithJerome()
        {
            if(EnvironmentController.Instance.GetFollowerName() == "Jerome")
            {
                GetNPC("Jerome").Interact(20);
            }else{
                EnvironmentController.Instance.FadeOutRoom(Room.BathroomBoy);
            }
        }
        public void CheckEnterCafeteriaWithJerome()
        {
            if(EnvironmentController.Instance.GetFollowerName() == "Jerome")
            {
                GetNPC("Jerome").Interact(20);
            }else{
                EnvironmentController.Instance.FadeOutRoom(Room.Cafeteria);
            }
        }
        public void CheckEnterDownstairsWithLily()
        {
            if(EnvironmentController.Instance.GetFollowerName() == "Lily")
            {
                GetNPC("Lily").Interact(3);
            }else{
                EnvironmentController.Instance.FadeOutRoom(Room.Downstairs);
            }
        }

        /// <summary>
        /// Locked: Interact is called with node 0; unlocked: ScienceClassroom opens directly.
        /// </summary>
        public void CheckUnlockedScience()
        {
            if(EnvironmentController.Instance.ContainsFlag(Flag.UnlockedScienceClass))
            {
                EnvironmentController.Instance.FadeOutRoom(Room.ScienceClassroom);
            }else{
                Interact(0);
            }
                
        }

        /// <summary>
        /// Sets UnlockedScienceClass, so CheckUnlockedScience goes straight into the room from then
        /// on.
        /// </summary>
        private void UnlockScience()
        {
            EnvironmentController.Instance.AddFlag(Flag.UnlockedScienceClass);
            EnvironmentController.Instance.FadeOutRoom(Room.ScienceClassroom);
        }

        private void GetSecondInhaler()
        {
            EnvironmentController.Instance.GetItem(Item.Inhaler);
        }

        /// <summary>
        /// Both branches show a node; ToldCarlaAboutUnscrewedMonty only moves the object to node 11
        /// first.
        /// </summary>
        public void CheckOrangeLockerOpened()
        {
            if(EnvironmentController.Instance.ContainsFlag(Flag.ToldCarlaAboutUnscrewedMonty))
            {
                SetCurrentConversation(11);
                DoNormalInteract();
            }else{
                DoNormalInteract();
            }
        }

        /// <summary>
        /// Shows node 16 only while lights are on and ChangeToMagnets is set, and the current node
        /// when LightsAreOut is set. With both flags unset, no dialogue is shown.
        /// </summary>
        public void CheckLightsOut()
        {
            if(!EnvironmentController.Instance.ContainsFlag(Flag.LightsAreOut))
            {
                if(EnvironmentController.Instance.ContainsFlag(Flag.ChangeToMagnets))
                {
                    SetCurrentConversation(16);
                    DoNormalInteract();
                }
            }else{
                DoNormalInteract();
            }
        }

        /// <summary>
        /// GetGreenFlower, GetFork and UnlockOutfitCindy all unlock outfit 2.
        /// </summary>
        private void GetGreenFlower()
        {
            EnvironmentController.Instance.GetItem(Item.GreenFlower);
            EnvironmentController.Instance.UnlockFullOutfit(2);
        }
        private void GetFork()
        {
            GameObject.Find("ScienceFork").GetComponent<SpriteRenderer>().enabled = false;
            EnvironmentController.Instance.GetItem(Item.Fork);
            EnvironmentController.Instance.UnlockFullOutfit(2);
        }
        private void UnlockOutfitCindy()
        {
            EnvironmentController.Instance.UnlockFullOutfit(2);
        }

        /// <summary>
        /// The coupon versions spend VendingMachineCoupon and then call the plain Get method, which
        /// a dialogue node can also name on its own.
        /// </summary>
        private void CouponScissors()
        {
            EnvironmentController.Instance.UseItem(Item.VendingMachineCoupon);
            GetScissors();
        }
        private void GetScissors()
        {
            EnvironmentController.Instance.GetItem(Item.Scissors);
        }

        private void CouponPassbook()
        {
            EnvironmentController.Instance.UseItem(Item.VendingMachineCoupon);
            GetPassbook();
        }
        private void GetPassbook()
        {
            EnvironmentController.Instance.GetItem(Item.PassBook);
        }

        /// <summary>
        /// SetActive(false) on Dodgeball, so Find no longer returns it afterwards.
        /// </summary>
        private void TakeDodgeball()
        {
            EnvironmentController.Instance.GetItem(Item.Dodgeball);
            GameObject.Find("Dodgeball").SetActive(false);
        }

        private void BangOnDumpster()
        {
            AudioController.instance.PlaySound("DumpsterBang");
            StartCoroutine(WaitForAgnes());
        }

        /// <summary>
        /// Holds the player and waits 1s. With JanitorPennyFellDownStairs set, Agnes rises and
        /// starts node 121 if her current node id is 121, and starts node 100 otherwise. Without
        /// the flag, she interacts from her current node.
        /// </summary>
        private IEnumerator WaitForAgnes()
        {
            player.SetPlayerState(PlayerState.AnimState);
            yield return new WaitForSeconds(1f);

            if(EnvironmentController.Instance.ContainsFlag(Flag.JanitorPennyFellDownStairs))
            {
                if(GetNPC("Agnes").GetCurrentConversation().NodeID == 121)
                {
                    UnityEngine.Object.FindObjectOfType<Agnes>().RiseFromDumpster();
                    GetNPC("Agnes").Interact(121);
                }else{
                    GetNPC("Agnes").Interact(100);
                }
            }else{
                GetNPC("Agnes").Interact();
            }

        }

        /// <summary>
        /// Hides this object; if Ted is following, the player is held and Ted starts node 0 after
        /// 1s.
        /// </summary>
        private void GetFlowerDumpster()
        {
            EnvironmentController.Instance.GetItem(Item.GreenFlower);
            SetObjectStatus(false);

            if(EnvironmentController.Instance.GetFollowerName() == "Ted")
            {
                player.SetPlayerState(PlayerState.AnimState);
                GetNPC("Ted").StartWaitToInteract(1f, 0);
            }
        }

        public void CheckOfficeDoor()
        {
            if(EnvironmentController.Instance.ContainsFlag(Flag.UnlockedOfficeDoor))
            {
                EnvironmentController.Instance.FadeOutRoom(Room.Office);
            }else{
                DoNormalInteract();
            }
        }

        /// <summary>
        /// Hides this object, turns the player and plays the punch trigger. With
        /// TedDistractingMonty, the chair falls apart, Carla moves to node 11 and the screw marker
        /// and trigger are hidden. Otherwise Monty starts node 200 after 1s and SetDirection(true)
        /// is called on him.
        /// </summary>
        private void UnscrewMontyWheelchair()
        {
            SetObjectStatus(false);
            player.SetPlayerState(PlayerState.AnimState);
            player.SetDirection(false);
            player.SetAnimatorTrigger("SinglePunch");


            if(EnvironmentController.Instance.ContainsFlag(Flag.TedDistractingMonty))
            {
                UnityEngine.Object.FindObjectOfType<Monty>().ChairFallApart();
                GetNPC("Carla").SetCurrentConversation(11);
                GameObject.Find("MontyScrewX").GetComponent<SpriteRenderer>().enabled = false;
                GameObject.Find("MontyScrewTrigger").GetComponent<BoxCollider2D>().enabled = false;
            }else{
                GetNPC("Monty").StartWaitToInteract(1f, 200);
                GetNPC("Monty").SetDirection(true);
            }
        }

        /// <summary>
        /// Only the collider is switched off and the sprites exchanged, so the gate stays visible
        /// with its other sprite.
        /// </summary>
        public void OpenGate()
        {
            GetComponent<Collider2D>().enabled = false;
            SwapSprites();
        }

        /// <summary>
        /// Carla is checked before Cindy, so when both trampoline flags are set Carla's dialogue
        /// runs.
        /// </summary>
        public void CheckTrampoline()
        {
            if(EnvironmentController.Instance.ContainsFlag(Flag.CarlaOnTrampoline))
            {
                NPCManager.instance.GetNPC("Carla").Interact();
            }else if(EnvironmentController.Instance.ContainsFlag(Flag.CindyOnTrampoline))
            {
                NPCManager.instance.GetNPC("Cindy").Interact();
            }else{
                DoNormalInteract();
            }
        }

        /// <summary>
        /// The tree shakes for 0.5s with its collider off (strength 0.02, vibrato 10, randomness
        /// 90, no snapping, fade-out on). Then the Beehive animation stops, the collider comes
        /// back, and the hive's parent drops to (1.574, -0.257) in 0.25s after a 0.5s delay.
        /// </summary>
        private void ShakeTree()
        {
            player.SetPlayerState(PlayerState.AnimState);

            GetComponent<Collider2D>().enabled = false;

            transform.DOShakePosition(0.5f, 0.02f, 10, 90, false, true).OnComplete(delegate
                {
                    GameObject bh = GameObject.Find("Beehive");
                    bh.GetComponent<Animation>().Stop();
                    GetComponent<Collider2D>().enabled = true;
                    // When SetEase is called twice, the later OutSine ease is the one the tween
                    // uses. When the move ends, the bees are called and the hive gets normal
                    // depth, an enabled BoxCollider2D and a -90 degree rotation.
                    bh.transform.parent.DOLocalMove(new Vector3(1.574f,-0.257f, -0.00043f), 0.25f).SetEase(Ease.Linear).SetEase(Ease.OutSine).SetDelay(0.5f).OnComplete( delegate
                        {
                            CallBees();
                            bh.GetComponent<DepthPositioner>().overrideDepth = false;
                            bh.GetComponent<BoxCollider2D>().enabled = true;
                            bh.transform.DORotate(new Vector3(0f,0f,-90), 0.5f);
                        });
                });
        }
        /// <summary>
        /// The bee animation runs at double speed. With PennyUnderTree the swarm targets Penny, and
        /// otherwise the player.
        /// </summary>
        private void CallBees()
        {
            GameObject bees = GameObject.Find("BeesObject");
            GameObject.Find("BeesRoot").GetComponent<Animator>().speed = 2f;
            AudioController.instance.PlaySound("Bees");
            if(EnvironmentController.Instance.ContainsFlag(Flag.PennyUnderTree))
            {
                // The target position is computed once, when the tween starts, 0.04 above Penny;
                // parenting to Penny after the sting keeps the swarm with her as she moves.
                bees.transform.DOMove( GetNPC("Penny").transform.position + Vector3.up * 0.04f, 1f).OnComplete(delegate
                    {
                        UnityEngine.Object.FindObjectOfType<Penny>().GetStung();
                        bees.transform.SetParent(GetNPC("Penny").transform);
                    });

            }else{
                bees.transform.DOMove(player.transform.position, 1f).OnComplete(delegate
                    {
                        player.GetStung();
                    });
            }
        }

        private void GetRedFlower()
        {
            EnvironmentController.Instance.GetItem(Item.RedFlower);
        }

        /// <summary>
        /// Uses up the bag and registers Penny's PennyFindContraband as Recess's next-room action,
        /// passing Penny's face.
        /// </summary>
        private void PlantWeed()
        {
            EnvironmentController.Instance.UseItem(Item.BagOfWeed);
            EnvironmentController.Instance.GetRoomEventManager(Room.Recess).AddNextRoomAction(GetNPC("Penny").face, UnityEngine.Object.FindObjectOfType<Penny>().PennyFindContraband);
        }

        /// <summary>
        /// Jump animation, then a 0.25s walk to (-0.943, -0.68). After that, sprite masking and
        /// NuggetHoleMask are enabled while the player drops to local y -1.53 over 1.75s, and
        /// JumpedIntoHole starts.
        /// </summary>
        private void PlayerJumpInHole()
        {
            player.SetPlayerState(PlayerState.AnimState);
            player.SetAnimatorBool("IsJumping", true);
            player.WalkToPoint(new Vector3(-0.943f, -0.68f), 0.25f, delegate
                {
                    player.SetSpriteMasking(true);
                    GameObject.Find("NuggetHoleMask").GetComponent<SpriteMask>().enabled= true;
                    player.transform.DOLocalMoveY(-1.53f, 1.75f);
                    StartCoroutine(JumpedIntoHole());

                });
        }

        /// <summary>
        /// With NuggetDroppedNuggets, after 1s the room changes to NuggetCave. The fade callback
        /// places Nugget at (-0.153, -0.337) and turns masking off, and the cave events are added
        /// at once. Without the flag, the camera shakes after 4s and UI.CallDeath(11) runs.
        /// </summary>
        private IEnumerator JumpedIntoHole()
        {
            if(EnvironmentController.Instance.ContainsFlag(Flag.NuggetDroppedNuggets))
            {
                yield return new WaitForSeconds(1f);
                player.SetAnimatorBool("IsJumping", false);
                EnvironmentController.Instance.FadeOutRoom(Room.NuggetCave, delegate
                    {
                        EnvironmentController.Instance.SetCharacterRoom(NPCManager.instance.GetNPC("Nugget").transform,Room.NuggetCave, new Vector3(-0.153f,-0.337f));
                        player.SetSpriteMasking(false);
                    });

                UnityEngine.Object.FindObjectOfType<Nugget>().AddNuggetCaveEvents();
            }else{

                yield return new WaitForSeconds(4f);
                UnityEngine.Object.FindObjectOfType<CameraController>().CameraShake(0.25f);
                UI.CallDeath(11);
            }
        }

        private void DumpSpiders()
        {
            UnityEngine.Object.FindObjectOfType<Felix>().DropSpiders();
        }

        /// <summary>
        /// When Nugget is in Recess, Nugget talks if NuggetDroppedNuggets is set and the current
        /// node shows otherwise; when Nugget is elsewhere, the player jumps in.
        /// </summary>
        public void CheckNuggetLocation()
        {
            if(GetNPC("Nugget").GetCurrentRoom() == Room.Recess)
            {
                if(EnvironmentController.Instance.ContainsFlag(Flag.NuggetDroppedNuggets))
                {
                    GetNPC("Nugget").Interact();
                }else{
                    DoNormalInteract();
                }
            }else{
                PlayerJumpInHole();
            }
        }

        /// <summary>
        /// Raises the sprite layer, starts climbing and walks 1s to (0.62, -0.015), after which the
        /// player walks at speed 0.5. It also disables this trigger, enables the FallWallLeft edge
        /// collider, hides the shadow and shrinks the player's box to 0.01 square at offset zero.
        /// FallOffWall undoes these changes.
        /// </summary>
        private void GetOnWall()
        {
            player.SetSpriteLayer(1);
            player.SetAnimatorBool("IsClimbing", true);
            player.WalkToPoint(new Vector3(0.62f, -0.015f), 1f, delegate
                {
                    player.moveSpeed = 0.5f;
                    player.SetPlayerState(PlayerState.WalkState);
                });

            // Set after the walk starts; the walk's callback sets WalkState again on arrival.
            player.SetPlayerState(PlayerState.AnimState);

            GetComponent<BoxCollider2D>().enabled = false;
            player.SetInteractable(null);
            GameObject.Find("FallWallLeft").GetComponent<EdgeCollider2D>().enabled = true;
            player.SetShadowEnabled(false);
            BoxCollider2D box = player.GetComponent<BoxCollider2D>();
            box.offset = new Vector2(0f,0f);
            box.size = new Vector2(0.01f, 0.01f);
        }
        /// <summary>
        /// Drops the player to y -0.145 over 0.5s. On landing, speed 1.3, WalkState, shadow, layer
        /// 0, the RockWall collider and the box at offset (0, -0.0386) with size (0.09, 0.0411) are
        /// set.
        /// </summary>
        public void FallOffWall()
        {
            player.SetPlayerState(PlayerState.AnimState);
            player.SetAnimatorTrigger("FallDown");

            player.WalkToPoint(new Vector3(player.transform.localPosition.x, -0.145f), 0.5f, delegate{
                player.moveSpeed = 1.3f;
                player.SetPlayerState(PlayerState.WalkState);
                player.SetShadowEnabled(true);
                player.SetSpriteLayer(0);
                AudioController.instance.PlaySound("BasicHit");
                GameObject.Find("RockWall").GetComponent<BoxCollider2D>().enabled = true;
                BoxCollider2D box = player.GetComponent<BoxCollider2D>();
                box.offset = new Vector2(0f,-0.0386f);
                box.size = new Vector2(0.09f, 0.0411f);

            });

            player.SetAnimatorTrigger("OverrideToIdle", 0.5f);
            player.SetAnimatorBool("IsClimbing", false);
            GameObject.Find("FallWallLeft").GetComponent<EdgeCollider2D>().enabled = false;
            player.SetInteractable(null);
            player.SetShadowEnabled(true);
        }
        /// <summary>
        /// Nugget starts node 5 after 1s unless Billy is in NuggetCave; in both cases this object
        /// is hidden.
        /// </summary>
        private void TakeLeg()
        {
            EnvironmentController.Instance.GetItem(Item.Leg);

            if(GetNPC("Billy").GetCurrentRoom() != Room.NuggetCave)
            {
                player.SetPlayerState(PlayerState.AnimState);
                GetNPC("Nugget").StartWaitToInteract(1f, 5);
            }

            SetObjectStatus(false);
        }

        private void GetNuggetCaveMoney()
        {
            EnvironmentController.Instance.GetMoney(3);
        }

        /// <summary>
        /// Yellow also sets FlowerOffering's sprite from the item's sprite, while green only
        /// enables the renderer with whatever sprite it already has.
        /// </summary>
        private void LeaveYellowFlower()
        {
            EnvironmentController.Instance.UseItem(Item.YellowFlower);
            SpriteRenderer s = GameObject.Find("FlowerOffering").GetComponent<SpriteRenderer>();
            s.sprite = EnvironmentController.Instance.GetItemSprite(Item.YellowFlower);
            s.enabled = true;
        }
        private void LeaveGreenFlower()
        {
            EnvironmentController.Instance.UseItem(Item.GreenFlower);
            GameObject.Find("FlowerOffering").GetComponent<SpriteRenderer>().enabled = true;
        }

    	/// <summary>
    	/// Passes the achievement key to SteamScript.UnlockAchievement.
    	/// </summary>
    	private void UnlockAltarAchievement()
    	{
    		SteamScript.UnlockAchievement("HonorNugget");
    	}

        /// <summary>
        /// While Billy is in NuggetCave, node 667 shows if BillySavedBob is set and node 666
        /// otherwise; when he is elsewhere, it moves to Underground.
        /// </summary>
        public void CheckUndergroundEntrance()
        {
            if(GetNPC("Billy").GetCurrentRoom() == Room.NuggetCave)
            {
                if(EnvironmentController.Instance.ContainsFlag(Flag.BillySavedBob))
                {
                    SetCurrentConversation(667);
                }else{
                    SetCurrentConversation(666);
                }

                DoNormalInteract();
            }else{
                EnvironmentController.Instance.FadeOutRoom(Room.Underground);
            }
        }

        /// <summary>
        /// The renderer is turned off before the swap, so the swapped sprite only shows once
        /// PutBlueFlower turns the renderer back on.
        /// </summary>
        private void GetYellowFlower()
        {
            EnvironmentController.Instance.GetItem(Item.YellowFlower);
            GetComponent<SpriteRenderer>().enabled = false;
            SwapSprites();
        }

        /// <summary>
        /// Shows this object's renderer again and makes the MonstermonCardLounge card appear.
        /// </summary>
        private void PutBlueFlower()
        {
            GetComponent<SpriteRenderer>().enabled = true;
            EnvironmentController.Instance.UseItem(Item.BlueFlower);
            GameObject.Find("MonstermonCardLounge").GetComponent<ObjectInteractable>().MagicallyAppear();
        }
        private void GetBlueFlowerLounge()
        {
            EnvironmentController.Instance.GetItem(Item.BlueFlower);
            GetComponent<SpriteRenderer>().enabled = false;
        }

        private void UseMicrowave()
        {
            StartCoroutine(WaitMicrowave());
        }

        /// <summary>
        /// Removes the NuggetBox and lights the window, then polls every frame until the Microwave
        /// sound stops. It turns the light off and, 0.5s later, gives the NuggetBox back and frees
        /// the player.
        /// </summary>
        private IEnumerator WaitMicrowave()
        {
            player.SetPlayerState(PlayerState.AnimState);
            AudioController.instance.PlaySound("Microwave");
            EnvironmentController.Instance.UseItem(Item.NuggetBox);

            GameObject.Find("MicrowaveWindowLit").GetComponent<SpriteRenderer>().enabled = true;

            while(AudioController.instance.SoundIsPlaying("Microwave"))
            {
                yield return null;
            }

            GameObject.Find("MicrowaveWindowLit").GetComponent<SpriteRenderer>().enabled = false;

            yield return new WaitForSeconds(0.5f);
            EnvironmentController.Instance.GetItem(Item.NuggetBox);
            player.SetPlayerState(PlayerState.WalkState);
        }
        private void GetRedDrink()
        {
            EnvironmentController.Instance.GetItem(Item.SodaRed);
        }
        private void GetBlueDrink()
        {
            EnvironmentController.Instance.GetItem(Item.SodaBlue);
        }

        private void LeaveDevice()
        {
            EnvironmentController.Instance.UseItem(Item.JeromeBomb);
        }

        /// <summary>
        /// Unlike the other arrival callbacks, this sets the world position, not the local one.
        /// </summary>
        public void EnterNuggetHoleLounge()
        {
            EnvironmentController.Instance.FadeOutRoom(Room.Cafeteria, delegate
                {
                    player.transform.position = new Vector3(-0.65f, -0.925f);
                });
        }

        private void UnlockDannerJacket()
        {
            EnvironmentController.Instance.UnlockFullOutfit(16);
        }

        private void SpareTheCat()
        {
            SteamScript.UnlockAchievement("NoCat");
        }

        private void LeaveLoungeKissing()
        {
            UnityEngine.Object.FindObjectOfType<CameraController>().ClearTarget();
            EnvironmentController.Instance.FadeOutRoom(Room.Cafeteria);
        }

        private void UnlockSeasonalOutfit()
        {
            EnvironmentController.Instance.UnlockFullOutfit(28);
        }

        /// <summary>
        /// With BillyKilledApplegate set, the current node shows. Otherwise it moves to Upstairs
        /// and sets UnlockedMainOffice, which CheckUnlockedOffice reads.
        /// </summary>
        public void UnlockMainOffice()
        {
            if(EnvironmentController.Instance.ContainsFlag(Flag.BillyKilledApplegate))
            {
                DoNormalInteract();
            }else{
                EnvironmentController.Instance.FadeOutRoom(Room.Upstairs);
                EnvironmentController.Instance.AddFlag(Flag.UnlockedMainOffice);
            }
        }

        public void CheckUnlockedOffice()
        {
            if(EnvironmentController.Instance.ContainsFlag(Flag.UnlockedMainOffice))
            {
                EnvironmentController.Instance.FadeOutRoom(Room.Office);
            }else{
                DoNormalInteract();
            }
        }

        /// <summary>
        /// With Lily following, Lily starts node 3. Otherwise, while the Principal is in Office, he
        /// starts node 22; when he is away, Dumpster opens once UnlockedOfficeDoor is set.
        /// </summary>
        public void CheckDumpsterDoorStatus()
        {
            if(EnvironmentController.Instance.GetFollowerName() == "Lily")
            {
                GetNPC("Lily").Interact(3);
            }else{

                if(GetNPC("Principal").GetCurrentRoom() != Room.Office)
                {
                    if(EnvironmentController.Instance.ContainsFlag(Flag.UnlockedOfficeDoor))
                    {
                        EnvironmentController.Instance.FadeOutRoom(Room.Dumpster);
                    }else{
                        DoNormalInteract();
                    }
                }else{
                    GetNPC("Principal").Interact(22);
                }
            }
        }

        /// <summary>
        /// Uses up PennyDisk and enables the PrincipalPrinter collider, which GetPennyDocuments
        /// later disables again.
        /// </summary>
        private void StartPrinter()
        {
            EnvironmentController.Instance.UseItem(Item.PennyDisk);
            player.SetPlayerState(PlayerState.AnimState);
            AudioController.instance.PlaySound("Printer");
            GameObject.Find("PrincipalPrinter").GetComponent<BoxCollider2D>().enabled = true;
            StartCoroutine(PrintDocument());
        }

        /// <summary>
        /// After 0.6s the document steps through local y 0.206, 0.173, 0.147 and 0.122 in 0.2s
        /// linear moves, 0.25s apart. The player is freed at about 1.35s, as the last move begins.
        /// </summary>
        private IEnumerator PrintDocument()
        {
            var docTrans = GameObject.Find("PrinterDocument").transform;
            yield return new WaitForSeconds(0.6f);
            docTrans.DOLocalMoveY(0.206f,0.2f).SetEase(Ease.Linear);
            yield return new WaitForSeconds(0.25f);
            docTrans.DOLocalMoveY(0.173f,0.2f).SetEase(Ease.Linear);
            yield return new WaitForSeconds(0.25f);
            docTrans.DOLocalMoveY(0.147f,0.2f).SetEase(Ease.Linear);
            yield return new WaitForSeconds(0.25f);
            docTrans.DOLocalMoveY(0.122f,0.2f).SetEase(Ease.Linear);

            player.SetPlayerState(PlayerState.WalkState);
        }

        /// <summary>
        /// Hides the printer collider, document and envelope.
        /// </summary>
        private void GetPennyDocuments()
        {
            EnvironmentController.Instance.GetItem(Item.PennyDocument);
            GameObject.Find("PrincipalPrinter").GetComponent<BoxCollider2D>().enabled = false;
            GameObject.Find("PrinterDocument").GetComponent<SpriteRenderer>().enabled = false;
            GameObject.Find("PrinterEnvelope").GetComponent<SpriteRenderer>().enabled = false;
        }

        private void GetRedBook()
        {
            EnvironmentController.Instance.GetItem(Item.RedBook);
            GameObject.Find("RedBook").GetComponent<SpriteRenderer>().enabled = false;
        }

        /// <summary>
        /// Node 10 while the Principal is in Office, node 11 otherwise.
        /// </summary>
        public void CheckOfficeBox()
        {
            if(GetNPC("Principal").GetCurrentRoom() == Room.Office)
            {
                SetCurrentConversation(10);
            }else{
                SetCurrentConversation(11);
            }

            DoNormalInteract();
        }

        private void UnlockPrinicpalOutfit()
        {
            EnvironmentController.Instance.UnlockFullOutfit(19);
        }

        /// <summary>
        /// While the Principal is in Office, he starts node 23. Otherwise LockedInOffice keeps the
        /// player here with the current node, and without it the room changes to Upstairs.
        /// </summary>
        public void CheckLockedInOffice()
        {
            if(GetNPC("Principal").GetCurrentRoom() == Room.Office)
            {
                GetNPC("Principal").Interact(23);
            }else{
                if(EnvironmentController.Instance.ContainsFlag(Flag.LockedInOffice))
                {
                    DoNormalInteract();
                }else{
                    EnvironmentController.Instance.FadeOutRoom(Room.Upstairs);
                }
            }
        }

        /// <summary>
        /// Only when currentActions is 1 during SchoolYardTime is Penny passed to SetCharacterRoom
        /// with Underground and SchoolYard, made the camera target, and given node 0 after 1s. In
        /// every other case Billy starts node 0 after 1s.
        /// </summary>
        private void UsePlushie()
        {
            AudioController.instance.PlaySound("Squeak");
            player.SetPlayerState(PlayerState.AnimState);
            if(EnvironmentController.Instance.currentActions == 1 && UnityEngine.Object.FindObjectOfType<WorldEventManager>().time == TimeOfDay.SchoolYardTime)
            {
                EnvironmentController.Instance.SetCharacterRoom(GetNPC("Penny").transform, Room.Underground, Room.SchoolYard);
                GetNPC("Penny").SetCameraTarget();
                GetNPC("Penny").StartWaitToInteract(1f, 0);
            }else{
                GetNPC("Billy").StartWaitToInteract(1f, 0);
            }
        }
        private void GoToDownstairs()
        {
            EnvironmentController.Instance.FadeOutRoom(Room.Downstairs);
        }

        /// <summary>
        /// Rings the bell and reopens this object at node 10 after 1s.
        /// </summary>
        public void EndUnderground()
        {
            player.SetPlayerState(PlayerState.AnimState);
            AudioController.instance.PlaySound("Bell");
            StartWaitToInteract(1f, 10);
        }

        private void ChangeToRecess()
        {
            EnvironmentController.Instance.FadeOutScene(TimeOfDay.RecessTime);
        }

        private void GetBillyHair()
        {
            EnvironmentController.Instance.GetItem(Item.BillyHair);
        }

        private void GoTo1stFloorFromUnderground()
        {
            PlayerGetInUndergroundElevator(Room.Downstairs);
        }

        /// <summary>
        /// Same door-and-walk chain as PlayerGetInElevator with the ElevatorUnderground doors, but
        /// the player's collider is left as it is and there are no per-room extras.
        /// </summary>
        private void PlayerGetInUndergroundElevator(Room d)
        {
            player.SetPlayerState(PlayerState.AnimState);
            AudioController.instance.PlaySound("Elevator");

            var EDoorRight = GameObject.Find("ElevatorUndergroundDoorRight");
            var EDoorLeft = GameObject.Find("ElevatorUndergroundDoorLeft");

            EDoorRight.transform.DOLocalMoveX(0.362f, 1f);
            EDoorLeft.transform.DOLocalMoveX(-0.362f, 1f).OnComplete(delegate
                {
                    player.WalkToPoint(new Vector3(-0.97f, 0.1f), 1f, delegate
                        {
                            EDoorLeft.GetComponent<SpriteRenderer>().sortingOrder = 0;
                            EDoorRight.GetComponent<SpriteRenderer>().sortingOrder = 0;

                            EDoorRight.transform.DOLocalMoveX(0.115f, 1f);
                            EDoorLeft.transform.DOLocalMoveX(-0.115f, 1f).OnComplete( delegate
                                {
                                    EnvironmentController.Instance.FadeOutRoom(d, delegate
                                    {
                                        EDoorLeft.GetComponent<SpriteRenderer>().sortingOrder = -9;
                                        EDoorRight.GetComponent<SpriteRenderer>().sortingOrder = -9;
                                    });
                                });
                        });
                });
        }

        /// <summary>
        /// Moves to SchoolYard once UnscrewedNuggetBars is set; until then the current node shows.
        /// </summary>
        public void RunBarsInteractUnderground()
        {
            if(!EnvironmentController.Instance.ContainsFlag(Flag.UnscrewedNuggetBars))
            {
                DoNormalInteract();
            }else{
                EnvironmentController.Instance.FadeOutRoom(Room.SchoolYard);
            }
        }

        private void GetBillyBoxCard()
        {
            UnlockMonstermon(47);
        }

        private void UnlockBillyHoodie()
        {
            EnvironmentController.Instance.UnlockFullOutfit(10);
        }

        /// <summary>
        /// The current node id picks the claw: 3 or 4 is Green, 5 and above is Blue, anything else
        /// is Red.
        /// </summary>
        private void MoveClawLeft()
        {
            AudioController.instance.PlaySound("ClawMove");
            player.SetPlayerState(PlayerState.AnimState);
            float n = -1.75f;
            string clawName = "Red Claw";
            bool useSpeed = true;
            int c = GetCurrentConversation().NodeID;
            if(c > 2 && c < 5)
            {
                n = -1f;
                clawName = "Green Claw";
                useSpeed = false;
            }else if(c > 4){
                clawName = "Blue Claw";
            }

            // With SetRelative(true), Red and Blue move 1.75 left of where they are. Green passes
            // false, so -1 is an absolute local x: from 0.5 it goes to -1, not -0.5.
            GameObject.Find(clawName).transform.DOLocalMoveX(n, 0.5f).SetRelative(useSpeed).OnComplete(delegate { player.SetPlayerState(PlayerState.WalkState); });
        }

        /// <summary>
        /// Always relative: Red and Blue move 1.75, Green moves 1. Combined with MoveClawLeft,
        /// Green at -1 goes to 0 here, and Left puts it back at -1 from anywhere.
        /// </summary>
        private void MoveClawRight()
        {
            AudioController.instance.PlaySound("ClawMove");
            player.SetPlayerState(PlayerState.AnimState);
            float n = 1.75f;
            string clawName = "Red Claw";
            int c = GetCurrentConversation().NodeID;
            if(c > 2 && c < 5)
            {
                clawName = "Green Claw";
                n = 1f;
            }else if(c > 4){
                clawName = "Blue Claw";
            }

            GameObject.Find(clawName).transform.DOLocalMoveX(n, 0.5f).SetRelative().OnComplete( delegate {player.SetPlayerState(PlayerState.WalkState);});
        }

        /// <summary>
        /// In LairPhase2 at node 0, the Red claw's GrabFinal fires and the camera follows Nugget,
        /// with no success check. Otherwise the claw chosen by node id grabs when CheckClawSuccess
        /// passes; on failure a Failed sound plays and the player is freed. Outside LairPhase2 at
        /// node 0 the camera then targets the Principal.
        /// </summary>
        private void PressClawButton()
        {
            player.SetPlayerState(PlayerState.AnimState);
            string clawName = "Red Claw";
            int c = GetCurrentConversation().NodeID;

            if(EnvironmentController.Instance.ContainsFlag(Flag.LairPhase2) && c == 0)
            {
                AudioController.instance.PlaySound("RobotArm");
                GameObject.Find("Red Claw/ClawRoot").GetComponent<Animator>().SetTrigger("GrabFinal");
                GetNPC("Nugget").SetCameraTarget();

            }
            else{

                if(c > 2 && c < 5)
                {
                    clawName = "Green Claw";
                }else if(c > 4){
                    clawName = "Blue Claw";
                }

                if(CheckClawSuccess())
                {
                    AudioController.instance.PlaySound("RobotArm");
                    GameObject.Find(clawName+"/ClawRoot").GetComponent<Animator>().SetTrigger("Grab");
                }else{
                    AudioController.instance.PlaySound("Failed");
                    UnityEngine.Object.FindObjectOfType<PlayerController>().SetPlayerState(PlayerState.WalkState);
                }

                if(!EnvironmentController.Instance.ContainsFlag(Flag.LairPhase2) && GetCurrentConversation().NodeID == 0)
                {
                    GetNPC("Principal").SetCameraTarget();
                }
            }

        }

        /// <summary>
        /// True for node 4 unless Creature1Dead is set, node 7 unless Creature3Dead is set, node 0
        /// always, and node 3 only in LairPhase2. Any other node fails, e.g. node 5.
        /// </summary>
        private bool CheckClawSuccess()
        {
            if(GetCurrentConversation().NodeID == 4 && !EnvironmentController.Instance.ContainsFlag(Flag.Creature1Dead))
            {
                return true;
            }else if (GetCurrentConversation().NodeID == 7 && !EnvironmentController.Instance.ContainsFlag(Flag.Creature3Dead))
            {
                return true;
            }else if(GetCurrentConversation().NodeID == 0)
            {
                return true;
            }

            if(GetCurrentConversation().NodeID == 3 && EnvironmentController.Instance.ContainsFlag(Flag.LairPhase2))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// At fire time, Billy's trigger is moved to node 22 and Lily's trigger collider is
        /// disabled.
        /// </summary>
        private void ShootCreature2()
        {
            player.SetPlayerState(PlayerState.AnimState);
            GameObject pl = GameObject.Find("PennyLaser");
            // The laser starts at this object's world position but flies to a local target, (0.48,
            // -0.29) in its parent's space, over 0.25s. On hit it is parked at y 100 and Creature2
            // is knocked 0.3 to the left. Lily then starts node 10 after 1s if Creature1Dead is
            // set, and node 12 otherwise.
            pl.transform.position = transform.position;
            AudioController.instance.PlaySound("MontyLaser");
            GameObject.Find("BillyTrigger").GetComponent<ObjectInteractable>().SetCurrentConversation(22);
            GameObject.Find("LilyTrigger").GetComponent<BoxCollider2D>().enabled = false;

            pl.transform.DOLocalMove(new Vector3(0.48f, -0.29f),0.25f).SetEase(Ease.Linear).OnComplete(delegate
                {
                    AudioController.instance.PlaySound("GoreSplat2");
                    pl.transform.position = new Vector3(0f,100f,0f);
                    GetNPC("Creature2").SetAnimatorTrigger("Blasted");
                    GameObject.Find("Creature2Explosion").GetComponent<ParticleSystem>().Play();
                    GameObject.Find("Creature2Stream").GetComponent<ParticleSystem>().Play();
                    GetNPC("Creature2").transform.DOLocalMoveX(-0.3f,0.25f).SetRelative();
                    GetNPC("Lily").SetAnimatorBool("Squirm", false, 0.5f);
                    EnvironmentController.Instance.UnlockFullOutfit(27);

                    if(EnvironmentController.Instance.ContainsFlag(Flag.Creature1Dead))
                        GetNPC("Lily").StartWaitToInteract(1f, 10);
                    else
                        GetNPC("Lily").StartWaitToInteract(1f, 12);

                });
        }

        private void UnlockCreatureOutfit()
        {
            EnvironmentController.Instance.UnlockFullOutfit(24);
        }

        /// <summary>
        /// Re-enables the collider and sprite, then plays a ParticleSystem; GetComponentInChildren
        /// also checks this object itself, and one has to exist there or below.
        /// </summary>
        public void MagicallyAppear()
        {
            AudioController.instance.PlaySound("CardAppear");
            SetObjectStatus(true);
            GetComponentInChildren<ParticleSystem>().Play();
        }

        /// <summary>
        /// Card objects are recognised by MonstermonCard in their name, e.g. MonstermonCardLounge;
        /// only those are hidden and released here.
        /// </summary>
        public void UnlockMonstermon(int x)
        {
            AudioController.instance.PlaySound("GetItem");
            EnvironmentController.Instance.UnlockMonstermon(x);

            if(transform.name.Contains("MonstermonCard"))
            {
                player.SetInteractable(null);
                SetObjectStatus(false);
            }
        }

        /// <summary>
        /// GetBooger and GetOnion hide and release regardless of the object's name.
        /// </summary>
        private void GetBooger()
        {
            UnlockMonstermon(1);
            SetObjectStatus(false);
            player.SetInteractable(null);
        }
        private void GetOnion()
        {
            UnlockMonstermon(40);
            SetObjectStatus(false);
            player.SetInteractable(null);
        }

        private void UseLeg()
        {
            EnvironmentController.Instance.UseItem(Item.Leg);
            UnlockMonstermon(4);
        }

        private void UnlockDooDooBug()
        {
            UnlockMonstermon(26);
        }

        private void GetHiveCard()
        {
            UnlockMonstermon(21);
        }

        private void GetTomatoCard()
        {
            UnlockMonstermon(27);
        }

        private void UnlockChair()
        {
            UnlockMonstermon(11);
        }

        private void GetSlide()
        {
            EnvironmentController.Instance.GetItem(Item.Slide);
        }
        /// <summary>
        /// GetSquidSlide and GetPlantSlide each exchange the Slide for a specific slide, and the
        /// matching Use methods only consume it.
        /// </summary>
        private void GetSquidSlide()
        {
            EnvironmentController.Instance.UseItem(Item.Slide);
            EnvironmentController.Instance.GetItem(Item.SlideSquid);
        }

        private void UseSquidSlide()
        {
            EnvironmentController.Instance.UseItem(Item.SlideSquid);
        }

        private void GetTinySquid()
        {
            UnlockMonstermon(6);
        }

        private void GetPlantSlide()
        {
            EnvironmentController.Instance.UseItem(Item.Slide);
            EnvironmentController.Instance.GetItem(Item.SlidePlant);
        }

        private void UsePlantSlide()
        {
            EnvironmentController.Instance.UseItem(Item.SlidePlant);
        }

        private void GetChillStump()
        {
            UnlockMonstermon(22);
        }

        /// <summary>
        /// Besides the card, hides the CubbyMonstermon renderer.
        /// </summary>
        private void GetHermitFrog()
        {
            UnlockMonstermon(8);
            GameObject.Find("CubbyMonstermon").GetComponent<SpriteRenderer>().enabled = false;
        }
        private void UnlockBook()
        {
            UnlockMonstermon(32);
        }

        private void NukeCat()
        {
            StartCoroutine(KillCat());
        }

        /// <summary>
        /// The three Enable methods copy a reference sprite into MicrowaveCat, so what KillCat
        /// shows depends on which one ran before it.
        /// </summary>
        private void EnableGravy()
        {
            GameObject.Find("MicrowaveCat").GetComponent<SpriteRenderer>().sprite = GameObject.Find("MicrowaveGravy").GetComponent<SpriteRenderer>().sprite;
        }
        private void EnableSmoky()
        {
            GameObject.Find("MicrowaveCat").GetComponent<SpriteRenderer>().sprite = GameObject.Find("MicrowaveSmoky").GetComponent<SpriteRenderer>().sprite;
        }
        private void EnableTenders()
        {
            GameObject.Find("MicrowaveCat").GetComponent<SpriteRenderer>().sprite = GameObject.Find("MicrowaveTenders").GetComponent<SpriteRenderer>().sprite;
        }

        /// <summary>
        /// After one frame: the open door shows, then the cat sprite 0.5s later, then after another
        /// 0.5s the door closes and the window lights with the microwave sound. The scream follows
        /// 1.5s later and the pop with blood 1s after that. It then polls until the microwave sound
        /// ends, turns the light off and starts node 6.
        /// </summary>
        private IEnumerator KillCat()
        {
            yield return null;
            player.SetPlayerState(PlayerState.AnimState);
            GameObject.Find("MicrowaveOpen").GetComponent<SpriteRenderer>().enabled = true;

            yield return new WaitForSeconds(0.5f);

            GameObject.Find("MicrowaveCat").GetComponent<SpriteRenderer>().enabled = true;

            yield return new WaitForSeconds(0.5f);

            AudioController.instance.PlaySound("DumpsterClose");
            GameObject.Find("MicrowaveOpen").GetComponent<SpriteRenderer>().enabled = false;
            GameObject.Find("MicrowaveWindowLit").GetComponent<SpriteRenderer>().enabled = true;
            AudioController.instance.PlaySound("Microwave");

            yield return new WaitForSeconds(1.5f);

            AudioController.instance.PlaySound("CatScream");

            yield return new WaitForSeconds(1f);

            AudioController.instance.PlaySound("CatPop");
            GameObject.Find("MicrowaveBlood").GetComponent<SpriteRenderer>().enabled = true;
            GameObject.Find("MicrowaveGravy").GetComponent<SpriteRenderer>().enabled = false;

            //microwave sound still playing
            while(AudioController.instance.SoundIsPlaying("Microwave"))
            {
                yield return null;
            }

            GameObject.Find("MicrowaveWindowLit").GetComponent<SpriteRenderer>().enabled = false;

            Interact(6);

        }

        /// <summary>
        /// Sets overrideCamera, walks the player 3s to (-1.55, -1.342), then sets NullState and
        /// calls UI.OpenEndDay.
        /// </summary>
        private void PlayerLeave()
        {
            player.SetPlayerState(PlayerState.AnimState);
            UnityEngine.Object.FindObjectOfType<CameraController>().overrideCamera = true;
            player.WalkToPoint(new Vector3(-1.55f, -1.342f), 3f, delegate
                {
                    player.SetPlayerState(PlayerState.NullState);
                    UI.OpenEndDay();
                });
        }

        /// <summary>
        /// A total of exactly 50 runs the shelf sequence. Any other total, e.g. 49, plays Failed
        /// after 1s and reopens node 2 after 1.5s.
        /// </summary>
        private void PressMonstermonButton()
        {
            player.SetAnimatorTrigger("SinglePunch");
            player.SetPlayerState(PlayerState.AnimState);

            AudioController.instance.PlaySoundOnDelay("Beep", 0.25f);

            if(EnvironmentController.Instance.saveFile.TotalMonstermon() == 50)
            {
                StartCoroutine(RunMonstermonShelf());
            }else{
                AudioController.instance.PlaySoundOnDelay("Failed", 1f);
                StartWaitToInteract(1.5f, 2);
            }
        }

        /// <summary>
        /// After 1s, a rumble plays and the shelf's DepthPositioner override is switched on. The
        /// shelf rises to local y 1.15 over 5s under a 5s camera shake, and Nugget talks 6s later.
        /// </summary>
        private IEnumerator RunMonstermonShelf()
        {
            yield return new WaitForSeconds(1f);

            AudioController.instance.PlaySound("Rumble");
            player.SetDirection(false);
            GameObject.Find("MonstermonShelf").GetComponent<DepthPositioner>().overrideDepth = true;
            GameObject.Find("MonstermonShelf").transform.DOLocalMoveY(1.15f, 5f).SetEase(Ease.Linear);

            UnityEngine.Object.FindObjectOfType<CameraController>().CameraShake(5f);
            yield return new WaitForSeconds(6f);
            NPCManager.instance.GetNPC("Nugget").Interact();
        }

    }
}
