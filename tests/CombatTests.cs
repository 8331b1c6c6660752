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
        Play.NewGame();
        Play.Wait(15);
        Play.Tap("Next");
        Play.Tap("Next");
        Play.Tap("Top");
        Play.Tap("Next");
        Play.Tap("Next");
        Play.Tap("Panel0/Build");
        Play.Tap("Confirm");
    }

    /// <summary>
    /// The next launch on the same prefs, after the test's own saved values.
    /// </summary>
    public static void Restart(params string[] keysAndValues)
    {
        for (int i = 0; i < keysAndValues.Length; i += 2)
        {
            PlayerPrefs.SetString(keysAndValues[i], keysAndValues[i + 1]);
        }
        Play.Start();
        Play.Wait(2);
    }

    /// <summary>
    /// Builds the floor of the build panel named, then lets its cutscene and tutorial run out.
    /// </summary>
    public static void Build(string panel)
    {
        Play.Tap("Top");
        Play.Tap(panel + "/Build");
        Play.Tap("Confirm");
        Play.Wait(15);
        SkipTutorial();
    }

    public static void SkipTutorial()
    {
        for (int i = 0; i < 5 && Program.Tap("Next").StartsWith("tapped"); i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// Opens the combat floor for the first time and lets its cutscene and tutorial run out.
    /// </summary>
    public static void ToCombat()
    {
        Play.Tap("Combat");
        Play.Wait(15);
        SkipTutorial();
        Play.Wait(1);
        SkipTutorial();
    }

    /// <summary>
    /// The text the screen shows for the object whose path ends with the given parts.
    /// </summary>
    public static string Shown(string pathEnd)
    {
        foreach (string line in Play.Screen().Split('\n'))
        {
            int colon = line.IndexOf(": ");
            if (colon > 0 && line.Substring(0, colon).EndsWith("/" + pathEnd))
            {
                return line.Substring(colon + 2).TrimEnd('\r');
            }
        }
        return null;
    }

    public static double Saved(string key)
    {
        string value = PlayerPrefs.GetString(key);
        return value.Length == 0 ? 0 : Convert.ToDouble(value);
    }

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
        Assert.Single(Tower.Combat.allLivingCreatures);
        Tower.ToCombat();
        Play.Wait(60);

        Assert.NotEmpty(Tower.Combat.allGroundCreatures);
        Assert.True(Tower.Combat.GetFirstCreature().IsInCombat());
        Assert.True(Tower.Saved("EntityPinataQuantity") >= 2);
        Assert.Equal("Stage " + (Tower.Saved("EntityPinataQuantity") + 1), Tower.Shown("Stage/Level"));
        Assert.True(Tower.Saved("CurrencySaveGemsQuantity") >= 2);
        Assert.True(Tower.Saved("CurrencySaveDarkEnergyQuantity") >= 2);
        Assert.True(Tower.Saved("CurrencySaveCreatureDrop1AQuantity") >= 1);
        Assert.Equal(Tower.Saved("CurrencySaveDarkEnergyQuantity") / 2, Tower.Saved("AchievementAchievementCreaturesDeadProgress"));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void UpgradingACreatureSpendsItsDropsAndRaisesItsLevelToTheMax()
    {
        Tower.WithOrcPit();
        Tower.Restart("CurrencySaveCreatureDrop1AQuantity", "11");
        Play.Tap("Up");
        Play.Tap("UpgradeCreature");
        Assert.Equal("Level 1", Tower.Shown("UpgradeUnitPanel(Clone)/levelText"));
        Assert.Equal("20 >> 30", Tower.Shown("damageText"));
        Play.Tap("Confirm");
        Play.Tap("UpgradeCreature");
        Assert.Equal("Level 2", Tower.Shown("UpgradeUnitPanel(Clone)/levelText"));
        Play.Tap("Confirm");
        Assert.Equal(2, Tower.Saved("CreatureSaveCreature1AQuantity"));
        Assert.Equal(0, Tower.Saved("CurrencySaveCreatureDrop1AQuantity"));

        // At the top level a confirmed upgrade spends nothing and the level stays.
        Tower.Restart("CurrencySaveCreatureDrop1AQuantity", "8");
        Play.Tap("Up");
        Play.Tap("UpgradeCreature");
        Play.Tap("Confirm");
        Assert.Equal(2, Tower.Saved("CreatureSaveCreature1AQuantity"));
        Assert.Equal(8, Tower.Saved("CurrencySaveCreatureDrop1AQuantity"));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void DarkPunchFromTheCombatFloorHitsThePinataAndCoolsDown()
    {
        Tower.WithOrcPit();
        Tower.Restart("CurrencySaveDarkEnergyQuantity", "100", "PinataCoreHealth", "100000");
        Play.Tap("Up");
        Play.Tap("Panel1/Select");
        Tower.Build("Panel3");
        Assert.Equal(80, Tower.Saved("CurrencySaveDarkEnergyQuantity"));
        Tower.ToCombat();

        double health = Tower.Combat.combatPinata.GetHealth();
        double damage = Tower.Combat.activeSpells[0].GetSpellDamage(0);
        Assert.Equal(267, Math.Round(damage));
        Play.Tap("Spell1");
        Assert.Equal("3s", Tower.Shown("Spell1/Cooldown/amountText"));
        Assert.EndsWith("can't be pressed", Program.Tap("Spell1"));
        Play.Wait(1);
        Assert.Equal(health - damage, Tower.Combat.combatPinata.GetHealth(), 3);
        Assert.Equal("2s", Tower.Shown("Spell1/Cooldown/amountText"));
        Assert.Null(Tower.Shown("Spell2/Cooldown/amountText"));
        Assert.DoesNotContain("Spell2", Play.Screen());

        Play.Wait(2);
        Assert.Null(Tower.Shown("Spell1/Cooldown/amountText"));
        Play.Tap("Spell1");
        Play.Wait(1);
        Assert.Equal(health - 2 * damage, Tower.Combat.combatPinata.GetHealth(), 3);
        Assert.Equal(2, Tower.Saved("AchievementAchievementSpellCasterProgress"));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void FearStopsTheChampionsAndFuryStrengthensTheCreaturesAlive()
    {
        Tower.WithOrcPit();
        PlayerPrefs.SetInt("BonuSaveSpell2Unlocked", 1);
        PlayerPrefs.SetInt("BonuSaveSpell3Unlocked", 1);
        Tower.Restart("PinataCoreHealth", "100000");
        Tower.ToCombat();
        Play.Wait(20);
        CreatureEntity first = Tower.Combat.GetFirstCreature();
        Assert.True(first.IsInCombat());

        Play.Tap("Spell2");
        Assert.False(Tower.Combat.CanChampionsNotAttack());
        Play.Wait(0.6);
        Assert.True(Tower.Combat.CanChampionsNotAttack());
        double health = first.GetHealth();
        Play.Wait(2);
        Assert.Equal(health, first.GetHealth());
        Play.Wait(1);
        Assert.False(Tower.Combat.CanChampionsNotAttack());

        Play.Tap("Spell3");
        Play.Wait(0.6);
        Assert.Equal(20 * 1.2, first.GetDamage(), 3);
        Assert.EndsWith("s", Tower.Shown("Spell3/Cooldown/amountText"));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void AutoCastFiresDarkPunchAgainOnceItsCooldownIsOver()
    {
        Tower.WithOrcPit();
        PlayerPrefs.SetInt("BonuSaveSpell1Unlocked", 1);
        Tower.Restart("BonuSaveResearchAutoCastDarkPunchQuantity", "1");
        Play.Wait(9);
        Assert.Equal(4, Tower.Saved("AchievementAchievementSpellCasterProgress"));
        Assert.True(Tower.Saved("CurrencySaveSpell1TimeQuantity") <= 2.5);
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void ChargedCannonsShellThePinataAndTheTeslaGivesElectricity()
    {
        Tower.WithOrcPit();
        Tower.Restart("CurrencySaveDarkEnergyQuantity", "200", "PinataCoreHealth", "100000");
        Play.Tap("Up");
        Play.Tap("Panel1/Select");
        Tower.Build("Panel5");
        Assert.Equal("Empty", Tower.Shown("Charge/barText"));
        Assert.Equal("Gives electricity", Tower.Shown("Panel0/Electricity"));
        for (int i = 0; i < 7; i++)
        {
            Play.Tap("Tap");
        }
        Assert.Equal("30/30", Tower.Shown("Charge/barText"));
        double health = Tower.Combat.combatPinata.GetHealth();
        Play.Wait(10);
        Assert.Equal("27/30", Tower.Shown("Charge/barText"));
        Assert.Equal("3", Tower.Shown("TopButtons/Panel/Electricity/amountText"));
        Assert.Equal(health - 3 * 0.2 * 267.03, Tower.Combat.combatPinata.GetHealth(), 1);

        Tower.Build("Panel5");
        Assert.Equal("Gives nothing", Tower.Shown("Panel0/Nothing"));
        for (int i = 0; i < 6; i++)
        {
            Play.Tap("Tap");
        }
        health = Tower.Combat.combatPinata.GetHealth();
        double electricity = Tower.Saved("CurrencySaveElectricityQuantity");
        Play.Wait(10);
        Assert.Equal("27/30", Tower.Shown("Charge/barText"));
        Assert.Equal(health - 3 * 0.2 * 267.03 - 3 * 0.5 * 267.03, Tower.Combat.combatPinata.GetHealth(), 1);
        Assert.Equal(electricity + 3, Tower.Saved("CurrencySaveElectricityQuantity"));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void APinataKilledAtStage25GivesSoulsAndTheNextStageStartsAtFullHealth()
    {
        Tower.WithOrcPit();
        Tower.Restart("EntityPinataQuantity", "24", "PinataCoreHealth", "1");
        Tower.ToCombat();
        Play.Wait(20);
        PinataEntity pinata = Tower.Combat.combatPinata;
        Assert.Equal(25, Tower.Saved("EntityPinataQuantity"));
        Assert.Equal(1, Tower.Saved("CurrencySaveSoulsQuantity"));
        Assert.Equal(26, Tower.Saved("AchievementAchievementChampionLevelsProgress"));
        Assert.Equal("Stage 26", Tower.Shown("Stage/Level"));
        Assert.Equal("2", Tower.Shown("Stage/Reward"));
        Assert.Equal(CurrencyID.Gems, pinata.GetCurrentReward());
        Assert.True(pinata.GetMaxHealth() > 24000);
        Assert.Equal(pinata.GetHealth(), Tower.Saved("PinataCoreHealth"));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void TheOrcPitStopsSpawningWhileCombatIsFull()
    {
        Tower.WithOrcPit();
        Tower.Restart("CreatureSaveCreature1AQuantity", "2", "PinataCoreHealth", "10000000");
        int most = 0;
        for (int i = 0; i < 200; i++)
        {
            Play.Wait(1);
            most = Math.Max(most, Tower.Combat.allLivingCreatures.Count);
        }
        Assert.Equal(Tower.Combat.maxNumberOfCreatures, most);
        Assert.True(Tower.Combat.IsCombatFull());
        Assert.Equal(0, Engine.exceptionCount);
    }
}
