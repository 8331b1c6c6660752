/*
 * Plays the apocalypse the way a player would, through the Play helper. Each test seeds saved
 * values with PlayerPrefs and Play.Save, or builds floors, then starts the game, taps named UI
 * objects, waits and reads the text of Play.Screen. It then checks currencies, saved keys and
 * floor numbers, and it ends by requiring Engine.exceptionCount to be 0. The expected numbers
 * follow a few rules traced below: souls are the whole tenths of the damage, the ramp-up adds 5% a
 * second, each tap adds 1%, and the reset keeps souls and prestige.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Job 16: the apocalypse from the idle lairs, its souls, the reset that keeps them, and the soul
/// shop's double; then the rules it rests on.
/// </summary>
public class ApocalypseTests
{
    static TowerManager Tower()
    {
        return GameManager.gameManager.towerManager;
    }

    /// <summary>
    /// Saves a floor as built at the given number, as a player who built it earlier left it.
    /// </summary>
    static void Built(EntityID floor, double quantity, int floorNumber)
    {
        // EntityID.FloorMine1 gives the key FloorSaveFloorMine1Quantity, the same key the reset
        // test reads back with Play.Saved.
        Play.Save("FloorSave" + floor + "Quantity", quantity);
        PlayerPrefs.SetInt("FloorSave" + floor + "FloorNumber", floorNumber);
    }

    [Fact]
    public void AnIdleLairsApocalypseBreaksTheTowerForSoulsAndTheResetKeepsThem()
    {
        Play.Veteran(100);
        Play.Build("Idle Portal");
        Assert.True(Play.WaitFor("mainName: Lair of Ruin", 5));
        Play.Tap(Play.PanelNamed("Lair of Ruin") + "/Build");
        Play.Tap("Confirm");
        Play.Wait(5);
        Play.Tap("Top");
        Play.Tap("OpenApocalypse");
        string start = Play.Screen();
        Assert.Contains("FloorIdleLair1/damageText: 10", start);
        Assert.Contains("rampupText: 5.0%", start);
        Assert.Contains("tapText: 1.0%", start);
        // A 30-second run of strikes worth 10 × (1 + 0.05 s) for s = 0 to 29 sums to 517.5, shown
        // as 517; its whole tenths give 51 souls.
        Assert.Contains("estimatedDamage: 517", start);
        Assert.Contains("estimatedSouls: 51", start);

        Play.Tap("StartApocalypse");
        Assert.Contains("Countdown: 3", Play.Screen());
        Play.Wait(4);
        // After the 3-second countdown, one second of the run has passed, so 29 of its 30 seconds
        // are left.
        Assert.Contains("FloorIdleLair1Spoke/Timer/TimeLeft: 29s", Play.Screen());
        Assert.Contains("FloorIdleLair1Spoke/Damage: +10", Play.Screen());
        UIApocalypse apocalypseUI = (UIApocalypse)GameManager.gameManager.uiManager.FindUI(UIID.UIApocalypse);
        float angle = apocalypseUI.allSpokes[0].transform.eulerAngles.z;
        Play.Tap("TapTower");
        Play.Tap("TapTower");
        Assert.NotEqual(angle, apocalypseUI.allSpokes[0].transform.eulerAngles.z);
        // Each tap adds 1%, so two taps give 102%; the tap also turns the spokes.
        Assert.Contains("TapMultiplier: 102.0%", Play.Screen());

        Assert.True(Play.WaitFor("CompletePanel/TotalSouls", 35));
        double souls = Play.Owned(CurrencyID.Souls);
        // The taps' extra damage lifts the souls above the 51 estimate.
        Assert.True(souls > 51);
        Assert.Contains("TotalSouls: " + souls, Play.Screen());
        Play.Tap("Continue");
        Assert.True(Play.WaitFor("Well this is a bit of a pickle.", 2));
        Assert.True(Play.WaitFor("Cutscene/Reset", 30));
        Play.Tap("Reset");

        Assert.Equal(souls, Play.Owned(CurrencyID.Souls));
        Assert.Equal(1, Play.Owned(CurrencyID.Prestige));
        Assert.Equal(0, Play.Owned(CurrencyID.DarkEnergy));
        Assert.Null(Tower().FindActiveFloorEntityByID(EntityID.FloorIdlePortal1));
        // The reset removes the portal but keeps the lair at -1.
        Assert.Equal(-1, Tower().FindActiveFloorEntityByID(EntityID.FloorIdleLair1).GetFloorNumber());
        Assert.Contains("FloorNumber: 0", Play.Screen());
        Assert.Contains("OpenSoulShop", Play.Screen());
        Assert.True(Play.WaitFor("The world is healed and the tower rebuilt.", 3));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void SoulsAreWholeTenthsOfTheDamageDoubledOnceTheDoubleIsBought()
    {
        Play.Veteran(0);
        // One lair at -1; the next floor built below goes to -2.
        Built(EntityID.FloorIdleLair1, 1, -1);
        PlayerPrefs.SetInt("FloorSaveFloorBuildBelowFloorNumber", -2);
        // A run cut short by quitting ends on the next start with the damage it had done.
        PlayerPrefs.SetInt("ApocalypseMode", 1);
        Play.Save("ApocalypseDamage", 255);
        Play.Give(CurrencyID.Gems, 40);
        Play.Start();
        // 255 damage left by the interrupted run gives 25 souls, its whole tenths.
        Assert.Equal(25, Play.Owned(CurrencyID.Souls));
        Play.Tap("OpenApocalypse");
        Assert.Contains("TotalSouls: 25", Play.Screen());

        // With the run no longer complete, the panel offers a new run and the double.
        PlayerPrefs.SetInt("ApocalypseComplete", 0);
        Play.Start();
        Play.Tap("OpenApocalypse");
        Play.Tap("DoubleSouls");
        Play.Tap("Confirm");
        // 40 gems are too few: the first Confirm only shows the message, and the second closes it
        // without paying.
        Assert.Contains("Not enough!", Play.Screen());
        Play.Tap("Confirm");
        Assert.Equal(40, Play.Owned(CurrencyID.Gems));
        GameManager.gameManager.currencyManager.FindCurrencyByID(CurrencyID.Gems).IncreaseQuantity(20);
        Play.Tap("DoubleSouls");
        Assert.Contains("Instruction/Text: Double the souls?", Play.Screen());
        Play.Tap("Confirm");
        // 40 + 20 = 60 gems, less the price, leaves 10, so the double costs 50.
        Assert.Equal(10, Play.Owned(CurrencyID.Gems));
        string start = Play.Screen();
        Assert.Contains("soulText: 200%", start);
        Assert.Contains("Doubled: Souls doubled", start);
        // The doubled 517 is 1034, whose whole tenths are 103.
        Assert.Contains("estimatedSouls: 103", start);
        Assert.Contains("DoubleSouls] (can't be pressed)", start);

        PlayerPrefs.SetInt("ApocalypseMode", 1);
        Play.Start();
        // The 25 souls already earned stay, and this run adds 51.
        Assert.Equal(25 + 51, Play.Owned(CurrencyID.Souls));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void EachIdleStrikesOnceASecondForItsTimeWithTheRampUpAndItsResearch()
    {
        Play.Veteran(0);
        Built(EntityID.FloorIdleLair1, 1, -1);
        Built(EntityID.FloorIdleLair2, 1, -2);
        PlayerPrefs.SetInt("FloorSaveFloorBuildBelowFloorNumber", -3);
        Play.Save("BonuSaveResearchIdle1TimeQuantity", 1);
        // Level 1 of each research: the time research stretches lair 1 from 30 s to 40 s, and the
        // damage research raises its strike to 10 × 1.5 = 15.
        Play.Save("BonuSaveResearchIdle1DamageQuantity", 1);
        Play.Start();
        Play.Tap("OpenApocalypse");
        string start = Play.Screen();
        Assert.Contains("FloorIdleLair1/damageText: 15", start);
        Assert.Contains("FloorIdleLair1/durationText: 40s", start);
        Assert.Contains("FloorIdleLair2/damageText: 25", start);
        Assert.Contains("FloorIdleLair2/durationText: 20s", start);
        // 40 strikes of 10 x (1 + 0.05 s + 0.5) and 20 of 25 x (1 + 0.05 s): 990 + 737.5.
        Assert.Contains("estimatedSouls: 172", start);

        Play.Tap("StartApocalypse");
        Play.Wait(4);
        Assert.Contains("FloorIdleLair1Spoke/Damage: +15", Play.Screen());
        Assert.Contains("FloorIdleLair2Spoke/Damage: +25", Play.Screen());
        Play.Wait(10);
        string run = Play.Screen();
        // Four then ten seconds, 11 of them past the countdown: 1 + 0.05 × 11 = 155%, and lair 1
        // strikes for 10 × (1 + 0.55 + 0.5) = 20.5, shown as +20.
        Assert.Contains("TimeMultiplier: 155%", run);
        Assert.Contains("FloorIdleLair1Spoke/Damage: +20", run);
        // 40 − 11 = 29 and 20 − 11 = 9 seconds left.
        Assert.Contains("FloorIdleLair1Spoke/Timer/TimeLeft: 29s", run);
        Assert.Contains("FloorIdleLair2Spoke/Timer/TimeLeft: 9s", run);
        Play.Wait(10);
        // Lair 2's 20 seconds end before this check, so its timer is gone while lair 1 still has
        // 19 seconds.
        Assert.DoesNotContain("FloorIdleLair2Spoke/Timer", Play.Screen());
        Assert.Contains("FloorIdleLair1Spoke/Timer/TimeLeft: 19s", Play.Screen());

        Assert.True(Play.WaitFor("CompletePanel", 25));
        // 990 + 737.5 is saved as is, and its whole tenths give 172 souls.
        Assert.Equal(1727.5, Play.Saved("ApocalypseDamage"), 6);
        Assert.Equal(172, Play.Owned(CurrencyID.Souls));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void TheResetSetsEachFloorByItsFloorResetAndKeepsSoulsPrestigeAndChants()
    {
        Play.Veteran(100);
        // A mine at floor 1, three super generators at floor 2 and a lair at -1; the next slots
        // are 3 and -2.
        Built(EntityID.FloorMine1, 2, 1);
        Built(EntityID.FloorSuperGenerator1, 3, 2);
        Built(EntityID.FloorIdleLair1, 1, -1);
        PlayerPrefs.SetInt("FloorSaveFloorBuildAboveFloorNumber", 3);
        PlayerPrefs.SetInt("FloorSaveFloorBuildBelowFloorNumber", -2);
        Play.Save("BonuSaveResearchMineProductionQuantity", 1);
        Play.Save("BonuSaveResearchIdle1DamageQuantity", 1);
        Play.Save("BonuSaveResearchChantSoulsQuantity", 1);
        Play.Give(CurrencyID.Souls, 7);
        Play.Give(CurrencyID.Prestige, 1);
        PlayerPrefs.SetInt("ApocalypseComplete", 1);
        Play.Start();
        Play.Tap("OpenApocalypse");
        Play.Tap("Continue");
        // Holding Prestige, the reset is offered early in the cutscene.
        Assert.True(Play.WaitFor("Cutscene/Reset", 5));
        Play.Tap("Reset");

        // Each floor follows its own reset rule: the mine is removed, the super generator drops to
        // one at floor 1, the lair keeps -1 and the great hall stands at 0.
        Assert.Equal(0, Play.Saved("FloorSaveFloorMine1Quantity"));
        Assert.Null(Tower().FindActiveFloorEntityByID(EntityID.FloorMine1));
        Assert.Equal(1, Play.Saved("FloorSaveFloorSuperGenerator1Quantity"));
        Assert.Equal(1, Tower().FindActiveFloorEntityByID(EntityID.FloorSuperGenerator1).GetFloorNumber());
        Assert.Equal(-1, Tower().FindActiveFloorEntityByID(EntityID.FloorIdleLair1).GetFloorNumber());
        Assert.Equal(0, Tower().FindActiveFloorEntityByID(EntityID.FloorGreatHall1).GetFloorNumber());
        // Mine research is cleared, while idle damage and chant research are kept.
        Assert.Equal(0, Play.Saved("BonuSaveResearchMineProductionQuantity"));
        Assert.Equal(1, Play.Saved("BonuSaveResearchIdle1DamageQuantity"));
        Assert.Equal(1, Play.Saved("BonuSaveResearchChantSoulsQuantity"));
        Assert.Equal(7, Play.Owned(CurrencyID.Souls));
        // The reset adds one prestige to the one held.
        Assert.Equal(2, Play.Owned(CurrencyID.Prestige));
        Assert.Equal(0, Play.Owned(CurrencyID.DarkEnergy));
        Assert.False(GameManager.gameManager.apocalypseManager.IsApocalypseComplete());
        Play.Tap("OpenApocalypse");
        // With the run no longer complete, a new apocalypse can be started.
        Assert.Contains("StartApocalypse", Play.Screen());
        Assert.Equal(0, Engine.exceptionCount);
    }
}
