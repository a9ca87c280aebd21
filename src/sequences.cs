using UnityEngine;
using DG.Tweening;

public class Sequences : MonoBehaviour
{
    public Transform target;

    void Start()
    {
        Sequence mySequence = DOTween.Sequence();
        // Add a movement tween at the beginning
        mySequence.Append(target.DOMoveY(2, 1f));
        // Meanwhile, add a rotation
        mySequence.Join(target.DORotate(new Vector3(0, 135, 0), 1f));
        // Add a scale tween
        mySequence.Append(target.DOScaleY(0.2f, 1f));
        // At the beginning of the Sequence (0 seconds) add another movement tween which will run for the whole duration of the Sequence
        mySequence.Insert(0, target.DOMoveX(4, mySequence.Duration()).SetRelative());
        // Set the whole Sequence to loop 4 times
        mySequence.SetLoops(4, LoopType.Yoyo);
    }
}
