/*
 * Two-step restart confirmation: Restart1 chains to a Restart2 panel for the same entity, and
 * Restart2 calls the game manager's Restart. Both return false, so the caller does not close the
 * dialog itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIConfirmRestartPanel : UIConfirmPanel {

    public override bool PressConfirmButton() {
        if (confirmID == ConfirmID.Restart1) {
            ShowConfirmPanel(ConfirmID.Restart2, GetGameEntity());
            return false;
        }else if(confirmID == ConfirmID.Restart2) {
            GetGameManager().Restart();
            return false;
        } else {
            return true;
        }
    }
}
