/*
 * Holds one currency, configured from a data row keyed by currencyID and saved under
 * "CurrencySave" plus that ID. A few IDs are special cases: spending Days copies its count into
 * DaysClaimed, ChampionsLevel is read from the combat pinata's level, and ProductionBoost is
 * capped and clears three research entities when it decays to zero. Each quantity write refreshes
 * the currency manager and reports souls or dark energy to the achievement manager.
 */
using UnityEngine;

public class Currency : GameEntity
{
	public bool resetOnPrestige;
	public Sprite currencyIcon;
	public CurrencyID currencyID;
	public bool time;
	public int openShopIfNotEnough;
	public bool showInWallet;
	public bool decays;
	public double offlineAmount;
	public int probability;
	public CurrencyType currencyType;

	/// <summary>
	/// Looks rows up by currencyID, not by entity ID, and doesn't call the base LoadData.
	/// </summary>
	public override void LoadData (TextAsset textAsset, ImportManager importManager)
	{
		entityName = importManager.GetString (textAsset, currencyID.ToString (), "entityName");
		entityDesc = importManager.GetString (textAsset, currencyID.ToString (), "entityDesc");
		resetOnPrestige = importManager.GetBool (textAsset, currencyID.ToString (), "resetOnPrestige");
		time = importManager.GetBool (textAsset, currencyID.ToString (), "time");
		openShopIfNotEnough = (int)importManager.GetDouble (textAsset, currencyID.ToString (), "openShopIfNotEnough");
		showInWallet = importManager.GetBool (textAsset, currencyID.ToString (), "showInWallet");
		decays = importManager.GetBool (textAsset, currencyID.ToString (), "decays");
		probability = (int)importManager.GetDouble (textAsset, currencyID.ToString (), "probability");
		currencyType = (CurrencyType)(int)importManager.GetDouble (textAsset, currencyID.ToString (), "category");
		saveString = "CurrencySave" + currencyID.ToString ();
		// Scans every sprite under ResourceIcons; the last name match wins, and no match leaves
		// currencyIcon unchanged.
		Sprite[] myIconSprites = Resources.LoadAll<Sprite> ("ResourceIcons");
		string iconToFind = importManager.GetString (textAsset, currencyID.ToString (), "entityIcon");
		for (int i = 0; i < myIconSprites.Length; i++) {
			if (myIconSprites [i].name == iconToFind) {
				currencyIcon = myIconSprites [i];
			}
		}
	}

	public override string GetSaveString ()
	{
		return saveString;
	}

	public void IncreaseOfflineAmount (double newAmount)
	{
		offlineAmount = GetOfflineAmount () + newAmount;
	}

	public void SetOfflineAmount (double newAmount)
	{
		offlineAmount = newAmount;
	}

	public double GetOfflineAmount ()
	{
		return offlineAmount;
	}

	public override void Reset ()
	{
		// Only currencies marked for prestige reset are zeroed; the others keep their amount.
		if (resetOnPrestige) {
			SetQuantity (0);
		}
	}

	/// <summary>
	/// A button is made for wallet currencies and for ChampionsLevel, even when ChampionsLevel
	/// isn't shown in the wallet.
	/// </summary>
	public bool CreateCurrencyButton ()
	{
		if (showInWallet) {
			return true;
		}
		if (currencyID == CurrencyID.ChampionsLevel) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// For Days, the amount argument is ignored and the current Days count is copied into
	/// DaysClaimed; any other currency passes the amount on to the base class unchanged.
	/// </summary>
	public override void SpendQuantity (double quantity)
	{
		if (currencyID == CurrencyID.Days) {
			Currency DaysClaimed = GetCurrencyManager ().FindCurrencyByID (CurrencyID.DaysClaimed);
			DaysClaimed.SetQuantity (GetQuantity ());
		} else {
			base.SpendQuantity (quantity);
		}
	}

	/// <summary>
	/// Changes nothing, and only checks that enough Days exist and that the amount is the next
	/// unclaimed day; with 3 claimed, 4 passes and 5 fails.
	/// </summary>
	public bool SpendDays (double currencyAmount)
	{
		if (GetQuantity () < currencyAmount) {
			return false;
		}

		Currency CurrencyClaimed = GetCurrencyManager ().FindCurrencyByID (CurrencyID.DaysClaimed);
		if (CurrencyClaimed.GetQuantity () + 1 == currencyAmount) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Does nothing at zero or below. A drop that crosses zero is clamped and fires CurrencyDecayed
	/// once; for example, 5 decayed by 8 goes to -3, then is set to 0.
	/// </summary>
	public void DecayCurrency (double amount)
	{
		double previousAmount = GetQuantity ();
		if (previousAmount > 0) {
			IncreaseQuantity (amount * -1);
			if (previousAmount + (amount * -1) <= 0) {
				SetQuantity (0);
				CurrencyDecayed ();
			}
		}
	}

	void CurrencyDecayed ()
	{
		if (currencyID == CurrencyID.ProductionBoost) {
			GetAdvertManager ().productionBoost.researchEntity.SetQuantity (0);
			GetAdvertManager ().productionBoost.researchEntity2.SetQuantity (0);
			GetAdvertManager ().productionBoost.researchEntity3.SetQuantity (0);
		}
	}

	public override Sprite GetEntityIcon ()
	{
		return currencyIcon;
	}

	public bool IsTime ()
	{
		return time;
	}

	public override void QuantityUpdated ()
	{
		GetCurrencyManager ().UpdateCurrency ();
		if (currencyID == CurrencyID.Souls) {
			GetAchievementManager ().IncreaseAchievementValue (EntityID.AchievementSoulsOwned, GetQuantity ());
			GetAchievementManager ().ReportSoulLeaderboard (GetQuantity ());
		} else if (currencyID == CurrencyID.DarkEnergy) {
			GetAchievementManager ().ReportDarkEnergyLeaderboard (GetQuantity ());
		}
	}

	public int GetCurrencyType ()
	{
		return (int)currencyType;
	}

	public override void PurchaseOrUnlockSuccessful ()
	{

	}

	public override double GetMaxQuantity ()
	{
		if (currencyID == CurrencyID.ProductionBoost) {
			// ProductionBoost is capped at 14400 units.
			return 14400;
		}
		return base.GetMaxQuantity ();
	}

	/// <summary>
	/// ChampionsLevel is never read from the save; it is the pinata's quantity plus 1.
	/// </summary>
	public override double GetQuantity ()
	{
		if (currencyID == CurrencyID.ChampionsLevel) {
			return GetCombatManager ().combatPinata.GetQuantity () + 1;
		}
		return base.GetQuantity ();
	}
}
