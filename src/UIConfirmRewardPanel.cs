/*
 * Reward confirmation panel. After the base fill, it shows the entity description when the reward
 * amount is zero and otherwise the formatted reward of the entity's reward type and amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIConfirmRewardPanel : UIConfirmPanel {

    public override void UpdatePanel() {
        base.UpdatePanel();
        if(GetGameEntity().GetRewardAmount() == 0) {
            currencyText.text = GetGameEntity().GetEntityDesc();
        } else {
            currencyText.text = TurnCurrencyToNiceText(GetGameEntity().GetRewardType(), GetGameEntity().GetRewardAmount(), false);
        }
        
    }

}
