using DG.Tweening;
using UnityEngine;

public class Basics : MonoBehaviour
{
	public Transform cubeA;
	public Transform cubeB;

	void Start()
	{
		// SETUP DOTWEEN (optional - DOTween Utility Panel also allows you to set these settings)
		DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

		// TWEEN TRANSFORM (extension methods)
		cubeA.DOMove(new Vector3(-2, 2, 0), 1)
			.SetLoops(-1, LoopType.Yoyo)
			.SetRelative();

		// TWEEN VECTOR3 PROPERTY (no extension methods used)
		DOTween.To(()=> cubeB.position, x=> cubeB.position = x, new Vector3(-2, 2, 0), 1f)
            .SetLoops(-1, LoopType.Yoyo)
            .SetRelative();
	}
}
