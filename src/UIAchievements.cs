/*
 * Achievement list screen: writes the completed percentage with two decimals before the base
 * update, and passes bar refreshes on to the shop holder.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAchievements : UISelection
{
	public Text achievementComplete;

	public override void UpdatePanel()
	{
		achievementComplete.text = GetAchievementManager().AchievementsCompletedPercentage().ToString("N2") + "%";
		base.UpdatePanel();
	}

	public override void UpdateProgressBars()
	{
		shopHolder.RefreshProgressBars();
	}
}
