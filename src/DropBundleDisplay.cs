/*
 * Fills the inherited currency displays from a drop list, with each display showing its base
 * amount and next amount, and then lays out the panels using how many are visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropBundleDisplay : CurrencyBundleDisplay {	

	public void UpdatePanel (CurrencyDrop drops) {
		int actives = 0;

		// Display slots beyond the number of drop objects are hidden. For example, 3 displays and
		// 2 drops hide the third one.
		for (int x = 0; x < currencyDisplays.Length; x++) {
			if (drops.currencyDropObject.Length > x) {
				if (currencyDisplays [x].UpdateCurrencyWithNext (drops.GetDropType (x), drops.GetBaseDropAmount (x),drops.GetNextBaseDropAmount (x)) == true) {
					actives += 1;
				}
			}else {
				currencyDisplays [x].gameObject.SetActive (false);
			}
		}

		// The count includes only the displays whose UpdateCurrencyCore returned true.
		PositionPanels (actives);
	}
}
