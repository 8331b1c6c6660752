/*
 * Fills a confirmation panel for upgrading a currency-producing floor, showing the floor's icon
 * and name and the name and icon of the next CurrencyDrop it would produce.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIConfirmCurrencyProducerPanel : UIConfirmPanel {
    public Image secondaryIcon;

    //Convert UIE to FPE
    public FloorProducerEntity GetFloorProducerEntity() {
        return (FloorProducerEntity)GetGameEntity();
    }

    public override void UpdatePanel() {
        // The producer's quantity as an int indexes gameEntities, and that entry must be a
        // CurrencyDrop.
        CurrencyDrop newCurrencyDrop = (CurrencyDrop)GetFloorProducerEntity().gameEntities[(int)GetFloorProducerEntity().GetQuantity()];

        mainIcon.sprite = GetGameEntity().GetEntityIcon();
        mainName.text = GetGameEntity().GetEntityName();

        secondaryText.text = newCurrencyDrop.GetEntityName();
        secondaryIcon.sprite = newCurrencyDrop.GetEntityIcon();
    }
}
