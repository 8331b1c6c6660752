/*
 * Models the champion opponent, whose stage is its quantity. Health and spell damage grow
 * geometrically with the stage. Current health is saved under one key after every hit, and on
 * reset, so progress survives reloads. On death, PinataDeath awards a currency chosen by which of
 * 100, 25, 10 or 3 divides the stage number, advances the stage, refreshes stats and saves the new
 * health.
 */
using UnityEngine;

	public class PinataEntity : CombatEntity
	{
		/// <summary>
		/// Reward currencies by tier: index 0 is the default, 1 every 3rd stage, 2 every 10th, 3
		/// every 25th and 4 every 100th. At least five entries are needed.
		/// </summary>
		public CurrencyID[] currencies;

		public override void Reset()
        {
			base.Reset();

			// Returns to stage 0 and saves full health, overwriting the stored health.
			SetQuantity(0);
			SetStats();
			SaveHealth(GetMaxHealth());
		}

		public override string GetPlayerFacingLevel()
		{
			return "Stage " + (GetQuantity() + 1).ToString("N0");
		}

		public override double CalculateHealth()
		{
			// Example: at stage 0, x = 0 gives 1.05 + 0 + 500 = 501.05, and at stage 1 it gives
			// 1.1025 + 500 + 500 = 1001.1025, before the champion health boost.
			float x = (float)GetQuantity();
			// This term equals 500 times the sum of 1.05^i for i below x.
			double y = Mathf.Pow(1.05f, (x + 1)) + (500 * ((1 - Mathf.Pow(1.05f, x)) / (1 - 1.05f))) + 500;
			return y * GetChampionHealthBoost();
		}

		public double GetBaseSpellDamage()
		{
			float x = (float)GetQuantity();
			// Same shape with base 1.03, step 8 and offset 266: stage 0 gives 267.03, and stage 1
			// gives 1.0609 + 8 + 266 = 275.0609.
			return Mathf.Pow(1.03f, (x + 1)) + (8 * ((1 - Mathf.Pow(1.03f, x)) / (1 - 1.03f))) + 266;
		}

		public override void InitializeSpecific()
		{
			double savedHealth = GetSavedHealth();

			// A saved value of zero or less is ignored, which leaves the health from the base
			// setup.
			if (savedHealth > 0)
			{
				SetHealth(savedHealth);
			}
		}

		void SaveHealth(double amount)
		{
			GetSaveManager().SetSaveDouble("PinataCoreHealth", amount);
		}

		double GetSavedHealth()
		{
			return GetSaveManager().GetSaveDouble("PinataCoreHealth");
		}

		public override void Dead()
		{
			// This is the live-combat death. Offline kills call PinataDeath(true), which adds to
			// offline totals instead of showing an overhead message.
			GetCombatManager().StartInjuredPeriod();

			PinataDeath(false);

			GetUIManager().FindUI(UIID.UICombat).UpdatePanel();
		}

		public void PinataDeath(bool offline)
		{
			// The reward is worked out before IncreaseQuantity, so it uses the number of the stage
			// just defeated.
			AwardDeathCurrency(offline);

			IncreaseQuantity(1);

			SetStats();
			SavePinatasHealth();

			// Passes the new stage's player-facing number, because the quantity has already been
			// increased.
			GetAchievementManager().IncreaseAchievementValue(EntityID.AchievementChampionLevels, GetQuantity() + 1);
		}

		public void SavePinatasHealth()
		{
			SaveHealth(GetHealth());
		}

		public override void TakeDamageSpecific()
		{
			GetUIManager().UpdateProgressBars();
			SavePinatasHealth();
		}

		public CurrencyID GetCurrentReward()
		{
			// currentKills is the player-facing stage number. Checks run from 100 downwards, so
			// the rarest tier wins: stage 300 divides by 100, 25, 10 and 3 but returns
			// currencies[4].
			float currentKills = (float)GetQuantity() + 1;

			if (currentKills % 100 == 0)
			{
				return currencies[4];
			}

			if (currentKills % 25 == 0)
			{
				return currencies[3];
			}

			if (currentKills % 10 == 0)
			{
				return currencies[2];
			}

			if (currentKills % 3 == 0)
			{
				return currencies[1];
			}

			return currencies[0];
		}

		public float GetCurrentRewardAmount()
		{
			// Uses the same tier order as GetCurrentReward, and within a tier the amount steps up
			// with the stage. Examples: stage 30 falls in the 10 branch and gives 1; stage 150
			// falls in the 25 branch, is below 250 and gives 1; stage 31 falls in the default
			// branch, is at least 25 and gives 2.
			float currentKills = (float)GetQuantity() + 1;
			float rewardAmount = 0;

			if (currentKills % 100 == 0)
			{
				if (currentKills >= 1000)
				{
					rewardAmount = 2;
				}
				else
				{
					rewardAmount = 1;
				}
			}
			else if (currentKills % 25 == 0)
			{
				if (currentKills >= 1000)
				{
					rewardAmount = 5;
				}
				else if (currentKills >= 500)
				{
					rewardAmount = 3;
				}
				else if (currentKills >= 250)
				{
					rewardAmount = 2;
				}
				else
				{
					rewardAmount = 1;
				}
			}
			else if (currentKills % 10 == 0)
			{
				if (currentKills >= 500)
				{
					rewardAmount = 10;
				}
				else if (currentKills >= 400)
				{
					rewardAmount = 8;
				}
				else if (currentKills >= 300)
				{
					rewardAmount = 5;
				}
				else if (currentKills >= 200)
				{
					rewardAmount = 3;
				}
				else if (currentKills >= 100)
				{
					rewardAmount = 2;
				}
				else
				{
					rewardAmount = 1;
				}
			}
			else if (currentKills % 3 == 0)
			{
				if (currentKills >= 500)
				{
					rewardAmount = 15;
				}
				else if (currentKills >= 400)
				{
					rewardAmount = 10;
				}
				else if (currentKills >= 300)
				{
					rewardAmount = 8;
				}
				else if (currentKills >= 200)
				{
					rewardAmount = 5;
				}
				else if (currentKills >= 100)
				{
					rewardAmount = 3;
				}
				else if (currentKills >= 50)
				{
					rewardAmount = 2;
				}
				else
				{
					rewardAmount = 1;
				}
			}
			else
			{
				if (currentKills >= 500)
				{
					rewardAmount = 20;
				}
				else if (currentKills >= 400)
				{
					rewardAmount = 15;
				}
				else if (currentKills >= 300)
				{
					rewardAmount = 10;
				}
				else if (currentKills >= 200)
				{
					rewardAmount = 8;
				}
				else if (currentKills >= 100)
				{
					rewardAmount = 5;
				}
				else if (currentKills >= 50)
				{
					rewardAmount = 3;
				}
				else if (currentKills >= 25)
				{
					rewardAmount = 2;
				}
				else
				{
					rewardAmount = 1;
				}
			}

			return rewardAmount;
		}

		public void AwardDeathCurrency(bool offline)
		{
			// If no currency matches the ID, nothing is awarded.
			Currency currency = GetCurrencyManager().FindCurrencyByID(GetCurrentReward());

			if (currency != null)
			{
				currency.IncreaseQuantity(GetCurrentRewardAmount());

				if (offline)
				{
					currency.IncreaseOfflineAmount(GetCurrentRewardAmount());
				}
				else
				{
					GetCombatManager().PlayOverheadMessage(currency.GetEntityIcon(), GetCurrentRewardAmount(), 1);
				}
			}
		}

		public double GetChampionHealthBoost()
		{
			double healthAmount = 1;

			// The bonus adds to 1, so a bonus of 0.5 makes health 1.5 times the base.
			healthAmount += GetBonusManager().GetBonusAmount(BonusID.BonusChampionsHealth);

			return healthAmount;
		}
	}
