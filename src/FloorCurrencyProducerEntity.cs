/*
 * A producer floor whose active game entity is a currency drop. Each production step pays the
 * spawn requirement, gives one drop and shows it overhead. Offline drops go to the currency's
 * offline amount. Speed and unique-drop boosts are summed from bonus manager values chosen by
 * floorID.
 */
using UnityEngine;

public class FloorCurrencyProducerEntity : FloorProducerEntity {

    public OverheadController overheadController;

	public override void PressUpgradeButton () {
        Debug.Log(this);
        ShowConfirmPanel(ConfirmID.UpgradeCurrencyFloor, this);
	}

    public override CurrencyID OfflineGetPrimaryActiveDrop() {
        return GetCurrencyDrop().GetDropType(0);
    }

    public override bool CreateNewEntity(){
        if (GetCurrencyDrop().spawnRequirement.CheckRequirements()){
            GetCurrencyDrop().spawnRequirement.SpendRequirements();
            // The drop call always passes 1 as its second argument, with the unique-drop boost and
            // the drop count. The returned amount is only used for the overhead display.
            double amount = GiveDrop(0 ,1);

            if (overheadController != null){
                overheadController.ShowResource(GetCurrencyManager().FindCurrencyByID(GetCurrencyDrop().GetDropType(0)).GetEntityIcon(),amount);
            }

            return true;
        }
        return false;   
    }

    public override void GiveDrops(int maxNumberOfResources){
        Currency currency = GetCurrencyManager().FindCurrencyByID(OfflineGetPrimaryActiveDrop());
        currency.IncreaseOfflineAmount(GiveDrop(0, maxNumberOfResources));
    }

    public override double GiveDrop(int dropNumber, int numberOfDrops){
        return GetCurrencyDrop().GiveDrop(dropNumber, 1, GetUniqueDropBoost(), numberOfDrops);
    }

    public CurrencyDrop GetCurrencyDrop(){
        return (CurrencyDrop) GetActiveGameEntity();
    }

    public override CurrencyDrop GetCurrencyDropByEntityNumber(int number){
        return (CurrencyDrop) gameEntities[number];
    }
    public override float GetSpawnTime(){
        // Spawn time is divided by the speed boost, so a boost of 1.5 makes a 6-second spawn
        // take 4 seconds.
        return GetCurrencyDrop().GetSpawnTime() / (float)GetProductionSpeedBoost();
    }


    /// <summary>
    /// Starts at 1, the neutral divisor for GetSpawnTime. Only the four listed floors add their own
    /// speed bonus plus the shared producer speed bonus. Any other floor stays at 1.
    /// </summary>
    public double GetProductionSpeedBoost(){
        double amount = 1;

        switch(floorID){
            case FloorID.FloorArbitrarium: {
                amount += GetBonusManager().GetBonusAmount(BonusID.BonusArbitariumSpeed);
                amount += GetBonusManager().GetBonusAmount(BonusID.BonusAllProducerSpeed);
                break;
            }
            case FloorID.FloorMine:  {
                amount += GetBonusManager().GetBonusAmount(BonusID.BonusMineSpeed);
                amount += GetBonusManager().GetBonusAmount(BonusID.BonusAllProducerSpeed);
                break;
            }
            case FloorID.FloorScavenger:  {
                amount += GetBonusManager().GetBonusAmount(BonusID.BonusScavengerSpeed);
                amount += GetBonusManager().GetBonusAmount(BonusID.BonusAllProducerSpeed);
                break;
            }
            case FloorID.FloorTreasury:  {
                amount += GetBonusManager().GetBonusAmount(BonusID.BonusTreasurySpeed);
                amount += GetBonusManager().GetBonusAmount(BonusID.BonusAllProducerSpeed);
                break;
            }
        }
        return amount;
    }

    /// <summary>
    /// Starts at 0. Producer floors add the producer unique-drop bonus and converter floors add the
    /// converter one. The all-unique-drops bonus is added for every floor, including those the
    /// switch does not list.
    /// </summary>
    public double GetUniqueDropBoost(){
        double amount = 0;

        switch (floorID){
            case FloorID.FloorMine:
            case FloorID.FloorArbitrarium:
            case FloorID.FloorScavenger:
            case FloorID.FloorTreasury: amount += GetBonusManager().GetBonusAmount(BonusID.BonusProducerUniqueDrop);
                break;
            case FloorID.FloorFactory:
            case FloorID.FloorMagicWorkshop:
            case FloorID.FloorKitchen:
            case FloorID.FloorSmugglersBay: amount += GetBonusManager().GetBonusAmount(BonusID.BonusConverterUniqueDrop);
                break;
            default: break;
        }

        amount += GetBonusManager().GetBonusAmount(BonusID.BonusAllUniqueDrops);

        return amount;      
    }
}
