/*
 * Drives a combat spell: its level text, damage, casting sequence and after-effects. FireSpell
 * places the spell on a champion and restarts FireSpellIEnumerator. That coroutine triggers the
 * Fire animations, adds coolDown to the linked currency, waits timeTillDamage, damages the
 * champion and starts the spell's effect. Damage is base spell damage times the level's
 * bonusAmount times a boost from bonuses. With the auto-cast bonus, Spell1 casts again after each
 * cast.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

	public class SpellEntity : ResearchBonusEntity
	{
		public float timeTillDamage;
		public Animator[] animators;
		/// <summary>
		/// Currency used as this spell's cooldown counter: each cast adds coolDown,
		/// AttemptAutoPunch fires only at zero or less, and the Spell2 loop stops when it reaches
		/// zero.
		/// </summary>
		public CurrencyID currencyID;
		public float coolDown;

		/// <summary>
		/// Effect values indexed by level like bonusAmount: a chance for Spell1, seconds for Spell2
		/// and a damage fraction for Spell3.
		/// </summary>
		public float[] bonusAmount2;
		Currency cachedCurrency;

		/// <summary>
		/// Index of the champion hit by a non-Spell2/3 cast; it is also passed, plus 2, to the
		/// overhead message.
		/// </summary>
		int targettingChampion;
        public float spellEffectTime;

        public override string GetEntityDesc()
		{
			// At max level there is no next level, so the current level's text is shown.
			if (IsQuantityMax())
			{
				return GetSecondaryText();
			}

			return GetSpellString((int)GetQuantity() + 1);
		}

		public override string GetSecondaryText()
		{
			return GetSpellString((int)GetQuantity());
		}

		/// <summary>
		/// Any ID besides Spell1 to Spell3 gives an empty string.
		/// </summary>
		string GetSpellString(int level)
		{
			string description = string.Empty;

			switch(entityID)
			{
				case EntityID.Spell1:
				{
					description = "Damage, " + ConvertToNiceNumber(GetSpellDamage(level)) + ". Effect, " + ConvertToNiceNumber(bonusAmount2[level] * 100) + "% chance of gaining a random resource.";
					break;
				}
				case EntityID.Spell2:
				{
					description = "Damage, " + ConvertToNiceNumber(GetSpellDamage(level)) + ". Effect, stops champions attacking for " + ConvertToTime(bonusAmount2[level], true) + ".";
					break;
				}
				case EntityID.Spell3:
				{
					description = "Damage, " + ConvertToNiceNumber(GetSpellDamage(level)) + ". Effect, all creatures do +" + ConvertToNiceNumber(bonusAmount2[level] * 100) + "% damage until death.";
					break;
				}
			}

			return description;
		}

		public double GetSpellDamage(int level)
		{
			// Example: a base of 300, bonusAmount 2 and a boost of 1.25 give 750.
			return GetCombatManager().GetBaseSpellDamage() * bonusAmount[level] * GetSpellDamageBoost();
		}

		public override void Initialize()
		{
			base.Initialize();

			// Cached only here, and AttemptAutoPunch and the Spell2 loop read it, so Initialize
			// must run before they do.
			cachedCurrency = GetCurrencyManager().FindCurrencyByID(currencyID);

			AttemptAutoPunch();
		}

		public void AttemptAutoPunch()
		{
			if(entityID == EntityID.Spell1)
			{
				if(GetBonusManager().GetBonusAmount(BonusID.BonusAutoCastDarkPunch) > 0)
				{
					// Casts only when the cooldown currency is at zero or less.
					if(cachedCurrency.GetQuantity() <= 0)
					{
						FireSpell();
					}
				}
			}
		}

        public void FireSpell()
        {
			if(entityID == EntityID.Spell2 || entityID == EntityID.Spell3)
			{
				// Spell2 and Spell3 always use the first champion. Other spells pick index 0 or 1,
				// because integer Random.Range excludes its upper bound, so two active champions
				// are needed.
				transform.position = GetCombatManager().allActiveChampions[0].transform.position;
			}
			else
			{
				targettingChampion = UnityEngine.Random.Range(0, 2);
				transform.position = GetCombatManager().allActiveChampions[targettingChampion].transform.position;
			}

			if(entityID == EntityID.Spell1)
			{
				GetAchievementManager().IncreaseAchievementValue(EntityID.AchievementSpellCaster, 1);
			}

			// Cancels any pending damage step, auto-cast wait or Spell2 loop on this object before
			// the new cast starts.
			StopAllCoroutines();
			StartCoroutine(FireSpellIEnumerator());
        }

		void PlayAnimatorTriggers(string triggerName)
		{
			for (int x = 0; x < animators.Length; x++)
			{
				animators[x].SetTrigger(triggerName);
			}
		}

        IEnumerator FireSpellIEnumerator()
		{
			PlayAnimatorTriggers("Fire");

			// The level is read before the wait, so an upgrade during the delay does not change
			// this cast.
			int level = (int)GetQuantity();

			if (cachedCurrency != null)
			{
				// The cooldown is added when the cast starts, before the damage lands.
				cachedCurrency.IncreaseQuantity(coolDown);
			}

			yield return new WaitForSeconds(timeTillDamage);

			GetCombatManager().GetCombatPinata().TakeDamage(GetSpellDamage(level));

			if (entityID == EntityID.Spell3)
            {
                StartSpell3Effect(level);
            }
            else if (entityID == EntityID.Spell2)
            {
                StartSpell2Effect(level);
            }
            else if (entityID == EntityID.Spell1)
            {
                StartSpell1Effect(level);
            }
			else if(entityID == EntityID.SpellTesla)
			{
				StartSpellTeslaEffect();
			}

			// With auto-cast, Dark Punch waits 5 seconds less the cooldown before casting again; a
			// cooldown of 3 waits 2 seconds.
			if (entityID == EntityID.Spell1 && GetBonusManager().GetBonusAmount(BonusID.BonusAutoCastDarkPunch) > 0)
			{
				yield return new WaitForSeconds(5 - coolDown);

				GetCombatManager().FireSpell(0);
			}
		}

        void StartSpell3Effect(int level)
        {
			GetCombatManager().SetFuryDamageModifier(bonusAmount2[level]);
        }

        void StartSpell2Effect(int level)
        {			
            // The local timer runs 0.5 s shorter than the no-attack period given to the combat
            // manager; with a value of 3, the End trigger comes after about 2.5 s.
            spellEffectTime = bonusAmount2[level];
            GetCombatManager().StartChampionNoAttackPeriod(spellEffectTime);
            spellEffectTime -= 0.5f;

            StartCoroutine(Spell2IEnumerator());
        }

        void StartSpell1Effect(int level)
        {
			// A float Range roll in 0 to 1 inclusive. With a chance of 0.2, a roll of 0.15 gains a
			// resource and a roll of 0.3 returns early.
			float chanceToGainCurrency = UnityEngine.Random.Range(0, 1f);

			if(chanceToGainCurrency > bonusAmount2[level])
			{
				return;
			}

           Currency currency = GetCurrencyManager().GetCurrencyForDarkPunch();

			if(currency != null)
			{
				currency.IncreaseQuantity(1);

				GetCombatManager().PlayOverheadMessage(currency.GetEntityIcon(), 1, targettingChampion + 2);
			}
        }

		void StartSpellTeslaEffect()
		{
			Currency currency = GetCurrencyManager().FindCurrencyByID(CurrencyID.Electricity);

			if (currency != null)
			{
				currency.IncreaseQuantity(1);

				GetCombatManager().PlayOverheadMessage(currency.GetEntityIcon(), 1, targettingChampion + 2);
			}
		}

		IEnumerator Spell2IEnumerator()
		{
			// Restarts itself once per frame and subtracts the frame time, until the time runs out
			// or the cooldown currency reaches zero; either way it ends with the End trigger.
			yield return new WaitForEndOfFrame();

			spellEffectTime -= Time.deltaTime;

			if (spellEffectTime <= 0)
			{
				StopSpell2();
			}
			else if (cachedCurrency.GetQuantity() <= 0)
			{
				StopSpell2();
			}
			else
			{
				StartCoroutine(Spell2IEnumerator());
			}
		}

		void StopSpell2()
		{
			PlayAnimatorTriggers("End");
		}

		public double GetSpellDamageBoost()
		{
			// Starts at 1 and adds the spell's own bonus and the all-spell bonus, so 0.2 and 0.1
			// give 1.3. Mortar, Tesla and any other ID stay at 1.
			double damageAmount = 1;

			switch(entityID)
			{
				case EntityID.Spell1:
				{
					damageAmount += GetBonusManager().GetBonusAmount(BonusID.BonusSpellEffect1);
					damageAmount += GetBonusManager().GetBonusAmount(BonusID.BonusAllSpellEffect);
					break;
				}
				case EntityID.Spell2:
				{
					damageAmount += GetBonusManager().GetBonusAmount(BonusID.BonusSpellEffect2);
					damageAmount += GetBonusManager().GetBonusAmount(BonusID.BonusAllSpellEffect);
					break;
				}
				case EntityID.Spell3:
				{
					damageAmount += GetBonusManager().GetBonusAmount(BonusID.BonusSpellEffect3);
					damageAmount += GetBonusManager().GetBonusAmount(BonusID.BonusAllSpellEffect);
					break;
				}
				case EntityID.SpellMortar:
				{
					break;
				}
				case EntityID.SpellTesla:
				{
					break;
				}
			}

			return damageAmount;
		}

		public override bool IsUnlocked()
		{
            if (GetSaveManager().GetSaveInt(GetSaveString() + "Unlocked") == 1)
            {
                return true;
            }

            return false;
		}

		public override void Unlock()
		{
            // The flag is written only if it is not already set.
            if (!IsUnlocked())
            {
                GetSaveManager().SetSaveInt(GetSaveString() + "Unlocked", 1);
            }
		}
	}
