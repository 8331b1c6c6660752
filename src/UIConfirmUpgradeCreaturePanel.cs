/*
 * Confirmation panel for upgrading a creature. It shows the creature's drop bundle, the standard
 * entity values, its spawn requirement as the cost, and its current and next damage and health.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIConfirmUpgradeCreaturePanel : UIConfirmPanel {

    public Text healthText;
    public Text damageText;
    public Text spawnTime;
    public DropBundleDisplay dropBundleDisplay;
    public CurrencyBundleDisplay costBundleDisplay;

    public CreatureEntity GetCreatureEntity() {
        return (CreatureEntity)GetGameEntity();
    }

    public override void UpdatePanel() {
        CreatureEntity newCreatureEntity = GetCreatureEntity();
        dropBundleDisplay.UpdatePanel(newCreatureEntity.GetCurrencyDrop());
        SetUpStandardEntityValues();
        costBundleDisplay.UpdatePanel(newCreatureEntity.GetSpawnRequirement());

        // Each line reads "current >> next", taking the Calculate and CalculateNext values and
        // passing each through ConvertToNiceNumber.
        damageText.text = ConvertToNiceNumber(newCreatureEntity.CalculateDamage()) + " >> " + ConvertToNiceNumber(newCreatureEntity.CalculateNextDamage());
        healthText.text = ConvertToNiceNumber(newCreatureEntity.CalculateHealth()) + " >> " + ConvertToNiceNumber(newCreatureEntity.CalculateNextHealth());
    }
}
