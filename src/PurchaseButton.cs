/*
 * When pressed, purchases or unlocks the linked game entity.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseButton : GameButton {

	public GameEntity gameEntity;

	public override void OnPressSpecific () {
		gameEntity.PurchaseOrUnlockEntity ();
	}
}
