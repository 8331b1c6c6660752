/*
 * Reward features are played through the Main scene: achievements, daily rewards, the fortune
 * wheel, offline earnings, the rate prompt, the wallet and the promotions. To simulate time away,
 * saved clock times are rewritten with HoursAgo, and then Play.Start relaunches on those prefs.
 * Needs changes a live floor's spawn cost in memory, and Refused checks that a button exists but
 * will not act. The first group of tests plays each feature through its screens; the second pins
 * down the edge rules behind them, such as streak resets, the four-hour offline cap and weighted
 * wheel sectors.
 */
using System;
using System.IO;
using CompleteProject;
using UnityEngine;
using Xunit;

/// <summary>
/// Achievements, daily rewards, the fortune wheel, offline earnings, the rate prompt, the wallet and
/// the promotions, played through the Main scene.
/// </summary>
public class RewardsTests
{
    /// <summary>
    /// A new player past the opening cutscene and the first tutorial, on the Great Hall.
    /// </summary>
    static void NewPlayer()
    {
        // Fifteen seconds let the opening cutscene run out. The two Next taps then close the first
        // tutorial.
        Play.NewGame();
        Play.Wait(15);
        Play.Tap("Next");
        Play.Tap("Next");
    }

    /// <summary>
    /// Sets a saved clock time the given hours back, in the form the game saved it.
    /// </summary>
    static void HoursAgo(string key, double hours)
    {
        DateTime then = DateTime.Now.AddHours(-hours);
        // The daily reward date is saved as a formatted DateTime string. Every other clock key is
        // saved as the string of DateTime.ToBinary.
        PlayerPrefs.SetString(key, key == "DailyRewardDate" ? Convert.ToString(then) : then.ToBinary().ToString());
    }

    /// <summary>
    /// Makes the floor's spawn cost the given currency.
    /// </summary>
    static void Needs(EntityID floor, CurrencyID currency)
    {
        FloorProducerEntity producer = (FloorProducerEntity)Game.towerManager.FindActiveFloorEntityByID(floor);
        // Array.Fill sets every entry of the first requirement's currency types to the given
        // currency. This changes the live entity only, not the prefs. If the floor has no
        // requirement, indexing [0] throws.
        Array.Fill(producer.GetActiveGameEntity().GetSpawnRequirement().currencyRequirements[0].currencyType, currency);
    }

    static void Refused(string button)
    {
        // This calls Program.Tap rather than Play.Tap, because Play.Tap asserts that the tap
        // succeeded.
        Assert.EndsWith("can't be pressed", Program.Tap(button));
    }

    static GameManager Game
    {
        get { return GameManager.gameManager; }
    }

    // ---------------------------------------------------------------- the jobs

    [Fact]
    public void BuildingAFloorCompletesAnAchievementThatIsClaimedForItsRewardAndNextTier()
    {
        NewPlayer();
        Play.Build("Orc Pit");
        Play.WaitForTower();
        Play.Tap("Achievements");
        string screen = Play.Screen();
        Assert.Contains("Panel0/mainName: Tower Builder", screen);
        Assert.Contains("Panel0/mainDesc: Claim this reward.", screen);
        Assert.Contains("Panel0/Progress/barText: 1/1", screen);
        Assert.Contains("Complete: 0.00%", screen);
        // A tier that is not yet complete cannot be claimed.
        Refused("Panel12/Claim");

        Play.Tap("Panel0/Claim");
        Assert.Contains("You got", Play.Screen());
        Play.Tap("Confirm");
        screen = Play.Screen();
        Assert.Contains("Panel0/mainDesc: Build 3 floors.", screen);
        Assert.Contains("Panel0/Progress/barText: 1/3", screen);
        Assert.Contains("Panel0/Reward/Currency1/amountText: 10", screen);
        // One claimed tier moves the total from 0.00% to 2.94%.
        Assert.Contains("Complete: 2.94%", screen);
        // Claiming the first tier gave 5 gems.
        Assert.Equal(5, Play.Owned(CurrencyID.Gems));
        Refused("Panel0/Claim");
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void TodaysDailyRewardIsClaimedOnceAndTheNextDayComesAfterADay()
    {
        NewPlayer();
        Play.Tap("DailyRewards");
        Assert.Contains("Panel/Day: Day 1", Play.Screen());
        Refused("Panel1/Claim");
        Play.Tap("Panel0/Claim");
        string screen = Play.Screen();
        Assert.Contains("mainName: Wheel Token", screen);
        // The Wheel Token of day 1 is saved as the GambleToken currency.
        Assert.Contains("currencyText: 1", screen);
        Play.Tap("Confirm");
        Assert.Contains("Panel0/Claimed: Claimed", Play.Screen());
        Refused("Panel0/Claim");
        Assert.Equal(1, Play.Owned(CurrencyID.GambleToken));

        // Twenty-five hours back is more than a day, so the relaunch offers day 2.
        HoursAgo("DailyRewardDate", 25);
        Play.Start();
        Play.Tap("DailyRewards");
        Assert.Contains("Panel/Day: Day 2", Play.Screen());
        Play.Tap("Panel1/Claim");
        Play.Tap("Confirm");
        Assert.Equal(50, Play.Owned(CurrencyID.DarkEnergy));
        Assert.Equal(2, Play.Owned(CurrencyID.DaysClaimed));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void AWheelSpinSpendsItsTokenAndGivesTheSectorsReward()
    {
        NewPlayer();
        Play.Give(CurrencyID.GambleToken, 1);
        // Give only writes the pref, so the game is relaunched to load the token.
        Play.Start();
        Play.Tap("Wheel");
        Assert.Contains("Cost/Currency1/amountText: 1/1", Play.Screen());
        Play.Tap("Spin");
        Assert.Equal(0, Play.Owned(CurrencyID.GambleToken));
        Refused("Spin");
        // While the wheel spins, its Back button is hidden.
        Assert.DoesNotContain("[Main/UI/Back]", Play.Screen());

        Play.Wait(12);
        Assert.Contains("You got", Play.Screen());
        double won = Play.Owned(CurrencyID.Gems) + Play.Owned(CurrencyID.DarkEnergy) + Play.Owned(CurrencyID.GambleToken) + Play.Owned(CurrencyID.Souls);
        // Only the winning currency can be nonzero after the token is spent. The sum therefore
        // equals one sector's amount: a gem sector, for example, gives 5.
        Assert.Contains(won, new double[] { 5, 50, 1, 20, 200 });
        Assert.Equal(1, Play.Saved("AchievementAchievementWheelSpinnedProgress"));
        Play.Tap("Confirm");
        Assert.Contains("[Main/UI/Back]", Play.Screen());
        // A won token would allow another spin, so the refusal is checked only when no token was
        // won.
        if (Play.Owned(CurrencyID.GambleToken) == 0)
        {
            Refused("Spin");
        }
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void ComingBackLaterShowsTheOfflineEarningsWhichDoubleOnce()
    {
        NewPlayer();
        Play.Build("Orc Pit");
        Play.Wait(30);
        HoursAgo("OfflineTime", 2);
        Play.Start();
        string screen = Play.Screen();
        Assert.Contains("While you were away", screen);
        Assert.Contains("maxOfflineTime: 2h/4h", screen);
        Assert.Contains("mainName: Dark Energy", screen);
        double earned = Game.currencyManager.FindCurrencyByID(CurrencyID.DarkEnergy).GetOfflineAmount();
        Assert.True(earned > 0);

        double before = Play.Owned(CurrencyID.DarkEnergy);
        Play.Tap("Double");
        // Doubling adds the shown offline amount once more: before + earned.
        Assert.Equal(before + earned, Play.Owned(CurrencyID.DarkEnergy));
        Assert.Contains("You have already doubled your rewards once today.", Play.Screen());
        Refused("Double");

        // A pit and a mine that each need the other's drop are still both settled.
        Play.Tap("Back");
        Play.Build("Mine");
        Play.WaitForTower();
        Needs(EntityID.FloorOrcsProducer1, CurrencyID.FloorDropMineA);
        Needs(EntityID.FloorMine1, CurrencyID.CreatureDrop1A);
        // The game is paused and resumed instead of relaunched. The offline screen at 1h comes
        // from the resume reading the rewritten clock, even though each floor now needs the
        // other's drop.
        Engine.Pause(true);
        HoursAgo("OfflineTime", 1);
        Engine.Pause(false);
        Engine.Frame();
        Assert.Contains("maxOfflineTime: 1h/4h", Play.Screen());
        // Doubling stays refused because it was already used today.
        Refused("Double");
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void ATimeWarpRewardShowsWhatTheTowerMadeInTheWarp()
    {
        NewPlayer();
        Play.Build("Orc Pit");
        Play.Wait(30);
        double before = Play.Owned(CurrencyID.DarkEnergy);
        FloorReinforcementEntity port = (FloorReinforcementEntity)Array.Find(Game.towerManager.allFloorEntities, floor => floor is FloorReinforcementEntity);
        // The time-warp reward is bought straight on the entity, so no tap is needed to show its
        // result screen.
        port.dropShipAdvertRewards[1].PurchaseOrUnlockEntity();
        string screen = Play.Screen();
        Assert.Contains("Time warp!", screen);
        Assert.DoesNotContain("While you were away", screen);
        Assert.Contains("mainName: Dark Energy", screen);
        Assert.True(Play.Owned(CurrencyID.DarkEnergy) > before);
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void AfterLongPlayTheRatePromptOpensTheStoreAndIsNotAskedAgain()
    {
        NewPlayer();
        // About 5000 seconds of play bring up the rate prompt.
        Play.Wait(5000);
        Assert.Contains("Enjoying the game? Please rate it.", Play.Screen());
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        // Console output is captured so the OpenURL line that the tap writes can be checked. It is
        // restored right after the tap.
        Console.SetOut(output);
        Play.Tap("Confirm");
        Console.SetOut(console);
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=", output.ToString());
        // The saved version number marks the prompt as answered, so it does not open again, even
        // across a relaunch.
        Assert.Equal("1.0", PlayerPrefs.GetString("VersionNumberRate"));

        Play.Wait(6000);
        Play.Start();
        Play.Wait(6000);
        Assert.DoesNotContain("Please rate it", Play.Screen());
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void TheWalletListsOwnedCurrenciesByCategoryAndLeadsToTheShop()
    {
        NewPlayer();
        Play.Give(CurrencyID.Gems, 7);
        Play.Give(CurrencyID.CreatureDrop1A, 3);
        Play.Give(CurrencyID.FloorDropMineA, 4);
        Play.Start();
        Play.Tap("Inventory");
        string screen = Play.Screen();
        Assert.Contains("Panel0/Name: Gems", screen);
        Assert.Contains("Panel1/Name: Orc Tusk", screen);
        Assert.Contains("Panel2/Name: Iron Ore", screen);
        // The top bar's Souls label is removed first, so the check finds only a wallet entry for
        // souls.
        Assert.DoesNotContain("Souls", screen.Replace("TopBar/Souls", ""));
        Play.Tap("Creatures");
        screen = Play.Screen();
        Assert.Contains("Panel0/Name: Orc Tusk", screen);
        Assert.Contains("Panel0/Amount: 3", screen);
        // The Creatures category lists only the creature drop, so no second panel exists.
        Assert.DoesNotContain("Panel1/", screen);

        Play.Tap("TopBar/Gems/Info");
        Assert.Contains("mainDesc: Precious gems; buy them in the gem shop.", Play.Screen());
        Play.Tap("More");
        Assert.Contains("mainName: Pile of Gems", Play.Screen());

        Play.Tap("Back");
        Play.Tap("Back");
        Play.Tap("Top");
        Play.Tap("Panel1/Build");
        Play.Tap("Confirm");
        // Panel1 cannot be afforded, and the Not enough screen's More button leads to a bundle.
        Assert.Contains("Not enough!", Play.Screen());
        Play.Tap("More");
        Assert.Contains("mainName: Super Generator Bundle", Play.Screen());
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void ThePromotionsShowTheDailyRewardWhileUnclaimedAndTheWheelWhileATokenIsHeld()
    {
        NewPlayer();
        string screen = Play.Screen();
        Assert.Contains("DailyPromo]", screen);
        Assert.DoesNotContain("WheelPromo]", screen);
        Play.Tap("DailyPromo");
        Play.Tap("Panel0/Claim");
        Play.Tap("Confirm");
        Play.Tap("Back");
        screen = Play.Screen();
        // Once today's reward is claimed, its promotion is gone. The wheel promotion shows because
        // a token is now held.
        Assert.DoesNotContain("DailyPromo]", screen);
        Play.Tap("WheelPromo");
        Assert.Contains("[Main/UI/Wheel/Panel/Spin]", Play.Screen());
        Assert.Equal(0, Engine.exceptionCount);
    }

    // ---------------------------------------------------------------- the rules they rest on

    [Fact]
    public void AdditiveAchievementsAddUpWhileRunningTotalsKeepTheirBestAndAMaxedOneIsComplete()
    {
        NewPlayer();
        AchievementManager achievements = Game.achievementManager;
        achievements.IncreaseAchievementValue(EntityID.AchievementWheelSpinned, 1);
        achievements.IncreaseAchievementValue(EntityID.AchievementWheelSpinned, 1);
        // Additive achievements add up each increase: 1 + 1 = 2.
        Assert.Equal(2, Play.Saved("AchievementAchievementWheelSpinnedProgress"));
        achievements.IncreaseAchievementValue(EntityID.AchievementFloorsUnlocked, 1);
        Assert.Equal(1, Play.Saved("AchievementAchievementFloorsUnlockedProgress"));

        Currency souls = Game.currencyManager.FindCurrencyByID(CurrencyID.Souls);
        souls.SetQuantity(1000);
        souls.SetQuantity(20);
        // A running total keeps its best value: setting 1000 and then 20 leaves 1000.
        Assert.Equal(1000, Play.Saved("AchievementAchievementSoulsOwnedProgress"));
        Assert.Equal(3, achievements.numberOfUnclaimedAchievements);

        Play.Tap("Achievements");
        for (int tier = 0; tier < 3; tier++)
        {
            // Each claim takes the next tier, and after three tiers the achievement is complete.
            Play.Tap("Panel8/Claim");
            Play.Tap("Confirm");
        }
        string screen = Play.Screen();
        Assert.Contains("Panel8/Progress/barText: Complete", screen);
        Assert.Contains("Panel8/mainDesc: This achievement has been completed.", screen);
        Assert.DoesNotContain("Panel8/Claim", screen);
        // The three claimed tiers bring the gems to 35 in all.
        Assert.Equal(35, Play.Owned(CurrencyID.Gems));
        Assert.Equal(2, achievements.numberOfUnclaimedAchievements);
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void TheDailyStreakResetsWhenADayIsMissedOrAfterDayFifteen()
    {
        NewPlayer();
        Play.Tap("DailyRewards");
        Play.Tap("Panel0/Claim");
        // Forty-nine hours back means a day was missed, so Days restarts at 1 and DaysClaimed at
        // 0.
        HoursAgo("DailyRewardDate", 49);
        Play.Start();
        Assert.Equal(1, Play.Owned(CurrencyID.Days));
        Assert.Equal(0, Play.Owned(CurrencyID.DaysClaimed));

        // Unclaimed for a day: the streak restarts from now, so claiming day 1 does not bring day 2.
        HoursAgo("DailyRewardDate", 25);
        Play.Start();
        Play.Tap("DailyRewards");
        Play.Tap("Panel0/Claim");
        Play.Start();
        Assert.Equal(1, Play.Owned(CurrencyID.Days));

        // Fifteen claimed days followed by one more day reset the streak to day 1 as well.
        Play.Give(CurrencyID.Days, 15);
        Play.Give(CurrencyID.DaysClaimed, 15);
        HoursAgo("DailyRewardDate", 25);
        Play.Start();
        Assert.Equal(1, Play.Owned(CurrencyID.Days));
        Assert.Equal(0, Play.Owned(CurrencyID.DaysClaimed));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void ANewDayLetsTheOfflineRewardBeDoubledAgain()
    {
        NewPlayer();
        Play.Build("Orc Pit");
        Play.WaitForTower();
        Play.Tap("DailyRewards");
        Play.Tap("Panel0/Claim");
        // A saved 1 means today's doubling is used up. A new day allows it again, and doubling
        // saves 1 once more.
        PlayerPrefs.SetString("EntityDoubleOfflineRewardsQuantity", "1");
        HoursAgo("DailyRewardDate", 25);
        HoursAgo("OfflineTime", 25);
        Play.Start();
        Assert.Equal(2, Play.Owned(CurrencyID.Days));
        Assert.Contains("You can double your offline rewards once each day.", Play.Screen());
        Play.Tap("Double");
        Assert.Equal(1, Play.Saved("EntityDoubleOfflineRewardsQuantity"));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void OfflineTimeIsCappedAtFourHoursAndAMinuteAwayGivesNothing()
    {
        NewPlayer();
        Play.Build("Orc Pit");
        Play.Wait(30);
        HoursAgo("OfflineTime", 4);
        Play.Start();
        double fourHours = Game.currencyManager.FindCurrencyByID(CurrencyID.DarkEnergy).GetOfflineAmount();
        HoursAgo("OfflineTime", 10);
        Play.Start();
        Assert.Contains("maxOfflineTime: 4h/4h", Play.Screen());
        // Ten hours away earn the same as four, because offline time stops counting at four hours.
        Assert.Equal(fourHours, Game.currencyManager.FindCurrencyByID(CurrencyID.DarkEnergy).GetOfflineAmount());

        // 0.01 hours is 36 seconds, which shows no offline screen and adds nothing.
        HoursAgo("OfflineTime", 0.01);
        double before = Play.Owned(CurrencyID.DarkEnergy);
        Play.Start();
        Assert.DoesNotContain("While you were away", Play.Screen());
        Assert.Equal(before, Play.Owned(CurrencyID.DarkEnergy));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void TheWheelLandsOnlyOnSectorsWithWeight()
    {
        NewPlayer();
        Play.Give(CurrencyID.GambleToken, 2);
        Play.Start();
        FortuneWheelSector[] sectors = Game.fortuneWheelManager.Sectors;
        CurrencyID[] winners = { CurrencyID.DarkEnergy, CurrencyID.Souls };
        double[] amounts = { 200, 5 };
        Play.Tap("Wheel");
        for (int spin = 0; spin < 2; spin++)
        {
            // Sector 4 is weighted for the first spin and gives 200 dark energy. Sector 5 is
            // weighted for the second and gives 5 souls.
            Weigh(sectors, 4 + spin);
            Play.Tap("Spin");
            Play.Wait(12);
            Play.Tap("Confirm");
            Assert.Equal(amounts[spin], Play.Owned(winners[spin]));
        }
        Assert.Equal(0, Play.Owned(CurrencyID.Gems));

        // A second spin tapped as soon as the first stops: each gives its own sector.
        Play.Give(CurrencyID.GambleToken, 2);
        Play.Tap("Back");
        Play.Tap("Wheel");
        Weigh(sectors, 1);
        Play.Tap("Spin");
        // The weights are changed right after the tap. Sector 1 still pays for the spin already
        // started, and sector 0 pays for the next one.
        Weigh(sectors, 0);
        Input.PressKey(KeyCode.Escape);
        Engine.Frame();
        Play.Tap("Wheel");
        for (int i = 0; i < 60 && Play.Owned(CurrencyID.GambleToken) > 0; i++)
        {
            // Spin is tapped every 0.2 seconds, for up to 60 tries, until the tokens run out.
            // Refused taps are ignored here.
            Program.Tap("Spin");
            Play.Wait(0.2);
        }
        Play.Wait(12);
        // The earlier 200 plus sector 1's 50 make 250 dark energy. Sector 0 gave 5 gems.
        Assert.Equal(250, Play.Owned(CurrencyID.DarkEnergy));
        Assert.Equal(5, Play.Owned(CurrencyID.Gems));
        Assert.Equal(0, Engine.exceptionCount);
    }

    static void Weigh(FortuneWheelSector[] sectors, int winner)
    {
        for (int i = 0; i < sectors.Length; i++)
        {
            // Only the winner keeps weight 1, so the wheel can land on no other sector.
            sectors[i].SlotReward.Probability = i == winner ? 1 : 0;
        }
    }

    [Fact]
    public void TheRatePromptWaitsForTheTowerAndComesBackWhenDeclined()
    {
        NewPlayer();
        Play.Wait(4980);
        Play.Tap("Inventory");
        Play.Wait(30);
        // While another screen is open, the prompt waits.
        Assert.DoesNotContain("Please rate it", Play.Screen());
        Play.Tap("Back");
        Play.Wait(1);
        // Back on the tower, the prompt shows within a second.
        Assert.Contains("Please rate it", Play.Screen());
        Play.Tap("Deny");
        Play.Wait(4990);
        Assert.DoesNotContain("Please rate it", Play.Screen());
        Play.Wait(20);
        // After Deny, the prompt comes back about 5000 seconds later, and no version number is
        // saved.
        Assert.Contains("Please rate it", Play.Screen());
        Assert.Equal("", PlayerPrefs.GetString("VersionNumberRate"));
        Assert.Equal(0, Engine.exceptionCount);
    }
}
