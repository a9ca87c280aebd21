/*
 * Drives a boned character's one-off actions: carrying and releasing items, shooting,
 * electrocution and burning sprite changes, mop beatings, and a set of scene cues that reach named
 * NPCs, sounds and particle objects. State comes in through setters first (the held item, its
 * flight destination, time and callback, the target character name and the janitor hit counts),
 * and later no-argument calls read and use it up. Bone sprites are reached by fixed child paths
 * under headBone and bodyBone, so a renamed rig part makes Find return null and the following
 * GetComponent call throw. Other characters and effects are reached through NPCManager,
 * AudioController, EnvironmentController, FindObjectOfType and GameObject.Find by name.
 */
using Anima2D;
using UnityEngine;
using DG.Tweening;

namespace KG2
{
    public class AnimationEvents : MonoBehaviour
    {
        /// <summary>
        /// Cached in Start, so any method that uses it before Start has run finds it null.
        /// </summary>
        private Animator mAnimator;

        /// <summary>
        /// Electrocution sprites by index: 0 head, 1 body, 2 both arms. SwitchToElectric reads all
        /// three, so a non-empty array needs at least three entries.
        /// </summary>
        public Sprite[] mElectrocution;

        private GameObject mFire;

        /// <summary>
        /// Snapshot filled by SetNormal with the head, body and right arm sprites, in that order.
        /// SwitchToNormal puts index 2 back on both arms.
        /// </summary>
        private Sprite[] mNormal;

        /// <summary>
        /// "Player" selects the PlayerController; any other value is looked up by name through
        /// NPCManager.
        /// </summary>
        private string mTargetCharacter;

        /// <summary>
        /// Null means nothing is held, which is what HoldingItem reports.
        /// </summary>
        private GameObject mPickUpItem;

        /// <summary>
        /// Local-space target for the next ReleaseItem. Vector2.zero means drop in place with no
        /// flight tween.
        /// </summary>
        private Vector2 mItemDestination;
        /// <summary>
        /// Seconds for that flight; ReleaseItem treats 0 as one second.
        /// </summary>
        private float mItemFlyTime;
        private TweenCallback mOnItemComplete;

        /// <summary>
        /// Standing hits left before the fall. It drops to -1 on the falling strike, which moves
        /// HitWithMop into its ground phase.
        /// </summary>
        private int mHitsBeforeFall;
        /// <summary>
        /// Ground hits left after the fall before the kill resolves.
        /// </summary>
        private int mHitsAfterFall;

        void Start()
        {
            mAnimator = GetComponent<Animator>();
        }

        public void SetPickUpObject(GameObject g)
        {
            mPickUpItem = g;
        }

        public GameObject GetPickUpObject()
        {
            return mPickUpItem;
        }

        public bool HoldingItem()
        {
            return mPickUpItem != null;
        }

        public void PickUpObject()
        {
            if (mPickUpItem)
            {
                // Parenting to the right arm makes the item follow the arm's animation. The tiny
                // negative z puts it at a slightly different depth from the arm sprite.
                mPickUpItem.transform.SetParent(transform.Find("bodyBone/armRightBone/armRight"));
                mPickUpItem.transform.localPosition = new Vector3(0.0f, 0.0f, -0.00005f);
                mAnimator.SetBool("PushButton", false);
            }
        }
        public void SetItemDestination(Vector2 v)
        {
            mItemDestination = v;
        }
        public void SetItemFlyTime(float x)
        {
            mItemFlyTime = x;
        }
        public void SetItemComplete(TweenCallback x)
        {
            mOnItemComplete = x;
        }
        public void ReleaseItem()
        {
            if (mPickUpItem)
            {
                // Moving the item under the current room's Interactables container detaches it
                // from the arm.
                mPickUpItem.transform.SetParent(EnvironmentController.Instance.GetCurrentRoomEventManager().transform.Find("Interactables"));
                // Zero is the no-flight marker, so an item can never be flown to the container's
                // exact origin.
                if (mItemDestination != Vector2.zero)
                {
                    if (mItemFlyTime == 0.0f)
                    {
                        mItemFlyTime = 1.0f;
                    }
                    // Linear tween in the container's local space, with the stored callback run at
                    // the end. Example: a destination of (2, 1) with no fly time set gives a
                    // one-second move to (2, 1).
                    mPickUpItem.transform.DOLocalMove(mItemDestination, mItemFlyTime).SetEase(Ease.Linear).OnComplete(mOnItemComplete);
                    // The flight settings are one-shot. A later release with no new setter calls
                    // just drops the item in place.
                    mItemDestination = Vector2.zero;
                    mItemFlyTime = 0.0f;
                    mOnItemComplete = null;
                }
                // Cleared in both cases, so HoldingItem turns false even when the item is still
                // flying.
                mPickUpItem = null;
            }
        }

        public void ShootCharacter()
        {
            if (mTargetCharacter != "Player")
            {
                NPCManager.instance.GetNPC(mTargetCharacter).GetShot();
            }
            else
            {
                FindObjectOfType<PlayerController>().GetShot();
                // After the player is shot, the ScienceTeacher NPC stops steering the camera.
                NPCManager.instance.GetNPC("ScienceTeacher").ClearCameraTarget();
            }
            AudioController.instance.PlaySound("RayGun");
            // Runs after either branch and ends the shooting on the ScienceTeacher component.
            FindObjectOfType<ScienceTeacher>().StopShooting();
            
        }
        public void SetNormal()
        {
            AudioController.instance.PlaySound("Electrocution");
            // Must run before SwitchToElectric, because a snapshot taken afterwards would hold the
            // electric sprites and SwitchToNormal would restore those. The Electrocution sound
            // started here is stopped by DarkenSprites.
            mNormal = new Sprite[] { transform.Find("headBone/head").GetComponent<SpriteRenderer>().sprite,
            transform.Find("bodyBone/body").GetComponent<SpriteRenderer>().sprite,
            transform.Find("bodyBone/armRightBone/armRight").GetComponent<SpriteRenderer>().sprite};
        }

        public void SwitchToElectric()
        {
            // An empty array skips the swap entirely.
            if (mElectrocution.Length != 0)
            {
                transform.Find("headBone/head").GetComponent<SpriteRenderer>().sprite = mElectrocution[0];
                transform.Find("bodyBone/body").GetComponent<SpriteRenderer>().sprite = mElectrocution[1];
                transform.Find("bodyBone/armLeftBone/armLeft").GetComponent<SpriteRenderer>().sprite = mElectrocution[2];
                transform.Find("bodyBone/armRightBone/armRight").GetComponent<SpriteRenderer>().sprite = mElectrocution[2];
            }
        }

        /// <summary>
        /// Needs SetNormal to have filled mNormal first.
        /// </summary>
        public void SwitchToNormal()
        {
            transform.Find("headBone/head").GetComponent<SpriteRenderer>().sprite = mNormal[0];
            transform.Find("bodyBone/body").GetComponent<SpriteRenderer>().sprite = mNormal[1];
            transform.Find("bodyBone/armLeftBone/armLeft").GetComponent<SpriteRenderer>().sprite = mNormal[2];
            transform.Find("bodyBone/armRightBone/armRight").GetComponent<SpriteRenderer>().sprite = mNormal[2];
        }

        public void DarkenSprites()
        {
            // A 0.5 grey tint halves each part's colour channels and is applied at once.
            Color c = new Color(0.5f, 0.5f, 0.5f);
            transform.Find("headBone/head").GetComponent<SpriteRenderer>().color = c;
            transform.Find("bodyBone/body").GetComponent<SpriteRenderer>().color = c;
            transform.Find("bodyBone/armLeftBone/armLeft").GetComponent<SpriteRenderer>().color = c;
            transform.Find("bodyBone/armRightBone/armRight").GetComponent<SpriteRenderer>().color = c;
            AudioController.instance.StopSound("Electrocution");
        }

        public void CatchFire()
        {
            // Tweens each part to a darker 0.2 grey over three seconds and leaves the sound alone,
            // unlike DarkenSprites.
            Color c = new Color(0.2f,0.2f,0.2f);
            transform.Find("headBone/head").GetComponent<SpriteRenderer>().DOColor(c,3.0f);
            transform.Find("bodyBone/body").GetComponent<SpriteRenderer>().DOColor(c, 3.0f);
            transform.Find("bodyBone/armLeftBone/armLeft").GetComponent<SpriteRenderer>().DOColor(c, 3.0f);
            transform.Find("bodyBone/armRightBone/armRight").GetComponent<SpriteRenderer>().DOColor(c, 3.0f);
        }

        public void RevertTeacherHead()
        {
            mAnimator.SetInteger("HitInHead", 0);
        }

        public void SetTargetCharacter(string t)
        {
            mTargetCharacter = t;
        }

        public void CauseFlinch()
        {
            // Nothing happens until SetTargetCharacter has stored a non-empty name.
            if(!string.IsNullOrEmpty(mTargetCharacter))
            {
                AudioController.instance.PlaySound("BasicHit");
                if(mTargetCharacter != "Player")
                {
                    NPCManager.instance.GetNPC(mTargetCharacter).SetAnimatorTrigger("IsGettingHit");
                }
                else
                {
                    FindObjectOfType<PlayerController>().SetAnimatorTrigger("IsGettingHit");
                    // The player's blood effect is a scene object found by a fixed name.
                    GameObject.Find("PlayerHeadBloodSplatter").GetComponent<ParticleSystem>().Play();
                }
            }
        }

        /// <summary>
        /// b is the number of standing hits before the falling strike; a is the number of ground
        /// hits.
        /// </summary>
        public void SetHitsForJanitor(int b, int a)
        {
            mHitsBeforeFall = b;
            mHitsAfterFall = a;
        }

        /// <summary>
        /// Each call is one mop strike that works through three phases using the two counters.
        /// Example with SetHitsForJanitor(2, 1) on an NPC: strikes 1 and 2 make it flinch (b goes
        /// 2, 1, 0). Strike 3 knocks it down and sends the janitor to the kill point (b becomes
        /// -1). Strike 4 is a bloody ground hit (a goes 1 to 0). Strike 5 ends the attack and calls
        /// ResolveAfterNPCKill, and any later strike repeats that step.
        /// </summary>
        public void HitWithMop()
        {
            if(!string.IsNullOrEmpty(mTargetCharacter))
            {
                if(mTargetCharacter != "Player")
                {
                    // Zero is tested before the positive case, so this is the falling strike. The
                    // decrement to -1 sends every later strike past both standing branches.
                    if(mHitsBeforeFall == 0)
                    {
                        NPCManager.instance.GetNPC(mTargetCharacter).SetAnimatorTrigger("FallDown");
                        NPCManager.instance.GetNPC(mTargetCharacter).SetAnimatorBool("Squirm", true);
                        AudioController.instance.PlaySound("BasicHit");
                        FindObjectOfType<Janitor>().WalkToKillPoint(NPCManager.instance.GetNPC(mTargetCharacter));
                        // Attacking stops while the janitor walks to the kill point.
                        mAnimator.SetBool("IsAttacking", false);
                        mHitsBeforeFall--;
                    }
                    else if(mHitsBeforeFall > 0)
                    {
                        NPCManager.instance.GetNPC(mTargetCharacter).SetFacialExpression(FacialExpression.Flinch);
                        NPCManager.instance.GetNPC(mTargetCharacter).SetAnimatorTrigger("IsGettingHit");
                        AudioController.instance.PlaySound("BasicHit");
                        mHitsBeforeFall--;
                    }
                    else if(mHitsAfterFall > 0)
                    {
                        FindObjectOfType<Janitor>().ApplyBloody();
                        // The NPC's particle objects are found by the target name plus the
                        // suffixes HeadBloodStream and BloodSplatter.
                        GameObject.Find(mTargetCharacter + "HeadBloodStream").GetComponent<ParticleSystem>().Play();
                        GameObject.Find(mTargetCharacter + "BloodSplatter").GetComponent<ParticleSystem>().Play();
                        NPCManager.instance.GetNPC(mTargetCharacter).SetFacialExpression(FacialExpression.Bloody);
                        NPCManager.instance.GetNPC(mTargetCharacter).SetAnimatorTrigger("HitOnGround");
                        AudioController.instance.PlaySoundInterrupt("GoreSplat2");
                        mHitsAfterFall--;
                    }
                    else
                    {
                        // Both counters are used up, so the attack ends and the janitor resolves
                        // the kill.
                        mAnimator.SetBool("IsAttacking", false);
                        FindObjectOfType<Janitor>().ResolveAfterNPCKill();
                    }
                }
                else
                {
                    // Same phases as the NPC branch, but death comes through CallDeath, and the
                    // ground phase also slows the player's animator.
                    PlayerController p = FindObjectOfType<PlayerController>();
                    if (mHitsBeforeFall == 0)
                    {
                        p.SetAnimatorTrigger("FallDown");
                        p.SetAnimatorBool("Squirm", true);
                        AudioController.instance.PlaySound("BasicHit");
                        FindObjectOfType<Janitor>().WalkToKillPointPlayer();
                        mAnimator.SetBool("IsAttacking", false);
                        mHitsBeforeFall--;
                    }
                    else if (mHitsBeforeFall > 0)
                    {
                        p.SetAnimatorTrigger("IsGettingHit");
                        AudioController.instance.PlaySound("BasicHit");
                        mHitsBeforeFall--;
                    }
                    else
                    {
                        // Speed follows the remaining ground hits. With a = 2 the speed is 0.5 on
                        // the first ground hit, then 0.25, then 0 on the call that triggers death.
                        p.SetAnimatorSpeed(mHitsAfterFall * 0.25f);
                        if (mHitsAfterFall > 0)
                        {
                            FindObjectOfType<Janitor>().ApplyBloody();
                            GameObject.Find(mTargetCharacter + "HeadBloodStream").GetComponent<ParticleSystem>().Play();
                            // The player's splatter object uses the HeadBloodSplatter suffix,
                            // where NPCs use BloodSplatter.
                            GameObject.Find(mTargetCharacter + "HeadBloodSplatter").GetComponent<ParticleSystem>().Play();
                            p.ApplyFaceOverlay(p.janitorBloodOverlay);
                            p.SetAnimatorTrigger("HitOnGround");
                            AudioController.instance.PlaySoundInterrupt("GoreSplat2");
                            mHitsAfterFall--;
                        }
                        else
                        {
                            mAnimator.SetBool("IsAttacking", false);
                            FindObjectOfType<Janitor>().CallDeath();
                        }
                    }
                }
                
            }
        }

        public void BangHead()
        {
            // Outside the Cafeteria room this does nothing.
            if (EnvironmentController.currentRoom == Room.Cafeteria)
            {
                FindObjectOfType<CameraController>().CameraShake(0.1f);
                // Each bang gets a random pitch between 0.7 and 1.3. AudioController writes it
                // onto the HeadBang source, where it stays until the next pitched call.
                AudioController.instance.PlaySound("HeadBang", Random.Range(0.7f, 1.3f));
                if (EnvironmentController.Instance.ContainsFlag(Flag.NuggetBangingHeadBlood))
                {
                    GameObject.Find("NuggetHeadBangParticles").GetComponent<ParticleSystem>().Play();
                }
            }
        }

        public void DigHole()
        {
            AudioController.instance.PlaySound("ShovelDig");
            GameObject.Find("DirtParticles").GetComponent<ParticleSystem>().Play();
            // Digging progress is kept by the Nugget component; CheckStopDig asks it separately
            // whether to stop.
            FindObjectOfType<Nugget>().ShovelHole();
        }

        public void CheckStopDig()
        {
            FindObjectOfType<Nugget>().CheckStopDigging();
        }

        public void PickupNugget()
        {
            NPCBehavior n;
            // The Nugget NPC is lifted when the Teacher NPC is in the Recess room; otherwise Buggs
            // is lifted.
            if (NPCManager.instance.GetNPC("Teacher").GetCurrentRoom() == Room.Recess)
            {
                n = NPCManager.instance.GetNPC("Nugget");
            }
            else
            {
                n = NPCManager.instance.GetNPC("Buggs");
            }
            
            n.SetAnimatorBool("Flail", true);
            // Rises 0.175 units above its current local Y over a quarter second.
            n.transform.DOLocalMoveY(0.175f, 0.25f).SetEase(Ease.Linear).SetRelative();
            // These five settings take the NPC away from its own depth and movement code and out
            // of collisions while it is carried. PutNuggetDown reverses the same five.
            n.GetComponent<DepthPositioner>().overrideDepth = true;
            n.overrideMovementCode = true;
            n.SetCollider(false);
            n.HideShadow();
            n.SetSpriteOrder(1);
            
        }

        public void ApplyNuggetHaircut()
        {
            NPCManager.instance.GetNPC("Nugget").SetFacialExpression(FacialExpression.Haircut);
        }

        public void PutNuggetDown()
        {
            NPCBehavior n = NPCManager.instance.GetNPC("Nugget");
            // Moves to the absolute local Y -0.65, not by a relative amount. The NPC's own logic
            // is restored only after the tween ends, so nothing fights the descent.
            n.transform.DOLocalMoveY(-0.65f, 0.25f).SetEase(Ease.Linear).OnComplete(() => {
                n.SetAnimatorBool("Flail", false);
                n.GetComponent<DepthPositioner>().overrideDepth = false;
                n.overrideMovementCode = false;
                n.SetCollider(true);
                n.ShowShadow();
                n.SetSpriteOrder(0);
            });
            
        }
        public void ChainsawBob()
        {
            GameObject.Find("BobBody").transform.Find("BobRoot").GetComponent<Animator>().SetTrigger("HeadFallOff");
            GameObject.Find("BobBodyBloodStream").GetComponent<ParticleSystem>().Play();
            GameObject.Find("BobBodyBloodStreamLow").GetComponent<ParticleSystem>().Play();
            AudioController.instance.PlaySound("BloodGush");
            // Every direct child of BobBloodStains needs a SpriteRenderer, and each fades to full
            // opacity over five seconds.
            foreach (Transform t in GameObject.Find("BobBloodStains").transform)
            {
                t.GetComponent<SpriteRenderer>().DOFade(1f, 5.0f);
            }
        }

        private void TeacherThud()
        {
            AudioController.instance.PlaySound("Thud");
            FindObjectOfType<CameraController>().CameraShake(0.25f);
            // Quarter-speed playback on this animator stays until something else changes it.
            mAnimator.speed = 0.25f;
        }

        public void KillWithSpoon()
        {
            FindObjectOfType<LunchLady>().SwapArmSprite();
            FindObjectOfType<PlayerController>().GetSpooned();
        }

        public void SnapFingers()
        {
            AudioController.instance.PlaySound("Snap");
            // StopMusic only sets the volume to zero. The track keeps playing, and FadeInMusic can
            // later fade it back in.
            AudioController.instance.StopMusic();
        }
        public void SetKissingExpression()
        {
            NPCManager.instance.GetNPC("Lily").SetFacialExpression(FacialExpression.Kiss);
        }
        public void PlayKissSound()
        {
            AudioController.instance.PlaySound("Kiss");
        }
        public void BobKiss()
        {
            // The kiss sound plays only in the Lounge room.
            if (EnvironmentController.currentRoom == Room.Lounge)
            {
                AudioController.instance.PlaySound("Kiss");
            }
        }

        public void SetNeutralExpression()
        {
            NPCManager.instance.GetNPC("Lily").SetFacialExpression(FacialExpression.Neutral);
        }

        public void PlaySnip()
        {
            AudioController.instance.PlaySound("Snip");
        }
        

    }
}
