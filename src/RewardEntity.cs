/*
 * A base reward: when isAdReward is set and the purchase requirement passes, it shows an advert
 * for itself; otherwise it follows the normal GameEntity purchase path.
 */
using UnityEngine;

	public class RewardEntity : GameEntity
	{
		public bool isAdReward;

		public ConfirmID confirmID;
		public bool fromConfirmPanel;

		public Sprite entityIcon;

		public override Sprite GetEntityIcon()
		{
			return entityIcon;
		}

		public override ConfirmID ShowConfirmOnPurchase()
		{
			return confirmID;
		}

		public override void PurchaseOrUnlockEntity()
		{
			if(isAdReward)
			{
				if(CheckPurchaseRequirement())
				{
					GetAdvertManager().ShowAdvert(this);
				}
			}
			else
			{
				base.PurchaseOrUnlockEntity();
			}
		}
	}
