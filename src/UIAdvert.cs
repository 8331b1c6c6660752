/*
 * Draws the production boost ladder from the boost's quantity: slots below it get the active
 * sprite and a check, the slot equal to it gets the arrow, and the rest stay inactive. At tier 3 a
 * timer message appears, worded by whether ads are removed. The removedAds object is shown only
 * while ads are not removed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAdvert : UIClass
{
	public Image[] backgroundSprites;
	public Transform[] checks;
	public Transform[] arrows;
	public ProductionBoostReward productionBoostReward;
	public Sprite activeSprite;
	public Sprite inactiveSprite;
	public Text maxedText;
	public Transform removedAds;

	public override void UpdatePanel ()
	{
		base.UpdatePanel ();
		// Quantity is cut to an int; with quantity 1, slot 0 is active and checked and slot 1
		// carries the arrow. checks and arrows are indexed by the sprite count, so they need at
		// least as many entries.
		int boostTier = (int)productionBoostReward.GetQuantity();
		Debug.Log(boostTier);
		for(int i = 0; i < backgroundSprites.Length; i++)
		{
			if(boostTier > i)
			{
				backgroundSprites[i].sprite = activeSprite;
				checks[i].gameObject.SetActive(true);
			}
			else
			{
				backgroundSprites[i].sprite = inactiveSprite;
				checks[i].gameObject.SetActive(false);
			}
			if(boostTier == i)
				arrows[i].gameObject.SetActive(true);
			else
				arrows[i].gameObject.SetActive(false);
		}

		if(boostTier == 3)
		{
			if(AdsRemoved())
				maxedText.text = "Press the button to set your remaining time to 4h...";
			else
				maxedText.text = "Watch an Ad to set your remaining time to 4h...";
		}
		else
			maxedText.text = string.Empty;

		if(AdsRemoved())
		{
			removedAds.gameObject.SetActive(false);
		}
		else
			removedAds.gameObject.SetActive(true);


	}
}
