/*
 * List panel for a creature. Pressing it purchases or unlocks the creature and redraws the
 * standard entity values, damage, health, spawn time, drop bundle and purchase cost.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICreaturePanel : UIPanel {

    public Text damageText;
    public Text healthText;
    public Text productionText;
    public DropBundleDisplay dropBundleDisplay;

    /// <summary>
    /// Redraws straight after the purchase so the panel shows the entity's values as they stand
    /// afterward.
    /// </summary>
    public override void OnPress() {
        GetCreatureEntity().PurchaseOrUnlockEntity();
        UpdatePanel();
    }

    public CreatureEntity GetCreatureEntity() {
        return (CreatureEntity)GetGameEntity();
    }

    public override void UpdatePanel() {
        SetUpStandardEntityValues();
        CreatureEntity newCreatureEntity = GetCreatureEntity();

        damageText.text = ConvertToNiceNumber(newCreatureEntity.CalculateDamage());
        healthText.text = ConvertToNiceNumber(newCreatureEntity.CalculateHealth());
        productionText.text = ConvertToTime(newCreatureEntity.GetSpawnTime(), true);

        dropBundleDisplay.UpdatePanel(newCreatureEntity.GetCurrencyDrop());

        currencyDisplay.UpdatePanel(newCreatureEntity.GetPurchaseRequirement());
    }
}
