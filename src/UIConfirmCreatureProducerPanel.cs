/*
 * Fills a confirmation panel for upgrading a floor producer with a preview of the creature it
 * would make next. It shows the floor's own icon and name, a sentence naming the creature's type,
 * and the creature's name, icon, drop icon, health and damage.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIConfirmCreatureProducerPanel : UIConfirmPanel {
    public Image secondaryIcon;
    public Image dropIcon;
    public Text healthStat;
    public Text damageStat;

    //Convert UIE to FPE
    public FloorProducerEntity GetFloorProducerEntity() {
        return (FloorProducerEntity)GetGameEntity();
    }

    public override void UpdatePanel() {
        // The producer's quantity, cast to int, indexes its gameEntities list, so a quantity of 2
        // picks the third entry. That entry must exist and be a CreatureEntity or the cast throws.
        CreatureEntity newCreatureEntity = (CreatureEntity)GetFloorProducerEntity().gameEntities[(int)GetFloorProducerEntity().GetQuantity()];

        mainIcon.sprite = GetGameEntity().GetEntityIcon();
        mainName.text = GetGameEntity().GetEntityName();

        mainDesc.text = "Upgrade this floor to produce a new type of " + newCreatureEntity.GetCreatureTypeString() + ".";
        secondaryText.text = newCreatureEntity.GetEntityName();
        // Only drop slot 0 is shown; its drop type is resolved to a currency through the currency
        // manager to get the icon.
        dropIcon.sprite = GetCurrencyManager().FindCurrencyByID(newCreatureEntity.GetCurrencyDrop().GetDropType(0)).GetEntityIcon();

        healthStat.text = ConvertToNiceNumber(newCreatureEntity.CalculateHealth());
        damageStat.text = ConvertToNiceNumber(newCreatureEntity.CalculateDamage());

        secondaryIcon.sprite = newCreatureEntity.GetEntityIcon();
    }
}
