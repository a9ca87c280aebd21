using System.Linq;
using KG2;
using UnityEngine;
using Xunit;

/// <summary>The second game's dialogue data against the node ids its code names (src/Resources/XML).</summary>
public class DialogueDataTests {
	static string[] Errors => Host.Log.Where(l => l.StartsWith("Error") || l.StartsWith("Exception")).ToArray();

	// From the start: the bedroom's tutorial and door; in the school yard four actions spent going in by the front
	// door and back out, the last one going in, where Penny's downstairs period end (node 123) rings in the morning.
	const string ToSchoolYard = "wait 5; press Interact; wait 3; press Interact; wait 3; press Interact; wait 1; click Back; wait 3; " +
		"press Interact; wait 2; axis Vertical 1 0.75; press Interact; wait 3; press Interact; wait 8; axis Vertical 1 0.4; axis Horizontal 1 1.2; ";
	const string InAndOut = "press Interact; wait 3; press Interact; wait 5; axis Vertical 1 0.3; press Interact; wait 3; " +
		"axis Horizontal 1 3.05; axis Vertical -1 0.1; ";
	const string LastAction = "press Interact; wait 3; press Interact; wait 8; press Interact; wait 8";

	[Fact]
	public void PennysDownstairsPeriodEndLeadsToTheMorning() {
		Harness.Begin("MasterScene");
		string screen = "";
		foreach (string c in (ToSchoolYard + string.Concat(Enumerable.Repeat(InAndOut, 4)) + LastAction).Split(';'))
			screen = Harness.Do(c.Trim());
		Assert.True(Object.FindObjectOfType<WorldEventManager>().time == TimeOfDay.MorningTime, screen);
		Assert.True(Errors.Length == 0, string.Join("\n", Errors));
	}
}
