/*
 * A production boost that climbs three research levels, and its quantity reports the highest level
 * owned. Each grant unlocks the next level and sets the linked currency to 3600, then to 7200,
 * then to its max. Once all three levels are owned, further grants only refill the currency to its
 * max.
 */
using UnityEngine;

	public class ProductionBoostReward : RewardEntity
	{
		public ResearchBonusEntity researchEntity;
		public ResearchBonusEntity researchEntity2;
		public ResearchBonusEntity researchEntity3;

		public CurrencyID currencyID;

		public override double GetQuantity()
		{
			if (researchEntity3.GetQuantity() > 0)
			{
				return 3;
			}
			else if (researchEntity2.GetQuantity() > 0)
			{
				return 2;
			}
			else if (researchEntity.GetQuantity() > 0)
			{
				return 1;
			}

			return 0;
		}

		public override void PurchaseOrUnlockSuccessful()
		{
			if (researchEntity.GetQuantity() == 0)
			{
				researchEntity.PurchaseOrUnlockEntity();

				GetCurrencyManager().FindCurrencyByID(currencyID).SetQuantity(3600);
			}
			else if (researchEntity2.GetQuantity() == 0)
			{
				researchEntity2.PurchaseOrUnlockSuccessful();

				GetCurrencyManager().FindCurrencyByID(currencyID).SetQuantity(7200);
			}
			else
			{
				if(researchEntity3.GetQuantity() == 0)
				{
					researchEntity3.PurchaseOrUnlockSuccessful();
				}

				GetCurrencyManager().FindCurrencyByID(currencyID).SetQuantity(GetCurrencyManager().FindCurrencyByID(currencyID).GetMaxQuantity());
			}
		}
	}
