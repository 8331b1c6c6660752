/*
 * Selection list of daily rewards. In mode 0 it refills the list from the daily reward manager in
 * order, other modes leave it empty, and the header always shows the current Days count.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDailyRewards : UISelection {
    public Text dayNumber;

    public override void SortList() {
        gameEntities.Clear();
        if(GetMode() == 0) {
            for (int i = 0; i < GetDailyRewardManager().allRewards.Count; i++) {
                gameEntities.Add(GetDailyRewardManager().allRewards[i]);
            }
        }
        dayNumber.text = "Day " + GetCurrencyManager().FindCurrencyByID(CurrencyID.Days).GetQuantity().ToString("N0");
    }

}
