/*
 * On press, switches the active UI's selection panel to this button's slot, if that UI has one.
 */
using UnityEngine;

public class ChangeSlotButton : GameButton {
	public int slotNumber;

	public override void OnPressSpecific() {
		UISelection uiSelection = GetUIManager().activeUI.GetComponent<UISelection>();
		if(uiSelection != null) {
			uiSelection.SetPanel(slotNumber);
		}
	}
}
