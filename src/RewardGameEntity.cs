/*
 * A reward that forwards granting and unlock state to another game entity. With none assigned,
 * granting does nothing and unlock state falls back to the base.
 */
using UnityEngine;

	public class RewardGameEntity : RewardEntity
	{
		public GameEntity gameEntity;

		public override Sprite GetEntityIcon()
		{
			return gameEntity.GetEntityIcon();
		}

		public override void PurchaseOrUnlockSuccessful()
		{
			if (gameEntity != null)
			{
				gameEntity.PurchaseOrUnlockSuccessful();
			}
		}

		public override bool IsUnlocked()
		{
			if(gameEntity != null)
			{
				return gameEntity.IsUnlocked();
			}

			return base.IsUnlocked();
		}
	}
