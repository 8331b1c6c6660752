/*
 * Research and shop effects are played through the Main scene, starting from Tower.WithOrcPit and
 * Tower.Restart. The tests read spawn times straight from the live floor entities and compare them
 * with what the panels show and with the saved prefs. They cover the generator charge that drains
 * over time and while away, Library research on the mine, soul-shop chants on damage, speed
 * bonuses from several holders, and skins bought with gems.
 */
using System;
using UnityEngine;
using Xunit;

public class ResearchTests
{
    static FloorProducerEntity Floor(EntityID entityID)
    {
        // The found floor is cast to FloorProducerEntity, so a floor of any other type makes the
        // cast throw.
        return (FloorProducerEntity)GameManager.gameManager.towerManager.FindActiveFloorEntityByID(entityID);
    }

    [Fact]
    public void TappingTheGeneratorChargesItsResearchUpAndTheChargeDrainsItDown()
    {
        Tower.WithOrcPit();
        Tower.Restart("CurrencySaveDarkEnergyQuantity", "100");
        Tower.Build("Panel4");
        Assert.Equal("0/20", Play.Shown("Charge/barText"));
        // Four taps of 5 each fill the bar from 0/20 to 20/20.
        for (int i = 0; i < 4; i++)
        {
            Play.Tap("Tap");
        }
        Assert.Equal("20/20", Play.Shown("Charge/barText"));
        Assert.Equal("+0%", Play.Shown("Panel0/mainDesc"));
        // A tap on a full bar raises the research to level 1, and the bar switches to that level's
        // 60/100.
        Play.Tap("Tap");
        Assert.Equal("60/100", Play.Shown("Charge/barText"));
        Assert.Equal("+10%", Play.Shown("Panel0/mainDesc"));
        Assert.Equal(1, Play.Saved("BonuSaveResearchCreatureGeneratorQuantity"));
        // A +10% level gives a spawn time of 4 × 0.9 = 3.6. The float product is written the same
        // way so that the comparison is exact.
        Assert.Equal(4 * 0.9f, Floor(EntityID.FloorOrcsProducer1).GetSpawnTime());

        Play.Wait(30);
        // The charge drains one a second: 60 − 30 = 30.
        Assert.Equal("30/100", Play.Shown("Charge/barText"));
        Play.Wait(31);
        // After 61 seconds in all, the 60 charge is gone, the level drops back, and the refilled
        // 20 has lost one more: 19/20.
        Assert.Equal("19/20", Play.Shown("Charge/barText"));
        Assert.Equal("+0%", Play.Shown("Panel0/mainDesc"));
        Assert.Equal(4f, Floor(EntityID.FloorOrcsProducer1).GetSpawnTime());
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void AGeneratorLeftAloneComesBackEmptyAfterItsChargeRanOutAway()
    {
        Tower.WithOrcPit();
        Tower.Restart("CurrencySaveDarkEnergyQuantity", "100");
        Tower.Build("Panel4");
        for (int i = 0; i < 5; i++)
        {
            Play.Tap("Tap");
        }
        // 100 s away: 60 s drain the level away, the refill of 20 drains too.
        Tower.Restart("OfflineTime", DateTime.Now.AddSeconds(-100).ToBinary().ToString());
        Assert.Equal(0, Play.Saved("BonuSaveResearchCreatureGeneratorQuantity"));
        // PlayerPrefs.GetInt returns 0 for a key that was never set, so this also holds if the
        // progress key was removed.
        Assert.Equal(0, PlayerPrefs.GetInt("FloorSaveFloorCreatureGenerator1BonusProgress"));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void LibraryResearchSpeedsUpTheMineUntilItsTopLevel()
    {
        Tower.WithOrcPit();
        Tower.Restart("CurrencySaveDarkEnergyQuantity", "100", "CurrencySaveFloorDropMineAQuantity", "300");
        Tower.Build("Panel0");
        // The mine's base spawn time is 5 seconds before any research.
        Assert.Equal(5f, Floor(EntityID.FloorMine1).GetSpawnTime());
        Tower.Build("Panel1");
        Assert.Equal("Mine Speed", Play.Shown("Panel1/mainName"));
        Assert.Equal("Level 1", Play.Shown("Panel1/levelText"));
        double ore = Play.Saved("CurrencySaveFloorDropMineAQuantity");
        Play.Tap("Panel1/Research");
        Play.Tap("Confirm");
        Assert.Equal("Level 2", Play.Shown("Panel1/levelText"));
        Assert.Equal("Mine speed +50%", Play.Shown("Panel1/mainDesc"));
        Assert.Equal("Mine speed +25%", Play.Shown("Panel1/secondaryText"));
        // One research level costs 5 ore.
        Assert.Equal(ore - 5, Play.Saved("CurrencySaveFloorDropMineAQuantity"));
        // The current level gives +25%: 5 / 1.25 = 4. The main text already shows the next level's
        // +50%.
        Assert.Equal(4f, Floor(EntityID.FloorMine1).GetSpawnTime());

        Play.Tap("Panel1/Research");
        Play.Tap("Confirm");
        // At +50%, the spawn time is 5 / 1.5 ≈ 3.33.
        Assert.Equal(5f / 1.5f, Floor(EntityID.FloorMine1).GetSpawnTime());
        Assert.Equal("Maxed", Play.Shown("Panel1/Cost/freeText"));
        ore = Play.Saved("CurrencySaveFloorDropMineAQuantity");
        Play.Tap("Panel1/Research");
        Play.Tap("Confirm");
        Assert.Equal(2, Play.Saved("BonuSaveResearchMineProductionQuantity"));
        // At the top level, a confirmed research spends no ore and keeps the saved level at 2.
        Assert.Equal(ore, Play.Saved("CurrencySaveFloorDropMineAQuantity"));

        // Each Library level lists the next group; the third, Sorcery, strengthens Dark Punch.
        for (int level = 2; level <= 3; level++)
        {
            Play.Tap("Panel0/Upgrade");
            Play.Tap("Confirm");
            // The upgrade takes time, so the test waits up to 20 seconds for the new level text.
            Assert.True(Play.WaitFor("Panel0/levelText: Level " + level, 20));
        }
        Assert.Equal("Dark Punch Power", Play.Shown("Panel4/mainName"));
        double damage = Tower.Combat.activeSpells[0].GetSpellDamage(0);
        Play.Tap("Panel4/Research");
        Play.Tap("Confirm");
        // Sorcery research multiplies the punch damage by 1.25.
        Assert.Equal(damage * 1.25, Tower.Combat.activeSpells[0].GetSpellDamage(0), 3);

        Play.Tap("Down");
        Assert.EndsWith("/3", Play.Shown("Panel1/Progress/barText"));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void AChantLearnedInTheSoulShopRaisesCreatureDamage()
    {
        Tower.WithOrcPit();
        Tower.Restart("CurrencySaveSoulsQuantity", "50", "CurrencySavePrestigeQuantity", "1");
        Play.SkipTutorial();
        Play.Tap("OpenSoulShop");
        Assert.Equal("All damage +10%", Play.Shown("Chant1/Learn/mainDesc"));
        Play.Tap("Chant1/Learn/Learn");
        Play.Tap("Confirm");
        // The first chant level costs 5 souls: 50 − 5 = 45.
        Assert.Equal(45, Play.Saved("CurrencySaveSoulsQuantity"));
        Assert.Equal("5", Play.Shown("Chant1/secondaryText"));
        Assert.Equal("All damage +20%", Play.Shown("Chant1/Learn/mainDesc"));
        Assert.Equal("2", Play.Shown("Chant1/Learn/levelText"));

        Play.Tap("Back");
        Play.Tap("Up");
        Play.Tap("UpgradeCreature");
        // All damage +10% turns the creature's 20 >> 30 into 22 >> 33.
        Assert.Equal("22 >> 33", Play.Shown("damageText"));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void SpeedBonusesOfOneIdInDifferentHoldersAddUp()
    {
        Tower.WithOrcPit();
        Tower.Restart("CurrencySaveDarkEnergyQuantity", "100", "BonuSaveResearchSuperGeneratorQuantity", "1", "BonuSaveResearchAdBoost1Quantity", "1", "CurrencySaveProductionBoostQuantity", "3600");
        Tower.Build("Panel0");
        // The super generator, the ad boost and the running production boost together add up to
        // 0.6.
        Assert.Equal(0.6, GameManager.gameManager.bonusManager.GetBonusAmount(BonusID.BonusAllProducerSpeed), 6);
        // The mine speeds up by 1.6, giving 5 / 1.6 = 3.125, while the pit's spawn time stays at
        // 4.
        Assert.Equal(5f / 1.6f, Floor(EntityID.FloorMine1).GetSpawnTime());
        Assert.Equal(4f, Floor(EntityID.FloorOrcsProducer1).GetSpawnTime());
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void ASkinBoughtWithGemsIsActiveAndEquipToggles()
    {
        Tower.WithOrcPit();
        Tower.Restart("CurrencySaveGemsQuantity", "15");
        Play.Tap("GemShop");
        Play.Tap("SkinsTab");
        Assert.Equal("Warpaint Grunt", Play.Shown("Creature1A_skinRewardPanel(Clone)/mainName"));
        Play.Tap("Skins/Buy");
        // Fifteen gems are not enough, so nothing is spent and no Equip state is shown.
        Assert.Equal(15, Play.Saved("CurrencySaveGemsQuantity"));
        Assert.Null(Play.Shown("Equip/State"));

        Tower.Restart("CurrencySaveGemsQuantity", "50");
        Play.Tap("GemShop");
        Play.Tap("SkinsTab");
        Play.Tap("Skins/Buy");
        // The skin costs 20 gems, taking 50 to 30, and it is equipped as soon as it is bought.
        Assert.Equal(30, Play.Saved("CurrencySaveGemsQuantity"));
        Assert.Equal("Active", Play.Shown("Equip/State"));
        Assert.Equal(1, PlayerPrefs.GetInt("EntityCreature1A_skinEquipped"));
        Play.Tap("Equip");
        Assert.Equal("Inactive", Play.Shown("Equip/State"));
        // Tapping Equip turns the saved flag from 1 to 0.
        Assert.Equal(0, PlayerPrefs.GetInt("EntityCreature1A_skinEquipped"));
        // Once the skin is bought, its Buy button is no longer on the screen.
        Assert.DoesNotContain("Skins/Content/List/Creature1A_skinRewardPanel(Clone)/Buy]", Play.Screen());
        Assert.Equal(0, Engine.exceptionCount);
    }
}
