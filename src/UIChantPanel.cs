/*
 * Panel for a bonus holder that, after the base update, writes the amount spent on the Souls
 * resource into the secondary text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChantPanel : UIPanel
{
	public BonusHolder GetBonusHolder()
	{
		return (BonusHolder)GetGameEntity();
	}

	public override void UpdatePanel()
	{
		base.UpdatePanel();
		
		secondaryText.text = ConvertToNiceNumber(GetBonusHolder().CalculateAmountSpentOnResource(CurrencyID.Souls));

	}
}
