/*
 * Base for loadable, purchasable entities. Quantity is stored in the save manager under
 * GetSaveString() plus "Quantity" and clamped to GetMaxQuantity on increase. Purchasing checks the
 * entity requirement, then the purchase requirement, and only then runs the success hook. The
 * virtual hooks default to neutral values for subclasses to override.
 */
using UnityEngine;

public class GameEntity : GameClass
{
	public EntityID entityID;
	public string entityName;
	public string entityDesc;
	public PurchaseRequirement purchaseRequirement;
	public SpawnRequirement spawnRequirement;
	public EntityRequirement entityRequirement;
	public string saveString;

	public virtual void LoadData (TextAsset textAsset, ImportManager importManager)
	{
		entityName = importManager.GetString (textAsset, GetEntityID ().ToString (), "entityName");
		entityDesc = importManager.GetString (textAsset, GetEntityID ().ToString (), "entityDesc");
	}

	public virtual void Initialize ()
	{
	}

	public virtual void Reset ()
	{
	}

	public virtual void ChangedDirection (bool isleft)
	{
	}

	public virtual bool ShowGameEntityInList ()
	{
		return true;
	}

	public virtual bool IsTutorial ()
	{
		return false;
	}

	public virtual CurrencyID GetRewardType ()
	{
		return CurrencyID.None;
	}

	public virtual double GetRewardAmount ()
	{
		return 0;
	}

	public virtual ConversationHolder GetConversationHolder ()
	{
		return null;
	}

	public virtual ConfirmID ShowConfirmOnPurchase ()
	{
		return ConfirmID.None;
	}

	public EntityID GetEntityID ()
	{
		return entityID;
	}

	public virtual string GetEntityName ()
	{
		return entityName;
	}

	public virtual string GetEntityDesc ()
	{
		return entityDesc;
	}

	public virtual string GetSecondaryText ()
	{
		return string.Empty;
	}

	public virtual Sprite GetEntityIcon ()
	{
		return null;
	}

	public virtual bool CheckPurchaseRequirement ()
	{
		// With no purchase requirement, the entity counts as affordable.
		if (purchaseRequirement != null) {
			return purchaseRequirement.CheckRequirements ();
		}
		return true;
	}

	public CurrencyRequirement GetPurchaseRequirement ()
	{
		return purchaseRequirement;
	}

	public CurrencyRequirement GetSpawnRequirement ()
	{
		return spawnRequirement;
	}

	public EntityRequirement GerEntityRequirement ()
	{
		return entityRequirement;
	}

	public bool PassedEntityRequirement ()
	{
		if (entityRequirement != null) {
			if (!entityRequirement.CheckRequirements ()) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// A failed entity requirement stops the purchase before any cost is checked; with no purchase
	/// requirement, the success hook runs for free.
	/// </summary>
	public virtual void PurchaseOrUnlockEntity ()
	{
		if (!PassedEntityRequirement ()) {
			return;
		}
		if (purchaseRequirement != null) {
			if (purchaseRequirement.PurchaseOrUnlock ()) {
				PurchaseOrUnlockSuccessful ();
			}
		} else {
			PurchaseOrUnlockSuccessful ();
		}
	}

	public virtual void PurchaseOrUnlockSuccessful ()
	{
		IncreaseQuantity (1);
		GetUIManager ().UpdatePanels ();
	}

	public virtual void Unlock ()
	{
	}

	public virtual bool IsUnlocked ()
	{
		return false;
	}

	public virtual void QuantityUpdated ()
	{
	}

	public virtual double GetQuantity ()
	{
		return GetSaveManager ().GetSaveDouble (GetSaveString () + "Quantity");
	}

	/// <summary>
	/// Every write goes through here, so QuantityUpdated fires on each change, including clamped
	/// ones.
	/// </summary>
	public void SetQuantity (double quantity)
	{
		GetSaveManager ().SetSaveDouble (GetSaveString () + "Quantity", quantity);
		QuantityUpdated ();
	}

	public virtual void SpendQuantity (double quantity)
	{
		// The base class adds the amount as given.
		IncreaseQuantity (quantity);
	}

	public void IncreaseQuantity (double quantity)
	{
		double startQuantity = GetQuantity ();
		// Clamps only at the top: with a max of 4, 3 + 2 becomes 4. Negative totals are not
		// clamped here.
		if (startQuantity + quantity >= GetMaxQuantity ()) {
			SetQuantity (GetMaxQuantity ());
		} else {
			SetQuantity (startQuantity + quantity);
		}
	}

	public virtual double GetMaxQuantity ()
	{
		return 1e99;
	}

	public bool IsQuantityMax ()
	{
		if (GetQuantity () >= GetMaxQuantity ()) {
			return true;
		}
		return false;
	}

	public virtual void EquipEntity ()
	{
	}

	public virtual string GetSaveString ()
	{
		// Default key prefix; subclasses that set saveString override this.
		return "Entity" + entityID;
	}

	public virtual string GetPlayerFacingLevel ()
	{
		// Levels shown to players are 1-based: quantity 0 reads "Level 1".
		return "Level " + (int)(GetQuantity () + 1);
	}

	public virtual void ArrivedAtFloor (FloorEntity currentFloor)
	{
	}
}
