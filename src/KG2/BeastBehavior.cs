/*
 * Scripts the beast's set pieces: rising from the acid pool, sinking back, and inhaling. BeastRise
 * tweens it upward and, once the rise ends, rebuilds the room's action slots so that slot 4
 * finishes the lair through Nugget and slot 1 calls InhaleKids. InhaleKids starts the suction
 * unless BeastClamped is set. Inhale runs a longer timed sequence that pulls three creature NPCs
 * away while Lily and Billy are shifted aside.
 */
using Anima2D;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

namespace KG2
{
    public class BeastBehavior : MonoBehaviour
    {
        private Animator mAnimator;

        private PlayerController player;

        public Sprite deathSprite;

        // Start is called before the first frame update
        void Start()
        {
            // Every child sprite is drawn at sorting order 2 and only outside sprite masks.
            player = FindObjectOfType<PlayerController>();
            mAnimator = GetComponentInChildren<Animator>();
            foreach (SpriteRenderer s in GetComponentsInChildren<SpriteRenderer>())
            {
                s.sortingOrder = 2;
                s.maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;
            }
        }
        public void BeastRise()
        {
            EnvironmentController.Instance.AddFlag(Flag.LairPhase2);
            AudioController.instance.PlaySound("BeastTheme");
            AudioController.instance.PlaySound("Bubbling");
            SetAnimatorTrigger("Intro");
            player.SetPlayerState(PlayerState.AnimState);
            GameObject.Find("AcidPoolRise").GetComponent<ParticleSystem>().Play();
            FindObjectOfType<CameraController>().CameraShake(5.0f);
            // The walkway and red claw move over 2 s while the beast itself rises for 5 s.
            GameObject.Find("WalkWay").transform.DOLocalMoveX(-3.2f, 2.0f);
            GameObject.Find("Red Claw").transform.DOLocalMoveX(1.75f, 2.0f);
            GameObject.Find("RedSwitch").GetComponent<ObjectInteractable>().SetCurrentConversation(2);
            // Everything in the callback waits for this 5-second linear rise to local Y -0.25.
            transform.DOLocalMoveY(-0.25f, 5.0f).SetEase(Ease.Linear).OnComplete(() => {
                SetAnimatorTrigger("Roar");
                NPCManager.instance.GetNPC("Lily").StartWaitToInteract(3.0f, 20);
                RoomEventManager r = FindObjectOfType<RoomEventManager>();
                // Slots 0 to 4 are cleared and the count is reset to 5 before the two new actions
                // are added, so those are the only ones left.
                for (int i = 0; i < 5; i ++)
                {
                    r.RemoveAllRoomActions(i);
                }
                EnvironmentController.Instance.currentActions = 5;
                FindObjectOfType<UIController>().RefreshApplePanel();
                EnvironmentController.Instance.GetCurrentRoomEventManager().AddRoomAction(4, GameObject.Find("JackHammerObject").GetComponent<SpriteRenderer>().sprite, () => { FindObjectOfType<Nugget>().NuggetFinishLair(); });
                EnvironmentController.Instance.GetCurrentRoomEventManager().AddRoomAction(1, deathSprite, InhaleKids);
                AudioController.instance.StopSound("Bubbling");
            });
        }
        public void BeastSink()
        {
            AudioController.instance.PlaySound("Bubbling");
            GameObject.Find("AcidPoolRise").GetComponent<ParticleSystem>().Play();
            transform.DOLocalMoveY(-1.52f, 5.0f).SetEase(Ease.Linear).OnComplete(() =>
            {
                AudioController.instance.StopSound("Bubbling");
            });
        }

        public void InhaleKids()
        {
            // With BeastClamped set, the call does nothing.
            if (!EnvironmentController.Instance.ContainsFlag(Flag.BeastClamped))
            {
                player.SetPlayerState(PlayerState.AnimState);
                SetAnimatorTrigger("StartInhale");
                GameObject.Find("Particle Inhale").GetComponent<ParticleSystem>().Play();
                AudioController.instance.PlaySound("BeastSuck");
                GetNPC("Billy").StartWaitToInteract(1.0f, 15);
                GetNPC("Billy").SetCameraTarget();
            }
        }

        public void Inhale()
        {
            AudioController.instance.StartLairTheme();
            SetAnimatorTrigger("StartInhale");
            StartCoroutine(Inhale1());
            // StopInhale fires 2 s later through WaitSetTrigger, while Inhale1 runs its own
            // timeline alongside.
            SetAnimatorTrigger("StopInhale", 2.0f);
            AudioController.instance.PlaySound("BeastSuck");
        }


        IEnumerator Inhale1()
        {
            GameObject.Find("Particle Inhale").GetComponent<ParticleSystem>().Play();
            // The three creatures are moved under the NPCs object, masked and drawn at order 9
            // before they are pulled away.
            Transform parent = GameObject.Find("NPCs").transform;
            NPCBehavior creature1 = GetNPC("Creature1");
            NPCBehavior creature2 = GetNPC("Creature2");
            NPCBehavior creature3 = GetNPC("Creature3");

            creature1.transform.SetParent(parent);
            creature2.transform.SetParent(parent);
            creature3.transform.SetParent(parent);

            creature1.EnableSpriteMasks();
            creature2.EnableSpriteMasks();
            creature3.EnableSpriteMasks();

            creature1.SetSpriteOrder(9);
            creature2.SetSpriteOrder(9);
            creature3.SetSpriteOrder(9);
            for (int i = 0; i < 3; i++)
            {
                GameObject.Find("Creature" + (i + 1).ToString() + "Stream").GetComponent<ParticleSystem>().Stop();
            }

            GetNPC("Lily").overrideMovementCode = true;
            GetNPC("Billy").overrideMovementCode = true;
            // One frame passes between taking over Lily's and Billy's movement and starting their
            // relative 0.5-unit shift left.
            yield return null;
            GetNPC("Lily").transform.DOLocalMoveX(-0.5f, 2.0f).SetEase(Ease.Linear).SetRelative();
            GetNPC("Billy").transform.DOLocalMoveX(-0.5f, 2.0f).SetEase(Ease.Linear).SetRelative();
            GameObject.Find("Green Claw/ClawRoot").GetComponent<Animator>().SetTrigger("Drop");
            GameObject.Find("Blue Claw/ClawRoot").GetComponent<Animator>().SetTrigger("Drop");

            // The creatures leave 0.1 s apart toward (-4, -0.54), and the last two also turn -90
            // degrees in a quarter second.
            creature2.WalkStraightLine(new Vector3(-4.0f, -0.54f), 2.0f);
            yield return new WaitForSeconds(0.1f);
            creature1.WalkStraightLine(new Vector3(-4.0f, -0.54f), 2.0f);
            creature1.transform.DOLocalRotate(new Vector3(0, 0, -90.0f), 0.25f).SetEase(Ease.Linear);
            yield return new WaitForSeconds(0.1f);
            creature3.WalkStraightLine(new Vector3(-4.0f, -0.54f), 2.0f);
            creature3.transform.DOLocalRotate(new Vector3(0, 0, -90.0f), 0.25f).SetEase(Ease.Linear);

            GetNPC("Lily").overrideMovementCode = false;
            GetNPC("Billy").overrideMovementCode = false;
            // About 3.2 s after the start, the inhale particles stop and Billy's Interact is
            // called with 20.
            yield return new WaitForSeconds(3.0f);
            GameObject.Find("Particle Inhale").GetComponent<ParticleSystem>().Stop(); 
            GetNPC("Billy").Interact(20);

        }

        public void SetAnimatorTrigger(string x)
        {
            mAnimator.SetTrigger(x);
        }
        /// <summary>
        /// The trigger fires after t seconds through a coroutine on this object.
        /// </summary>
        public void SetAnimatorTrigger(string x, float t)
        {
            StartCoroutine(WaitSetTrigger(x, t));
        }

        IEnumerator WaitSetTrigger(string x, float t)
        {
            yield return new WaitForSeconds(t);
            SetAnimatorTrigger(x);
        }

        public void SetCameraTarget()
        {
            FindObjectOfType<CameraController>().SetTargetNPC(transform);
        }

        private NPCBehavior GetNPC(string x)
        {
            return NPCManager.instance.GetNPC(x);
        }
    }
}
