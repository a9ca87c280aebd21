/*
 * Checks UIInput against Unity UI buttons. Each test resets harness data and Host, builds a canvas
 * and an EventSystem, and places buttons by position. It then calls Submit or Move and asserts on
 * click counts or the EventSystem's current selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class UITests {
	/// <summary>
	/// Automatic navigation compares buttons by position, with y growing upward, so a button at
	/// -100 sits below one at 0.
	/// </summary>
	static Button MakeButton(string name, Transform parent, float x, float y) {
		Button b = Make.Button(name, parent);
		b.transform.position = new Vector3(x, y, 0);
		return b;
	}

	[Fact]
	public void SubmitOnTheSelectedButtonInvokesItsOnClick() {
		Harness.FreshData();
		Host.Reset();
		Transform canvas = Make.Canvas().transform;
		EventSystem es = Make.EventSystem();
		Button a = MakeButton("A", canvas, 0, 0), b = MakeButton("B", canvas, 0, -100);
		int clicksA = 0, clicksB = 0;
		a.onClick.AddListener(() => clicksA++);
		b.onClick.AddListener(() => clicksB++);
		es.SetSelectedGameObject(b.gameObject);
		UIInput.Submit();
		Assert.Equal(0, clicksA);
		Assert.Equal(1, clicksB);
		b.interactable = false;
		// B stays selected but is no longer interactable, so this Submit adds no click and clicksB
		// stays 1.
		UIInput.Submit();
		Assert.Equal(1, clicksB);
	}

	[Fact]
	public void MovingTheSelectionFollowsTheButtonsNavigation() {
		Harness.FreshData();
		Host.Reset();
		Transform canvas = Make.Canvas().transform;
		EventSystem es = Make.EventSystem();
		Button top = MakeButton("Top", canvas, 0, 100), mid = MakeButton("Mid", canvas, 0, 0);
		Button low = MakeButton("Low", canvas, 0, -100), side = MakeButton("Side", canvas, 200, 0);
		// Explicit: down from Top skips Mid straight to Low.
		top.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnDown = low };
		es.SetSelectedGameObject(top.gameObject);
		UIInput.Move(0, -1);
		Assert.Same(low.gameObject, es.currentSelectedGameObject);
		// Automatic: the nearest interactable one in that direction; non-interactable ones are passed over.
		UIInput.Move(0, 1);
		Assert.Same(mid.gameObject, es.currentSelectedGameObject);
		UIInput.Move(1, 0);
		Assert.Same(side.gameObject, es.currentSelectedGameObject);
		mid.interactable = false;
		// The last Move left Side selected, so Low is selected again to start the upward move from
		// y -100.
		es.SetSelectedGameObject(low.gameObject);
		UIInput.Move(0, 1);
		Assert.Same(top.gameObject, es.currentSelectedGameObject);
	}
}
