/*
 * Grants a bundle by calling PurchaseOrUnlockSuccessful on each listed reward, in array order.
 */
using UnityEngine;

	public class MultipleRewardEntity : RewardEntity
	{
		public RewardEntity[] rewards;

		public override void PurchaseOrUnlockSuccessful()
		{
			for (int x = 0; x < rewards.Length; x++)
			{
				rewards[x].PurchaseOrUnlockSuccessful();
			}
		}
	}
