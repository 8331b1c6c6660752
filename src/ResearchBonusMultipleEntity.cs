/*
 * A research bonus that feeds two bonus IDs, each with its own table indexed by level. The level
 * comes from the attached entity when one is set, otherwise from this entity, and an ID matching
 * neither returns 0.
 */
using UnityEngine;

	public class ResearchBonusMultipleEntity : ResearchBonusEntity
	{
		public BonusID bonusID2;
		public double[] bonusAmount2;

		public override double GetBonusAmount(BonusID newBonusID)
		{
			if(attachedEntity != null)
			{
				return GetBonusAmountFromMultiple(newBonusID, attachedEntity);
			}
			else
			{
				return GetBonusAmountFromMultiple(newBonusID, this);
			}
		}

		double GetBonusAmountFromMultiple(BonusID newBonusID, GameEntity newGameEntity)
		{
			if(newBonusID == bonusID)
			{
				return bonusAmount[(int)newGameEntity.GetQuantity()];
			}
			else if(newBonusID == bonusID2)
			{
				return bonusAmount2[(int)newGameEntity.GetQuantity()];
			}

			return 0;
		}
	}
