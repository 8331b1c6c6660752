/*
 * One day in the daily reward list. Pressing it claims the reward, and the redraw shows the day,
 * reward amount and icon and picks one of three states.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDailyRewardPanel : UIPanel {
    public Transform holder;
    public Transform claimed;
    public Animator constantPulse;

    public override void OnPress() {
        GetGameEntity().PurchaseOrUnlockEntity();
        UpdatePanel();
    }

    public RewardEntity GetRewardEntity() {
        return (RewardEntity)GetGameEntity();
    }

    public override void UpdatePanel() {
        // The day number is the first amount in the purchase requirement, truncated to int.
        int day = (int)GetGameEntity().GetPurchaseRequirement().GetCurrencyAmount(0);
        mainName.text = "Day " + day.ToString("N0");
        mainDesc.text = ConvertToNiceNumber(GetRewardEntity().GetRewardAmount());

        mainIcon.sprite = GetGameEntity().GetEntityIcon();

        // A claimable day gets an enabled, pulsing button with its content shown. Otherwise a day
        // above the current Days count is upcoming and keeps its content with the button disabled,
        // while a day at or below it shows the claimed marker. For example, with Days at 3, day 5
        // is upcoming and day 2 is claimed.
        if (GetGameEntity().CheckPurchaseRequirement()) {
            mainButton.interactable = true;
            holder.gameObject.SetActive(true);
            claimed.gameObject.SetActive(false);
            constantPulse.SetBool("Pulse", true);
        } else {
            constantPulse.SetBool("Pulse", false);
            mainButton.interactable = false;
            if (day > GetCurrencyManager().FindCurrencyByID(CurrencyID.Days).GetQuantity()) {
                holder.gameObject.SetActive(true);
                claimed.gameObject.SetActive(false);
            } else {
                holder.gameObject.SetActive(false);
                claimed.gameObject.SetActive(true);
            }
        }
    }
}
