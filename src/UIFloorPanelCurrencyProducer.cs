using UnityEngine;

//UIPanelCurrencyProducer has a tie with CurrencyDrop
public class UIFloorPanelCurrencyProducer : UIFloorPanelProducer {
    public DropBundleDisplay dropBundleDisplay;

    //Convert Game entity to Currency Drop
    public CurrencyDrop GetCurrencyDrop() {
        return (CurrencyDrop)GetGameEntity();
    }

    /// <summary>
    /// Adds the drop display after the producer setup.
    /// </summary>
    public override void UpdatePanel() {
        base.UpdatePanel();
        dropBundleDisplay.UpdatePanel(GetCurrencyDrop());
    }
}
