/*
 * A research bonus whose description text for each level comes from imported data. The main
 * description shows the next level's text until the max is reached, then the current level's. The
 * secondary text shows the current level, so bonusDesc needs an entry for every level up to the
 * max. Any level above zero counts as unlocked, and each success has the bonus manager recheck
 * achievements.
 */
using UnityEngine;

	public class ResearchBonusEntity : BonusEntityMultiple
	{
		public string[] bonusDesc;

		public override void LoadData(TextAsset textAsset, ImportManager importManager)
		{
			base.LoadData(textAsset, importManager);
			bonusDesc = importManager.GetStringArray(textAsset, GetEntityID().ToString(), "entityDesc");
		}

		public override string GetEntityDesc()
		{
			if (!IsQuantityMax())
			{
				return bonusDesc[(int)GetQuantity() + 1];
			}
			else
			{
				return bonusDesc[(int)GetQuantity()];
			}
		}

		public override string GetSecondaryText()
		{
			return bonusDesc[(int)GetQuantity()];
		}

		public override bool IsUnlocked()
		{
			if (GetQuantity() > 0)
			{
				return true;
			}

			return base.IsUnlocked();
		}

		public override void PurchaseOrUnlockSuccessful()
		{
			base.PurchaseOrUnlockSuccessful();

			GetBonusManager().CheckAchievements();
		}
	}
