/*
 * On press, opens the confirm panel for the linked panel's entity, else for the display's stored
 * currency; with neither set, nothing happens.
 */
using UnityEngine;

public class ConfirmButton : GameButton {

	public ConfirmID confirmID;
	public UIPanel uiPanel;
	public CurrencyDisplay currencyDisplay;

	public override void OnPressSpecific() {
		if(uiPanel != null) {
			ShowConfirmPanel(confirmID, uiPanel.GetGameEntity());
		} else if(currencyDisplay != null) {
			ShowConfirmPanel(confirmID, currencyDisplay.GetStoredCurrency());
		}
	}
}
