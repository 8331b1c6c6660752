/*
 * Shows the current combat pinata: its reward icon and amount, its player-facing level and a
 * health bar of current against max health. When the requirement passes, the panel moves to x -55
 * and keeps its y; otherwise it goes back to x 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICombat : UIClass
{
	public ProgressBar pinataProgressBar;
	public Image rewardIcon;
	public Text rewardAmount;
	public Text levelText;
	public RectTransform rectTransform;
	public Requirement requirement;

	public override void UpdatePanel()
	{
		base.UpdatePanel();
		PinataEntity pinata = GetCombatManager().GetCombatPinata();
		// The icon comes from the currency the pinata's current reward id names, looked up through
		// the currency manager.
		rewardIcon.sprite = GetCurrencyManager().FindCurrencyByID(pinata.GetCurrentReward()).GetEntityIcon();
		rewardAmount.text = ConvertToNiceNumber(pinata.GetCurrentRewardAmount());
		levelText.text = GetCombatManager().GetCombatPinata().GetPlayerFacingLevel();

		if(requirement.CheckRequirements())
		{
			rectTransform.anchoredPosition = new Vector2(-55,rectTransform.anchoredPosition.y);
		}
		else
		{
			rectTransform.anchoredPosition = new Vector2(0,rectTransform.anchoredPosition.y);
		}
	}

	public override void UpdateProgressBars()
	{
		pinataProgressBar.UpdateProgressBar(GetCombatManager().GetCombatPinata().GetHealth(),GetCombatManager().GetCombatPinata().GetMaxHealth());
	}
}
