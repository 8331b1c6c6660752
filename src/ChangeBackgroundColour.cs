/*
 * Swaps a panel's background sprite each time the object is enabled, choosing it from whichever UI
 * is active; subclasses override ChangeBackground to choose from another source.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ChangeBackgroundColour : GameClass {

	public Image image;

	public Sprite goldSprite, silverSprite, stoneSprite;

	void OnEnable() {
		ChangeBackground();
	}

	public virtual void ChangeBackground() {
		if(GetGameManager() != null && GetUIManager() != null && GetUIManager().activeUI != null) {
			if(GetUIManager().activeUI.GetUIUD() == UIID.UIGemShop) {
				image.sprite = goldSprite;
			} else if(GetUIManager().activeUI.GetUIUD() == UIID.UISoulShop) {
				image.sprite = silverSprite;
			} else {
				image.sprite = stoneSprite;
			}
		}
	}
}
