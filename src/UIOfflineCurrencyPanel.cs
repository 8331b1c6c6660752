/*
 * Shows one currency's offline earnings, in the affordable colour above zero and the unaffordable
 * colour at zero or below.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOfflineCurrencyPanel : UIPanel {

	public Currency GetCurrency () {
		return (Currency)GetGameEntity();
	}

	public override void UpdatePanel () {
		base.UpdatePanel();
		if (GetCurrency().GetOfflineAmount() > 0){
			currencyText.color = GetUIManager().GetAffordColor();
		} else {
			currencyText.color = GetUIManager().GetCannotAffordColor();
		}
		currencyText.text = ConvertToNiceNumber(GetCurrency().GetOfflineAmount());
	}
}
