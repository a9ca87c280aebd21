/*
 * Drives a non-player character: it loads and caches per-room dialogue trees, steps through their
 * nodes as the player picks options, and moves, turns and animates the character during scripted
 * events. Interact opens the current node, then DoBaseFunction and DoJumpFunction advance
 * dialogue.currentConversation and decide who speaks each node: this NPC, another one looked up
 * through NPCManager, or the player. Scripted walks are DOTween tweens on the local position, with
 * paths from the RoomEventManager on the grandparent transform, while FollowPlayer moves the NPC
 * frame by frame. Update reads the resulting motion to drive the IsMoving flag and the collider
 * unless overrideMovementCode is set. InitializeNPC fills the head sprite, start position and
 * current-room dialogue that later calls rely on.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using DialogueTreeKG2;

namespace KG2
{
    public class NPCBehavior : Interactable {
        /// <summary>
        /// Per-room cache of parsed dialogue trees, filled by AddConversation; the inherited
        /// dialogue field points at one entry at a time.
        /// </summary>
        public Dictionary<Room, Dialogue> conversations = new Dictionary<Room, Dialogue>();
        /// <summary>
        /// Dialogue portraits for this NPC; SetFacialExpression replaces both with the sprites of
        /// the chosen FacialBlock.
        /// </summary>
        public Sprite face;
        public Sprite faceMO;
        public Color dialogueColor;
        [System.Serializable]
        public class FacialBlock {
            public FacialExpression facialExpression;
            public Sprite face;
            public Sprite faceMO;
        }
        
        public List<FacialBlock> expressions = new List<FacialBlock>();        
        protected Collider2D pCollider;
        [HideInInspector]
        public bool removedFromGame = false;
        /// <summary>
        /// True for objects named Teacher or Janitor (set in InitializeNPC); it flips which
        /// localScale.x sign SetDirection treats as facing right.
        /// </summary>
        bool mInvertDirection;
        /// <summary>
        /// Last position Update saw. It changes only when the NPC has moved, so a still frame
        /// compares against where the NPC stopped.
        /// </summary>
        Vector3 mOldPos;
        Transform mTransform;
        protected Animator pAnimator;
        protected AnimationEvents pAnimationEvents;


        //set to true to cause NPCs to not turn or rotate during scenes.
        public bool dontTurnAround;
        /// <summary>
        /// When true, Update leaves the IsMoving flag and the collider alone; FollowPlayer sets it
        /// while it drives the animation itself.
        /// </summary>
        public bool overrideMovementCode;

        protected SpriteRenderer pHeadSprite;

        private GameObject mHeldItem;

        private bool mFollowingPlayer;

        protected FacialExpression pCurrentExpression;

        /// <summary>
        /// Local position captured at the end of InitializeNPC and restored by ReturnToStartPos.
        /// </summary>
        protected Vector3 pStartPos;

        /// <summary>
        /// When true, SetCollider and Update stop changing the collider's enabled state.
        /// </summary>
        protected bool pOverrideCollider;

        /// <summary>
        /// Node ID saved by SetStoreConversation; -1 means nothing is stored, and DoBaseFunction
        /// restores a stored node when a conversation ends.
        /// </summary>
        protected int pStoredConversation = -1;

        /// <summary>
        /// Caches components; the Animator and AnimationEvents may sit on a child, while the
        /// Collider2D must be on this object.
        /// </summary>
        void Awake () {
            pAnimator = GetComponentInChildren<Animator> ();
			pCollider = GetComponent<Collider2D> ();
            pAnimationEvents = GetComponentInChildren<AnimationEvents>();
            mTransform = base.transform;

		}

        /// <summary>
        /// Runs the inherited Start first, then sets direction inversion, finds the head sprite,
        /// loads the current room's dialogue and records the start position.
        /// </summary>
        public void InitializeNPC() {
            Start();

            if (transform.name == "Teacher" || transform.name == "Janitor") {
                mInvertDirection = true;
            } else {
                mInvertDirection = false;
            }
            
            // If layer 0 is playing the Kid_Idle clip, the Idle state is restarted at a random
            // normalized time between 0 and 1, so NPCs sharing the clip do not idle in step. Layer
            // 0 must report at least one clip.
            if ( pAnimator.GetCurrentAnimatorClipInfo(0)[0].clip.name == "Kid_Idle" ) {
                pAnimator.Play("Idle", 0, Random.Range(0f, 1f));
            }

            GetHeadSprite();

			AddConversation (GetCurrentRoom ());

            pStartPos = mTransform.localPosition;
		}

		/// <summary>
		/// Loads a TextAsset from Resources at XML/&lt;name&gt;/&lt;name&gt;&lt;room&gt;; an object
		/// named Teacher in Room.Lair reads XML/Teacher/TeacherLair. A cached room is reused
		/// without reloading. When the asset is missing nothing is cached and dialogue keeps its
		/// previous tree.
		/// </summary>
		public void AddConversation(Room r) {
			if ( !conversations.ContainsKey ( r ) ) {
                TextAsset t = Resources.Load ("XML/" + transform.name + "/" + transform.name + r.ToString()) as TextAsset;

				if ( t != null ) {
					conversations.Add ( r, DialogueTreeKG2.Dialogue.LoadDialogue(t));
					dialogue = conversations [ r ];
				}
			} else {
				dialogue = conversations [ r ];
			}
		}

        public void ReturnToStartPos() {
            SetPosition(pStartPos);
        }

        /// <summary>
        /// Takes the first child SpriteRenderer whose object is named head in any letter case; if
        /// none matches, pHeadSprite keeps its old value and a message is printed.
        /// </summary>
        public void GetHeadSprite() {
            foreach (SpriteRenderer s in GetComponentsInChildren<SpriteRenderer>()) {
                if (s.transform.name.ToLower() == "head") {
                    pHeadSprite = s;
                    return;
                }
            }
            print("couldn't find head for " + transform.name);
            
        }
        public SpriteRenderer ReturnHeadSprite() { return pHeadSprite; }

        public void SetHeadSpriteOrder(int x) {
            pHeadSprite.sortingOrder = x;
        }

        /// <summary>
        /// Saves the current node ID so ResetStoredConversation can jump back to it later.
        /// </summary>
        public void SetStoreConversation() {
            pStoredConversation = dialogue.currentConversation;
        }

        /// <summary>
        /// Restores the saved node and clears the slot back to -1; called with nothing stored, it
        /// sets the node to -1.
        /// </summary>
        public void ResetStoredConversation() {
            SetCurrentConversation(pStoredConversation);
            pStoredConversation = -1;
        }

        // Update is called once per frame
        void Update () {
            // Motion is detected by comparing x and y with the last recorded position, so tweens
            // and direct SetPosition calls both count and z changes do not. While moving, the
            // collider is disabled, and it comes back on the first still frame, unless
            // pOverrideCollider is set.
            if (!overrideMovementCode) {
                if (mOldPos.x != mTransform.position.x || mOldPos.y != mTransform.position.y) {
                    pAnimator.SetBool ("IsMoving", true);
                    if ( !pOverrideCollider ) {
                        SetCollider(false);
                    }
                    mOldPos = mTransform.position;
                } else {
                    pAnimator.SetBool ("IsMoving", false);
                    if ( !pOverrideCollider) {
                        SetCollider(true);
                    }
                }
            }
        }

        private void FaceLeft() {
            SetDirection(false);
        }

        private void FaceRight() {
            SetDirection(true);
        }

        /// <summary>
        /// Without inversion a localScale.x of 1 means facing right; with mInvertDirection, -1
        /// means facing right. Flipping the scale mirrors the collider offset, so the position
        /// shifts by twice offset.x to keep the collider centre in place: with offset.x 0.05,
        /// turning left raises x by 0.1 and turning right lowers it again. Nothing happens when
        /// already facing the requested way, and dontTurnAround is not checked here.
        /// </summary>
        public virtual void SetDirection(bool right) {
            bool currentlyRight = (transform.localScale.x == 1f);
            if (!mInvertDirection) {
                if (currentlyRight != right) {
                    if (right) {
                        transform.localScale = new Vector3(1f, 1f, 1f);
                        transform.position -= new Vector3(pCollider.offset.x*2, 0, 0);
                    } else {
                        transform.localScale = new Vector3(-1f, 1f, 1f);
                        transform.position += new Vector3(pCollider.offset.x*2, 0, 0);
                    }
                }
            }
            else {
                currentlyRight = (transform.localScale.x == -1f);
                if (currentlyRight != right) {
                    if (!right) {
                        transform.localScale = new Vector3(1f, 1f, 1f);
                        transform.position -= new Vector3(pCollider.offset.x*2, 0, 0);
                        
                    } else {
                        transform.localScale = new Vector3(-1f, 1f, 1f);
                        transform.position += new Vector3(pCollider.offset.x * 2, 0, 0);
                    }
                }
            }

        }

        /// <summary>
        /// Turns toward the player's x unless dontTurnAround is set; an equal x counts as not
        /// right.
        /// </summary>
        public void CheckTurnAround() {
            if (!dontTurnAround) {
                SetDirection(player.transform.position.x > transform.position.x);
            }
        }

        /// <summary>
        /// Sets dontTurnAround to true, which stops CheckTurnAround and the callback overload of
        /// WalkPath from turning the NPC; DisableTurnAround clears it.
        /// </summary>
        public void EnableTurnAround() {
            dontTurnAround = true;
        }

        public void DisableTurnAround() {
            dontTurnAround = false;
        }

        /// <summary>
        /// Opens the current node. An empty NPC field means this NPC speaks and turns to the
        /// player. Any other name except Player is looked up through NPCManager, and that NPC turns
        /// and is faced only when it stands in the room on screen. Player shows the player's
        /// portraits in light gray. The exclamation marker goes to the speaker, or to this NPC for
        /// player lines, and the options panel is filled last.
        /// </summary>
        public override void Interact()
        {
            base.Interact();
            DialogueNode d = GetCurrentConversation();
            if (string.IsNullOrEmpty(GetCurrentConversation().NPC))
            {
                CheckTurnAround();
                FindObjectOfType<ExclamationController>().AttachExclamation(this);
                player.SetDirection();
                UI.StartDialogue(d.DialogueText, this);
            }
            else if (GetCurrentConversation().NPC != "Player")
            {
                NPCBehavior n = NPCManager.instance.GetNPC(d.NPC);
                FindObjectOfType<ExclamationController>().AttachExclamation(n);
                // The dialogue starts with the other NPC's portrait whether or not it is in the
                // room on screen.
                if (n.GetCurrentRoom() == EnvironmentController.currentRoom) {
                    n.CheckTurnAround();
                    player.SetDirection(n);
                }
                UI.StartDialogue(d.DialogueText, n);
            }
            else
            {
                FindObjectOfType<ExclamationController>().AttachExclamation(this);
                player.SetDirection(this);
                UI.StartDialogue(GetCurrentConversation().DialogueText, player.face, player.faceMO, new Color(0.8f,0.8f,0.8f));
            }
            UI.UpdateOptionsPanel(GetCurrentOptions());
        }

        public override int GetOptionCount()
        {
            return GetCurrentConversation().Options.Count;
        }

        /// <summary>
        /// Handles the option last chosen. A DestinationID of 0 or more moves to that node and
        /// shows it with the same three-way speaker choice as Interact, except another NPC is
        /// turned and faced even outside the current room. -1 ends the conversation: a stored node
        /// wins, otherwise a ResolutionID above 0 becomes the next starting node, -1 resets to node
        /// 0 and 0 leaves the node unchanged. Anything below -1 clears the interactable and returns
        /// before the flag and option update.
        /// </summary>
        public override void DoBaseFunction()
        {
            if (lastSelectedOption.DestinationID > -1)
            {
                dialogue.currentConversation = lastSelectedOption.DestinationID;
                // UI.HideOptions returns an IEnumerator, so it runs as a coroutine owned by this
                // NPC.
                StartCoroutine(UI.HideOptions(false));
                if (string.IsNullOrEmpty(GetCurrentConversation().NPC))
                {
                    FindObjectOfType<ExclamationController>().AttachExclamation(this);
                    player.SetDirection();
                    UI.StartDialogue(GetCurrentConversation().DialogueText, this);
                }
                else if (GetCurrentConversation().NPC != "Player")
                {
                    NPCBehavior n = NPCManager.instance.GetNPC(GetCurrentConversation().NPC);
                    FindObjectOfType<ExclamationController>().AttachExclamation(n);
                    n.CheckTurnAround();
                    player.SetDirection(n);
                    UI.StartDialogue(GetCurrentConversation().DialogueText, n);
                }
                else
                {
                    FindObjectOfType<ExclamationController>().AttachExclamation(this);
                    player.SetDirection(this);
                    UI.StartDialogue(GetCurrentConversation().DialogueText, player.face, player.faceMO, new Color(0.8f, 0.8f, 0.8f));
                }
            }
            else if (lastSelectedOption.DestinationID == -1)
            {
                UI.CollapseDialogue();
                player.SetInteractable(null);
                if (pStoredConversation > -1) {
                    ResetStoredConversation();
                }
                else if (lastSelectedOption.ResolutionID > 0)
                {
                    dialogue.currentConversation = lastSelectedOption.ResolutionID;
                } else if ( lastSelectedOption.ResolutionID == -1 ) {
                    dialogue.currentConversation = 0;
                }
            }
            else
            {
                player.SetInteractable(null);
                return;
            }
            // Reached only through the first two branches; the option's SetFlag is recorded in
            // EnvironmentController before the options refresh.
            if (lastSelectedOption.SetFlag != Flag.None)
            {
                EnvironmentController.Instance.AddFlag( lastSelectedOption.SetFlag );
            }

            UpdateOptions();
        }

        /// <summary>
        /// Advances a node that has no options. A non-empty FunctionCall names a method that Invoke
        /// looks up on this MonoBehaviour, private methods included, and schedules with zero delay.
        /// A JumpNode of 0 or more moves there and shows it as in DoBaseFunction. Otherwise the
        /// conversation closes and returns before UpdateOptions: a ResolutionID of 0 or more
        /// becomes the next node and -1 resets to 0, so unlike DoBaseFunction a ResolutionID of 0
        /// moves to node 0.
        /// </summary>
        public override void DoJumpFunction()
        {
            UI.PlaySoundEffect("Confirm");
            if (!string.IsNullOrEmpty(GetCurrentConversation().FunctionCall))
            {
                Invoke(GetCurrentConversation().FunctionCall, 0f);
            }

            if (dialogue.GetCurrentNode().JumpNode > -1) {
                dialogue.currentConversation = GetCurrentConversation().JumpNode;
                if (string.IsNullOrEmpty ( GetCurrentConversation ().NPC )) {
                    FindObjectOfType<ExclamationController>().AttachExclamation(this);
                    CheckTurnAround();
                    player.SetDirection(this);
                    UI.StartDialogue(GetCurrentConversation().DialogueText, this);
                } else if (GetCurrentConversation().NPC != "Player") {
                    NPCBehavior n = NPCManager.instance.GetNPC(GetCurrentConversation().NPC);
                    FindObjectOfType<ExclamationController>().AttachExclamation(n);
                    n.CheckTurnAround();
                    player.SetDirection(n);
                    UI.StartDialogue(GetCurrentConversation().DialogueText, n);
                } else {
                    FindObjectOfType<ExclamationController>().AttachExclamation(this);
                    player.SetDirection(this);
                    UI.StartDialogue(GetCurrentConversation().DialogueText, player.face, player.faceMO, new Color(0.8f, 0.8f, 0.8f));
                }
            } else {
                UI.CollapseDialogue();
                player.SetInteractable( null );
                if (GetCurrentConversation().ResolutionID > -1) {
                    dialogue.currentConversation = GetCurrentConversation().ResolutionID;
                } else if ( GetCurrentConversation().ResolutionID == -1 ) {
                    dialogue.currentConversation = 0;
                }
                return;
            }

            UpdateOptions();
        }

        public void SetCurrentConversation(int x) {
            dialogue.currentConversation = x;
        }

        public override DialogueOption[] GetCurrentOptions()
        {
            return GetCurrentConversation().Options.ToArray();
        }

        /// <summary>
        /// Mission updates go through SetMissionStatus with code 0 to add, 1 to complete and 2 to
        /// fail; this overload records Room.None for the mission.
        /// </summary>
        public void ActivateMission(Mission m) {
            StartCoroutine(SetMissionStatus(m, 0));
        }
        public void ActivateMission(Mission m, Room r) {
            StartCoroutine(SetMissionStatus(m, 0, r));
        }

        public void CompleteMission(Mission m)
        {
            StartCoroutine(SetMissionStatus(m, 1));
        }

        public void FailMission(Mission m) {
            StartCoroutine(SetMissionStatus(m, 2));
        }


        /// <summary>
        /// Waits one frame before touching the UI, so the change lands on the next frame rather
        /// than inside the caller. Codes other than 0, 1 and 2 do nothing.
        /// </summary>
        private IEnumerator SetMissionStatus(Mission m, int x)
        {
            yield return null;
            switch ( x ) {
                case 0:
                    UI.AddMission(m, this, Room.None);
                break;
                case 1:
                    UI.CompleteMission(m);
                break;
                case 2:
                    UI.FailMission(m);
                break;
            }
        }
        /// <summary>
        /// Same codes as the overload above, but r is passed to UI.AddMission instead of Room.None.
        /// </summary>
        private IEnumerator SetMissionStatus(Mission m, int x, Room r)
        {
            yield return null;
            switch (x)
            {
                case 0:
                    UI.AddMission(m, this, r);
                    break;
                case 1:
                    UI.CompleteMission(m);
                    break;
                case 2:
                    UI.FailMission(m);
                    break;
            }
        }

		/// <summary>
		/// Asks the grandparent's RoomEventManager for a path from the collider centre (position
		/// plus offset) to dest, with the NPC's own collider disabled just for the search. A time
		/// of 0 means the duration comes from path length at 1.5 units per second with a 0.5 second
		/// floor: a 3-unit path takes 2 seconds, a 0.3-unit path 0.5.
		/// </summary>
		public void WalkToPoint(Vector3 dest, float time) {
            SetCollider(false);
            Vector3[] v = transform.parent.parent.GetComponent<RoomEventManager>().pathFinder.FindPath(transform.localPosition + (Vector3)pCollider.offset, dest);
            SetCollider(true);
            if (time == 0) {
                time = PathFinder.PathDistance(v, transform.localPosition + (Vector3)pCollider.offset) / 1.5f;
                time = Mathf.Max(time, 0.5f);
            }
            
			WalkPath( v, time );
		}

        /// <summary>
        /// On the shortcut below time is passed through unchanged, including 0; only the
        /// pathfinding branch computes a default duration.
        /// </summary>
        public void WalkToPoint(Vector3 dest, float time, TweenCallback del) {
            Vector3[] v;
            if (Vector3.Distance(transform.localPosition, dest) < 0.01f) {
                //this shortcut may cause an issue at some point. This prevents NPCs from glitching and turning around while they are just close enough to the destination we don't need to pathfind, but may cause issues if we do a similar action and they need to walk ~4cm or less
                v = new Vector3[] {dest};
            } else {
                SetCollider(false);
                v = transform.parent.parent.GetComponent<RoomEventManager>().pathFinder.FindPath(transform.localPosition + (Vector3)pCollider.offset, dest);
                SetCollider(true);
                if (time == 0) {
                    time = PathFinder.PathDistance(v, transform.localPosition + (Vector3)pCollider.offset) / 1.5f;
                    time = Mathf.Max(time, 0.5f);
                }
            }
            
            WalkPath(v, time, del);
        }

        /// <summary>
        /// Skips pathfinding and tweens straight to dest; the default time uses the 2D distance
        /// from the collider centre at the same 1.5 units per second and 0.5 second floor as
        /// WalkToPoint.
        /// </summary>
        public void WalkStraightLine(Vector3 dest, float time) {
            Vector3[] v = new Vector3[] { dest };
            if (time == 0) {
                time = Vector2.Distance(dest, transform.localPosition + (Vector3)pCollider.offset) / 1.5f;
                time = Mathf.Max(time, 0.5f);
            }
            WalkPath(v, time);
        }

        public void WalkStraightLine(Vector3 dest, float time, TweenCallback del) {
            Vector3[] v = new Vector3[] { dest };
            if (time == 0) {
                time = Vector2.Distance(dest, transform.localPosition + (Vector3)pCollider.offset) / 1.5f;
                time = Mathf.Max(time, 0.5f);
            }
            WalkPath(v, time, del);
        }

        /// <summary>
        /// Linear tween along local x over d seconds with the collider off; del runs on completion
        /// and the appended handler turns the collider back on after it.
        /// </summary>
        public void WalkToX(float x, float d, TweenCallback del) {
            SetCollider(false);
            transform.DOLocalMoveX(x, d).SetEase(Ease.Linear).OnComplete(del).onComplete += () => {
                SetCollider(true);
            };
        }

        /// <summary>
        /// Same move without a caller callback; completion only re-enables the collider.
        /// </summary>
        public void WalkToX(float x, float d) {
            SetCollider(false);
            transform.DOLocalMoveX(x, d).SetEase(Ease.Linear).onComplete = () => {
                pCollider.enabled = true;
            };
        }

        /// <summary>
        /// Y counterpart of WalkToX: del runs first on completion, then the collider is re-enabled.
        /// </summary>
        public void WalkToY(float x, float d, TweenCallback del) {
            SetCollider(false);
            transform.DOLocalMoveY(x, d).SetEase(Ease.Linear).OnComplete(del).onComplete += () => {
                pCollider.enabled = true;
            };
        }

        public void WalkToY(float x, float d) {
            SetCollider(false);
            transform.DOLocalMoveY(x, d).SetEase(Ease.Linear).onComplete = () => {
                pCollider.enabled = true;
            };
        }

        /// <summary>
        /// Passes an empty delegate so both overloads share one implementation.
        /// </summary>
        public void WalkNearPoint(Vector2 dest, float buffer, float time)
        {
            WalkNearPoint(dest, buffer, time, delegate { });
        }

        /// <summary>
        /// Finds a path to dest, then pulls the last waypoint back toward the one before it by
        /// buffer, measured in x and y, so the NPC stops short of the target. With previous point
        /// (0,0), last (1,0) and buffer 0.2 the path ends at (0.8,0). A one-point path measures
        /// from the current local position instead. A buffer longer than that segment makes the
        /// scale negative and puts the end on the far side of the previous point.
        /// </summary>
        public void WalkNearPoint(Vector2 dest, float buffer, float time, TweenCallback del)
        {
            SetCollider(false);
            Vector3[] v = transform.parent.parent.GetComponent<RoomEventManager>().pathFinder.FindPath(transform.localPosition + (Vector3)pCollider.offset, dest);
            SetCollider(true);
            if (v.Length > 1)
            {
                Vector3 currPos = v[v.Length - 1];
                Vector3 prevPos = v[v.Length - 2];
                Vector3 diff = (currPos - prevPos).normalized * (Vector2.Distance(currPos, prevPos) - buffer);
                v[v.Length - 1] = prevPos + diff;
            }
            else
            {
                Vector3 currPos = v[v.Length - 1];
                Vector3 prevPos = transform.localPosition;
                Vector3 diff = (currPos - prevPos).normalized * (Vector2.Distance(currPos, prevPos) - buffer);
                v[v.Length - 1] = diff + prevPos;
            }
            if (time == 0)
            {
                time = PathFinder.PathDistance(v, transform.localPosition + (Vector3)pCollider.offset) / 1.5f;
                time = Mathf.Max(time, 0.5f);
            }
            WalkPath(v, time, del);
        }

        /// <summary>
        /// Every WalkToPlayer overload targets the player's local position through WalkNearPoint;
        /// buffer defaults to 0.2 and time to 0, which WalkNearPoint turns into a speed-based
        /// duration. Where a float named x is taken, it is the walk time.
        /// </summary>
        public void WalkToPlayer() {
			WalkNearPoint ((Vector2)player.transform.localPosition, 0.2f, 0f);
		}

		public void WalkToPlayer(float time) {
			WalkNearPoint ( (Vector2)player.transform.localPosition, 0.2f, time);
		}
        
        public void WalkToPlayer (float time, float buffer) {
            WalkNearPoint ( (Vector2)player.transform.localPosition, buffer, time);
        }

        public void WalkToPlayer(TweenCallback del) {
			WalkNearPoint ( (Vector2)player.transform.localPosition, 0.2f, 0f, del);
		}

		public void WalkToPlayer(float x, TweenCallback del) {
            WalkNearPoint ( (Vector2)player.transform.localPosition, 0.2f, x, del);
		}

		public void WalkToPlayer(float x, float buffer, TweenCallback del) {
			WalkNearPoint ( (Vector2)player.transform.localPosition, buffer, x, del);
		}

        /// <summary>
        /// Does nothing while pOverrideCollider is set, so SetOverrideCollider(true) freezes the
        /// collider in its current state.
        /// </summary>
        public void SetCollider(bool x) {
            if ( !pOverrideCollider ) {
                pCollider.enabled = x;
            }
        }

        public void SetOverrideCollider(bool x) {
            pOverrideCollider = x;
        }

        /// <summary>
        /// Sets dontTurnAround through EnableTurnAround, then turns once toward the player.
        /// SetDirection ignores the flag, so this turn still happens while later CheckTurnAround
        /// calls keep the facing.
        /// </summary>
        public void FacePlayer() {
            EnableTurnAround();
            SetDirection(player.transform.position.x > transform.position.x);
        }

        /// <summary>
        /// Virtual hook; the base version yields one frame and finishes.
        /// </summary>
        public virtual IEnumerator EndDayCoroutine() {
            yield return null;
        }

        public void SetPosition(Vector3 v) {
            transform.localPosition = v;
        }

        public void SetPosition(float x, float y, float z) {
            transform.localPosition = new Vector3(x, y, z);
        }

        /// <summary>
        /// DOKill stops every tween on this transform first without completing it, so a new walk
        /// replaces one in progress and the old OnComplete does not run. On each waypoint change
        /// the NPC faces v[i] relative to its current x; the bounds check skips indexes past the
        /// array. This overload turns even when dontTurnAround is set.
        /// </summary>
        public virtual void WalkPath(Vector3[] v, float t) {
            transform.DOKill();
            transform.DOLocalPath(v, t, PathType.Linear, PathMode.TopDown2D, 10).SetEase(Ease.Linear).OnWaypointChange(i => {
                if (i < v.Length) {
                    SetDirection(transform.localPosition.x < v[i].x);
                }
            });
        }

        /// <summary>
        /// Same as above plus del on completion, and the turn is skipped while dontTurnAround is
        /// set.
        /// </summary>
        public virtual void WalkPath(Vector3[] v, float t, TweenCallback del) {
            transform.DOKill();
            transform.DOLocalPath(v, t, PathType.Linear, PathMode.TopDown2D, 10).SetEase(Ease.Linear).OnComplete(del).OnWaypointChange(i => {
                if (i < v.Length && !dontTurnAround) {
                    SetDirection(transform.localPosition.x < v[i].x);
                }
            });
        }


        /// <summary>
        /// Switches to an already cached room tree; unlike AddConversation it loads nothing, and
        /// the dictionary indexer throws KeyNotFoundException for an uncached room.
        /// </summary>
        public void SetDialogue(Room r) {
            dialogue = conversations [ r ];
        }

        

        public void StartJumping() {
            pAnimator.SetBool("IsJumping", true);
        }

        public void StopJumping() {
            pAnimator.SetBool("IsJumping", false);
        }

        

        /// <summary>
        /// Does nothing when there is no child named shadow.
        /// </summary>
        public void HideShadow() {
            if ( transform.Find("shadow") ) {
                transform.Find("shadow").GetComponent<SpriteRenderer>().enabled = false;
            }
        }

        public void ShowShadow() {
            transform.Find("shadow").GetComponent<SpriteRenderer>().enabled = true;
        }

        public void EnableShadowCollisions() {
            transform.Find("shadow").GetComponent<BoxCollider2D>().enabled = true;
        }

        public void DisableShadowCollision() {
            transform.Find("shadow").GetComponent<BoxCollider2D>().enabled = false;
        }

        /// <summary>
        /// Plays the sound only when this NPC is in the room on screen, then stamps a hole into the
        /// head sprite. It reads the 22x22 block at the head sprite's rect origin, so the head
        /// texture must be readable. Each non-transparent hole pixel clears the matching head pixel
        /// when it is pure white and is copied over it otherwise. Pixels are matched by index, so
        /// the hole texture must have at most 22x22 pixels.
        /// </summary>
        public void GetShot() {
            if (GetCurrentRoom() == EnvironmentController.currentRoom) {
                AudioController.instance.PlaySound("RayGun");
            }
            Sprite holeTexture = Resources.Load<Sprite>("Art/Overlays/HoleInHead");
            SpriteRenderer head = transform.Find(transform.name + "Root/headBone/head").GetComponent<SpriteRenderer>();
            Color[] holePixels = holeTexture.texture.GetPixels();
            Sprite s = head.sprite;
            Color[] headPixels = head.sprite.texture.GetPixels((int)s.textureRect.x, (int)s.textureRect.y, 22, 22);
            for (int i = 0; i < holePixels.Length; i++) {
                if ( holePixels [ i ].a != 0f ) {
                    if ( holePixels[ i ] == Color.white ) {
                        headPixels [ i ] = new Color ( 0f, 0f, 0f, 0f );
                    } else {
                        headPixels [ i ] = holePixels [ i ];
                    }
                }
            }
            // The result becomes a new 22x22 point-filtered texture wrapped in a centred sprite at
            // 100 pixels per unit. It replaces the sprite of the head found at
            // <name>Root/headBone/head, which is looked up separately from pHeadSprite.
            Texture2D t = new Texture2D(22, 22, TextureFormat.RGBA32, false);
            t.SetPixels(headPixels);
            t.filterMode = FilterMode.Point;
            t.Apply();
            
            Sprite altSprite = Sprite.Create(t, new Rect(0, 0, (float)t.width, (float)t.height), new Vector2(0.5f, 0.5f), 100f);
            head.sprite = altSprite;
            pAnimator.SetBool("FallDown", true);
            // Both blood particle prefabs are parented to the NPC at the same local spot, with
            // collision plane 0 set to the shadow transform so particles collide there; the stream
            // is offset -0.01 on z.
            GameObject slashes = Instantiate(Resources.Load("Prefabs/BloodExplosion")) as GameObject;
            slashes.transform.parent = transform;
            slashes.transform.localPosition = new Vector3(-0.036f, -0.003f, 0f);
            slashes.GetComponent<ParticleSystem>().collision.SetPlane(0, transform.Find("shadow"));
            slashes.GetComponent<ParticleSystem>().Play();

            GameObject stream = Instantiate(Resources.Load("Prefabs/BloodStream")) as GameObject;
            stream.transform.parent = transform;
            stream.transform.localPosition = new Vector3(-0.036f, -0.003f, -0.01f);
            stream.GetComponent<ParticleSystem>().collision.SetPlane(0, transform.Find("shadow"));
            stream.GetComponent<ParticleSystem>().Play();

        }

        /// <summary>
        /// Gives each child sprite object its own BoxCollider2D; GetComponentsInChildren skips
        /// inactive objects by default, so only active ones get one.
        /// </summary>
        public void Explode() {
            foreach (SpriteRenderer s in GetComponentsInChildren<SpriteRenderer>()) {
                s.gameObject.AddComponent<BoxCollider2D>();
                
            }
        }

        /// <summary>
        /// Calls the inherited Interact(int) after t seconds; the one-argument overload captures
        /// the current node ID now, not when the delay ends.
        /// </summary>
        public void StartWaitToInteract(float t, int i) {
            StartCoroutine(WaitToInteract(t, i));
        }

        public void StartWaitToInteract(float t) {
            StartCoroutine(WaitToInteract(t, GetCurrentConversation ().NodeID));
        }

        protected IEnumerator WaitToInteract(float t, int i) {
            yield return new WaitForSeconds(t);
            Interact(i);
        }

        /// <summary>
        /// Parents g to the right-arm sprite at &lt;name&gt;Root/bodyBone/armRightBone/armRight,
        /// then applies offset and the Euler rotation in that arm's local space.
        /// </summary>
        public void AttachItem ( GameObject g, Vector3 offset, Vector3 rot ) {
            g.transform.SetParent ( transform.Find( transform.name + "Root/bodyBone/armRightBone/armRight" ) );
            g.transform.localPosition = offset;
            g.transform.localRotation = Quaternion.Euler ( rot );
        }

        /// <summary>
        /// Stores the object on AnimationEvents and raises PushButton so the pick-up animation
        /// plays.
        /// </summary>
        public void PickUpItem( GameObject g ) {
            pAnimationEvents.SetPickUpObject(g);
            pAnimator.SetBool("PushButton", true);
        }

        public void PickUpItem(string s) {
            pAnimationEvents.SetPickUpObject(GameObject.Find(s));
            pAnimator.SetBool("PushButton", true);
        }

        /// <summary>
        /// If g is already the pick-up object, the action runs at once; otherwise the pick-up
        /// starts and the action waits in DoActionAfterPickUp.
        /// </summary>
        public void PickUpItem(GameObject g, UnityAction a) {
            if (pAnimationEvents.GetPickUpObject() == g) {
                a();
            } else {
                pAnimationEvents.SetPickUpObject(g);
                pAnimator.SetBool("PushButton", true);
                StartCoroutine(DoActionAfterPickUp(a));
            }
        }

        /// <summary>
        /// The string overloads resolve the object with GameObject.Find, which searches only active
        /// objects, once for the comparison and again to store it.
        /// </summary>
        public void PickUpItem(string s, UnityAction a) {
            if (pAnimationEvents.GetPickUpObject() == GameObject.Find(s)) {
                a();
            } else {
                pAnimationEvents.SetPickUpObject(GameObject.Find(s));
                pAnimator.SetBool("PushButton", true);
                StartCoroutine(DoActionAfterPickUp(a));
            }
        }

        /// <summary>
        /// Waits one second so the press animation can begin, then waits frame by frame while layer
        /// 0 is still in Base.Kid_Press_Button, and runs the action once it leaves that state.
        /// </summary>
        IEnumerator DoActionAfterPickUp(UnityAction a) {
            yield return new WaitForSeconds(1f);
            while (pAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base.Kid_Press_Button")) {
                yield return null;
            }
            a();
        }

        /// <summary>
        /// Pulses IsPunching: true now and false 0.1 seconds later through a coroutine, so the
        /// animator sees the flag for more than a single call.
        /// </summary>
        public void ThrowItem() {
            SetAnimatorBool("IsPunching", true);
            SetAnimatorBool("IsPunching", false, 0.1f);
        }

        public void ThrowItem ( Vector2 v ) {
            pAnimationEvents.SetItemDestination(v);
            SetAnimatorBool("IsPunching", true);
            SetAnimatorBool("IsPunching", false, 0.1f);
        }

        public void ThrowItem ( Vector2 v, float x ) {
            pAnimationEvents.SetItemDestination(v);
            pAnimationEvents.SetItemFlyTime(x);
            SetAnimatorBool("IsPunching", true);
            SetAnimatorBool("IsPunching", false, 0.1f);
        }

        /// <summary>
        /// Destination, fly time and completion callback are stored on AnimationEvents before the
        /// punch starts; here the pulse itself is delayed, with true at 0.1 and false at 0.2
        /// seconds.
        /// </summary>
        public void ThrowItem(Vector2 v, float x, TweenCallback t) {
            pAnimationEvents.SetItemDestination(v);
            pAnimationEvents.SetItemFlyTime(x);
            pAnimationEvents.SetItemComplete(t);
            SetAnimatorBool("IsPunching", true, 0.1f);
            SetAnimatorBool("IsPunching", false, 0.2f);
        }

        /// <summary>
        /// Chains a pick-up of the object named s with a throw to dest, which runs once the pick-up
        /// finishes, or at once when that object is already the pick-up object.
        /// </summary>
        public void PickUpAndThrow(string s, Vector2 dest, float time, TweenCallback t) {
            PickUpItem(s, () => ThrowItem(dest, time, t));
        }

        public Animator GetAnimator() {
            return pAnimator;
        }

        public AnimationEvents GetAnimationEvents() {
            return pAnimationEvents;
        }

        public void SetAnimatorBool ( string b, bool v ) {
            pAnimator.SetBool(b, v);
        }

        /// <summary>
        /// Delayed variants run as coroutines on this component, so they are dropped if its
        /// GameObject is deactivated or destroyed before t passes.
        /// </summary>
        public void SetAnimatorBool( string b, bool v, float t) {
            StartCoroutine(WaitAnimatorBool(b, v, t));
        }

        IEnumerator WaitAnimatorBool(string b, bool v, float t) {
            yield return new WaitForSeconds(t);
            SetAnimatorBool(b, v);
        }

        public void SetAnimatorTrigger(string x) {
            pAnimator.SetTrigger(x);
        }

        public void SetAnimatorTrigger(string x, float t) {
            StartCoroutine(WaitAnimatorTrigger(x, t));
        }

        IEnumerator WaitAnimatorTrigger(string b, float t) {
            yield return new WaitForSeconds(t);
            SetAnimatorTrigger(b);
        }


        /// <summary>
        /// Registers this NPC as the follower and starts the trailing coroutine, which runs until a
        /// StopFollowingPlayer overload clears mFollowingPlayer.
        /// </summary>
        public void StartFollowingPlayer() {
            mFollowingPlayer = true;
            EnvironmentController.Instance.SetFollower(this);
            StartCoroutine(FollowPlayer());
        }

        /// <summary>
        /// Hands movement back to Update and depth back to DepthPositioner, and clears the follower
        /// in EnvironmentController.
        /// </summary>
        public void StopFollowingPlayer() {
            mFollowingPlayer = false;
            overrideMovementCode = false;
            GetComponent<DepthPositioner>().overrideDepth = false;
            EnvironmentController.Instance.ClearFollower();
        }

        /// <summary>
        /// Same as the overload above but leaves EnvironmentController's follower registration in
        /// place.
        /// </summary>
        public void StopFollowingPlayer(bool x) {
            mFollowingPlayer = false;
            overrideMovementCode = false;
            GetComponent<DepthPositioner>().overrideDepth = false;
        }

        /// <summary>
        /// Keeps a queue of world positions for the NPC to replay, seeded with 10 points from the
        /// NPC toward the player: NPC at x 0 and player at x 1 gives 0, 0.1 and so on to 0.9. Each
        /// frame the player's rigidbody is moving, its position is appended, and once more than 10
        /// are queued the NPC jumps to the oldest and drops it, staying about ten samples behind.
        /// While the player is still, nothing is consumed and IsMoving is false.
        /// </summary>
        IEnumerator FollowPlayer() {
            List<Vector3> pos = new List<Vector3>();
            Room r = GetCurrentRoom();
            for (int i = 0; i < 10; i++) {
                pos.Add(transform.position + (player.transform.position - transform.position) * i / 10f);
            }
            // Takes over from Update and DepthPositioner for the whole follow; the collider is
            // also forced off every frame.
            overrideMovementCode = true;
            GetComponent<DepthPositioner>().overrideDepth = true;
            while (mFollowingPlayer) {
                SetCollider(false);
                // After a room change it waits half a second, then reseeds the queue from the
                // NPC's new position toward the player, so points from the previous room are not
                // replayed.
                if (EnvironmentController.currentRoom != r) {
                    yield return new WaitForSeconds(0.5f);
                    pos.Clear();
                    for (int i = 0; i < 10; i++) {
                        pos.Add(transform              .position + (player.transform.position          - transform              .position)              * i / 10f);
                    }
                    r = EnvironmentController.currentRoom;
                }
                if (player.GetRigidbody().velocity != Vector2.zero) {
                    if (pos[pos.Count - 1] != player.transform.position) {
                        pos.Add(player.transform.position + new Vector3(0f, 0f, 0.00001f)); //prevent 0 distance paths
                    }
                    if (pos.Count > 10) {
                        pAnimator.SetBool("IsMoving", true);
                        // Turns only when x changes, so purely vertical steps keep the current
                        // facing.
                        if (transform.position.x != pos[0].x) {
                            SetDirection(transform.position.x < pos[0].x);
                        }
                        transform.position = pos[0];
                        pos.RemoveAt(0);
                    }
                       
                } else {
                    pAnimator.SetBool("IsMoving", false);
                }

                yield return null;
            }
        }

        public NPCBehavior GetNPC ( string x ) {
            return NPCManager.instance.GetNPC(x);
        }

        /// <summary>
        /// Finds the head sprite when it is not yet set, then applies every FacialBlock with a
        /// matching expression, so with duplicates the last one wins; no match leaves face, faceMO
        /// and the head unchanged.
        /// </summary>
        public void SetFacialExpression(FacialExpression f) {
            if ( !pHeadSprite ) {
                GetHeadSprite();
            }
            foreach ( FacialBlock b in expressions) {
                if (b.facialExpression == f) {
                    face = b.face;
                    faceMO = b.faceMO;
                    pHeadSprite.sprite = b.face;
                    pCurrentExpression = f;
                }
            }
        }

        /// <summary>
        /// Portraits and current expression come from the matching block, but the head shows s
        /// instead; unlike the first overload it does not look up a missing head sprite.
        /// </summary>
        public void SetFacialExpression(FacialExpression f, Sprite s) {
            foreach (FacialBlock b in expressions) {
                if (b.facialExpression == f) {
                    face = b.face;
                    faceMO = b.faceMO;
                    pCurrentExpression = f;
                }
            }
            pHeadSprite.sprite = s;
        }

        /// <summary>
        /// Applies the block as the first overload does, without the head lookup, then fires s as
        /// an animator trigger.
        /// </summary>
        public void SetFacialExpression(FacialExpression f, string s) {
            foreach (FacialBlock b in expressions) {
                if (b.facialExpression == f) {
                    face = b.face;
                    faceMO = b.faceMO;
                    pHeadSprite.sprite = b.face;
                    pCurrentExpression = f;
                }
            }
            SetAnimatorTrigger(s);
        }

        public void SetCameraTarget() {
            FindObjectOfType<CameraController>().SetTargetNPC(transform);
        }

        public void ClearCameraTarget() {
            FindObjectOfType<CameraController>().ClearTarget();
        }

        /// <summary>
        /// Every case is empty, so the base version does nothing for any time of day; being
        /// virtual, derived types can add behaviour.
        /// </summary>
        public virtual void CheckStatus(TimeOfDay t) {
            switch ( t ) {
                case TimeOfDay.MorningTime:
                break;
                case TimeOfDay.LunchTime:
                break;
                case TimeOfDay.RecessTime:
                break;
                case TimeOfDay.SupportTime:
                break;
            }
        }

        public void OverrideCurrentRoom() {
        }

        /// <summary>
        /// Reads the room from a RoomEventManager on the grandparent transform, the same one the
        /// walk methods use for pathfinding; without one it returns Room.Lair, and a missing parent
        /// or grandparent throws instead.
        /// </summary>
        public Room GetCurrentRoom() {
            RoomEventManager r = transform.parent.parent.GetComponent<RoomEventManager>();
            if (r) {
                return r.GetComponent<RoomEventManager>().room;
            }
            return Room.Lair;
        }

        /// <summary>
        /// Hides only the head renderer and leaves the rest to the Decapitation animator trigger.
        /// </summary>
        public void HeadExplode() {
            pHeadSprite.enabled = false;
            SetAnimatorTrigger("Decapitation");
        }

        /// <summary>
        /// Affects renderers on active objects only, since GetComponentsInChildren skips inactive
        /// ones by default.
        /// </summary>
        public void SetSpriteOrder(int x) {
            foreach ( SpriteRenderer s in GetComponentsInChildren<SpriteRenderer>()) {
                s.sortingOrder = x;
            }
        }

        /// <summary>
        /// Puts the ScorchMark child at sorting order -5, then moves the scene object named
        /// LightningBolt onto this NPC and triggers its Strike animation.
        /// </summary>
        public void ShowScorchMark() {
            transform.Find("ScorchMark").GetComponent<SpriteRenderer>().sortingOrder = -5;
            GameObject g = GameObject.Find("LightningBolt");
            g.transform.position = transform.position;
            g.GetComponent<Animator>().SetTrigger("Strike");
        }

        /// <summary>
        /// With VisibleInsideMask each active child sprite shows only where a SpriteMask covers it;
        /// DisableSpriteMasks sets them back to None.
        /// </summary>
        public void EnableSpriteMasks() {
            foreach ( SpriteRenderer s in GetComponentsInChildren<SpriteRenderer>()) {
                s.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
            }
        }

        public void DisableSpriteMasks() {
            foreach (SpriteRenderer s in GetComponentsInChildren<SpriteRenderer>()) {
                s.maskInteraction = SpriteMaskInteraction.None;
            }
        }

        public override bool IsNPC() {
            return true;
        }

        public override NPCBehavior MyNPC() {
            return this;
        }

        /// <summary>
        /// Plays the power-down sound, switches off the current room's lights and sets the ambient
        /// light to black; WaitTurnLightsBackOn undoes the last two.
        /// </summary>
        public void TurnOffLights() {
            AudioController.instance.PlaySound("PowerDown");
            EnvironmentController.Instance.GetCurrentRoomEventManager().SetLights(false);
            RenderSettings.ambientLight = Color.black;
        }

        /// <summary>
        /// Both overloads set the player's dead state, run its shot reaction, play the shot sound
        /// and restore lights after one second; this one passes a fixed 54 to CallDeath where the
        /// other passes x, with 3 as the second argument in both.
        /// </summary>
        public void PlayerShotByPenny() {
            player.SetPlayerState(PlayerState.DeadState);
            FindObjectOfType<PlayerController>().GetShot();
            AudioController.instance.PlaySound("RayGun");
            StartCoroutine(WaitTurnLightsBackOn());
            UI.CallDeath(54, 3f);
        }

        public void PlayerShotByPenny(int x) {
            player.SetPlayerState(PlayerState.DeadState);
            FindObjectOfType<PlayerController>().GetShot();
            AudioController.instance.PlaySound("RayGun");
            StartCoroutine(WaitTurnLightsBackOn());
            UI.CallDeath(x, 3f);
        }

        /// <summary>
        /// Restores a fixed gray ambient colour and the room lights one second later; the room is
        /// looked up when the wait ends, not when it starts.
        /// </summary>
        IEnumerator WaitTurnLightsBackOn() {
            yield return new WaitForSeconds(1f);
            RenderSettings.ambientLight = new Color(0.2265f, 0.2265f, 0.2265f);
            EnvironmentController.Instance.GetCurrentRoomEventManager().SetLights(true);
        }

        /// <summary>
        /// Virtual; the base plays the interrupt sound and calls DecreaseActions on
        /// EnvironmentController.
        /// </summary>
        public virtual void ActionInterrupt() {
            UI.PlaySoundEffectInterrupt("AppleBite");
            EnvironmentController.Instance.DecreaseActions();
        }

        /// <summary>
        /// Turns on sprite masks and the FoodFight expression, then tints the body and both arms
        /// green through fixed &lt;name&gt;Root paths under the body bone.
        /// </summary>
        public void GetSlimed() {
            EnableSpriteMasks();
            SetFacialExpression(FacialExpression.FoodFight);
            string s = transform.name;
            transform.Find(s + "Root/bodyBone/body").GetComponent<SpriteRenderer>().color = Color.green;
            transform.Find(s + "Root/bodyBone/armRightBone/armRight").GetComponent<SpriteRenderer>().color = Color.green;
            transform.Find(s + "Root/bodyBone/armLeftBone/armLeft").GetComponent<SpriteRenderer>().color = Color.green;
        }

        /// <summary>
        /// As a private method it can be reached by name through the Invoke in DoJumpFunction. It
        /// fades the music, records this object's name as NPCManager's opponent, switches the
        /// player state and starts the battle.
        /// </summary>
        void StartMonstermonBattle() {
            AudioController.instance.FadeOutMusic();
            NPCManager.instance.monstermonOpponent = transform.name;
            player.SetPlayerState(PlayerState.MonstermonState);
            EnvironmentController.Instance.StartMonstermonBattle();
        }
    }
}
