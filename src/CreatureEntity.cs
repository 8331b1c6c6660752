/*
 * Runs one combat creature, whose per-level health and damage come from arrays loaded from a data
 * table. The arrays are indexed by the creature's owned quantity, and each value is multiplied by
 * bonus totals summed from the bonus manager. The creature walks between floors through
 * moveEntity, and ArrivedAtFloor decides the next step from the floor's ID: from the great hall it
 * goes to its combat slot, and on the combat floor it becomes able to attack. On juicer floors it
 * first walks to a spawn point, and on the next arrival it is juiced and destroyed. The unlock
 * flag and quantity live in the save manager under keys built from saveString, which LoadData
 * sets.
 */
using UnityEngine;
using System.Collections;

public class CreatureEntity : CombatEntity
{
	public float baseSpawnTime;
	public CreatureType creatureType;
	public bool isInCombat;
	public int creatureNumber;
	/// <summary>
	/// Per-level damage, indexed by quantity in CalculateDamage and CalculateNextDamage.
	/// </summary>
	public double[] damage;
	/// <summary>
	/// Per-level health, indexed by quantity, and its length also sets GetMaxQuantity; with 5
	/// entries, quantity runs from 0 to 4.
	/// </summary>
	public double[] health;
	public CurrencyDrop currencyDrop;
	public MoveEntity moveEntity;
	SpriteRenderer mainRenderer;
	/// <summary>
	/// Set on the first arrival at a juicer or abomination floor, so that the second arrival there
	/// triggers Juice.
	/// </summary>
	bool readyForJuicing;
	public Animator damageBooster;
	/// <summary>
	/// Added to a floor's door position when the creature is placed there; the x part is mirrored
	/// when the door is on the right.
	/// </summary>
	public Vector2 offset;
	/// <summary>
	/// Multiplier applied in GetDamage; 1 means no fury bonus.
	/// </summary>
	double furyDamageModifier = 1;

	/// <summary>
	/// Reads this creature's row, keyed by its entity ID, and sets saveString, which the save keys
	/// used by IsUnlocked and Unlock are built from.
	/// </summary>
	public override void LoadData (TextAsset textAsset, ImportManager importManager)
	{
		base.LoadData (textAsset, importManager);
		health = importManager.GetDoubleArray (textAsset, GetEntityID ().ToString (), "health");
		damage = importManager.GetDoubleArray (textAsset, GetEntityID ().ToString (), "damage");
		purchaseRequirement.LoadData (textAsset, importManager);
		currencyDrop.LoadData (textAsset, importManager);
		baseSpawnTime = (float)importManager.GetDouble (textAsset, GetEntityID ().ToString (), "spawnTime");
		saveString = "CreatureSave" + GetEntityID().ToString ();
		spawnRequirement.LoadData (textAsset, importManager);
	}

	public override string GetSaveString ()
	{
		return saveString;
	}

	public bool IsCreatureSkinActive ()
	{
		return false;
	}

	/// <summary>
	/// Sets the level back to 0, the first entry of the health and damage arrays; the saved unlock
	/// flag is left alone.
	/// </summary>
	public override void Reset ()
	{
		base.Reset ();
		SetQuantity (0);
	}

	public override Sprite GetEntityIcon ()
	{
		return base.GetEntityIcon ();
	}

	/// <summary>
	/// The argument is a bonus on top of 1, so 0.25 gives 1.25 times damage; Dead hides the booster
	/// animation shown here.
	/// </summary>
	public void SetFuryDamageModifier (float newModifier)
	{
		furyDamageModifier = 1 + newModifier;
		if (damageBooster != null) {
			damageBooster.SetBool ("Show", true);
		}
	}

	/// <summary>
	/// Scales the damage reported by the base class by the fury multiplier.
	/// </summary>
	public override double GetDamage ()
	{
		return base.GetDamage () * furyDamageModifier;
	}

	/// <summary>
	/// Only a saved value of exactly 1 counts as unlocked; a key that was never written does not.
	/// </summary>
	public override bool IsUnlocked ()
	{
		if (GetSaveManager ().GetSaveInt (GetSaveString () + "Unlocked") == 1) {
			return true;
		}

		return false;
	}

	public override void InitializeSpecific ()
	{
		// mainRenderer is cached here, so SetCreatureNumber and Dead need this to have run first.
		mainRenderer = GetComponent<SpriteRenderer> ();
	}

	/// <summary>
	/// The tower manager can name an override floor for this creature's ID; otherwise it heads for
	/// floor number 0, starting from the current floor's door.
	/// </summary>
	public void MoveCreatureInitial (FloorEntity currentFloor)
	{
		FloorEntity overrideFloor = GetTowerManager ().GetFloorToMoveToOverride (GetEntityID ());
		if (overrideFloor != null) {
			moveEntity.MoveThisEntity (currentFloor, overrideFloor, currentFloor.GetDoorPosition ());
		} else {
			moveEntity.MoveThisEntity (currentFloor, GetTowerManager ().FindFloorEntityByFloorNumber (0), currentFloor.GetDoorPosition ());
		}
	}

	/// <summary>
	/// The flag is written only once, so the achievement check runs only on the first unlock.
	/// </summary>
	public override void Unlock ()
	{
		if (!IsUnlocked ()) {
			GetSaveManager ().SetSaveInt (GetSaveString () + "Unlocked", 1);
			GetCombatManager ().CheckAchievements ();
		}
	}

	public CurrencyDrop GetCurrencyDrop ()
	{
		return currencyDrop;
	}

	/// <summary>
	/// With quantity 2, damage[2] = 10 and a damage boost of 1.5, this gives 15.
	/// </summary>
	public override double CalculateDamage ()
	{
		return damage [(int)GetQuantity ()] * GetCreatureDamageBoost ();
	}

	public override double CalculateHealth ()
	{
		return health [(int)GetQuantity ()] * GetCreatureHealthBoost ();
	}

	/// <summary>
	/// Returns 0 when there is no next level; with 5 entries and quantity 4, 4 + 1 &gt;= 5, so the
	/// result is 0.
	/// </summary>
	public double CalculateNextDamage ()
	{
		if (GetQuantity () + 1 >= damage.Length) {
			return 0;
		}
		return damage [(int)GetQuantity () + 1] * GetCreatureDamageBoost ();
	}

	/// <summary>
	/// Same as CalculateNextDamage, but over the health array and the health boost.
	/// </summary>
	public double CalculateNextHealth ()
	{
		if (GetQuantity () + 1 >= health.Length) {
			return 0;
		}
		return health [(int)GetQuantity () + 1] * GetCreatureHealthBoost ();
	}

	public int GetCreatureNumber ()
	{
		return creatureNumber;
	}

	/// <summary>
	/// The sorting order is 10 plus the number, so higher-numbered creatures draw on top; Dead
	/// drops it to 9, behind every living creature with a number of 0 or more.
	/// </summary>
	public void SetCreatureNumber (int newNumber)
	{
		creatureNumber = newNumber;
		mainRenderer.sortingOrder = 10 + creatureNumber;
	}

	public float GetSpawnTime ()
	{
		return baseSpawnTime;
	}

	/// <summary>
	/// Subtracting (-2 - n, 0) moves the target right by 2 + n, so creature 0 stands 2 units right
	/// of the combat position and creature 3 stands 5 units right.
	/// </summary>
	public void MoveToCombatPosition ()
	{
		moveEntity.MoveThisEntity (null, GetTowerManager ().combatFloor, GetCombatManager ().GetCombatPosition () - new Vector2 (-2 + -1 * GetCreatureNumber (), 0));
	}

	/// <summary>
	/// A creature that hasn't reached the combat floor can never attack, whatever the base class
	/// decides.
	/// </summary>
	public override bool CanAttack ()
	{
		if (!IsInCombat ()) {
			return false;
		}
		return base.CanAttack ();
	}

	public bool IsInCombat ()
	{
		return isInCombat;
	}

	/// <summary>
	/// The attack timer is zeroed only on the first entry into combat, so a later arrival doesn't
	/// restart it.
	/// </summary>
	void ReadyCreatureForCombat ()
	{
		moveEntity.AnimateMoving (false);
		if (!IsInCombat ()) {
			isInCombat = true;
			SetTimeToAttack (0);
		}
	}

	public override void Dead ()
	{
		// The IsDead guard keeps drops, messages and the achievement count from running twice for
		// one death.
		if (!IsDead ()) {
			SetDead ();
			mainRenderer.sortingOrder = 9;
			double amountGained = 0;
			if (GetCurrencyDrop () != null) {
				// Both drops are paid, but only drop 0's amount is shown in the overhead message.
				amountGained = GiveDrop (0, 1);
				GiveDrop (1, 1);
			}
			if (damageBooster != null) {
				damageBooster.SetBool ("Show", false);
			}
			GetCombatManager ().PlayOverheadMessage (GetCurrencyManager ().FindCurrencyByID (GetCurrencyDrop ().GetDropType (0)).GetEntityIcon (), amountGained, 0);
			GetCombatManager ().RemoveCreatureFromAllList (this);
			AnimateDead ();
			StartDeathSequence ();

			GetAchievementManager ().IncreaseAchievementValue (EntityID.AchievementCreaturesDead, 1);
		}
	}

	/// <summary>
	/// Drop 1 uses the dark energy boost as a multiplier, doubled while the double-dark-energy
	/// bonus is above 0; with base 10 and boost 1.2 that gives 24. Drop 0 adds the unique drop
	/// boost before a multiplier of 1, so base 10 with boost 0.5 gives 10.5.
	/// </summary>
	public double GiveDrop (int dropNumber, int numberOfDrops)
	{
		if (dropNumber == 1) {
			double darkEnergyMultiplier = 1;
			if (GetBonusManager().GetBonusAmount(BonusID.BonusDoubleDarkEnergy)>0) {
				darkEnergyMultiplier = 2;
			}
			return GetCurrencyDrop ().GiveDrop (1, GetCreatureDarkEnergyBoost () * darkEnergyMultiplier, 0, numberOfDrops);
		} else {
			return GetCurrencyDrop ().GiveDrop (0, 1, GetCreatureUniqueDropBoost (), numberOfDrops);
		}
	}

	/// <summary>
	/// Looks up the active FloorJuicer1 floor and starts it while the juice animation plays.
	/// </summary>
	public void Juice ()
	{
		StartCoroutine (JuiceIEnumerator ());

		FloorJuicerProducerEntity floorEntity = (FloorJuicerProducerEntity)GetTowerManager ().FindActiveFloorEntityByID (EntityID.FloorJuicer1);
		floorEntity.StartJuicer ();
	}

	/// <summary>
	/// Waits for the length of the animator's current state, then hides the creature, credits the
	/// juicer with this creature's ID, removes it from the combat lists and destroys its
	/// GameObject.
	/// </summary>
	IEnumerator JuiceIEnumerator ()
	{
		animator.SetTrigger ("Juice");
		yield return new WaitForSeconds (animator.GetCurrentAnimatorStateInfo (0).length);
		animator.SetTrigger ("Hide");
		FloorJuicerProducerEntity floorEntity = (FloorJuicerProducerEntity)GetTowerManager ().FindActiveFloorEntityByID (EntityID.FloorJuicer1);
		floorEntity.GiveJuice (GetEntityID ());
		GetCombatManager ().RemoveCreatureFromAllList (this);
		Destroy (gameObject);
	}

	public override CombatEntity FindYourEnemy ()
	{
		// A creature always targets the combat pinata.
		return GetCombatManager ().GetCombatPinata ();
	}

	/// <summary>
	/// Raises the level by 1, capped at GetMaxQuantity; unlike the base version, it does not
	/// refresh UI panels.
	/// </summary>
	public override void PurchaseOrUnlockSuccessful ()
	{
		IncreaseQuantity (1);
		GetCombatManager ().CheckAchievements ();
		PlayTutorial (TutorialID.TutorialUpgradeGremlinComplete);
	}

	/// <summary>
	/// Empty override: creatures set no cooldown here.
	/// </summary>
	public override void IfNoEnemeySetAttackCooldown ()
	{
	}

	public override void ArrivedAtFloor (FloorEntity currentFloor)
	{
		// The direction stays 1 when the floor has no door or the door is on the left, and becomes
		// -1 for a right-side door.
		float direction = 1;
		if (currentFloor.doorEntity != null) {
			if (!currentFloor.doorEntity.isLeft) {
				direction = -1;
			}
		}

		// Entering through the great hall places the creature at the door and sends it on to its
		// combat slot.
		if (currentFloor.GetEntityID () == EntityID.FloorGreatHall1) {
			transform.position = currentFloor.GetDoorPosition () + new Vector2 (offset.x * direction, offset.y);
			GetCombatManager ().AddCreatureToGroundList (this);
			MoveToCombatPosition ();			
		} else if (currentFloor.GetEntityID () == EntityID.FloorCombat) {
			ReadyCreatureForCombat ();
		} else if (currentFloor.GetEntityID () == EntityID.FloorJuicer1 || currentFloor.GetEntityID () == EntityID.FloorAbominationProducer1) {
			// On the first arrival it walks within the same floor to the producer's spawn
			// position; reaching that point counts as the second arrival and juices it.
			if (!readyForJuicing) {
				readyForJuicing = true;
				transform.position = currentFloor.GetDoorPosition () + new Vector2 (offset.x * direction, offset.y);
				FloorProducerEntity producerEntity = (FloorProducerEntity)currentFloor;
				moveEntity.MoveThisEntity (currentFloor, currentFloor, producerEntity.GetSpawnPosition (this));
			} else {
				Juice ();
			}
		}
	}

	public override double GetMaxQuantity ()
	{
		// The last valid index of the health array, so levels never go past the data.
		return health.Length - 1;
	}

	/// <summary>
	/// Additive: an all-health bonus of 0.2 gives a multiplier of 1.2.
	/// </summary>
	public double GetCreatureHealthBoost ()
	{
		double totalBonus = 1;
		totalBonus += GetBonusManager ().GetBonusAmount (BonusID.BonusAllHealth);
		return totalBonus;
	}

	/// <summary>
	/// Starts at 1 and adds the type-specific bonuses, then the all-damage bonus. Abominations get
	/// only their own bonus plus the all-damage one, and any other type gets only the all-damage
	/// bonus.
	/// </summary>
	public double GetCreatureDamageBoost ()
	{
		double totalDamage = 1;
		switch (creatureType) {
		case (CreatureType.Goblin):
			totalDamage += GetBonusManager ().GetBonusAmount (BonusID.BonusGoblinBeastDamage);
			totalDamage += GetBonusManager ().GetBonusAmount (BonusID.BonusGoblinDamage);
			totalDamage += GetBonusManager ().GetBonusAmount (BonusID.BonusWeakCreaturesDamage);
			break;
		case (CreatureType.Beast):
			totalDamage += GetBonusManager ().GetBonusAmount (BonusID.BonusGoblinBeastDamage);
			totalDamage += GetBonusManager ().GetBonusAmount (BonusID.BonusBeastDamage);
			totalDamage += GetBonusManager ().GetBonusAmount (BonusID.BonusWeakCreaturesDamage);
			break;
		case (CreatureType.Undead):
			totalDamage += GetBonusManager ().GetBonusAmount (BonusID.BonusUndeadPlantDamage);
			totalDamage += GetBonusManager ().GetBonusAmount (BonusID.BonusUndeadDamage);
			totalDamage += GetBonusManager ().GetBonusAmount (BonusID.BonusWeakCreaturesDamage);
			break;
		case (CreatureType.Plant):
			totalDamage += GetBonusManager ().GetBonusAmount (BonusID.BonusUndeadPlantDamage);
			totalDamage += GetBonusManager ().GetBonusAmount (BonusID.BonusPlantDamage);
			totalDamage += GetBonusManager ().GetBonusAmount (BonusID.BonusStrongCreaturesDamage);
			break;
		case (CreatureType.Mech):
			totalDamage += GetBonusManager ().GetBonusAmount (BonusID.BonusMechDemonDamage);
			totalDamage += GetBonusManager ().GetBonusAmount (BonusID.BonusMechDamage);
			totalDamage += GetBonusManager ().GetBonusAmount (BonusID.BonusStrongCreaturesDamage);
			break;
		case (CreatureType.Demon):
			totalDamage += GetBonusManager ().GetBonusAmount (BonusID.BonusMechDemonDamage);
			totalDamage += GetBonusManager ().GetBonusAmount (BonusID.BonusDemonDamage);
			totalDamage += GetBonusManager ().GetBonusAmount (BonusID.BonusStrongCreaturesDamage);
			break;
		case (CreatureType.Abomination):
			totalDamage += GetBonusManager ().GetBonusAmount (BonusID.BonusAbominationDamage);
			break;
		}
		totalDamage += GetBonusManager ().GetBonusAmount (BonusID.BonusAllDamage);
		return totalDamage;
	}

	/// <summary>
	/// Same additive scheme: 1 plus the type's dark energy bonus plus the all-creatures one.
	/// </summary>
	public double GetCreatureDarkEnergyBoost ()
	{
		double totalDarkEnergy = 1;
		switch (creatureType) {
		case (CreatureType.Goblin):
			totalDarkEnergy += GetBonusManager ().GetBonusAmount (BonusID.BonusGoblinDarkEnergy);
			break;
		case (CreatureType.Beast):
			totalDarkEnergy += GetBonusManager ().GetBonusAmount (BonusID.BonusBeastDarkEnergy);
			break;
		case (CreatureType.Undead):
			totalDarkEnergy += GetBonusManager ().GetBonusAmount (BonusID.BonusUndeadDarkEnergy);
			break;
		case (CreatureType.Plant):
			totalDarkEnergy += GetBonusManager ().GetBonusAmount (BonusID.BonusPlantDarkEnergy);
			break;
		case (CreatureType.Mech):
			totalDarkEnergy += GetBonusManager ().GetBonusAmount (BonusID.BonusMechDarkEnergy);
			break;
		case (CreatureType.Demon):
			totalDarkEnergy += GetBonusManager ().GetBonusAmount (BonusID.BonusDemonDarkEnergy);
			break;
		case (CreatureType.Abomination):
			totalDarkEnergy += GetBonusManager ().GetBonusAmount (BonusID.BonusAbominationDarkEnergy);
			break;
		}
		totalDarkEnergy += GetBonusManager ().GetBonusAmount (BonusID.BonusAllDarkEnergy);
		return totalDarkEnergy;
	}

	/// <summary>
	/// Starts at 0 rather than 1, because GiveDrop adds this amount to the base drop instead of
	/// multiplying by it.
	/// </summary>
	public double GetCreatureUniqueDropBoost ()
	{
		double totalDrop = 0;
		switch (creatureType) {
		case (CreatureType.Goblin):
			totalDrop += GetBonusManager ().GetBonusAmount (BonusID.BonusGoblinUniqueDrop);
			totalDrop += GetBonusManager ().GetBonusAmount (BonusID.BonusWeakCreaturesDrop);
			break;
		case (CreatureType.Beast):
			totalDrop += GetBonusManager ().GetBonusAmount (BonusID.BonusBeastUniqueDrop);
			totalDrop += GetBonusManager ().GetBonusAmount (BonusID.BonusWeakCreaturesDrop);
			break;
		case (CreatureType.Undead):
			totalDrop += GetBonusManager ().GetBonusAmount (BonusID.BonusUndeadUniqueDrop);
			totalDrop += GetBonusManager ().GetBonusAmount (BonusID.BonusWeakCreaturesDrop);
			break;
		case (CreatureType.Plant):
			totalDrop += GetBonusManager ().GetBonusAmount (BonusID.BonusPlantUniqueDrop);
			totalDrop += GetBonusManager ().GetBonusAmount (BonusID.BonusStrongCreaturesDrop);
			break;
		case (CreatureType.Mech):
			totalDrop += GetBonusManager ().GetBonusAmount (BonusID.BonusMechUniqueDrop);
			totalDrop += GetBonusManager ().GetBonusAmount (BonusID.BonusStrongCreaturesDrop);
			break;
		case (CreatureType.Demon):
			totalDrop += GetBonusManager ().GetBonusAmount (BonusID.BonusDemonUniqueDrop);
			totalDrop += GetBonusManager ().GetBonusAmount (BonusID.BonusStrongCreaturesDrop);
			break;
		case (CreatureType.Abomination):
			totalDrop += GetBonusManager ().GetBonusAmount (BonusID.BonusAbominationUniqueDrop);
			break;
		}
		totalDrop += GetBonusManager ().GetBonusAmount (BonusID.BonusCreatureUniqueDrop);
		totalDrop += GetBonusManager ().GetBonusAmount (BonusID.BonusAllUniqueDrops);
		return totalDrop;
	}

	public string GetCreatureTypeString ()
	{
		switch (creatureType) {
		case (CreatureType.Goblin):
			return "Goblin";
		case (CreatureType.Beast):
			return "Beast";
		case (CreatureType.Undead):
			return "Undead";
		case (CreatureType.Plant):
			return "Plant";
		case (CreatureType.Mech):
			return "Mech";
		case (CreatureType.Demon):
			return "Demon";
		case (CreatureType.Abomination):
			return "Abomination";
		}
		// Any type without a case gets an empty name.
		return string.Empty;
	}
}
