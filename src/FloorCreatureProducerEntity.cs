/*
 * A producer floor whose active game entity is a creature. It spawns creature instances into
 * combat when the combat area has room and the spawn requirement can be paid. Offline it credits
 * both of the creature's currency drops and estimates damage. Each purchased level unlocks the
 * next creature in gameEntities.
 */
using UnityEngine;

public class FloorCreatureProducerEntity : FloorProducerEntity {

	public override void PressUpgradeButton (){
		ShowConfirmPanel(ConfirmID.UpgradeCreatureFloor, this);
	}

	public override CurrencyID OfflineGetPrimaryActiveDrop() {
		return GetCreatureEntity().GetCurrencyDrop().GetDropType(0);
	}
	public override CurrencyID OfflineGetSecondaryActiveDrop() {
		return GetCreatureEntity().GetCurrencyDrop().GetDropType(1);
	}
	/// <summary>
	/// Creature damage times creature count, doubled. For example, 10 damage with 5 creatures gives
	/// 100.
	/// </summary>
	public override double CalculateOfflineDamage(int maxNumberOfCreatures){
		return (GetCreatureEntity().CalculateDamage() * maxNumberOfCreatures) * 2;
	}

	public override CurrencyDrop GetCurrencyDropByEntityNumber(int number){
		CreatureEntity creatureEntity = (CreatureEntity)  gameEntities[number];
		return creatureEntity.GetCurrencyDrop();
	}

	public CreatureEntity GetCreatureEntity(){
		return (CreatureEntity) GetActiveGameEntity();
	}

	public override float GetSpawnTime(){
		// The bonus shortens the time by a fraction. A bonus of 0.25 turns an 8-second spawn into
		// 6 seconds.
		return GetCreatureEntity().GetSpawnTime() * (1f - (float)GetBonusManager().GetBonusAmount(BonusID.BonusAllCreaturesSpeed));
	}
	public override double GiveDrop(int dropNumber, int numberOfDrops){
		return GetCreatureEntity().GiveDrop(dropNumber, numberOfDrops);
	}
	public override void GiveDrops(int maxNumberOfResources){
		Currency primaryCurrency = GetCurrencyManager().FindCurrencyByID(OfflineGetPrimaryActiveDrop());
		Currency secondaryCurrency = GetCurrencyManager().FindCurrencyByID(OfflineGetSecondaryActiveDrop());
		// Drop index 0 is the primary currency and index 1 is the secondary. Both go to offline
		// amounts.
		primaryCurrency.IncreaseOfflineAmount(GiveDrop(0, maxNumberOfResources));
		secondaryCurrency.IncreaseOfflineAmount(GiveDrop(1, maxNumberOfResources));
	}

	public override bool CreateNewEntity(){
        // The requirement is spent before spawning. The new creature is placed relative to this
        // floor's transform and linked back to this floor before it initializes and moves.
        if (!GetCombatManager().IsCombatFull() && GetCreatureEntity().spawnRequirement.CheckRequirements()){
        	GetCreatureEntity().spawnRequirement.SpendRequirements();
            CreatureEntity newCreature = Instantiate(GetCreatureEntity(), GetSpawnPosition(GetCreatureEntity()) + (Vector2) transform.position, Quaternion.identity);
            newCreature.attachedFloorEntity = this;
            newCreature.Initialize();
            newCreature.MoveCreatureInitial(this);
            GetCombatManager().AddCreatureToAllList(newCreature);
            return true;
        }
        return false;
    }

    public override double GetEntityDamage(){
    	return GetCreatureEntity().CalculateDamage();
    }
    
    public override void PurchaseOrUnlockSuccessful(){
        base.PurchaseOrUnlockSuccessful();
        // The base call has already raised the quantity, so level n unlocks gameEntities[n - 1].
        gameEntities[(int)GetQuantity()-1].Unlock();
    }


    public override string GetUIName(int slotNumber){
     	return "Creatures"; 
    }



}
