/*
 * Lays out up to three currency displays for a CurrencyRequirement bundle and keeps its upgrade
 * button in step with the player's currencies. UpdatePanel stores the bundle, fills and counts the
 * displays, then positions them by that count. While the component is enabled, every currency
 * update re-checks the stored bundle and overrides the button. A maxed bundle hides the displays
 * and shows a "Maxed" label, unless displayCurrencyEvenIfMaxed keeps them showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrencyBundleDisplay : GameClass {
	public CurrencyDisplay[] currencyDisplays;
	public Text freeText;
	public GameButton upgradeButton;

	public bool displayCurrencyEvenIfMaxed;
	public bool overrideDisplayWithOffset;

	/// <summary>
	/// Set by UpdatePanel; until then, currency updates leave the button alone.
	/// </summary>
	CurrencyRequirement storedBundle;


	void OnEnable() {
		if(GetGameManager() != null) {
			// Unsubscribed in OnDisable, so a disabled display stops reacting; the first call
			// syncs the button with the current balances.
			GetCurrencyManager().updateCurrency += UpdateCurrencyAmount;

			UpdateCurrencyAmount();
		}
	}

	void OnDisable() {
		if(GetGameManager() != null) {
			GetCurrencyManager().updateCurrency -= UpdateCurrencyAmount;
		}
	}

	public virtual void UpdateCurrencyAmount() {
		if(storedBundle != null && upgradeButton != null) {
			upgradeButton.OverrideButton(storedBundle.CheckRequirements());
		}
	}

	public virtual bool UpdateCurrencyDisplays(int i, CurrencyRequirement bundle) {
		return currencyDisplays[i].UpdateCurrency(bundle.GetCurrencyID(i), bundle.GetCurrencyAmount(i));
	}

	public void UpdatePanel(CurrencyRequirement bundle) {	
		int shownCount = 0;
		storedBundle = bundle;
		// When maxed and not forced to show, shownCount stays 0, so PositionPanels reveals
		// freeText, which by then reads Maxed.
		if(bundle.IsRequirementMaxed()) {
			if(!displayCurrencyEvenIfMaxed) {
				SetDisplayToMax();
			} else {
				ShowCurrencyPanels(true);
				shownCount = UpdateDisplays(shownCount, bundle);
			}	
		} else {
			ShowCurrencyPanels(true);
			shownCount = UpdateDisplays(shownCount, bundle);
		}	

		// Runs after the displays are set, so the button reflects the stored bundle's check
		// against the current balances.
		UpdateCurrencyAmount();
		PositionPanels(shownCount);
	}

	int UpdateDisplays(int shownCount, CurrencyRequirement bundle) {
		for(int i = 0; i < currencyDisplays.Length; i++) {
			if(UpdateCurrencyDisplays(i, bundle)) {
				shownCount++;
			}
		}

		// Free is only visible when no display reported a cost, because PositionPanels hides
		// freeText for any nonzero count.
		SetDisplayToFree();

		return shownCount;
	}

	void SetDisplayToMax() {
		if(freeText != null) {
			freeText.text = "Maxed";
			freeText.color = GetUIManager().GetCannotAffordColor();
		}
		if(upgradeButton != null) {
			upgradeButton.mainButton.interactable = false;
		}

		ShowCurrencyPanels(false);
	}

	void SetDisplayToFree() {
		if(freeText != null) {
			freeText.text = "Free";
			freeText.color = GetUIManager().GetAffordColor();
		}
	}

	void ShowCurrencyPanels(bool state) {
		for(int i = 0; i < currencyDisplays.Length; i++) {
			currencyDisplays[i].gameObject.SetActive(state);
		}
	}

	/// <summary>
	/// shownCount is the count of displays that reported a cost. Zero shows the free text. Three or
	/// more uses the first three slots, so the array needs at least that many entries.
	/// </summary>
	public void PositionPanels(int shownCount) {
		if(shownCount == 0) {
			if(freeText != null){freeText.gameObject.SetActive(true);}
		} else {
			if(freeText != null){freeText.gameObject.SetActive(false);}
			if(shownCount == 1) {
				currencyDisplays[0].MoveCurrencyDisplay(new Vector2(0, 0));
			} else if(shownCount == 2) {
				if(overrideDisplayWithOffset) {
					currencyDisplays[0].MoveCurrencyDisplay(new Vector2(-60, 0));
					currencyDisplays[1].MoveCurrencyDisplay(new Vector2(65, 0));
				} else {
					currencyDisplays[0].MoveCurrencyDisplay(new Vector2(-50, 0));
					currencyDisplays[1].MoveCurrencyDisplay(new Vector2(50, 0));
				}
			} else {
				currencyDisplays[0].MoveCurrencyDisplay(new Vector2(-150, 0));
				currencyDisplays[1].MoveCurrencyDisplay(new Vector2(0, 0));
				currencyDisplays[2].MoveCurrencyDisplay(new Vector2(150, 0));
			}
		}
	}
}
