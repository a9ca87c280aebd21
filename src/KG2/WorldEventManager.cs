/*
 * Runs scene-wide scripted sequences. Start fires the Inspector-configured startWorldEvent and
 * then fixes the ambient light, and CallEndDay starts one of two coroutines depending on whether
 * BeatTheGame is set. Both coroutines turn off collisions and lock the player's state, then send
 * NPCs one at a time toward points around y -1.5. They read EnvironmentController flags to skip
 * dead NPCs or to send quest-completers to fixed spots. RunEndDay then walks the player into one
 * follow-up conversation picked by a flag priority chain, or opens the end-of-day UI if none
 * applies. InitializeBedroom separately reveals unlocked bedroom objects from the save file.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections;
using DG.Tweening;
using DialogueTreeKG2;

namespace KG2
{
    public class WorldEventManager : MonoBehaviour
    {
        /// <summary>
        /// Serializable so its listeners can be set in the Inspector; Start invokes them once.
        /// </summary>
        [Serializable]
        public class BaseEvent : UnityEvent
        {
            public UnityEngine.Event worldEvent;
        }

        public TimeOfDay time;

        public BaseEvent startWorldEvent;

        void Start()
        {
            startWorldEvent.Invoke();
            // Set after the listeners run, so any ambient light they assign is overwritten by this
            // fixed dark grey.
            RenderSettings.ambientLight = new Color(0.2265f, 0.2265f, 0.2265f);
        }

        public void CallEndDay()
        {
            // Without BeatTheGame the regular end-of-day sequence runs; with it, the final-day
            // sequence replaces it.
            if (!EnvironmentController.Instance.ContainsFlag(Flag.BeatTheGame))
            {
                StartCoroutine(RunEndDay());
            }
            else
            {
                StartCoroutine(RunFinalDay());
            }
        }

        IEnumerator RunFinalDay()
        {
            PlayerController p = FindObjectOfType<PlayerController>();
            // Both coroutines share this opening: the player's collider goes off at once, NPC
            // colliders one second later, then the player is locked in a state (AnimState here,
            // NullState in RunEndDay).
            p.SetColliderEnabled(false);
            yield return new WaitForSeconds(1f);
            NPCManager.instance.DisableAllNpcColliders();
            p.SetPlayerState(PlayerState.AnimState);

            // Only Cindy and Jerome are checked against death flags here; each walker gets a
            // random x in [-0.5, 0.5] at y -1.5 so they spread out, and the next one starts 0.75 s
            // later (1 s after Jerome).
            if (!EnvironmentController.Instance.ContainsFlag(Flag.CindyDead))
            {
                NPCManager.instance.GetNPC("Cindy").WalkToPoint(new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), -1.5f, -1.55f), 4f);
                yield return new WaitForSeconds(0.75f);
            }

            if (!EnvironmentController.Instance.ContainsFlag(Flag.JeromeDead))
            {
                NPCManager.instance.GetNPC("Jerome").WalkToPoint(new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), -1.5f, -1.55f), 4f);
                yield return new WaitForSeconds(1f);
            }

            NPCManager.instance.GetNPC("Felix").WalkToPoint(new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), -1.5f, -1.55f), 4f);
            yield return new WaitForSeconds(0.75f);

            NPCManager.instance.GetNPC("Ted").WalkToPoint(new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), -1.5f, -1.55f), 4f);
            yield return new WaitForSeconds(0.75f);

            NPCManager.instance.GetNPC("Carla").WalkToPoint(new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), -1.5f, -1.55f), 4f);
            yield return new WaitForSeconds(0.75f);

            NPCManager.instance.GetNPC("Buggs").WalkToPoint(new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), -1.5f, -1.55f), 4f);
            yield return new WaitForSeconds(0.75f);

            // Ozzy takes the camera, and Madison's Interact is called once he reaches (0, -1); the
            // coroutine itself ends right after Monty starts walking, without waiting for either.
            NPCManager.instance.GetNPC("Ozzy").SetCameraTarget();
            NPCManager.instance.GetNPC("Ozzy").WalkToPoint(new Vector3(0, -1f), 4f, delegate
            {
                NPCManager.instance.GetNPC("Madison").Interact();
            });

            yield return new WaitForSeconds(0.75f);

            NPCManager.instance.GetNPC("Monty").WalkToPoint(new Vector3(0.5f, -1.5f, -1.55f), 4f);
        }

        IEnumerator RunEndDay()
        {
            PlayerController p = FindObjectOfType<PlayerController>();
            p.SetColliderEnabled(false);
            yield return new WaitForSeconds(1f);
            NPCManager.instance.DisableAllNpcColliders();
            p.SetPlayerState(PlayerState.NullState);

            // Where a walk is followed by a 0.75 s wait, the wait sits inside the same branch, so
            // skipped NPCs add no delay.
            if (!EnvironmentController.Instance.ContainsFlag(Flag.CindyDead))
            {
                NPCManager.instance.GetNPC("Cindy").WalkToPoint(new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), -1.5f), 5f);
                yield return new WaitForSeconds(0.75f);
            }

            if (!EnvironmentController.Instance.ContainsFlag(Flag.JeromeDead))
            {
                NPCManager.instance.GetNPC("Jerome").WalkToPoint(new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), -1.5f), 5f);
                yield return new WaitForSeconds(0.75f);
            }


            //
            //If we completed a quest, then we no longer need to do random positions
            //
            if (EnvironmentController.Instance.ContainsFlag(Flag.CompletedTed))
            {
                // CompletedTed takes priority over CompletedFelix: both Felix and Ted go to fixed
                // spots, (-1.36, -0.9) and (-1.1, -0.9).
                NPCManager.instance.GetNPC("Felix").WalkToPoint(new Vector3(-1.36f, -0.9f), 5f);
                yield return new WaitForSeconds(0.75f);

                NPCManager.instance.GetNPC("Ted").WalkToPoint(new Vector3(-1.1f, -0.9f), 5f);
                yield return new WaitForSeconds(0.75f);
            }
            else if (EnvironmentController.Instance.ContainsFlag(Flag.CompletedFelix))
            {
                // Only one of Ted or Felix walks here, chosen by TedInOnIt, and no wait follows
                // before Carla.
                if (EnvironmentController.Instance.ContainsFlag(Flag.TedInOnIt))
                {
                    NPCManager.instance.GetNPC("Ted").WalkToPoint(new Vector3(-1.36f, -0.9f), 5f);
                }
                else
                {
                    NPCManager.instance.GetNPC("Felix").WalkToPoint(new Vector3(-1.36f, -0.9f), 5f);
                }
            }
            else
            {
                NPCManager.instance.GetNPC("Felix").WalkToPoint(new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), -1.5f), 5f);
                yield return new WaitForSeconds(0.75f);

                NPCManager.instance.GetNPC("Ted").WalkToPoint(new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), -1.5f), 5f);
                yield return new WaitForSeconds(0.75f);
            }

            // CarlaCompletedScience is tested before CarlaDead, so a completed Carla walks to the
            // fixed spot whether or not the dead flag is set, with no wait after.
            if (EnvironmentController.Instance.ContainsFlag(Flag.CarlaCompletedScience))
            {
                NPCManager.instance.GetNPC("Carla").WalkToPoint(new Vector3(-1.36f, -0.9f), 5f);
            }
            else if (!EnvironmentController.Instance.ContainsFlag(Flag.CarlaDead))
            {
                NPCManager.instance.GetNPC("Carla").WalkToPoint(new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), -1.5f), 5f);
                yield return new WaitForSeconds(0.75f);
            }

            if (!EnvironmentController.Instance.ContainsFlag(Flag.BuggsDead))
            {
                // Buggs is skipped entirely when dead; otherwise the wait follows either
                // destination.
                if (EnvironmentController.Instance.ContainsFlag(Flag.CompletedBuggs))
                {
                    NPCManager.instance.GetNPC("Buggs").WalkToPoint(new Vector3(-1.36f, -0.9f), 5f);
                }
                else
                {
                    NPCManager.instance.GetNPC("Buggs").WalkToPoint(new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), -1.5f), 5f);
                }
                yield return new WaitForSeconds(0.75f);
            }

            if (!EnvironmentController.Instance.ContainsFlag(Flag.OzzyDead))
            {
                NPCManager.instance.GetNPC("Ozzy").WalkToPoint(new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), -1.5f), 5f);
                yield return new WaitForSeconds(0.75f);
            }

            // Without CompletedNugget, Nugget walks only if neither CompletedFelix nor
            // NuggetBangedHeadToDeath is set; with it, Nugget goes to the fixed (-1.36, -0.9)
            // spot.
            if (!EnvironmentController.Instance.ContainsFlag(Flag.CompletedNugget))
            {
                if (!EnvironmentController.Instance.ContainsFlag(Flag.CompletedFelix) &&
                !EnvironmentController.Instance.ContainsFlag(Flag.NuggetBangedHeadToDeath))
                {
                    NPCManager.instance.GetNPC("Nugget").WalkToPoint(new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), -1.5f), 5f);
                }
            }
            else
            {
                NPCManager.instance.GetNPC("Nugget").WalkToPoint(new Vector3(-1.36f, -0.9f), 5f);
            }

            // Monty is left out if either flag is set; here the 0.75 s wait comes before his walk
            // rather than after it.
            if (!EnvironmentController.Instance.ContainsFlag(Flag.MontyStuckUpstairs) && !EnvironmentController.Instance.ContainsFlag(Flag.UnscrewedMontyWheelchair))
            {
                yield return new WaitForSeconds(0.75f);
                NPCManager.instance.GetNPC("Monty").WalkToPoint(new Vector3(0.5f, -1.5f), 5f);
            }

            // Started as its own coroutine so the Principal's exit runs in parallel: 2 s later the
            // waving bool is cleared and the Principal walks to (0, 1.6) while this sequence
            // carries on.
            StartCoroutine(SendPrincipalBackInside());
            yield return new WaitForSeconds(0.75f);

            // The first matching flag wins, in this order: Janitor, Teacher, Ted, Nugget, Buggs,
            // Felix, Carla. For example, with both CompletedTed and CompletedBuggs set, only Ted's
            // Interact(700) runs. Each branch walks the player to a spot and waits a fixed 4 or 5
            // s before starting the interaction.
            if (EnvironmentController.Instance.ContainsFlag(Flag.CompletedJanitor) || EnvironmentController.Instance.ContainsFlag(Flag.JanitorPennyFellDownStairs))
            {
                p.WalkToPoint(new Vector3(0.15f, -0.75f, -0.78f), 5f);
                yield return new WaitForSeconds(5f);
                // CompletedJanitor gets 700; reaching here through JanitorPennyFellDownStairs
                // alone gets 710.
                if (EnvironmentController.Instance.ContainsFlag(Flag.CompletedJanitor))
                {
                    NPCManager.instance.GetNPC("Janitor").Interact(700);
                }
                else
                {
                    NPCManager.instance.GetNPC("Janitor").Interact(710);
                }
            }
            else if (EnvironmentController.Instance.ContainsFlag(Flag.TeacherHasAllIngredients))
            {
                p.WalkToPoint(new Vector3(0.15f, -0.75f, -0.78f), 5f);
                yield return new WaitForSeconds(5f);
                NPCManager.instance.GetNPC("Teacher").Interact(700);
            }
            else if (EnvironmentController.Instance.ContainsFlag(Flag.CompletedTed))
            {
                p.WalkToPoint(new Vector3(-0.8f, -0.9f, -0.965f), 5f);
                yield return new WaitForSeconds(4f);
                NPCManager.instance.GetNPC("Ted").Interact(700);
            }
            else if (EnvironmentController.Instance.ContainsFlag(Flag.CompletedNugget))
            {
                p.WalkToPoint(new Vector3(-1f, -0.9f, -0.965f), 5f);
                yield return new WaitForSeconds(5f);
                NPCManager.instance.GetNPC("Nugget").Interact(700);
            }
            else if (EnvironmentController.Instance.ContainsFlag(Flag.CompletedBuggs))
            {
                p.WalkToPoint(new Vector3(-1f, -0.9f, -0.965f), 5f);
                yield return new WaitForSeconds(5f);
                NPCManager.instance.GetNPC("Buggs").Interact(700);
            }
            else if (EnvironmentController.Instance.ContainsFlag(Flag.CompletedFelix))
            {
                p.WalkToPoint(new Vector3(-1f, -0.9f, -0.965f), 5f);
                yield return new WaitForSeconds(5f);
                // Matches the choice made for the walk earlier: Ted if TedInOnIt, else Felix, both
                // with 1000.
                if (EnvironmentController.Instance.ContainsFlag(Flag.TedInOnIt))
                {
                    NPCManager.instance.GetNPC("Ted").Interact(1000);
                }
                else
                {
                    NPCManager.instance.GetNPC("Felix").Interact(1000);
                }
            }
            else if (EnvironmentController.Instance.ContainsFlag(Flag.CarlaCompletedScience))
            {
                p.WalkToPoint(new Vector3(-1f, -0.9f, -0.965f), 5f);
                yield return new WaitForSeconds(5f);
                NPCManager.instance.GetNPC("Carla").Interact(700);
            }
            else
            {
                // With no scripted follow-up, the player walks to (0, -1.5, -1.55) and the
                // end-of-day UI opens 2 s later.
                p.SetColliderEnabled(false);
                p.WalkToPoint(new Vector3(0, -1.5f, -1.55f), 5f);
                yield return new WaitForSeconds(2f);
                FindObjectOfType<UIController>().OpenEndDay();
            }
        }

        IEnumerator SendPrincipalBackInside()
        {
            yield return new WaitForSeconds(2f);
            NPCManager.instance.GetNPC("Principal").SetAnimatorBool("IsWaving", false);
            NPCManager.instance.GetNPC("Principal").WalkToPoint(new Vector3(0f, 1.6f), 5f);
        }

        public void InitializeBedroom()
        {
            // Each unlocked flag makes the matching named object fully opaque white, while locked
            // ones keep the color set in the scene. GameObject.Find returns only active objects,
            // so a missing or inactive name makes the GetComponent call fail on null.
            SaveData s = EnvironmentController.Instance.saveFile;
            Color on = new Color(1f, 1f, 1f, 1f);

            if (s.UnlockedAPlus)
                GameObject.Find("APlus").GetComponent<SpriteRenderer>().color = on;

            if (s.UnlockedToolBelt)
                GameObject.Find("ToolBelt").GetComponent<SpriteRenderer>().color = on;

            if (s.UnlockedPin)
                GameObject.Find("ApplesoftPin").GetComponent<SpriteRenderer>().color = on;

            if (s.UnlockedPlushie)
                GameObject.Find("MonstermonPlush").GetComponent<SpriteRenderer>().color = on;

            if (s.UnlockedChemical)
                GameObject.Find("Chemical").GetComponent<SpriteRenderer>().color = on;

            if (s.UnlockedLaser)
                GameObject.Find("Laser").GetComponent<SpriteRenderer>().color = on;

            if (s.UnlockedBomb)
                GameObject.Find("Bomb").GetComponent<SpriteRenderer>().color = on;

            if (s.UnlockedRemote)
                GameObject.Find("Remote").GetComponent<SpriteRenderer>().color = on;
        }
    }
}
