/*
 * Woods path puzzle in which the player must pick directions in a fixed eight-step order. Each Go
 * method freezes the player and walks them off screen, then CheckAnswer compares that direction
 * with the step at count. A right choice walks them back in from the opposite side and advances
 * count. A wrong one sends them to SideYard and resets count, and the eighth correct step leads to
 * the Pedestal room.
 */
using UnityEngine;
using DG.Tweening;

namespace KG2
{
    public class WoodsBehavior : MonoBehaviour
    {
        /// <summary>
        /// Read through CheckAnswer, where 0 belongs to PlayerGoLeft, 1 to PlayerGoUp and 2 to
        /// PlayerGoRight. The winning sequence is up, left, up, right, up, right, left, up.
        /// </summary>
        int[] code = new int[] { 1, 0, 1, 2, 1, 2, 0, 1 }; //0 = monstermon to left // 1 = monstermon up one layer // 2 = monstermon to right

        PlayerController p;

        /// <summary>
        /// Number of correct steps so far, from 0 to 8. Because the last code entry is 1, it can
        /// only reach 8 in PlayerGoUp, where it ends the puzzle.
        /// </summary>
        int count;

        void Start()
        {
            p = FindObjectOfType<PlayerController>();
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void ResetWoods()
        {
            // Undoes the collider change made by the Go methods before the room changes.
            p.SetColliderEnabled(true);
            EnvironmentController.Instance.GetCurrentRoomEventManager().ChangeRoom("SideYard");
            AudioController.instance.PlaySound("Failed");
            count = 0;
        }

        public void PlayerGoLeft()
        {
            p.SetInteractable(null);
            p.SetPlayerState(PlayerState.AnimState);
            p.SetColliderEnabled(false);

            p.transform.DOLocalMoveX(-2.7f, 1).SetEase(Ease.Linear).OnComplete(() =>
            {
                if (CheckAnswer(0))
                {
                    count++;

                    // Placing the player at the right edge makes them walk back in from the side
                    // opposite the one they left by.
                    p.transform.localPosition = new Vector3(2.66f, -0.128f, 0);
                    p.transform.DOLocalMoveX(0.05f, 1).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        p.SetPlayerState(PlayerState.WalkState); p.SetColliderEnabled(true);
                    });
                }
                else
                {
                    ResetWoods();
                }
            });
        }

        public void PlayerGoRight()
        {
            p.SetPlayerState(PlayerState.AnimState);
            p.SetColliderEnabled(false);
            p.SetInteractable(null);

            p.transform.DOLocalMoveX(2.7f, 1).SetEase(Ease.Linear).OnComplete(() =>
            {
                if (CheckAnswer(2))
                {
                    count++;

                    p.transform.localPosition = new Vector3(-2.66f, -0.128f, 0);
                    p.transform.DOLocalMoveX(-0.05f, 1).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        p.SetPlayerState(PlayerState.WalkState); p.SetColliderEnabled(true);
                    });
                }
                else
                {
                    ResetWoods();
                }
            });
        }

        public void PlayerGoUp()
        {
            p.SetInteractable(null);
            p.SetPlayerState(PlayerState.AnimState);
            p.SetColliderEnabled(false);

            p.transform.DOLocalMoveY(1.377f, 1).SetEase(Ease.Linear).OnComplete(() =>
            {
                if (CheckAnswer(1))
                {
                    // Up turns the collider back on right away, whereas left and right wait until
                    // the walk back in has finished.
                    p.SetColliderEnabled(true);
                    count++;

                    if (count == 8)
                    {
                        EnvironmentController.Instance.FadeOutRoom(Room.Pedestal);
                    }
                    else
                    {
                        p.transform.localPosition = new Vector3(0, -1.5f, 0);
                        p.transform.DOLocalMoveY(-0.65f, 1).SetEase(Ease.Linear).OnComplete(() =>
                        {
                            p.SetPlayerState(PlayerState.WalkState);
                        });
                    }
                }
                else
                {
                    ResetWoods();
                }
            });
        }


        public bool CheckAnswer(int m)
        {
            return code[count] == m;
        }
    }
}
