/*
 * Panel for a reward that wraps another entity. It shows the wrapped entity's icon when one is
 * present and swaps the buy button for an owned marker once the reward is unlocked.
 */
using UnityEngine;

public class UIPanelBuyFloor : UIPanel {

	public Transform ownedPanel;

	public RewardGameEntity GetRewardGameEntity () {
		return (RewardGameEntity)GetGameEntity();
	}

	public override void UpdatePanel () {
		base.UpdatePanel();
		GameEntity gameEntity = GetRewardGameEntity().gameEntity;
		if (gameEntity != null){
			mainIcon.sprite = gameEntity.GetEntityIcon();
		}
		if (activeGameEntity.IsUnlocked()){
			ownedPanel.gameObject.SetActive(true);
			mainButton.gameObject.SetActive(false);
		} else {
			ownedPanel.gameObject.SetActive(false);
			mainButton.gameObject.SetActive(true);
		}
	}
}
