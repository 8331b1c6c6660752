/*
 * A floor that repeatedly produces its active game entity on a timer. A coroutine counts
 * timeUntilNextProduction down each frame while the floor is not paused, and calls CreateNewEntity
 * once the timer expires. After a success, SetNextProduction restarts the cycle. The active entity
 * is saved as an int ID and re-read through RefreshActiveGameEntity. Offline rewards estimate how
 * many spawns fit in the elapsed time and cap that by two currency requirements of the active
 * entity.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FloorProducerEntity : FloorEntity {

	public GameEntity[] gameEntities;
	private float timeUntilNextProduction;
	private GameEntity activeGameEntity;
	public bool offlineTimeCalculated;
	public Vector2 spawnPosition;

	/// <summary>
	/// A positive spawn x mirrors the offset horizontally and drops its y: spawn (3,0) with offset
	/// (1,2) gives (2,0).
	/// </summary>
	public virtual Vector2 GetSpawnPosition(CreatureEntity creature){
		Vector2 offset = creature.offset;
		if(spawnPosition.x > 0){
			offset = new Vector2(offset.x * -1, 0);
		}
		return spawnPosition + offset;
	}

	public override void Reset(){
		base.Reset();
		for(int i=0;i<gameEntities.Length;i++){
			gameEntities[i].Reset();
		}
		// Every entity is reset, then the first one becomes active and the floor is unpaused.
		SetActiveGameEntity(gameEntities[0]);
		SavePause(false);
	}

	public override bool IsFloorAProducer(){
		return true;
	}

	public void SetOfflineTimeToBeCalculated(bool state){
		offlineTimeCalculated = state;
	}

	public bool IsOfflineTimeCalculated(){
		return offlineTimeCalculated;
	}

	public virtual CurrencyDrop GetCurrencyDropByEntityNumber(int number){
		return null;
	}

	public virtual double GiveDrop(int dropNumber, int numberOfDrops){
		return 0;
	}

	public virtual CurrencyID OfflineGetPrimaryActiveDrop(){
		return CurrencyID.None;
	}
	public virtual CurrencyID OfflineGetSecondaryActiveDrop(){
		return CurrencyID.None;
	}

	/// <summary>
	/// Requirement slots 0 and 1 come from the active entity's spawn requirement.
	/// </summary>
	public CurrencyID OfflineGetActiveRequirement(int requirementNumber){
		return GetActiveGameEntity().GetSpawnRequirement().GetCurrencyID(requirementNumber);
	}

	public double OfflineGetActiveRequirementAmount(int requirementNumber){
		return GetActiveGameEntity().GetSpawnRequirement().GetCurrencyAmount(requirementNumber);
	}

	public virtual double CalculateOfflineDamage(int maxNumberOfCreatures){
		return 0;
	}
	/// <summary>
	/// Example: 100 s offline at a 10 s spawn time allows 10 spawns. If the first currency costs 5
	/// each and 35 are held, 50 ≥ 35 caps it to 7. Seven drops are given, 35 is removed through
	/// modifier -1, and 7 times the entity damage is returned. Nothing is awarded while paused.
	/// </summary>
	public virtual double AwardOfflineCurrency(double offlineTime){
		if(IsPaused()){
            return 0;
        }
		int maxResources = (int)(offlineTime / GetSpawnTime());
		Currency firstCurrency = GetCurrencyManager().FindCurrencyByID(OfflineGetActiveRequirement(0));
		Currency secondCurrency = GetCurrencyManager().FindCurrencyByID(OfflineGetActiveRequirement(1));
		double firstAmount = OfflineGetActiveRequirementAmount(0);
		double secondAmount = OfflineGetActiveRequirementAmount(1);
		maxResources = ReduceOfflineByCurrencyAmount(maxResources, firstCurrency, firstAmount);
		maxResources = ReduceOfflineByCurrencyAmount(maxResources, secondCurrency, secondAmount);
		GiveDrops(maxResources);
		ChangeOfflineByCurrencyAmount(maxResources, firstCurrency, firstAmount, -1);
		ChangeOfflineByCurrencyAmount(maxResources, secondCurrency, secondAmount, -1);
		return maxResources * GetEntityDamage();
	}

	public virtual double GetEntityDamage(){
		return 0;
	}

	public virtual void GiveDrops(int maxNumberOfResources){
	}

	/// <summary>
	/// The modifier sets the sign, and the same change is also recorded as the currency's offline
	/// amount. A null currency is skipped.
	/// </summary>
	void ChangeOfflineByCurrencyAmount(int maxResources, Currency currencyToCheck, double currencyPerEntity, double modifier){
		if(currencyToCheck != null){
			currencyToCheck.IncreaseQuantity(currencyPerEntity * maxResources * modifier);
			currencyToCheck.IncreaseOfflineAmount(currencyPerEntity * maxResources * modifier);
		}
	}

	/// <summary>
	/// When the full cost reaches the held amount, the count is cut to how many whole spawns the
	/// stock pays for. A null currency leaves it unchanged.
	/// </summary>
	int ReduceOfflineByCurrencyAmount(int maxResources, Currency currencyToCheck, double currencyPerEntity){
		if(currencyToCheck != null){
			if((maxResources) * currencyPerEntity >= currencyToCheck.GetQuantity()){
				maxResources = (int)(currencyToCheck.GetQuantity() / currencyPerEntity);
			}
		}
		return maxResources;
	}
    

	public float GetTimeUntilNextProduction(){
		return timeUntilNextProduction;
	}

	public virtual float GetSpawnTime(){
        return 0;
	}

	/// <summary>
	/// Only the ID is saved; the active entity is then whatever RefreshActiveGameEntity finds for
	/// that ID, and the production timer restarts.
	/// </summary>
	public void SetActiveGameEntity(GameEntity newEntity){
		if(newEntity != null){
			SaveCurrentGameEntity((int)newEntity.entityID);
			RefreshActiveGameEntity();
			SetNextProduction();
			if(newEntity.GetEntityID() == EntityID.Creature1B){
				PlayTutorial(TutorialID.TutorialSelectedOrcMages);
			}
		}
	}

	public GameEntity GetActiveGameEntity(){
		return activeGameEntity;
	}

	public void RefreshActiveGameEntity(){
		if(gameEntities.Length > 0){
			// An unknown saved ID falls back to the first entity; a floor with no entities has
			// none active.
			GameEntity foundEntity = FindGameEntityByID((EntityID)GetCurrentGameEntity());
			if(foundEntity != null){
				activeGameEntity = foundEntity;
			}else{
				activeGameEntity = gameEntities[0];
			}
		}else{
			activeGameEntity = null;
		}
	}

	public void SaveCurrentGameEntity(int number){
		GetSaveManager().SetSaveInt(GetSaveString() + "CurrentGameEntity", number);
	}

	public int GetCurrentGameEntity(){
		return GetSaveManager().GetSaveInt(GetSaveString() + "CurrentGameEntity");
	}

	public GameEntity FindGameEntityByID(EntityID newEntityID){
		for(int i=0;i<gameEntities.Length;i++){
			if(gameEntities[i].entityID == newEntityID){
				return gameEntities[i];
			}
		}
		return null;
	}

	public override GameEntity[] GetFloorGameEntities(int slotNumber){
		List<GameEntity> newList = new List<GameEntity>();
		// The floor itself comes first when its upgrade panel is shown, followed by the first
		// Quantity entities, one per unlocked slot.
		if(ShowBuildingUpgradePanel()){
			newList.Add(this);
		}
		for(int i=0;i<gameEntities.Length;i++){
			if(i < GetQuantity()){
				newList.Add(gameEntities[i]);
			}
		}

		return newList.ToArray();
	}

	/// <summary>
	/// Base initialization runs first, then the active entity is restored before the first timer
	/// starts.
	/// </summary>
	public override void Initialize(){
		base.Initialize();
		RefreshActiveGameEntity();
		SetNextProduction();
	}

	IEnumerator ProduceGameEntityIEnumerator(){
		// If creation fails with the timer at or below zero, the loop retries every frame until
		// CreateNewEntity succeeds.
		while(!CanCreateNewEntity()){
			if(!IsPaused()){
				timeUntilNextProduction -= Time.deltaTime;
				if(IsActiveFloor()){
					GetUIManager().UpdateProgressBars();
				}
			}
			yield return new WaitForEndOfFrame();
		}
		SetNextProduction();
	}

	public virtual void SetNextProduction(){
		// Stops the running production loop so only one timer counts down; it also stops any other
		// coroutine on this component.
		StopAllCoroutines();
		timeUntilNextProduction = GetSpawnTime();
		StartCoroutine(ProduceGameEntityIEnumerator());
	}

	bool CanCreateNewEntity(){
		if(GetTimeUntilNextProduction() <= 0){
			return CreateNewEntity();
		}
		return false;
	}

	/// <summary>
	/// The base version never succeeds; subclasses do the actual spawning.
	/// </summary>
	public virtual bool CreateNewEntity(){
        return false;
    }

	public override void PurchaseOrUnlockSuccessful(){
		base.PurchaseOrUnlockSuccessful();
		// The tower's producer list is rebuilt after each purchase.
		GetTowerManager().CreateFloorProducerList();
	}
}
