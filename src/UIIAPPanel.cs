/*
 * Displays one in-app purchase item. After the base panel fills the standard fields, the price
 * text is replaced with the store price for the item's inAppid. The buy button swaps for an owned
 * marker once the item is unlocked, and a sale badge and promotional text appear when the item has
 * any. Pressing buys or unlocks the item.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIIAPPanel : UIPanel {

	public Text promotionalText;
	public Transform alreadyBought;
	public Animator iconAnimator;
	public Transform saleButton;

	public IAPItem GetIAPItem () {
		return (IAPItem)GetGameEntity();
	}

	public override bool ShowPanel () {
		return true;
	}

	public override void OnPress () {
		GetIAPItem().PurchaseOrUnlockEntity();
	}

	public override void UpdatePanel () {
		base.UpdatePanel();
		if (mainButton != null) {
			mainButton.interactable = true;
		}


		if (iconAnimator != null && GetIAPItem().iconAnimation != null){
			iconAnimator.runtimeAnimatorController = GetIAPItem().iconAnimation;
		}

		if (GetIAPItem() != null){
			currencyText.text = GetIAPManager().GetPrice(GetIAPItem().inAppid);
			if (alreadyBought != null){
				if (GetIAPItem().IsUnlocked()){
					alreadyBought.gameObject.SetActive(true);
					mainButton.gameObject.SetActive(false);
				} else {
					alreadyBought.gameObject.SetActive(false);
					mainButton.gameObject.SetActive(true);
				}
			}
		}

		if (saleButton != null){
			// Any non-empty promotional text counts as a sale.
			if (GetIAPItem().promotionalText != string.Empty){
				saleButton.gameObject.SetActive(true);
			} else {
				saleButton.gameObject.SetActive(false);
			}
		}
		
		if (promotionalText != null){
			promotionalText.text = GetIAPItem().promotionalText;
		}
	}

}
