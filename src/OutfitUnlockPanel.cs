/*
 * Shows an unlock preview by setting the hair, body and both arm images from index x of the three
 * sprite arrays, then slides the panel in and, after two seconds, back out.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using KG1;

public class OutfitUnlockPanel : MonoBehaviour
{
	
	public Sprite[] Hairstyles, Outfits, Arms;

	public Image hairSprite, bodySprite, arm1Sprite, arm2Sprite;

	RectTransform rect;

	void Start()
	{
		rect = GetComponent<RectTransform>();
	}

	public void ShowUnlockOutfit(int x)
	{
		hairSprite.sprite = Hairstyles[x];
		bodySprite.sprite = Outfits[x];
		arm1Sprite.sprite = Arms[x];
		arm2Sprite.sprite = Arms[x];

		rect.DOAnchorPosX(-90, 0.5f);
		rect.DOAnchorPosX(100, 0.5f).SetDelay(2);
	}
}
