/*
 * Shows a cost as owned over required, in the afford colour when the stored currency's quantity
 * reaches the stored amount, else in the cannot-afford colour.
 */
using UnityEngine.UI;

public class CostDisplay : CurrencyDisplay {
	public override void UpdateCurrencyAmount() {
		if(GetStoredCurrency() != null) {	
			double newAmount = GetStoredCurrency().GetQuantity();

			if(amountText != null) {
				// An exact match counts as affordable.
				if(newAmount >= GetStoredAmount()) {
					amountText.color = GetUIManager().GetAffordColor();
				} else {
					amountText.color = GetUIManager().GetCannotAffordColor();
				}

				amountText.text = TurnCurrencyToNiceText(GetStoredCurrency().currencyID, newAmount, true) + "/" + TurnCurrencyToNiceText(GetStoredCurrency().currencyID, GetStoredAmount(), true);
			}
		}
	}
}
