/*
 * Counts a boost purchase as unlocked when any listed boost entity is unlocked or the item's own
 * IAP save flag equals 1.
 */
using UnityEngine;

	public class IAPBoostItem : IAPItem
	{
		public GameEntity[] boostItems;

		public override bool IsUnlocked()
		{
			for (int x = 0; x < boostItems.Length; x++)
			{
				if (boostItems[x].IsUnlocked())
				{
					return true;
				}
			}

			if (GetSaveManager().GetSaveInt("IAP" + saveString + "Unlocked") == 1)
			{
				return true;
			}

			return false;
		}
	}
