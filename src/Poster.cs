using UnityEngine;

public class Poster : MonoBehaviour {

	public Sprite[] posters;

	// Use this for initialization
	void Start () {
		// The integer Range excludes its maximum, so any index can be picked; an empty array
		// throws.
		this.GetComponent<SpriteRenderer> ().sprite = posters [Random.Range (0, posters.Length)];
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
