/*
 * An equippable item with an icon; it fits only the slot whose number equals its slotNumber.
 */
using UnityEngine;

	public class ItemEntity : GameEntity
	{
		public Sprite icon;
		public int slotNumber;

		public bool CanEquipItem(int newSlotNumber)
		{
			if (slotNumber == newSlotNumber)
			{
				return true;
			}

			return false;
		}

		public override Sprite GetEntityIcon()
		{
			return icon;
		}
	}
