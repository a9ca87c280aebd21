/*
 * Fires a laser blast at the transform given to SetTarget, which must be set before FireLaser. The
 * blast spawns under the current room's event manager, flies to the target in 0.1 seconds, then
 * triggers an effect chosen by the target's name.
 */
using UnityEngine;
using DG.Tweening;

namespace KG2
{
	public class MontyLaserCannon : MonoBehaviour
	{
		public GameObject laserBlastPrefab;
		public Transform spawnPoint;
		/// <summary>
		/// Passed to CallDeath when the player is hit.
		/// </summary>
		public int deathIndex = 6;

		private Transform mTarget;
		// Start is called before the first frame update
		private void Start()
		{
		}

		// Update is called once per frame
		private void Update()
		{
		}
		
		public void SetTarget(Transform v)
        {
			mTarget = v;
        }
		public void FireLaser()
        {
			GameObject lb = Instantiate(laserBlastPrefab);
			lb.transform.SetParent(EnvironmentController.Instance.GetCurrentRoomEventManager().transform);
			lb.transform.position = spawnPoint.position;
			AudioController.instance.PlaySound("MontyLaser");
			// The target position is read once at launch, so the blast ends where the target was
			// when fired.
			lb.transform.DOMove(mTarget.position, 0.1f).SetEase(Ease.Linear).OnComplete(delegate
			{
                if (mTarget.name == "Player")
                {
					GameObject.FindObjectOfType<PlayerController>().HeadExplode();
					GameObject.FindObjectOfType<UIController>().CallDeath(deathIndex, 3f);
				}
                else if (mTarget.name == "Stevie")
                {
					mTarget.GetComponent<Stevie>().GetShotByMonty();
				}
                else if (mTarget.name == "legRight")
                {
					foreach (ParticleSystem p in mTarget.GetComponentsInChildren<ParticleSystem>())
                    {
						p.Play();
                    }
					GameObject.Find("CafeteriaPuddle").GetComponent<SpriteRenderer>().DOColor(Color.red, 6f);
					NPCManager.instance.GetNPC("Janitor").SetAnimatorTrigger("Kneel");
                }
                else if (mTarget.name == "head")
                {
					foreach (ParticleSystem p in mTarget.GetComponentsInChildren<ParticleSystem>())
					{
						p.Play();
					}
					NPCManager.instance.GetNPC("Janitor").SetAnimatorTrigger("GetShot");
				}

				// The blast is parked far off at x = 1000 instead of destroyed, and this also
				// happens when the target name matches no case.
				lb.transform.position = new Vector3(1000f, 0f, 0f);
			});
        }

	}
}
