/*
 * Shows a currency quantity as a time and blocks the button while the quantity is positive.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpellDisplay : OwnedCurrencyDisplay {

	public Button mainButton;

	public override void UpdateCurrencyAmount () {
		if (GetStoredCurrency () != null) {
			// A quantity of zero or less makes the button interactable and clears the text.
			if (GetStoredCurrency ().GetQuantity () > 0) {
				mainButton.interactable = false;
				amountText.text = ConvertToTime (GetStoredCurrency ().GetQuantity (), showSecondsIfTime);
			} else {
				mainButton.interactable = true;
				amountText.text = string.Empty;
			}
		}
	}
}
