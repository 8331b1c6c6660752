/*
 * A currency reward whose currency ID and amount are loaded from data. Granting passes the amount
 * to the currency's SpendQuantity and may open a confirm panel. The icon and name fall back to the
 * currency's own.
 */
using UnityEngine;

	public class RewardCurrencyEntity : RewardEntity
	{
		public CurrencyID currencyID;
		public double currencyAmount;

		public override CurrencyID GetRewardType()
		{
			return currencyID;
		}

		public override double GetRewardAmount()
		{
			return currencyAmount;
		}

		public override void LoadData(TextAsset textAsset, ImportManager importManager)
		{
			currencyID = importManager.GetCurrencyID(textAsset, GetEntityID().ToString(), "rewardType");
			currencyAmount = importManager.GetDouble(textAsset, GetEntityID().ToString(), "rewardAmount");

			// Only the requirement's data is loaded besides the two reward fields; base LoadData
			// is not called.
			if(purchaseRequirement != null)
			{
				purchaseRequirement.LoadData(textAsset, importManager);
			}
		}

		public override void PurchaseOrUnlockSuccessful()
		{
			Currency currency = GetCurrencyManager().FindCurrencyByID(currencyID);
			currency.SpendQuantity(currencyAmount);

			// The panel opens only when a confirm ID is set and the grant did not itself come from
			// a confirm panel, which keeps one panel from opening another.
			if (!fromConfirmPanel && confirmID != ConfirmID.None)
			{
				ShowConfirmPanel(confirmID, this);
			}
		}

		public override Sprite GetEntityIcon()
		{
			// An assigned custom icon takes priority over the currency's icon.
			if (entityIcon == null)
			{
				Currency currency = GetCurrencyManager().FindCurrencyByID(currencyID);
				return currency.GetEntityIcon();
			}

			return entityIcon;
		}

		public override string GetEntityName()
		{
			Currency currency = GetCurrencyManager().FindCurrencyByID(currencyID);
			return currency.GetEntityName();
		}
	}
