/*
 * Base class for one bonus upgrade, tied to a single BonusID that is read from the text asset.
 * Subclasses supply the amount, and the amount is pushed to the bonus manager whenever values are
 * refreshed.
 */
using UnityEngine;

public class BonusEntity : GameEntity {

	public BonusID bonusID;
	public Sprite entityIcon;

	public override void LoadData(TextAsset textAsset, ImportManager importManager){
		entityName = importManager.GetString(textAsset, GetEntityID().ToString(), "entityName");
		bonusID = importManager.GetBonusID(textAsset, GetEntityID().ToString(), "bonusType1");
		if(purchaseRequirement != null){
			purchaseRequirement.LoadData(textAsset, importManager);
		}
		saveString = "BonuSave" + GetEntityID().ToString();
	}

	public override string GetSaveString(){
		return saveString;
	}

	public override void Reset(){
		SetQuantity(0);
	}

	/// <summary>
	/// The level is shown one-based: quantity 0 displays as "1".
	/// </summary>
	public override string GetPlayerFacingLevel(){
		return (GetQuantity() + 1).ToString("N0");
	}

	public override Sprite GetEntityIcon(){
		return entityIcon;
	}

	/// <summary>
	/// Both paths return 0 here; subclasses give the real amount for a matching ID.
	/// </summary>
	public virtual double GetBonusAmount(BonusID newBonusID){

		if(newBonusID == bonusID){
			return 0;
		}
		return 0;
	}

	public void UpdateBonusValues(){
		// Pushes only this entity's own bonus to the manager.
		GetBonusManager().UpdateBonusValue(bonusID, GetBonusAmount(bonusID));
	}

	public override void PurchaseOrUnlockSuccessful(){
		base.PurchaseOrUnlockSuccessful();
		// A purchase refreshes every bonus value, not only this one.
		GetBonusManager().UpdateAllBonusValues();
	}
}
