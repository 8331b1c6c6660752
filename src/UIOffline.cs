/*
 * Offline rewards screen built on the selection list, whose entity list is the set of currencies
 * earned while away. UpdatePanel sets the double-reward button and its text, and picks the
 * time-warp or offline panel from the flag set by SetTimeWarpPanel. It then lets the base class
 * sort the list and hand it to the shop holder.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOffline : UISelection {

	public Transform timeWarpPanel;
	public Transform offlinePanel;
	public Text maxOfflineTime;
	public Text descText;
	public Button offlineDoubleButton;
	public Text offlineDoubleText;

	private bool timeWarp;

	/// <summary>
	/// Only stored here; the visible panel switches on the next UpdatePanel.
	/// </summary>
	public void SetTimeWarpPanel (bool state) {
		timeWarp = state;
	}

	public override void SortList () {
		gameEntities.Clear();
		gameEntities = GetCurrencyManager().GetOfflineCurrenciesEarned();
	}

	public override void UpdatePanel () {
		if (GetOfflineManager().DoubleOfflineRewardClaimed()){
			offlineDoubleButton.interactable = false;
			offlineDoubleText.text = "You have already doubled your rewards once today. You can't do it any more.";
		} else {
			offlineDoubleText.text = "You can double your offline rewards once each day. Choose wisely.";
			offlineDoubleButton.interactable = true;
		}
		
		if (timeWarp) {
			offlinePanel.gameObject.SetActive(false);
			timeWarpPanel.gameObject.SetActive(true);
		} else {
			offlinePanel.gameObject.SetActive(true);
			timeWarpPanel.gameObject.SetActive(false);
		}
		descText.text = "When offline the tower continues to operate. However, it works slower and only for "+ConvertToTime(GetOfflineManager().GetMaxOfflineTime(), false) +".";
		// Shows the cached offline time over the cap, both formatted by ConvertToTime.
		maxOfflineTime.text = ConvertToTime(GetOfflineManager().GetCachedOfflineTime(), false) +"/"+ ConvertToTime(GetOfflineManager().GetMaxOfflineTime(), false);

		base.UpdatePanel();
	}




}
