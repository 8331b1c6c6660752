/*
 * Shop panel for a creature skin wrapped in a reward entity: a locked skin shows the buy button,
 * and an unlocked one shows the equip button, labelled Active or Inactive from the skin's equipped
 * state. PressEquipButton toggles the skin and redraws straight away so the label follows.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBuySkinPanel : UIPanel
{

	public GameButton equipButton;
	public Text equipText;


	public override void UpdatePanel()
	{
		base.UpdatePanel();

		if(GetGameEntity().IsUnlocked())
		{
			equipButton.gameObject.SetActive(true);
			mainButton.gameObject.SetActive(false);
		}
		else
		{
			equipButton.gameObject.SetActive(false);
			mainButton.gameObject.SetActive(true);
		}

		if(GetCreatureSkin().IsEquipped())
		{
			equipText.text = "Active";
		}
		else
		{
			equipText.text = "Inactive";
		}

	}

	public CreatureSkinEntity GetCreatureSkin()
	{
		return (CreatureSkinEntity)GetRewardGameEntity().gameEntity;
	}

	public RewardGameEntity GetRewardGameEntity()
	{
		return (RewardGameEntity)GetGameEntity();
	}

	public void PressEquipButton()
	{
		GetCreatureSkin().ToggleEquip();
		UpdatePanel();
	}





}
