/*
 * Represents an in-app product in the shop: whether it is listed, whether it is unlocked, and how
 * its rewards are given out. PurchaseOrUnlockEntity hands inAppid to the IAP manager.
 * PurchaseOrUnlockSuccessful then grants the rewards, records the unlock for non-consumables,
 * rebuilds the gem shop and may show a confirm panel. Unlock state is a save int keyed on
 * saveString.
 */
using UnityEngine;
using UnityEngine.Purchasing;

	public class IAPItem : GameEntity
	{
		public string promotionalText;
		public string inAppid;
		public GameEntity[] rewards;
		public Sprite entityIcon;
		public bool hideOncePurchased;

		public ConfirmID showIAPConfirm;
		public AnimatorOverrideController iconAnimation;

		public ProductType productType;

		public override bool ShowGameEntityInList()
		{
			if (entityRequirement != null && !entityRequirement.CheckRequirements())
			{
				return false;
			}

			if (IsUnlocked() && hideOncePurchased)
			{
				return false;
			}

			return true;
		}

		public override ConfirmID ShowConfirmOnPurchase()
		{
			return showIAPConfirm;
		}

		public override Sprite GetEntityIcon()
		{
			return entityIcon;
		}

		public bool ShouldShowPanel()
		{
			return false;
		}

		public void SetSaveString()
		{
			GetSaveManager().SetSaveInt("IAP" + saveString + "Unlocked", 1);
		}

		public bool IsConsumable()
		{
			if (productType == ProductType.Consumable)
			{
				return true;
			}

			return false;
		}

		public override bool IsUnlocked()
		{
			// A consumable never counts as unlocked, so every purchase of it grants its rewards
			// again.
			if (IsConsumable())
			{
				return false;
			}

			if (GetSaveManager().GetSaveInt("IAP" + saveString + "Unlocked") == 1)
			{
				return true;
			}

			return false;
		}

		public GameEntity GetFirstRewardEntity()
		{
			return rewards[0];
		}

		public override void PurchaseOrUnlockSuccessful()
		{
			bool rewardUnlocked = false;

			// Rewards are granted only while the item is not unlocked, so a repeat success for an
			// owned non-consumable grants nothing.
			if (!IsUnlocked())
			{
				for (int x = 0; x < rewards.Length; x++)
				{
					rewards[x].PurchaseOrUnlockEntity();
				}

				rewardUnlocked = true;
			}

			if (!IsConsumable())
			{
				SetSaveString();

				// The gem shop is rebuilt only on a first unlock, which lets items with
				// hideOncePurchased drop out of the list.
				if (rewardUnlocked && IsUnlocked())
				{
					UIPageHolder uiPageHolder = (UIPageHolder)GetUIManager().FindUI(UIID.UIGemShop);
					uiPageHolder.Initialize();
				}
			}

			// A confirm panel opens only if rewards were just granted and the gem shop, advert or
			// reinforcements UI is active. A bundle confirm shows this item, and any other confirm
			// except None shows the first reward.
			if ((GetUIManager().activeUI.GetUIUD() == UIID.UIGemShop || GetUIManager().activeUI.GetUIUD() == UIID.UIAdvert || GetUIManager().activeUI.GetUIUD() == UIID.UIReinforcements) && rewardUnlocked)
			{
				if (ShowConfirmOnPurchase() == ConfirmID.PurchaseBundle)
				{
					ShowConfirmPanel(ShowConfirmOnPurchase(), this);
				}
				else if (ShowConfirmOnPurchase() != ConfirmID.None)
				{
					ShowConfirmPanel(ShowConfirmOnPurchase(), GetFirstRewardEntity());
				}
			}

			// Runs on every success path, whether or not rewards were granted.
			GetCombatManager().activeSpells[0].AttemptAutoPunch();
		}

		public override void PurchaseOrUnlockEntity()
		{
			GetIAPManager().BuyProductID(inAppid);
		}
	}
