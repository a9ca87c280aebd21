/*
 * Moves and animates the player each frame. Update turns the movement axes into rigidbody
 * velocity, then acts on the current PlayerState: it finds the nearest interactable in reach,
 * fires touch-activated ones, or sends Interact, Skip and Pause presses to the dialogue, option
 * and pause handling. Menus share the state pair mState and mStoredState with it. OpenPause stores
 * the state before switching to PauseState, and RestorePlayerState brings it back and marks that
 * frame so the closing press is not read twice. Scripted scenes tween the player along a path from
 * the room's path finder, and dress, tint or stage deaths by changing child sprite renderers found
 * by name.
 */
using System.Collections;
using DG.Tweening;
using Rewired;
using UnityEngine;

namespace KG2
{
    /// <summary>
    /// The player (the object named "Player" under a room's NPCs). Reads input each frame by
    /// state: walks and interacts in WalkState, finishes or skips typing in DialogueState, picks
    /// an option or continues in OptionState, and opens the pause panel. Scenes move it with
    /// WalkToPoint and dress it and kill it through the methods below.
    /// </summary>
    public class PlayerController : MonoBehaviour
    {
        /// <summary>
        /// Units per second for stick walking, after the input is clamped to length 1, and for
        /// scripted walks given no time.
        /// </summary>
        public float moveSpeed = 1.3f;
        // How far past the player's collider an interactable's collider still counts as in reach.
        public float reach = 0.05f;
        /// <summary>
        /// Replaced from faces and facesMO by GetFaceSprites when the hair index has a sprite
        /// there; otherwise the scene's sprite stays.
        /// </summary>
        public Sprite face;
        public Sprite faceMO;
        /// <summary>
        /// Found in Start as the child renderer named "head" (any case) when left unset;
        /// GetFaceSprites, ApplyFaceOverlay, HeadExplode and Explode all skip it or fall back while
        /// it is still missing.
        /// </summary>
        public SpriteRenderer headSpriteRenderer;
        // Indexed by hair style or outfit, as in the save's CurrentHairStyle and CurrentOutfit.
        public Sprite[] hairStyles = new Sprite[0], faces = new Sprite[0], facesMO = new Sprite[0];
        /// <summary>
        /// Indexed by outfit; ApplyOutfit puts the same arms entry on both the left and the right
        /// arm renderers.
        /// </summary>
        public Sprite[] outfits = new Sprite[0], arms = new Sprite[0];
        public int gymClothes;
        public Sprite janitorBloodOverlay;
        /// <summary>
        /// When set, Face leaves the scale alone, so neither stick input nor scripted walks flip
        /// the sprite.
        /// </summary>
        public bool dontTurnAround;

        // Unset, the state is WalkState (see PlayerState).
        PlayerState mState;
        /// <summary>
        /// The state RestorePlayerState returns to. While paused, SetPlayerState writes here
        /// instead of mState.
        /// </summary>
        PlayerState mStoredState;
        /// <summary>
        /// Refreshed every WalkState frame from FindInReach and cleared in WalkNoInteractState. The
        /// talk and option states leave it alone, so there it still names the interactable being
        /// talked to.
        /// </summary>
        Interactable mInteractable;
        /// <summary>
        /// The interactable that was in reach on the previous WalkState frame. A touch-activated
        /// one fires only on the frame it first comes into reach, not again while the player stays
        /// on it.
        /// </summary>
        Interactable mTouched;
        bool mOverrideMovement;
        /// <summary>
        /// Last frame's position, so IsMoving stays on while a tween or a parent moves the player
        /// with zero input.
        /// </summary>
        Vector3 mOldPos;
        // The frame a panel handed the player back its state; the press that closed the panel is not read again.
        int mRestoredFrame = -1;

        Rigidbody2D mRigidbody;
        Collider2D mCollider;
        Animator mAnimator;
        AnimationEvents mAnimationEvents;
        UIController mUI;
        Player mInput;

        void Awake()
        {
            // Cached in Awake, which Unity runs before any Start, so scripts calling in from their
            // Start find these set. The animator and animation events may sit on a child rig.
            mRigidbody = GetComponent<Rigidbody2D>();
            mCollider = GetComponent<Collider2D>();
            mAnimator = GetComponentInChildren<Animator>();
            mAnimationEvents = GetComponentInChildren<AnimationEvents>();
        }

        void Start()
        {
            // Rewired player 0 supplies the Horizontal, Vertical, Interact, Skip and Pause actions
            // read in Update.
            mInput = ReInput.players.GetPlayer(0);
            mUI = FindObjectOfType<UIController>();
            if (!headSpriteRenderer)
                headSpriteRenderer = Part("head");
            mOldPos = transform.position;
            // Without an EnvironmentController there is no save to read, and the sprites set in
            // the scene stay as they are.
            if (EnvironmentController.Instance)
            {
                GetFaceSprites(EnvironmentController.Instance.saveFile.CurrentHairStyle);
                ApplyOutfit(EnvironmentController.Instance.saveFile.CurrentOutfit);
            }
        }

        void Update()
        {
            // The state is read once, so a state changed by an interaction during this frame's
            // switch only takes effect next frame.
            PlayerState s = mState;
            Vector2 move = Vector2.zero;
            // Only the two walk states take stick input. In every other state move stays zero,
            // which stops the body below unless movement is overridden.
            if ((s == PlayerState.WalkState || s == PlayerState.WalkNoInteractState) && !mOverrideMovement)
            {
                move = new Vector2(mInput.GetAxis("Horizontal"), mInput.GetAxis("Vertical"));
                // Diagonals are clamped to length 1, but smaller analog tilts are kept, so a half
                // push walks at half speed. Example: (1,1) becomes about (0.71,0.71), and times
                // 1.3 that is about 0.92 per axis.
                if (move.sqrMagnitude > 1f)
                    move.Normalize();
                move *= moveSpeed;
                // A zero x keeps the last facing, so walking straight up or down does not turn the
                // player.
                if (move.x != 0)
                    Face(move.x > 0);
            }
            // While movement is overridden, neither velocity nor IsMoving is touched here; both
            // are left to whatever set the override.
            if (!mOverrideMovement)
            {
                mRigidbody.velocity = move;
                // IsMoving is also on when the position changed since last frame with no input, as
                // during a WalkToPoint tween.
                if (mAnimator)
                    mAnimator.SetBool("IsMoving", move != Vector2.zero || transform.position.x != mOldPos.x || transform.position.y != mOldPos.y);
            }
            mOldPos = transform.position;
            // On the frame a panel restored the state, the press that closed it still reads as
            // down. Returning here keeps that press from also interacting or reopening pause.
            if (Time.frameCount == mRestoredFrame)
                return;

            switch (s)
            {
                case PlayerState.WalkState:
                    // A touch-activated interactable fires as soon as it is the nearest in reach
                    // and differs from last frame's. The frame then ends, so no button is read.
                    Interactable near = FindInReach();
                    SetInteractable(near);
                    if (near && near != mTouched && near.ActivateOnTouch())
                    {
                        mTouched = near;
                        near.Interact();
                        return;
                    }
                    // Stored even when null, so stepping off a touch interactable and back on
                    // fires it again.
                    mTouched = near;
                    // Interact wins over Pause when both go down on the same frame. With nothing
                    // in reach, Interact does nothing and only Pause is checked.
                    if (near && mInput.GetButtonDown("Interact"))
                        near.Interact();
                    else if (mInput.GetButtonDown("Pause"))
                        OpenPause();
                    break;
                case PlayerState.WalkNoInteractState:
                    SetInteractable(null);
                    if (mInput.GetButtonDown("Pause"))
                        OpenPause();
                    break;
                // Interact only calls CancelDialogue while dialogueRunning is set; once the text
                // has finished, this method ignores the press.
                case PlayerState.DialogueState:
                    if (mInput.GetButtonDown("Interact"))
                    {
                        if (mUI.dialogueRunning)
                            mUI.CancelDialogue();
                    }
                    else if (mInput.GetButtonDown("Skip"))
                        Skip();
                    else if (mInput.GetButtonDown("Pause"))
                        OpenPause();
                    break;
                case PlayerState.OptionState:
                    if (mInput.GetButtonDown("Interact"))
                    {
                        // An interactable with no options treats Interact as "continue". NullState
                        // is set first, so no further input is read while its jump function runs.
                        if (mInteractable && mInteractable.GetOptionCount() == 0)
                        {
                            SetPlayerState(PlayerState.NullState);
                            mInteractable.DoJumpFunction();
                        }
                        else
                            ChooseOption();
                    }
                    else if (mInput.GetButtonDown("Skip"))
                        Skip();
                    else if (mInput.GetButtonDown("Pause"))
                        OpenPause();
                    break;
            }
        }

        /// <summary>
        /// Chooses the option the UI has selected (UIController.currentOption). Also the target of
        /// an option button's click.
        /// </summary>
        public void ChooseOption()
        {
            // A button click can arrive outside OptionState or with no target, and then nothing
            // happens. NullState is set before SelectOption, so any state SelectOption sets
            // afterwards is the one that stays.
            if (mState != PlayerState.OptionState || !mInteractable)
                return;
            SetPlayerState(PlayerState.NullState);
            mInteractable.SelectOption(mUI.currentOption);
        }

        void Skip()
        {
            // Only talks with an NPC can be skipped, and the UI runs that NPC's skip function. A
            // plain interactable ignores Skip.
            if (mInteractable && mInteractable.IsNPC())
                mUI.RunSkipFunction(mInteractable.MyNPC());
        }

        void OpenPause()
        {
            // Stored before being replaced, so the pause panel's restore returns to the walk,
            // dialogue or option state that was interrupted.
            StorePlayerState();
            SetPlayerState(PlayerState.PauseState);
            mUI.OpenPausePanel();
        }

        // The nearest enabled interactable whose collider touches the player's, within reach.
        Interactable FindInReach()
        {
            // A missing or disabled player collider, as after SetColliderEnabled(false), means
            // nothing is ever in reach.
            if (!mCollider || !mCollider.enabled)
                return null;
            Bounds b = mCollider.bounds;
            Interactable pick = null;
            float best = float.MaxValue;
            // Scans every active Interactable in the scene on each WalkState frame.
            foreach (Interactable i in FindObjectsOfType<Interactable>())
            {
                Collider2D c = i.GetComponent<Collider2D>();
                if (!i.enabled || !c || !c.enabled)
                    continue;
                Bounds o = c.bounds;
                // An axis-aligned box overlap test with the player's box grown by reach on each
                // side; z is ignored. Example: with reach 0.05 and the player's box ending at x
                // 2.0, a box starting at 2.04 counts and one at 2.06 does not.
                if (o.min.x > b.max.x + reach || o.max.x < b.min.x - reach || o.min.y > b.max.y + reach || o.max.y < b.min.y - reach)
                    continue;
                // Compares the squared distance between centres. Only a strictly smaller distance
                // replaces the pick, so on a tie the first one scanned wins.
                float d = ((Vector2)(o.center - b.center)).sqrMagnitude;
                if (d < best)
                {
                    best = d;
                    pick = i;
                }
            }
            return pick;
        }

        #region State
        // While a menu holds the player (PauseState), a state set behind it (HideOptions ending the
        // talk whose option opened the menu) becomes the one the menu restores on close.
        public void SetPlayerState(PlayerState s)
        {
            // A PauseState set while already paused falls to the else branch and leaves
            // mStoredState as it was.
            if (mState == PlayerState.PauseState && s != PlayerState.PauseState)
                mStoredState = s;
            else
                mState = s;
        }

        public PlayerState GetPlayerState()
        {
            return mState;
        }

        public void StorePlayerState()
        {
            // Overwrites any earlier stored state; if stores nest, only the last one is kept.
            mStoredState = mState;
        }

        public void RestorePlayerState()
        {
            mState = mStoredState;
            // Recorded so that Update moves the body but skips all button handling for the rest of
            // this frame.
            mRestoredFrame = Time.frameCount;
        }

        // Sets the state and the stored one, so a later RestorePlayerState keeps it.
        public void OverridePlayerState(PlayerState s)
        {
            // Bypasses the pause redirect in SetPlayerState, so it also takes effect while a menu
            // is open.
            mState = s;
            mStoredState = s;
        }
        #endregion

        #region Interaction
        /// <summary>
        /// The interactable in reach, or the one the player is talking to. The shared exclamation
        /// marker follows it.
        /// </summary>
        public void SetInteractable(Interactable i)
        {
            // The same target again returns early, so the marker is not looked up or reattached
            // every frame.
            if (i == mInteractable)
                return;
            mInteractable = i;
            // Looked up only when the target changes. In a scene without a marker, only the target
            // changes.
            ExclamationController e = FindObjectOfType<ExclamationController>();
            if (!e)
                return;
            if (i)
                e.AttachExclamation(i);
            else
                e.DetachExclamation();
        }

        public Interactable GetInteractable()
        {
            return mInteractable;
        }

        // Faces the current interactable.
        public void SetDirection()
        {
            if (mInteractable)
                SetDirection(mInteractable);
        }

        public void SetDirection(bool right)
        {
            Face(right);
        }

        public void SetDirection(Interactable i)
        {
            // Compares x alone; a target exactly level with the player is faced as left.
            Face(i.transform.position.x > transform.position.x);
        }

        void Face(bool right)
        {
            if (dontTurnAround)
                return;
            Vector3 s = transform.localScale;
            // Only the sign changes, so any size set on the player survives. Example: a scale x of
            // 1.2 facing left becomes -1.2.
            s.x = Mathf.Abs(s.x) * (right ? 1f : -1f);
            transform.localScale = s;
        }
        #endregion

        #region Movement
        /// <summary>
        /// A time of 0 lets WalkPath take the duration from the path length.
        /// </summary>
        public void WalkToPoint(Vector3 dest)
        {
            WalkToPoint(dest, 0f, null);
        }

        public void WalkToPoint(Vector3 dest, float time)
        {
            WalkToPoint(dest, time, null);
        }

        /// <summary>
        /// Walks along the room's path finder (a straight line where the room has none) to a
        /// point in the room's space. A time of 0 walks at moveSpeed, taking at least half a second.
        /// </summary>
        public void WalkToPoint(Vector3 dest, float time, TweenCallback del)
        {
            Vector3[] v = new Vector3[] { dest };
            // The room is looked for on the grandparent (room, then NPCs, then player). A player
            // placed anywhere else walks in a straight line.
            RoomEventManager r = transform.parent && transform.parent.parent ? transform.parent.parent.GetComponent<RoomEventManager>() : null;
            if (r && r.pathFinder)
            {
                // The collider is switched off for the search and then set back to its earlier
                // state. The search starts from the collider's offset point rather than the
                // transform's origin.
                bool c = mCollider.enabled;
                mCollider.enabled = false;
                v = r.pathFinder.FindPath(transform.localPosition + (Vector3)mCollider.offset, dest);
                mCollider.enabled = c;
            }
            WalkPath(v, time, del);
        }

        public void WalkStraightLine(Vector3 dest, float time)
        {
            WalkPath(new Vector3[] { dest }, time, null);
        }

        void WalkPath(Vector3[] v, float time, TweenCallback del)
        {
            // Example: if PathDistance reports 2.6 at moveSpeed 1.3, the walk takes 2 seconds; 0.3
            // would give about 0.23, which is raised to 0.5.
            if (time == 0)
                time = Mathf.Max(PathFinder.PathDistance(v, transform.localPosition) / moveSpeed, 0.5f);
            // Kills any tween still running on the transform without completing it. A new walk
            // replaces an old one rather than queuing, and the old walk's callback never fires.
            transform.DOKill();
            // A linear local path in TopDown2D mode at resolution 10. Each time DOTween reports a
            // waypoint index inside v, the player turns toward v[i].
            Tween t = transform.DOLocalPath(v, time, PathType.Linear, PathMode.TopDown2D, 10).SetEase(Ease.Linear).OnWaypointChange(i => {
                if (i < v.Length)
                    Face(transform.localPosition.x < v[i].x);
            });
            // The callback runs only when the walk reaches its end.
            if (del != null)
                t.OnComplete(del);
        }

        public Rigidbody2D GetRigidbody()
        {
            return mRigidbody;
        }

        // While set, input and the physics body leave the transform to scenes and parents.
        public void SetOverrideMovement(bool x)
        {
            // Velocity is zeroed when the override starts, so the body does not drift on its last
            // input. Clearing the override lets Update set velocity again on the next frame.
            mOverrideMovement = x;
            if (x)
                mRigidbody.velocity = Vector2.zero;
        }

        public void SetColliderEnabled(bool x)
        {
            // Turning the collider off also stops interaction, since FindInReach returns nothing
            // without an enabled collider.
            mCollider.enabled = x;
        }
        #endregion

        #region Looks
        SpriteRenderer Part(string n)
        {
            // Matches names without regard to case and returns the first match in hierarchy order,
            // the player's own renderer included. Inactive children are not searched.
            foreach (SpriteRenderer s in GetComponentsInChildren<SpriteRenderer>())
                if (s.transform.name.ToLower() == n.ToLower())
                    return s;
            return null;
        }

        static Sprite Pick(Sprite[] a, int i, Sprite current)
        {
            // Keeps the current sprite for a null array, an index out of range or an empty slot,
            // so missing art never blanks a renderer. Example: index 31 into a 30-long array keeps
            // the current sprite.
            return a != null && i >= 0 && i < a.Length && a[i] ? a[i] : current;
        }

        public void GetFaceSprites(int hair)
        {
            face = Pick(faces, hair, face);
            faceMO = Pick(facesMO, hair, faceMO);
            if (headSpriteRenderer)
                headSpriteRenderer.sprite = Pick(hairStyles, hair, headSpriteRenderer.sprite);
        }

        public void ApplyOutfit(int outfit)
        {
            // The arm entry for this outfit goes on both arms.
            SpriteRenderer body = Part("body"), armLeft = Part("armLeft"), armRight = Part("armRight");
            if (body)
                body.sprite = Pick(outfits, outfit, body.sprite);
            if (armLeft)
                armLeft.sprite = Pick(arms, outfit, armLeft.sprite);
            if (armRight)
                armRight.sprite = Pick(arms, outfit, armRight.sprite);
        }

        // Lays a sprite over the face, in a "faceOverlay" child of the head made on first use.
        public void ApplyFaceOverlay(Sprite s)
        {
            // Looked up by name under the player first, so repeated deaths reuse one overlay
            // renderer instead of making another.
            SpriteRenderer o = Part("faceOverlay");
            if (!o)
            {
                Transform head = headSpriteRenderer ? headSpriteRenderer.transform : transform;
                GameObject g = new GameObject("faceOverlay");
                g.transform.SetParent(head);
                // Placed a hair nearer the camera than the head and, when the head renderer
                // exists, one sorting order above it, so it draws on top.
                g.transform.localPosition = new Vector3(0f, 0f, -0.0001f);
                o = g.AddComponent<SpriteRenderer>();
                if (headSpriteRenderer)
                    o.sortingOrder = headSpriteRenderer.sortingOrder + 1;
            }
            o.sprite = s;
            o.enabled = true;
        }

        public void ApplyFaceOverlay(string s)
        {
            // Loads from Resources under Art/Overlays. A missing name gives a null sprite, and the
            // overlay then shows nothing.
            ApplyFaceOverlay(Resources.Load<Sprite>("Art/Overlays/" + s));
        }

        public void SetShadowEnabled(bool x)
        {
            SpriteRenderer s = Part("shadow");
            if (s)
                s.enabled = x;
        }

        public void SetSpriteLayer(int x)
        {
            // Gives every renderer the same sorting order, so head, body, arms and overlay all
            // share one order.
            foreach (SpriteRenderer s in GetComponentsInChildren<SpriteRenderer>())
                s.sortingOrder = x;
        }

        public void SetSpriteMasking(bool x)
        {
            foreach (SpriteRenderer s in GetComponentsInChildren<SpriteRenderer>())
                s.maskInteraction = x ? SpriteMaskInteraction.VisibleInsideMask : SpriteMaskInteraction.None;
        }

        /// <summary>
        /// Sets the colour of every renderer, the shadow and overlay included. The burn and poison
        /// deaths use it.
        /// </summary>
        void Tint(Color c)
        {
            foreach (SpriteRenderer s in GetComponentsInChildren<SpriteRenderer>())
                s.color = c;
        }
        #endregion

        #region Animator
        public void SetAnimatorBool(string b, bool v)
        {
            mAnimator.SetBool(b, v);
        }

        /// <summary>
        /// The delayed forms run as coroutines on this component, so they are dropped if the
        /// player's object is deactivated or destroyed before t seconds pass.
        /// </summary>
        public void SetAnimatorBool(string b, bool v, float t)
        {
            StartCoroutine(Later(t, () => SetAnimatorBool(b, v)));
        }

        public void SetAnimatorTrigger(string x)
        {
            mAnimator.SetTrigger(x);
        }

        public void SetAnimatorTrigger(string x, float t)
        {
            StartCoroutine(Later(t, () => SetAnimatorTrigger(x)));
        }

        public void SetAnimatorSpeed(float x)
        {
            mAnimator.speed = x;
        }

        IEnumerator Later(float t, System.Action a)
        {
            // Waits in scaled time, so a zero timeScale holds the call back.
            yield return new WaitForSeconds(t);
            a();
        }
        #endregion

        #region Items
        // The pick up clip's event attaches the object (AnimationEvents.PickUpObject).
        public void PickUpItem(GameObject g)
        {
            // The object is handed over before the bool is set, so it is in place when the clip's
            // event asks for it.
            mAnimationEvents.SetPickUpObject(g);
            mAnimator.SetBool("PushButton", true);
        }

        public void ThrowItem()
        {
            // Raises IsPunching now and lowers it 0.1 seconds later, a short pulse for the
            // animator to catch.
            SetAnimatorBool("IsPunching", true);
            SetAnimatorBool("IsPunching", false, 0.1f);
        }

        public void PutItemInHand(GameObject g, Vector3 offset, Vector3 rot)
        {
            SpriteRenderer hand = Part("armRight");
            // Parents the item to the right arm so it follows that arm's animation, or to the
            // player when there is no armRight renderer; offset and rotation are local to that
            // parent.
            g.transform.SetParent(hand ? hand.transform : transform);
            g.transform.localPosition = offset;
            g.transform.localRotation = Quaternion.Euler(rot);
        }
        #endregion

        #region Deaths
        public void GetShot()
        {
            ApplyFaceOverlay("HoleInHead");
            SetAnimatorBool("FallDown", true);
        }

        public void GetSpooned()
        {
            ApplyFaceOverlay("Spooned");
            SetAnimatorTrigger("FallDown");
        }

        public void GetFaceEaten()
        {
            ApplyFaceOverlay("FaceEaten");
            SetAnimatorTrigger("FallDown");
        }

        public void GetBurned()
        {
            // Dark grey darkens every sprite for the burn; poison below uses a pale green.
            Tint(new Color(0.2f, 0.2f, 0.2f));
            SetAnimatorTrigger("FallDown");
        }

        public void GetElectrocuted()
        {
            SetAnimatorTrigger("Electrocuted");
        }

        public void GetPoisoned()
        {
            Tint(new Color(0.6f, 1f, 0.6f));
            SetAnimatorTrigger("FallDown");
        }

        public void GetStung()
        {
            ApplyFaceOverlay("Stung");
            SetAnimatorBool("Flail", true);
        }

        /// <summary>
        /// Hides the player; an ExplodedBodyBehavior under it, if the rig has one, takes the
        /// player's hair, outfit and arm and flies apart.
        /// </summary>
        public void Explode()
        {
            // Looked up before the renderers are hidden. Hiding covers every renderer under the
            // player, the exploded body's own included. The sprites handed over are read from the
            // hidden renderers, which still hold them.
            ExplodedBodyBehavior e = GetComponentInChildren<ExplodedBodyBehavior>();
            foreach (SpriteRenderer s in GetComponentsInChildren<SpriteRenderer>())
                s.enabled = false;
            if (e)
            {
                SpriteRenderer body = Part("body"), arm = Part("armRight");
                // Moved up to the player's parent, so it no longer belongs to the player's
                // hierarchy.
                e.transform.SetParent(transform.parent);
                e.ApplySprites(headSpriteRenderer ? headSpriteRenderer.sprite : null, body ? body.sprite : null, arm ? arm.sprite : null);
            }
        }

        public void HeadExplode()
        {
            if (headSpriteRenderer)
                headSpriteRenderer.enabled = false;
            SetAnimatorTrigger("Decapitation");
        }

        public void HeadFlyOff(int death, string ball)
        {
            HeadFlyOff(death, ball, false);
        }

        /// <summary>
        /// A dodgeball knocks the head off: the ball bounces back (to the right when right is set),
        /// and the death screen follows.
        /// </summary>
        public void HeadFlyOff(int death, string ball, bool right)
        {
            // AnimState is set first so input stops. If a menu is open, it becomes the stored
            // state instead.
            SetPlayerState(PlayerState.AnimState);
            HeadExplode();
            // The ball is found by GameObject name and, if it carries a Dodgeball, pushed up and
            // sideways at 100 on each axis; the direction follows right.
            GameObject b = GameObject.Find(ball);
            if (b && b.GetComponent<Dodgeball>())
                b.GetComponent<Dodgeball>().AddVelocity(new Vector2(right ? 100f : -100f, 100f));
            AudioController.instance.PlaySound("DodgeballHit");
            // The death index and 2f are passed on to CallDeath.
            mUI.CallDeath(death, 2f);
        }
        #endregion
    }
}
