/*
 * List panel for a currency drop. After the base fill, it adds the drop bundle and the drop's
 * spawn requirement.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICurrencyPanel : UIPanel {
    public DropBundleDisplay dropBundleDisplay;
    public CurrencyBundleDisplay spawnRequirementDisplay;

    public CurrencyDrop GetCurrencyDrop() {
        return (CurrencyDrop)GetGameEntity();
    }

    public override void UpdatePanel() {
        base.UpdatePanel();
        dropBundleDisplay.UpdatePanel(GetCurrencyDrop());
        spawnRequirementDisplay.UpdatePanel(GetCurrencyDrop().GetSpawnRequirement());
    }
}
