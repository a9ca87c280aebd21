using UnityEngine;
using DG.Tweening;

public class LaserBlast : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Linear 0.2 second move to the given world position.
	/// </summary>
	private void FireLaser(Vector3 v)
	{
		transform.DOMove (v, 0.2f).SetEase(Ease.Linear).OnComplete(()=>
		{
        });
	}
}
