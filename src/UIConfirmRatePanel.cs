/*
 * Confirmation panel whose confirm button calls the rate manager's PressRate and then lets the
 * dialog close.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIConfirmRatePanel : UIConfirmPanel {

    public override bool PressConfirmButton() {
        GetRateManager().PressRate();
        return true;
    }
}
