/*
 * Picks the background from the confirm panel's colour code instead of the active UI: 1 gives
 * gold, 2 gives silver, and any other value gives stone.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ChangeBackgroundColourConfirm : ChangeBackgroundColour {
	public override void ChangeBackground() {
		if(GetUIManager() != null && GetUIManager().confirmUI != null) {
			if(GetUIManager().confirmUI.GetPanelBackgroundColour() == 1) {
				image.sprite = goldSprite;
			} else if(GetUIManager().confirmUI.GetPanelBackgroundColour() == 2) {
				image.sprite = silverSprite;
			} else {
				image.sprite = stoneSprite;
			}
		}
	}
}
