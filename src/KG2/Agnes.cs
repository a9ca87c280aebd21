/*
 * Animates this NPC rising out of and sinking back into a dumpster, switching open-dumpster
 * sprites (found by object name) on and off and playing dumpster sounds, and hands items to or
 * from the inventory through EnvironmentController. The sink variants hold the player in AnimState
 * for the 2-second tween. On completion they either restore WalkState or call the Janitor NPC's
 * Interact with a number. DissolveAgnes atomizes the NPC, waits 3 seconds, queues a SchoolYard
 * start action, then fades to that room.
 */
using DialogueTreeKG2;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace KG2
{
    public class Agnes : NPCBehavior
    {
        public override void SetDirection(bool right)
        {
            // A local x scale of 1 shows the sprite as authored and -1 mirrors it horizontally;
            // there is no tween, so the flip is instant.
            if (right)
            {
                transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else
            {
                transform.localScale = new Vector3(-1f, 1f, 1f);
            }
        }

        public void RiseFromDumpster()
        {
            // The 2-second rise to local Y 0.2 is not awaited, so the right-hand open sprite and
            // the sound take effect at once while Agnes is still moving.
            transform.DOLocalMoveY(0.2f, 2f);
            GameObject.Find("DumpsterOpenRight").GetComponent<SpriteRenderer>().enabled = true;
            AudioController.instance.PlaySound("DumpsterOpen");
        }

        void TakeGoo()
        {
            EnvironmentController.Instance.UseItem(Item.GreenGoo);
        }

        void OpenDumpster()
        {
            GameObject.Find("DumpsterOpenLeft").GetComponent<SpriteRenderer>().enabled = true;
            AudioController.instance.PlaySound("DumpsterOpen");
        }

        void ReturnToDumpster()
        {
            // The player stays in AnimState for the whole 2-second sink to local Y -0.18 and gets
            // WalkState back only in the completion callback.
            player.SetPlayerState(PlayerState.AnimState);

            transform.DOLocalMoveY(-0.18f, 2f).OnComplete(delegate
            {
                GameObject.Find("DumpsterOpenRight").GetComponent<SpriteRenderer>().enabled = false;
                AudioController.instance.PlaySound("DumpsterClose");
                player.SetPlayerState(PlayerState.WalkState);
            });
        }

        void ReturnToDumpsterJanitor()
        {
            // Same sink as ReturnToDumpster, but the callback calls the Janitor's Interact with 30
            // instead of restoring WalkState; the NoGoo variant below differs only by passing 22.
            player.SetPlayerState(PlayerState.AnimState);

            transform.DOLocalMoveY(-0.18f, 2f).OnComplete(delegate
            {
                GameObject.Find("DumpsterOpenRight").GetComponent<SpriteRenderer>().enabled = false;
                NPCManager.instance.GetNPC("Janitor").Interact(30);
                AudioController.instance.PlaySound("DumpsterClose");
            });
        }

        void ReturnToDumpsterJanitorNoGoo()
        {
            player.SetPlayerState(PlayerState.AnimState);

            transform.DOLocalMoveY(-0.18f, 2f).OnComplete(delegate
            {
                GameObject.Find("DumpsterOpenRight").GetComponent<SpriteRenderer>().enabled = false;
                NPCManager.instance.GetNPC("Janitor").Interact(22);
                AudioController.instance.PlaySound("DumpsterClose");
            });
        }

        void GiveBurger()
        {
            EnvironmentController.Instance.UseItem(Item.BurgerMeal);
        }

        void GiveVegan()
        {
            EnvironmentController.Instance.UseItem(Item.VeganMeal);
        }

        void GiveNuggets()
        {
            EnvironmentController.Instance.UseItem(Item.NuggetBox);
        }

        void GetPassbook()
        {
            EnvironmentController.Instance.GetItem(Item.PassBook);
        }

        void GetTenders()
        {
            EnvironmentController.Instance.GetItem(Item.Tenders);
        }

        void GetSmoky()
        {
            EnvironmentController.Instance.GetItem(Item.Smoky);
        }

        void GetGravy()
        {
            EnvironmentController.Instance.GetItem(Item.Gravy);
        }

        void DissolveAgnes()
        {
            player.SetPlayerState(PlayerState.AnimState);
            // Needs an active NPCAtomizer in the scene, since FindObjectOfType returns null when
            // none is found.
            FindObjectOfType<NPCAtomizer>().AtomizeNPC(this);
            StartCoroutine(FadeBackToSchoolyard());
        }

        System.Collections.IEnumerator FadeBackToSchoolyard()
        {
            yield return new WaitForSeconds(3f);
            EnvironmentController.Instance.GetRoomEventManager(Room.SchoolYard).AddStartAction(delegate
            {
                GetNPC("Nugget").SetCameraTarget();
                GetNPC("Nugget").Interact(100);
            });

            EnvironmentController.Instance.FadeOutRoom(Room.SchoolYard, delegate
            {
                player.SetSpriteLayer(0);
            });
        }

        void UnlockThwarter()
        {
            EnvironmentController.Instance.UnlockMonstermon(46);
        }
    }
}
