/*
 * Shows one achievement entity in a panel: progress toward its current goal, a row of star images
 * filled up to the number of tiers reached, the reward drop and a claim button. UpdatePanel runs
 * the base update, then UpdateProgressBars, then sets layout, drop display and stars. Pressing the
 * button shows the granted-reward confirmation with the drop before ClaimAchievement is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAchievementPanel : UIPanel
{
	public DropBundleDisplay dropDisplay;
	public ProgressBar progressBar;
	public Sprite completedSprite;
	public Sprite notCompletedSprie;

	public Image[] starSprites;
	public GameObject rewardPanel;
	public GameObject completePanel;
	public RectTransform starSpriteHolder;
	public override void UpdateProgressBars()
	{
		// At max quantity the bar is forced full and labelled Complete; otherwise the button is
		// enabled only while the goal check passes.
		if(!GetAchievementEntity().IsQuantityMax())
		{
			if(GetAchievementEntity().CheckAchievementGoal())
				mainButton.interactable = true;
			else
				mainButton.interactable = false;
			
			progressBar.UpdateProgressBar(GetAchievementEntity().GetAchievementProgress(), GetAchievementEntity().GetAchievementGoal());
		}
		else
		{
			progressBar.UpdateProgressBar(1, 1);
			progressBar.barText.text = "Complete";
		}
	}

	public override void UpdatePanel()
	{
		base.UpdatePanel();

		UpdateProgressBars();

		if(GetAchievementEntity().IsQuantityMax())
		{
			mainButton.gameObject.SetActive(false);
			// With the button hidden, the stars drop to y 3 to take its place; with it shown they
			// sit at y 75.
			starSpriteHolder.anchoredPosition = new Vector2(340,3);
		}
		else
		{
			starSpriteHolder.anchoredPosition = new Vector2(340,75);
			mainButton.gameObject.SetActive(true);
		}

		dropDisplay.UpdatePanel(GetAchievementEntity().currencyDrop);

		for(int i = 0; i < starSprites.Length; i++)
		{
			// Star i counts as earned when quantity exceeds i, so a quantity of 2 fills stars 0
			// and 1 and leaves the rest unfilled.
			if(GetAchievementEntity().GetQuantity() > i)
			{
				starSprites[i].sprite = completedSprite;
			}
			else
			{
				starSprites[i].sprite = notCompletedSprie;
			}
		}

	}

	public AchievementEntity GetAchievementEntity()
	{
		// Casts the base panel's entity, so an entity of any other type throws
		// InvalidCastException here.
		return (AchievementEntity)GetGameEntity();
	}


	public override void OnPress ()
	{
		ShowConfirmPanel(ConfirmID.GrantedReward, GetAchievementEntity().currencyDrop);
		GetAchievementEntity().ClaimAchievement();
	}
}
