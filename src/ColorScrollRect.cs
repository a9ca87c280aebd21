/*
 * Tracks whether the user is currently dragging this ScrollRect. Each drag callback sets a flag
 * before handing the event on to the base ScrollRect behaviour, so scrolling itself is unchanged.
 */
using UnityEngine.EventSystems;
using UnityEngine;

/// <summary>
/// Adds dragging detection to ScrollRects
/// </summary>
public class ColorScrollRect : UnityEngine.UI.ScrollRect
{
	/// <summary>
	/// Gets a value indicating whether the ScrollRect is currently being dragged by the cursor.
	/// </summary>
	/// <value><c>true</c> if dragging; otherwise, <c>false</c>.</value>
	public bool Dragging { get; private set; }

	public override void OnInitializePotentialDrag(PointerEventData eventData)
	{
		// A new press clears the flag, so a click that never turns into a drag reads as not
		// dragging.
		Dragging = false;
		base.OnInitializePotentialDrag(eventData);
	}
	public override void OnBeginDrag(PointerEventData eventData)
	{
		Dragging = true;
		base.OnBeginDrag(eventData);
	}
	public override void OnDrag(PointerEventData eventData)
	{
		Dragging = true;
		base.OnDrag(eventData);
	}
	public override void OnEndDrag(PointerEventData eventData)
	{
		Dragging = false;
		base.OnEndDrag(eventData);
	}
}
