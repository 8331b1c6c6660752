/*
 * Builds the same text as CurrencyDisplay, except that with no stored currency it leaves the
 * existing text as it is instead of clearing it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropDisplay : CurrencyDisplay {

	public override void UpdateCurrencyAmount () {
		if (GetStoredCurrency () != null) {
			string newString = TurnCurrencyToNiceText (GetStoredCurrency ().currencyID, GetStoredAmount (),true);

			if (showNextAmount) {
				newString = newString + " >> " + TurnCurrencyToNiceText (GetStoredCurrency ().currencyID, GetNextStoredAmount (),true);
			}
			amountText.text = newString;
		}
	}
}
