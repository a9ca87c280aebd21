/*
 * Darkens each shelf card whose Monstermon flag in the save file is false. Card i sits in row i /
 * 10, slot i % 10, so card 23 is row 2, slot 3.
 */
using UnityEngine;

namespace KG2
{
	public class MonstermonShelf : MonoBehaviour
	{
		// Start is called before the first frame update
		private void Start()
		{
			SaveData saveData = EnvironmentController.Instance.saveFile;
			Color darken = new Color(0.25f, 0.25f, 0.25f);
			for (int i = 0; i < 50; i++)
			{
				if (!saveData.Monstermon[i])
				{
					transform.GetChild(i / 10).GetChild(i % 10).GetComponent<SpriteRenderer>().color = darken;
				}
			}
		}
	}
}
