/*
 * A one-time offline boost: granting doubles the offline currencies, counts one use and opens the
 * offline screen. With a max quantity of 1, the purchase requirement fails after one use.
 */
using UnityEngine;

	public class OfflineBoostReward : RewardEntity
	{
		public override void PurchaseOrUnlockSuccessful()
		{
			GetCurrencyManager().RewardDoubleOfflineCurrencies();
			IncreaseQuantity(1f);

			GetUIManager().OpenUIByID(UIID.UIOffline);
		}

		public override bool CheckPurchaseRequirement()
		{
			if(IsQuantityMax())
			{
				return false;
			}

			return true;
		}

		public override double GetMaxQuantity()
		{
			return 1;
		}
	}
