/*
 * When pressed, asks the UI manager to open the UI given by uiToOpen.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenUIButton : GameButton {

	public UIID uiToOpen;

	public override void OnPressSpecific () {
		GetUIManager ().OpenUIByID (uiToOpen);
	}
}
