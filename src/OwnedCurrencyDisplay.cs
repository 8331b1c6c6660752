/*
 * Shows the quantity the player owns of a fixed currency, and reads it from the currency itself
 * instead of from the stored amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class OwnedCurrencyDisplay : CurrencyDisplay {

	public CurrencyID currencyID;
	public bool showSecondsIfTime = true;

	/// <summary>
	/// The amount of 0 only serves to resolve and store the currency; the text comes from
	/// GetQuantity.
	/// </summary>
	private void Start () {
		UpdateCurrency (currencyID, 0);
	}

	public override void UpdateCurrencyAmount () {
		if (GetStoredCurrency () != null) {
			// Time currencies are formatted as a duration, and showSecondsIfTime is passed
			// through.
			if (GetStoredCurrency ().IsTime () == true) {
				amountText.text = ConvertToTime (GetStoredCurrency ().GetQuantity (), showSecondsIfTime);
			} else {
				amountText.text = TurnCurrencyToNiceText (GetStoredCurrency ().currencyID, GetStoredCurrency ().GetQuantity (),true);
			}
		}
	}
}
