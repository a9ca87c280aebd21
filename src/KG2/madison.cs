/*
 * Runs Madison's part in the lair and in the scenes around it. At LairTime, CheckStatus queues her
 * conversation as the lair's start action and gives the player the PennyController item. At any
 * other time it calls GetSlimed. The other methods move, animate and kill NPCs looked up by name.
 * Most of them hand control back by starting a delayed interaction at a node or by enabling a
 * named trigger collider. SetUpLair starts Billy's and Lily's setups side by side and registers
 * four room actions. Each action checks a flag first and acts only while that flag is unset.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using System.Collections;

namespace KG2
{
    public class Madison : NPCBehavior
    {
        public override void CheckStatus(TimeOfDay t)
        {
            if (t == TimeOfDay.LairTime)
            {
                EnvironmentController.Instance.GetRoomEventManager(Room.Lair).AddStartAction(Interact);
                AudioController.instance.StopMusic();
                // The HasItem check keeps the controller from being given a second time.
                if (EnvironmentController.Instance.HasItem(Item.PennyController) == false)
                    EnvironmentController.Instance.GetItem(Item.PennyController);
            }
            else
                GetSlimed();
        }

        void PrincipalWalkDownWalkWay()
        {
            // No callback, so nothing here waits for the principal to arrive.
            GetNPC("Principal").WalkToPoint(new Vector3(-1.462f, -0.159f), 0);
        }

        void BlowUpPenny()
        {
            AudioController.instance.PlaySound("Beep");
            player.SetPlayerState(PlayerState.AnimState);
            StartCoroutine(BlowUpPennyCoroutine());
        }

        IEnumerator BlowUpPennyCoroutine()
        {
            // After one second, the exploded body is placed where Penny stands. Penny is then
            // moved to y 100 and given the decapitated face. Force is applied to the body, and
            // node 13 starts a second later.
            yield return new WaitForSeconds(1);

            var bp = FindObjectOfType<ExplodedBodyBehavior>();
            bp.SetPosition(GetNPC("Penny").transform.localPosition);
            GetNPC("Penny").SetPosition(0, 100, 0);
            GetNPC("Penny").SetFacialExpression(FacialExpression.Decapitated);

            bp.ApplyForce();
            StartWaitToInteract(1, 13);
        }

        void TransformKids()
        {
            var fa = FindObjectOfType<Principal>();
            // The kids are transformed by the principal, and node 15 starts after 7 seconds.
            fa.TransformKids();

            StartWaitToInteract(7, 15);
            player.SetPlayerState(PlayerState.AnimState);

        }

        void SetUpLair()
        {
            player.SetPlayerState(PlayerState.AnimState);
            SetUpBilly();
            // Started as a coroutine, so Lily's timed sequence runs alongside Billy's walk and the
            // rest of this method.
            StartCoroutine(SetUpLily());

            AddDeathEvents();

            GetNPC("Creature1").WalkStraightLine(new Vector3(0.368f, -0.621f), 1, () =>
            {
                GetNPC("Creature1").SetDirection(true);
            });

            GetNPC("Lily").StartWaitToInteract(2, 0);

            // The head is made kinematic and put on layer 0.
            var h = GameObject.Find("PennyDeadHead");
            h.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            h.layer = 0;

            // Both colliders are switched off, with the override flag set on each.
            GetNPC("Principal").SetCollider(false);
            GetNPC("Principal").SetOverrideCollider(true);

            GetNPC("Monty").SetCollider(false);
            GetNPC("Monty").SetOverrideCollider(true);

        }

        void SetUpBilly()
        {
            GetNPC("Billy").WalkToPoint(new Vector3(0.557f, -0.887f), .5f, () =>
            {
                // Movement override is on only for the jump leg and is cleared when he lands at
                // (0.814, -0.75).
                GetNPC("Billy").overrideMovementCode = true;
                GetNPC("Billy").SetDirection(true);
                GetNPC("Billy").SetAnimatorTrigger("SingleJump");
                GetNPC("Billy").SetSpriteOrder(1);
                GetNPC("Billy").WalkStraightLine(new Vector3(0.814f, -0.75f), .5f, () =>
                {
                    GetNPC("Billy").SetDirection(false);
                    GetNPC("Billy").overrideMovementCode = false;
                });
            });

            // BillyTrigger is enabled only after Creature3 reaches Billy and starts stabbing.
            GetNPC("Creature3").WalkStraightLine(new Vector3(0.368f, -0.882f, -1.1f), 2, () =>
                {
                    GetNPC("Creature3").SetAnimatorBool("Stab", true);
                    GameObject.Find("BillyTrigger").GetComponent<BoxCollider2D>().enabled = true;
                });
        }

        IEnumerator SetUpLily()
        {
            GetNPC("Lily").dontTurnAround = true;
            GetNPC("Creature2").SetAnimatorTrigger("Slash");
            // After the slash, 0.25 s pass before Lily falls and squirms, and another second
            // before Creature2 walks to her. LilyTrigger is enabled once it starts eating.
            yield return new WaitForSeconds(0.25f);
            GetNPC("Lily").SetAnimatorTrigger("FallDown");
            GetNPC("Lily").SetAnimatorBool("Squirm", true);

            yield return new WaitForSeconds(1);
            GetNPC("Creature2").WalkToPoint(new Vector3(0.294f, -0.279f), .25f, () =>
            {
                GetNPC("Creature2").SetAnimatorTrigger("Eating", .1f);
                GameObject.Find("LilyTrigger").GetComponent<BoxCollider2D>().enabled = true;
            });
        }

        void AddDeathEvents()
        {
            // Uses whichever RoomEventManager FindObjectOfType returns, and fills slots 0, 1, 3
            // and 4, each with the face of the NPC involved.
            var events = FindObjectOfType<RoomEventManager>();
            events.AddRoomAction(0, GetNPC("Creature1").face, Creature1KillPlayer);
            events.AddRoomAction(1, GetNPC("Lily").face, Creature2KillLily);
            events.AddRoomAction(3, GetNPC("Billy").face, Creature3KillBilly);
            events.AddRoomAction(4, GetNPC("Principal").face, PrincipalKillAll);
        }

        void Creature1KillPlayer()
        {
            // When Creature1 is already dead, its trigger is switched off instead of the kill.
            if (EnvironmentController.Instance.ContainsFlag(Flag.Creature1Dead) == false)
            {
                player.SetPlayerState(PlayerState.AnimState);
                GameObject.Find("Creature1").GetComponent<CreatureBehavior>().KillPlayer2();
            }
            else
                GameObject.Find("Creature1Trigger").GetComponent<BoxCollider2D>().enabled = false;
        }

        void Creature2KillLily()
        {
            if (EnvironmentController.Instance.ContainsFlag(Flag.Creature2Dead) == false)
            {
                player.SetPlayerState(PlayerState.AnimState);
                var c2 = GetNPC("Creature2");
                var l = GetNPC("Lily");
                GetNPC("Creature2").WalkStraightLine(new Vector3(0.71f, -0.279f), 0, () =>
                {
                    // The FailedToSaveLily flag is set only when Creature2 reaches her, just
                    // before her node 3 interaction one second later.
                    EnvironmentController.Instance.AddFlag(Flag.FailedToSaveLily);
                    c2.SetDirection(false);
                    c2.SetAnimatorTrigger("Eating", .1f);
                    l.SetFacialExpression(FacialExpression.Bloody);
                    l.StartWaitToInteract(1, 3);
                });
            }
        }

        void Creature3KillBilly()
        {
            if (EnvironmentController.Instance.ContainsFlag(Flag.Creature3Dead) == false)
            {
                GetNPC("Creature3").SetAnimatorBool("Stab", false);
                GetNPC("Billy").SetCameraTarget();
                player.SetPlayerState(PlayerState.AnimState);
                // dontTurnAround is cleared just long enough for SetDirection to take effect, then
                // set again so the walk does not turn him.
                GetNPC("Billy").dontTurnAround = false;
                GetNPC("Billy").SetDirection(false);
                GetNPC("Billy").dontTurnAround = true;
                GetNPC("Billy").WalkStraightLine(new Vector3(1.29f, -0.853f), 0.25f, () =>
                {
                    GetNPC("Billy").SetDirection(false);
                    GetNPC("Billy").SetSpriteOrder(0);
                });
                // These run at once, not in the walk's callback, so he falls while still sliding;
                // node 10 follows after half a second.
                GetNPC("Billy").SetAnimatorTrigger("FallDown");
                GetNPC("Billy").SetAnimatorBool("Squirm", true);
                GetNPC("Billy").StartWaitToInteract(0.5f, 10);
            }
        }

        void PrincipalKillAll()
        {
            // Once LairPhase2 is set, the principal's node 10 interaction is skipped.
            if (EnvironmentController.Instance.ContainsFlag(Flag.LairPhase2) == false)
            {
                player.SetPlayerState(PlayerState.AnimState);
                GetNPC("Principal").StartWaitToInteract(1, 10);
            }
        }

        void MadisonRunToOzzy()
        {
            SetSpriteOrder(0);
            SetCameraTarget();
            player.SetPlayerState(PlayerState.AnimState);
            WalkToPoint(new Vector3(-0.185f, -1), 2, () =>
            {
                // Ozzy is turned and locked facing before Madison's node 2 starts.
                GetNPC("Ozzy").SetDirection(false);
                GetNPC("Ozzy").dontTurnAround = true;
                Interact(2);
            });
        }

        void OzzyLeave()
        {
            player.SetPlayerState(PlayerState.AnimState);
            WalkStraightLine(new Vector3(-0.185f, -1.6f), 2);
            // The camera is released and the crowd walks are started only after Ozzy reaches his
            // point.
            GetNPC("Ozzy").WalkStraightLine(new Vector3(0, -1.6f), 3, () =>
            {
                ClearCameraTarget();
                player.WalkToPoint(new Vector3(0, -.75f), 5);

                StartCoroutine(StaggerWalks());
            });
        }

        IEnumerator StaggerWalks()
        {
            // Each walk starts one frame after the previous one instead of all in the same frame.
            yield return null;
            GetNPC("Lily").WalkToPoint(new Vector3(0.119f, -0.9f), 5);
            yield return null;
            GetNPC("Billy").WalkToPoint(new Vector3(0.254f, -0.75f), 5);
            yield return null;
            GetNPC("Nugget").WalkToPoint(new Vector3(-0.112f, -0.9f), 5);
            yield return null;
            GetNPC("Alice").WalkToPoint(new Vector3(-0.248f, -0.75f), 5);
            yield return null;
            GetNPC("Ron").WalkToPoint(new Vector3(-0.427f, -0.75f), 5);

            // A wait of 5.1, just past the 5 passed to each walk, comes before the group is turned
            // to face each other and Lily's interaction starts.
            yield return new WaitForSeconds(5.1f);

            GetNPC("Ron").SetDirection(true);
            GetNPC("Alice").SetDirection(true);
            GetNPC("Nugget").SetDirection(true);

            GetNPC("Lily").SetDirection(false);
            GetNPC("Billy").SetDirection(false);

            GetNPC("Lily").Interact();
        }
    }
}
