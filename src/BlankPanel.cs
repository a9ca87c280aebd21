/*
 * Panel base class holding a CanvasGroup and Animator, with empty virtual hooks that subclasses
 * override for the open and close stages.
 */
using UnityEngine;

public class BlankPanel : MonoBehaviour
{
	public CanvasGroup canvasGroup;
	public Animator animator;

	public virtual void OnStartOpen()
	{
	}

	public virtual void OnCompleteOpen()
	{
	}

	public virtual void OnStartClose()
	{
	}

	public virtual void OnCompleteClose()
	{
	}
}
