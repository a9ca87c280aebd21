/*
 * Hides 50 cards at one shared start point in Start. SummonCards then flies them one by one back
 * to their saved places, lights a torch after every tenth card, and finally has Nugget interact.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

namespace KG2
{
	public class MonstermonCircle : MonoBehaviour
	{
		/// <summary>
		/// Index 0 is unused because GetComponentsInChildren returns this object's own transform
		/// first, so cards start at index 1. At least 50 descendants are needed.
		/// </summary>
		private Vector3[] cardPos = new Vector3[51];
		private Transform[] cards;
		// Start is called before the first frame update
		private void Start()
		{
			cards = GetComponentsInChildren<Transform>();
			for (int i = 1; i < 51; i++)
			{
				cardPos[i] = cards[i].localPosition;
				cards[i].localPosition = new Vector3(-0.243f, 0.762f, 0f);
				cards[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
			}
		}

		public void SummonCards()
		{
			StartCoroutine(RunCards());
		}

		private IEnumerator RunCards()
		{
			int c = 0;
			for (int i = 1; i < 51; i++)
			{
				cards[i].GetComponent<SpriteRenderer>().DOFade(1f, 0.2f);
				StartCoroutine(WaitStartCardBounce(cards[i]));
				cards[i].DOLocalMove(cardPos[i], 1f).OnComplete(() => { AudioController.instance.PlaySound("DrawCard"); }).SetEase(Ease.InBack);
				yield return new WaitForSeconds(0.1f);
				// i = 10, 20 … 50 light Torch0 through Torch4, each 0.9 seconds after its tenth
				// card.
				if (i % 10 == 0)
				{
					StartCoroutine(EnableTorch(c));
					c++;
				}
			}
			yield return new WaitForSeconds(1f);
			NPCManager.instance.GetNPC("Nugget").Interact(5);
		}

		private IEnumerator EnableTorch(int x)
        {
			yield return new WaitForSeconds(0.9f);
			AudioController.instance.PlaySound("Torch");
			GameObject g = GameObject.Find("Torch" + x);
			g.GetComponentInChildren<Light>().enabled = true;
			g.GetComponent<ParticleSystem>().Play();
        }

		private IEnumerator WaitStartCardBounce(Transform t)
        {
			yield return new WaitForSeconds(1f);
			// Starts once the 1-second fly-in is over, then bobs 0.05 up and back forever.
			t.DOLocalMoveY(0.05f, 1f).SetRelative().SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        }
	}
}
