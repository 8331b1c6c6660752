/*
 * Each test plays the game through the Play helpers, checking the texts the screen shows and the
 * values saved in PlayerPrefs. Tower builds the common starting point: a new game played up to a
 * built Orc Pit, then Restart writes chosen pref values and relaunches on the same prefs, so a
 * test reaches its state without grinding. The order matters: WithOrcPit runs first, because
 * Restart keeps whatever prefs it left. Every test ends by requiring Engine.exceptionCount to be
 * zero, so a nonzero count fails the test even when all other checks passed.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// A tower played from a new game the way a person does, then saved values to skip grinding.
/// </summary>
public static class Tower
{
    /// <summary>
    /// A new game played through its cutscene and first tutorials up to a built Orc Pit.
    /// </summary>
    public static void WithOrcPit()
    {
        // NewGame deletes all prefs first, so values saved by an earlier test do not carry over
        // into this one.
        Play.NewGame();
        // Fifteen seconds of game time let the opening cutscene run out before the first
        // tutorial's Next buttons are tapped.
        Play.Wait(15);
        Play.Tap("Next");
        Play.Tap("Next");
        Play.Tap("Top");
        Play.Tap("Next");
        Play.Tap("Next");
        // Play.Tap asserts that the reply starts with "tapped", so a tutorial step that no longer
        // shows this button fails the setup here rather than in a later check.
        Play.Tap("Panel0/Build");
        Play.Tap("Confirm");
    }

    /// <summary>
    /// The next launch on the same prefs, after the test's own saved values.
    /// </summary>
    public static void Restart(params string[] keysAndValues)
    {
        // Arguments come as key, value pairs, so the array must have an even length: ("A", "1",
        // "B", "2") saves A as "1" and B as "2". With an odd count, keysAndValues[i + 1] runs past
        // the end and throws.
        for (int i = 0; i < keysAndValues.Length; i += 2)
        {
            PlayerPrefs.SetString(keysAndValues[i], keysAndValues[i + 1]);
        }
        // The prefs are written before Start, so the relaunched scene loads them on its first
        // frame.
        Play.Start();
        Play.Wait(2);
    }

    /// <summary>
    /// Builds the floor of the build panel named, then lets its cutscene and tutorial run out.
    /// </summary>
    public static void Build(string panel)
    {
        // "Top" moves to the top floor, where the build panels are listed.
        Play.Tap("Top");
        Play.Tap(panel + "/Build");
        Play.Tap("Confirm");
        Play.Wait(15);
        Play.SkipTutorial();
    }

    /// <summary>
    /// Opens the combat floor for the first time and lets its cutscene and tutorial run out.
    /// </summary>
    public static void ToCombat()
    {
        Play.Tap("Combat");
        Play.Wait(15);
        // SkipTutorial taps Next at most five times and stops at the first refused tap. The second
        // call, a second later, skips a tutorial that shows up only after the first one has ended.
        Play.SkipTutorial();
        Play.Wait(1);
        Play.SkipTutorial();
    }

    /// <summary>
    /// The manager is read from GameManager.gameManager on every access, so after a restart this
    /// returns whatever that static field then holds.
    /// </summary>
    public static CombatManager Combat
    {
        get { return GameManager.gameManager.combatManager; }
    }
}

public class CombatTests
{
    [Fact]
    public void CreaturesFromTheOrcPitFightThePinataAndDieForDarkEnergy()
    {
        Tower.WithOrcPit();
        Play.Wait(5);
        // With the pit built and five seconds run, exactly one creature is alive before combat is
        // opened.
        Assert.Single(Tower.Combat.allLivingCreatures);
        Tower.ToCombat();
        Play.Wait(60);

        Assert.NotEmpty(Tower.Combat.allGroundCreatures);
        Assert.True(Tower.Combat.GetFirstCreature().IsInCombat());
        Assert.True(Play.Saved("EntityPinataQuantity") >= 2);
        // The stage label is one more than the saved pinata count: a saved 2 must show as "Stage
        // 3".
        Assert.Equal("Stage " + (Play.Saved("EntityPinataQuantity") + 1), Play.Shown("Stage/Level"));
        Assert.True(Play.Saved("CurrencySaveGemsQuantity") >= 2);
        Assert.True(Play.Saved("CurrencySaveDarkEnergyQuantity") >= 2);
        Assert.True(Play.Saved("CurrencySaveCreatureDrop1AQuantity") >= 1);
        // Because both sides are doubles, this holds only when dark energy is exactly twice the
        // dead-creature count. For example, 3 deaths need 6 dark energy, and 6 / 2 == 3.
        Assert.Equal(Play.Saved("CurrencySaveDarkEnergyQuantity") / 2, Play.Saved("AchievementAchievementCreaturesDeadProgress"));

        // A hit of exactly the health left kills.
        CreatureEntity first = Tower.Combat.GetFirstCreature();
        // This damage equals the creature's remaining health, with nothing to spare.
        first.TakeDamage(first.GetHealth());
        Assert.True(first.IsDead());
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void UpgradingACreatureSpendsItsDropsAndRaisesItsLevelToTheMax()
    {
        Tower.WithOrcPit();
        Tower.Restart("CurrencySaveCreatureDrop1AQuantity", "11");
        Play.Tap("Up");
        Play.Tap("UpgradeCreature");
        Assert.Equal("Level 1", Play.Shown("UpgradeUnitPanel(Clone)/levelText"));
        // The damage of 20 at level 1 is the same base that the Fury check later multiplies by
        // 1.2.
        Assert.Equal("20 >> 30", Play.Shown("damageText"));
        Play.Tap("Confirm");
        Play.Tap("UpgradeCreature");
        Assert.Equal("Level 2", Play.Shown("UpgradeUnitPanel(Clone)/levelText"));
        Play.Tap("Confirm");
        Assert.Equal(2, Play.Saved("CreatureSaveCreature1AQuantity"));
        Assert.Equal(0, Play.Saved("CurrencySaveCreatureDrop1AQuantity"));

        // At the top level a confirmed upgrade spends nothing and the level stays.
        Tower.Restart("CurrencySaveCreatureDrop1AQuantity", "8");
        Play.Tap("Up");
        Play.Tap("UpgradeCreature");
        Play.Tap("Confirm");
        Assert.Equal(2, Play.Saved("CreatureSaveCreature1AQuantity"));
        Assert.Equal(8, Play.Saved("CurrencySaveCreatureDrop1AQuantity"));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void DarkPunchFromTheCombatFloorHitsThePinataAndCoolsDown()
    {
        Tower.WithOrcPit();
        // A pinata core health of 100000 keeps the pinata alive through two punches, so its health
        // can be compared before and after each one.
        Tower.Restart("CurrencySaveDarkEnergyQuantity", "100", "PinataCoreHealth", "100000");
        Play.Tap("Up");
        Play.Tap("Panel1/Select");
        Tower.Build("Panel3");
        // Building Panel3 costs 20 dark energy, taking the 100 given to 80.
        Assert.Equal(80, Play.Saved("CurrencySaveDarkEnergyQuantity"));
        Tower.ToCombat();

        double health = Tower.Combat.combatPinata.GetHealth();
        double damage = Tower.Combat.activeSpells[0].GetSpellDamage(0);
        // GetSpellDamage(0) gives the base punch damage, about 267. The cannon test reuses this as
        // 267.03.
        Assert.Equal(267, Math.Round(damage));
        Play.Tap("Spell1");
        Assert.Equal("3s", Play.Shown("Spell1/Cooldown/amountText"));
        // Program.Tap is called directly here, because Play.Tap would assert that the tap
        // succeeded.
        Assert.EndsWith("can't be pressed", Program.Tap("Spell1"));
        Play.Wait(1);
        // The hit has landed within a second of the tap. The comparison uses three decimal places
        // because the damage is not a whole number.
        Assert.Equal(health - damage, Tower.Combat.combatPinata.GetHealth(), 3);
        Assert.Equal("2s", Play.Shown("Spell1/Cooldown/amountText"));
        // Spell2 is not unlocked, so it has neither a cooldown text nor a button on screen.
        Assert.Null(Play.Shown("Spell2/Cooldown/amountText"));
        Assert.DoesNotContain("Spell2", Play.Screen());

        // One second plus these two makes three, so the cooldown shown as "3s" has run out and the
        // spell can be cast again.
        Play.Wait(2);
        Assert.Null(Play.Shown("Spell1/Cooldown/amountText"));
        Play.Tap("Spell1");
        Play.Wait(1);
        Assert.Equal(health - 2 * damage, Tower.Combat.combatPinata.GetHealth(), 3);
        Assert.Equal(2, Play.Saved("AchievementAchievementSpellCasterProgress"));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void FearStopsTheChampionsAndFuryStrengthensTheCreaturesAlive()
    {
        Tower.WithOrcPit();
        // The unlock flags are set before Restart so that the relaunched game loads them.
        PlayerPrefs.SetInt("BonuSaveSpell2Unlocked", 1);
        PlayerPrefs.SetInt("BonuSaveSpell3Unlocked", 1);
        Tower.Restart("PinataCoreHealth", "100000");
        Tower.ToCombat();
        Play.Wait(20);
        CreatureEntity first = Tower.Combat.GetFirstCreature();
        Assert.True(first.IsInCombat());

        Play.Tap("Spell2");
        // Right after the tap, Fear has not yet taken hold. It does by 0.6 seconds later.
        Assert.False(Tower.Combat.CanChampionsNotAttack());
        Play.Wait(0.6);
        Assert.True(Tower.Combat.CanChampionsNotAttack());
        double health = first.GetHealth();
        Play.Wait(2);
        // While the champions cannot attack, the creature in front loses no health.
        Assert.Equal(health, first.GetHealth());
        Play.Wait(1);
        // About 3.6 seconds after the tap, the Fear effect has ended.
        Assert.False(Tower.Combat.CanChampionsNotAttack());

        Play.Tap("Spell3");
        Play.Wait(0.6);
        // Fury raises the base damage of 20 to 20 × 1.2 = 24.
        Assert.Equal(20 * 1.2, first.GetDamage(), 3);
        Assert.EndsWith("s", Play.Shown("Spell3/Cooldown/amountText"));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void AutoCastFiresDarkPunchAgainOnceItsCooldownIsOver()
    {
        Tower.WithOrcPit();
        PlayerPrefs.SetInt("BonuSaveSpell1Unlocked", 1);
        // No tap happens after the relaunch, so every cast counted below comes from the auto-cast
        // research alone.
        Tower.Restart("BonuSaveResearchAutoCastDarkPunchQuantity", "1");
        Play.Wait(9);
        // Four casts counted in nine seconds means the punch fired again each time its cooldown of
        // about three seconds ran out.
        Assert.Equal(4, Play.Saved("AchievementAchievementSpellCasterProgress"));
        Assert.True(Play.Saved("CurrencySaveSpell1TimeQuantity") <= 2.5);
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void ChargedCannonsShellThePinataAndTheTeslaGivesElectricity()
    {
        Tower.WithOrcPit();
        // Two hundred dark energy pays for building Panel5 twice.
        Tower.Restart("CurrencySaveDarkEnergyQuantity", "200", "PinataCoreHealth", "100000");
        Play.Tap("Up");
        Play.Tap("Panel1/Select");
        Tower.Build("Panel5");
        Assert.Equal("Empty", Play.Shown("Charge/barText"));
        Assert.Equal("Gives electricity", Play.Shown("Panel0/Electricity"));
        for (int i = 0; i < 7; i++)
        {
            // Seven taps take the charge bar from Empty to 30/30.
            Play.Tap("Tap");
        }
        Assert.Equal("30/30", Play.Shown("Charge/barText"));
        double health = Tower.Combat.combatPinata.GetHealth();
        Play.Wait(10);
        // Ten seconds of firing use 3 charges, taking the bar from 30 to 27.
        Assert.Equal("27/30", Play.Shown("Charge/barText"));
        Assert.Equal("3", Play.Shown("TopButtons/Panel/Electricity/amountText"));
        // Each shell does 0.2 × 267.03 ≈ 53.4, so three shells take about 160.2. The comparison
        // uses one decimal place.
        Assert.Equal(health - 3 * 0.2 * 267.03, Tower.Combat.combatPinata.GetHealth(), 1);

        Tower.Build("Panel5");
        // The second cannon of the same kind gives nothing, so only the first adds electricity.
        Assert.Equal("Gives nothing", Play.Shown("Panel0/Nothing"));
        for (int i = 0; i < 6; i++)
        {
            Play.Tap("Tap");
        }
        health = Tower.Combat.combatPinata.GetHealth();
        double electricity = Play.Saved("CurrencySaveElectricityQuantity");
        Play.Wait(10);
        Assert.Equal("27/30", Play.Shown("Charge/barText"));
        // With both cannons, ten seconds take 3 × 0.2 × 267.03 + 3 × 0.5 × 267.03 ≈ 160.2 + 400.5
        // = 560.7.
        Assert.Equal(health - 3 * 0.2 * 267.03 - 3 * 0.5 * 267.03, Tower.Combat.combatPinata.GetHealth(), 1);
        // Only the first cannon's three shots add electricity: +3.
        Assert.Equal(electricity + 3, Play.Saved("CurrencySaveElectricityQuantity"));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void APinataKilledAtStage25GivesSoulsAndTheNextStageStartsAtFullHealth()
    {
        Tower.WithOrcPit();
        // A saved count of 24 and a core health of 1 make the pinata of stage 25 die at the first
        // hit.
        Tower.Restart("EntityPinataQuantity", "24", "PinataCoreHealth", "1");
        Tower.ToCombat();
        Play.Wait(20);
        PinataEntity pinata = Tower.Combat.combatPinata;
        Assert.Equal(25, Play.Saved("EntityPinataQuantity"));
        Assert.Equal(1, Play.Saved("CurrencySaveSoulsQuantity"));
        Assert.Equal(26, Play.Saved("AchievementAchievementChampionLevelsProgress"));
        Assert.Equal("Stage 26", Play.Shown("Stage/Level"));
        Assert.Equal("2", Play.Shown("Stage/Reward"));
        Assert.Equal(CurrencyID.Gems, pinata.GetCurrentReward());
        Assert.True(pinata.GetMaxHealth() > 24000);
        // The new pinata's full health is saved back as PinataCoreHealth, so a relaunch would
        // resume stage 26 at full health.
        Assert.Equal(pinata.GetHealth(), Play.Saved("PinataCoreHealth"));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void TheOrcPitStopsSpawningWhileCombatIsFull()
    {
        Tower.WithOrcPit();
        // A core health of ten million keeps the pinata alive for the 200 seconds sampled below,
        // so combat is not cleared.
        Tower.Restart("CreatureSaveCreature1AQuantity", "2", "PinataCoreHealth", "10000000");
        int most = 0;
        for (int i = 0; i < 200; i++)
        {
            Play.Wait(1);
            most = Math.Max(most, Tower.Combat.allLivingCreatures.Count);
        }
        // The highest count seen, sampled once a second, must equal the cap. Combat therefore
        // reaches it and never goes over it.
        Assert.Equal(Tower.Combat.maxNumberOfCreatures, most);
        Assert.True(Tower.Combat.IsCombatFull());
        Assert.Equal(0, Engine.exceptionCount);
    }
}
