/*
 * Currency producer floor panel for a juicer. After the base fill, it shows the icon of the
 * creature to juice. It shows "Juicing" in the afford colour only when this entity is the floor's
 * active one and the floor is not paused, and "Not Juicing" in the cannot-afford colour otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFloorPanelJuicer : UIFloorPanelCurrencyProducer {
    public Image creatureIcon;
    public Text creatureText;

    public JuicerCurrencyDrop GetJuicerCurrencyDrop() {
        return (JuicerCurrencyDrop)GetGameEntity();
    }

    public override void UpdatePanel() {
        base.UpdatePanel();
        creatureIcon.sprite = GetJuicerCurrencyDrop().GetCreatureToJuice().GetEntityIcon();
        if (IsActiveFloorEntity()) {
            if (!GetFloorProducerEntity().IsPaused()) {
                creatureText.color = GetUIManager().GetAffordColor();
                creatureText.text = "Juicing";
            } else {
                creatureText.color = GetUIManager().GetCannotAffordColor();
                creatureText.text = "Not Juicing";
            }
        } else {
            creatureText.color = GetUIManager().GetCannotAffordColor();
            creatureText.text = "Not Juicing";
        }

    }
}
