/*
 * Grants a fixed amount of offline time through the offline manager, passing true as the second
 * argument, and shows its own icon.
 */
using UnityEngine;

	public class RewardOfflineBoostEntity : RewardEntity
	{
		public Sprite rewardIcon;
		public double rewardAmount;

		public override Sprite GetEntityIcon()
		{
			return rewardIcon;
		}

		public override double GetRewardAmount()
		{
			return rewardAmount;
		}

		public override void PurchaseOrUnlockSuccessful()
		{
			Debug.Log("Here");
			GetOfflineManager().RewardOfflineTime(GetRewardAmount(), true);
		}
	}
