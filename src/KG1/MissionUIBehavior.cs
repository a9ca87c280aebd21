using UnityEngine;
using UnityEngine.UI;

namespace KG1 {
	/// <summary>One entry of the planner: the mission's text, its giver's colour and face, and its status.</summary>
	public class MissionUIBehavior : MonoBehaviour {
		public enum MissionStatus { Active, Complete, Failed }

		public MissionStatus status;
		public Mission mission;
		public Room environmentLock;
		public Text text;
		public Image background;
		public Image face;

		public void SetInProgress() {
			status = MissionStatus.Active;
			text.color = Color.black;
		}

		public void SetComplete() {
			status = MissionStatus.Complete;
			text.color = Color.green;
		}

		public void SetFailed() {
			status = MissionStatus.Failed;
			text.color = Color.red;
		}

		public void SetColor(Color c) {
			background.color = c;
		}

		public void SetFace(Sprite s) {
			face.sprite = s;
		}
	}
}
