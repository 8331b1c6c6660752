/*
 * Pays currency for an entity from up to two drop tables, each holding one currency type and
 * amount per level. The level is the attached entity's quantity, or this object's own quantity
 * when nothing is attached. LoadData fills the tables from the attached entity's row, and GiveDrop
 * scales the looked-up amount and credits the matching currency.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Two parallel arrays: entry i gives the currency type and amount paid at level i.
/// </summary>
[System.Serializable]
public class CurrencyDropObject
{
	public CurrencyID[] dropType;
	public double[] dropAmount;
}

public class CurrencyDrop : GameEntity
{
	public GameEntity attachedEntity;
	public CurrencyDropObject[] currencyDropObject;
	public float spawnTime;

	public float GetSpawnTime ()
	{
		return spawnTime;
	}

	public override string GetEntityName ()
	{
		Currency currency = GetCurrencyManager ().FindCurrencyByID (GetDropType (0));
		Debug.Log (GetDropType (0));
		return currency.GetEntityName ();
	}

	public override Sprite GetEntityIcon ()
	{
		Currency currency = GetCurrencyManager ().FindCurrencyByID (GetDropType (0));
		return currency.GetEntityIcon ();
	}

	public GameEntity GetAttachedEnity ()
	{
		if (attachedEntity == null) {
			// Falls back to this object, so level lookups use its own saved quantity.
			return this;
		}
		return attachedEntity;
	}

	public virtual bool DoesJuicerCreatureMatch (EntityID entityID)
	{
		return false;
	}

	/// <summary>
	/// The last level index of the first table's type list.
	/// </summary>
	public override double GetMaxQuantity ()
	{
		return currencyDropObject [0].dropType.Length - 1;
	}
	public override void LoadData (TextAsset textAsset, ImportManager importManager)
	{
		List<CurrencyDropObject> currencyDropObjectHolder = new List<CurrencyDropObject> ();
		// Checks the columns dropType1 and dropType2; a table is added only when its type array is
		// not empty.
		for (int x = 0; x < 2; x++) {
			if (importManager.DoesColumnExist (textAsset, "dropType" + (x + 1))) {
				CurrencyID[] dropTypeHolder = importManager.GetCurrencyIDArray (textAsset, GetAttachedEnity ().GetEntityID ().ToString (), "dropType" + (x + 1));
				if (dropTypeHolder.Length > 0) {
					currencyDropObjectHolder.Add (new CurrencyDropObject ());
					// Fills the entry just added, so a missing dropType1 leaves dropType2 in slot 0.
					currencyDropObjectHolder [currencyDropObjectHolder.Count - 1].dropType = dropTypeHolder;
					currencyDropObjectHolder [currencyDropObjectHolder.Count - 1].dropAmount = importManager.GetDoubleArray (textAsset, GetAttachedEnity ().GetEntityID ().ToString (), "dropAmount" + (x + 1));
				}
			}
		}
		// Without a spawnTime column, the existing value is kept.
		if (importManager.DoesColumnExist (textAsset, "spawnTime")) {
			spawnTime = (float)importManager.GetDouble (textAsset, GetAttachedEnity ().GetEntityID ().ToString (), "spawnTime");
		}
		currencyDropObject = currencyDropObjectHolder.ToArray ();
		if (purchaseRequirement != null) {
			purchaseRequirement.LoadData (textAsset, importManager);
		}
		if (spawnRequirement != null) {
			spawnRequirement.LoadData (textAsset, importManager);
		}
	}

	/// <summary>
	/// Computes (base + additional) * modifier and credits it numberOfTimes; base 10, additional 2,
	/// modifier 1.5 and 2 times give 36. The total is returned even when nothing was credited.
	/// </summary>
	public double GiveDrop (int dropNumber, double modifier, double additional, int numberOfTimes)
	{
		double baseAmount = GetDropAmount (dropNumber);
		baseAmount += additional;
		baseAmount *= modifier;
		if (baseAmount > 0) {
			Currency currency = GetCurrencyManager ().FindCurrencyByID (GetDropType (dropNumber));
			if (currency != null) {
				currency.IncreaseQuantity (baseAmount * numberOfTimes);
			}
		}
		return baseAmount * numberOfTimes;
	}

	public override void Reset ()
	{
		base.Reset ();
		SetQuantity (0);
	}

	public override double GetRewardAmount ()
	{
		return GetDropAmount (0);
	}

	public double GetDropAmount (int number)
	{
		return GetBaseDropAmount (number);
	}

	/// <summary>
	/// Looks one level ahead of the current level, and returns 0 past the end of the table.
	/// </summary>
	public double GetNextBaseDropAmount (int number)
	{
		int quantity = (int)(GetAttachedEnity ().GetQuantity ()) + 1;
		if (quantity < currencyDropObject [number].dropAmount.Length) {
			return currencyDropObject [number].dropAmount [quantity];
		}
		return 0;
	}

	public double GetBaseDropAmount (int number)
	{
		int quantity = (int)(GetAttachedEnity ().GetQuantity ());
		if (quantity < currencyDropObject [number].dropAmount.Length) {
			return currencyDropObject [number].dropAmount [quantity];
		}
		return 0;
	}

	/// <summary>
	/// Returns CurrencyID.None past the end of the type list.
	/// </summary>
	public CurrencyID GetDropType (int number)
	{
		int quantity = (int)(GetAttachedEnity ().GetQuantity ());
		if (quantity < currencyDropObject [number].dropType.Length) {
			return currencyDropObject [number].dropType [quantity];
		}
		return CurrencyID.None;
	}
}
