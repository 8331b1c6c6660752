/*
 * Reinforcement status bar. While leave time remains, the claim button shows with Leaving in...;
 * otherwise it hides, and the text says whether reinforcements just left or are arriving. The
 * remove-ads item shows until ads are removed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIReinforcements : UIClass {

	public Transform claimButton;
	public Text arrivingText;
	public Transform removedAds;

	public override void UpdatePanel () {
		if (GetTowerManager().GetFloorReinforcementEntity() != null){
			if (GetTowerManager().GetFloorReinforcementEntity().GetReinforcementLeaveTime() > 0){
				claimButton.gameObject.SetActive(true);
				arrivingText.text = "Leaving in...";
			} else {
					if (GetTowerManager().GetFloorReinforcementEntity().HasJustLeft()){
						arrivingText.text = "Just left...";
					} else {
						arrivingText.text = "Arriving in...";
					}
				claimButton.gameObject.SetActive(false);
			}
		}
		if (AdsRemoved()){
			removedAds.gameObject.SetActive(false);
		} else {
			removedAds.gameObject.SetActive(true);
		}
		base.UpdatePanel();
	}
}
