/*
 * Confirmation panel for upgrading a currency drop. It shows the drop in the drop bundle display,
 * the standard entity values, and the drop's spawn requirement in the cost display.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIConfirmUpgradeDropPanel : UIConfirmPanel {
    public Text spawnTime;
    public DropBundleDisplay dropBundleDisplay;
    public CurrencyBundleDisplay costBundleDisplay;

    public CurrencyDrop GetCurrencyDrop() {
        return (CurrencyDrop)GetGameEntity();
    }

    public override void UpdatePanel() {
        CurrencyDrop newCurrencyDrop = GetCurrencyDrop();
        dropBundleDisplay.UpdatePanel(newCurrencyDrop);
        SetUpStandardEntityValues();
        costBundleDisplay.UpdatePanel(newCurrencyDrop.GetSpawnRequirement());
    }
}
