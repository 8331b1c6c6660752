/*
 * Cost bundle display that also passes each cost's next-level amount to its currency display.
 */
using UnityEngine;
using UnityEngine.UI;

public class CostBundleDisplay : CurrencyBundleDisplay {
	public override bool UpdateCurrencyDisplays(int i, CurrencyRequirement bundle) {
		return currencyDisplays[i].UpdateCurrencyWithNext(bundle.GetCurrencyID(i), bundle.GetCurrencyAmount(i), bundle.GetNextCurrencyAmount(i));
	}
}
