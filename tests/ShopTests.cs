/*
 * Drives the game through Play taps and waits to check the gem shop, the bundles, the advert
 * production boost and the drop-off port. The checks read screen text, saved PlayerPrefs values
 * and console output. Every test starts through NewGame, which wipes prefs, seeds dark energy,
 * starts with a fresh store and taps past the first two tutorial steps. Logged captures console
 * output while an action runs, so declined purchases and advert calls can be matched, and Approve
 * forces a purchase through and runs one frame.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using CompleteProject;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The gem shop on the billing stand-in, adverts and the production boost, and the drop-off port.
/// </summary>
public class ShopTests
{
    /// <summary>
    /// Starts the game on the current prefs with a fresh store: IAPManager keeps its store in a static
    /// field that outlives Engine.Reset, and skips setting up a new one while it is set.
    /// </summary>
    static void StartWithStore()
    {
        // Passing null as the target is how SetValue reaches a static field. GetField returns null
        // if the field is renamed, and the chained SetValue then throws, so a rename in IAPManager
        // fails every shop test here first.
        typeof(IAPManager).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Play.Start();
    }

    /// <summary>
    /// Begins a new game with the given dark energy. Prefs are wiped first so nothing from an
    /// earlier test carries over, and the amount is written before start reads it.
    /// </summary>
    static void NewGame(double darkEnergy)
    {
        PlayerPrefs.DeleteAll();
        // Written as a string under the same key that the tests read back through Play.Saved. For
        // example, 100 is stored as "100".
        PlayerPrefs.SetString("CurrencySaveDarkEnergyQuantity", darkEnergy.ToString());
        StartWithStore();
        // Fifteen seconds covers loading and the intro. The two Next taps dismiss the welcome and
        // the go-up tutorial steps, so each test begins on the tower with no tutorial panel open.
        Play.Wait(15);
        Play.Tap("Next");
        Play.Tap("Next");
    }

    /// <summary>
    /// Returns everything written to Console while action runs.
    /// </summary>
    static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            // Restored in finally, so a throwing action or failed assert does not leave later code
            // writing into this StringWriter.
            Console.SetOut(console);
        }
        // Read after the writer is restored, so the log holds only what action wrote.
        return log.ToString();
    }

    /// <summary>
    /// The store approves the purchase as if paid: only a test may do this.
    /// </summary>
    static void Approve(string productId)
    {
        UnityPurchasing.ApprovePurchaseForTest(productId);
        // One frame runs after the approval so the grant and its reward panel exist before the
        // caller asserts.
        Engine.Frame();
    }

    /// <summary>
    /// Builds the drop-off port from the top build floor and opens it through its tab.
    /// </summary>
    static void BuildPortAndOpenIt()
    {
        Play.Tap("Top");
        Play.Tap("Next");
        // Panel numbers depend on which floors are listed, so the port's panel is found by its
        // name in the screen dump. The capture group keeps only the "PanelN" part before
        // "/mainName: Drop-off Port".
        string panel = Regex.Match(Play.Screen(), @"(Panel\d+)/mainName: Drop-off Port").Groups[1].Value;
        Play.Tap(panel + "/Build");
        // The build is paid from the dark energy seeded by NewGame(100).
        Play.Tap("Confirm");
        Play.Tap("Next");
        // Lets what the build brings up play out before the Left tap reaches the Reinforcements
        // tab.
        Play.Wait(15);
        Play.Tap("Left");
        Play.Tap("Reinforcements");
    }

    // ---------------------------------------------------------------- jobs

    [Fact]
    public void GemShopTapIsRefusedUnpaidAndOnlyATestApprovedPurchaseGrantsTheGems()
    {
        NewGame(0);
        Play.Tap("GemShop");
        string shop = Play.Screen();
        Assert.Contains("GemPackPanel(Clone)/mainName: Pile of Gems", shop);
        Assert.Contains("GemPackPanel(Clone)/currencyText: 0.99", shop);

        // The store declines payment for this tap, and the failure shows only in the console, so
        // the log is checked for the product id and the reason.
        string log = Logged(() => Play.Tap("GemPackPanel/Buy"));
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'gems_100', PurchaseFailureReason: PaymentDeclined", log);
        // A declined purchase grants nothing: both the saved gems and the top bar stay at 0.
        Assert.Equal(0, Play.Saved("CurrencySaveGemsQuantity"));
        Assert.Equal("0", Play.Shown("TopBar/Gems/amountText"));

        // Approval grants 100 gems and opens the granted-reward panel, which Confirm closes.
        Approve("gems_100");
        Assert.Contains("Instruction/Text: You got", Play.Screen());
        Assert.Equal("100", Play.Shown("GrantedRewardPanel(Clone)/currencyText"));
        Play.Tap("Confirm");
        // A consumable never counts as bought: it is offered and granted again.
        Assert.Contains("GemPackPanel(Clone)/Buy]", Play.Screen());
        Approve("gems_100");
        // Two approvals of the same pack add up: 100 + 100 = 200.
        Assert.Equal(200, Play.Saved("CurrencySaveGemsQuantity"));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void AdvertWatchRaisesTheBoostTimeAndItsTierThenTheBoostDecays()
    {
        NewGame(0);
        Play.Tap("Advert");
        // '---' shows while no boost is running.
        Assert.Equal("---", Play.Shown("Advert/Panel/ProductionBoost/amountText"));
        // A watch logs the rewarded video, activates tier 1 and offers tier 2 next.
        string log = Logged(() => Play.Tap("Watch"));
        Assert.Contains("Advert shown: rewardedVideo", log);
        Assert.Equal("Boost 1 active", Play.Shown("Tier1/Check"));
        Assert.Equal("Next: boost 2", Play.Shown("Tier2/Next"));
        Assert.Equal("1h", Play.Shown("Advert/Panel/ProductionBoost/amountText"));
        // The active tier is saved as a count of 1 under its own bonus key.
        Assert.Equal(1, Play.Saved("BonuSaveResearchAdBoost1Quantity"));

        Play.Wait(10);
        // Ten seconds come off the hour: 3600 − 10 = 3590 s, shown as 59m50s.
        Assert.Equal("59m50s", Play.Shown("Advert/Panel/ProductionBoost/amountText"));
        Play.Tap("Watch");
        Assert.Equal("Boost 2 active", Play.Shown("Tier2/Check"));
        // Even though 59m50s remained, the display reads 2h once tier 2 is active.
        Assert.Equal("2h", Play.Shown("Advert/Panel/ProductionBoost/amountText"));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void DropShipArrivesItsClaimGrantsTheRewardAndTheShipLeaves()
    {
        NewGame(100);
        BuildPortAndOpenIt();
        // Before the ship arrives, the status reads Arriving and no Claim button is on screen.
        Assert.Equal("Arriving in...", Play.Shown("Reinforcements/Panel/Status"));
        Assert.DoesNotContain("Panel/Claim]", Play.Screen());

        Play.Wait(60);
        Assert.Equal("Leaving in...", Play.Shown("Reinforcements/Panel/Status"));
        // The game picks the reward, so the test reads it before claiming and then takes the
        // matching branch.
        RewardEntity reward = GameManager.gameManager.towerManager.GetFloorReinforcementEntity().activeAdReward;
        string log = Logged(() => Play.Tap("Claim"));
        Assert.Contains("Advert shown: rewardedVideo", log);
        if (reward is RewardCurrencyEntity)
        {
            // A currency reward grants 5 gems, shown on the reward panel and saved. Any other
            // reward opens the offline time-warp screen instead.
            Assert.Equal("5", Play.Shown("GrantedRewardPanel(Clone)/currencyText"));
            Assert.Equal(5, Play.Saved("CurrencySaveGemsQuantity"));
            Play.Tap("Confirm");
        }
        else
        {
            Assert.Equal("Time warp!", Play.Shown("Offline/Panel/TimeWarp"));
            Play.Tap("Back");
        }
        // A claim sends the ship away at once, and the timer shows ??? instead of a countdown.
        Assert.Equal("Just left...", Play.Shown("Reinforcements/Panel/Status"));
        Assert.Equal("???", Play.Shown("Timer/TimeLeft"));

        Play.Wait(10);
        // Ten seconds later the next ship is already on its way.
        Assert.Equal("Arriving in...", Play.Shown("Reinforcements/Panel/Status"));
        Assert.Equal(0, Engine.exceptionCount);
    }

    // ---------------------------------------------------------------- rules

    [Fact]
    public void UnpaidBundlesGrantNothingAndRestoreIsNotOfferedHere()
    {
        NewGame(0);
        Play.Tap("GemShop");
        Play.Tap("BundlesTab");
        // Both taps run inside one capture, so a single log holds both decline messages.
        string log = Logged(() => { Play.Tap("SuperGeneratorBundlePanel/Buy"); Play.Tap("TeslaBundlePanel/Buy"); });
        Assert.Contains("Product: 'bundle_super_generator', PurchaseFailureReason: PaymentDeclined", log);
        Assert.Contains("Product: 'bundle_tesla', PurchaseFailureReason: PaymentDeclined", log);
        string shop = Play.Screen();
        // A declined bundle must not count as bought. Its Buy button stays, and no gems, floor or
        // removed-ads flag is saved.
        Assert.DoesNotContain("Already bought", shop);
        Assert.Contains("SuperGeneratorBundlePanel(Clone)/Buy]", shop);
        Assert.Equal(0, Play.Saved("CurrencySaveGemsQuantity"));
        Assert.Equal(0, Play.Saved("FloorSaveFloorSuperGenerator1Quantity"));
        Assert.Equal(0, Play.Saved("FloorSaveFloorTesla1Quantity"));
        Assert.Equal(0, Play.Saved("BonuSaveResearchRemoveAdsQuantity"));

        Play.Tap("Back");
        Play.Tap("Options");
        // Options offers no Restore button. Calling RestorePurchases directly only logs that the
        // platform doesn't support it.
        Assert.DoesNotContain("Restore", Play.Screen());
        log = Logged(() => GameManager.gameManager.iapManager.RestorePurchases());
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform.", log);
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void ABundleIsBoughtOnceItsFloorAndRemovedAdsFollowAndItStaysBought()
    {
        NewGame(0);
        Play.Tap("GemShop");
        Play.Tap("BundlesTab");
        Approve("bundle_super_generator");
        Assert.Equal("Thank you!", Play.Shown("Instruction/Text"));
        // One approval grants 200 gems and the Super Generator floor, and shows a thank-you panel.
        Assert.Equal(200, Play.Saved("CurrencySaveGemsQuantity"));
        Assert.Equal(1, Play.Saved("FloorSaveFloorSuperGenerator1Quantity"));
        Play.Tap("Confirm");
        // The panel switches to Already bought and drops its Buy button.
        Assert.Equal("Already bought", Play.Shown("SuperGeneratorBundlePanel(Clone)/Bought"));
        Assert.DoesNotContain("SuperGeneratorBundlePanel(Clone)/Buy]", Play.Screen());

        // A second approval of the same bundle grants nothing more: gems stay at 200 and the floor
        // count stays at 1.
        Approve("bundle_super_generator");
        Assert.Equal(200, Play.Saved("CurrencySaveGemsQuantity"));
        Assert.Equal(1, Play.Saved("FloorSaveFloorSuperGenerator1Quantity"));

        // Removed ads: the boost is granted without an advert and the notice is gone.
        Play.Tap("Back");
        Play.Tap("Advert");
        Assert.DoesNotContain("AdNotice", Play.Screen());
        string log = Logged(() => Play.Tap("Watch"));
        Assert.DoesNotContain("Advert shown", log);
        Assert.Equal("1h", Play.Shown("Advert/Panel/ProductionBoost/amountText"));

        // Restarts with a new store controller on the same prefs. One second later the bundle is
        // still shown as bought.
        StartWithStore();
        Play.Wait(1);
        Play.Tap("GemShop");
        Play.Tap("BundlesTab");
        Assert.Equal("Already bought", Play.Shown("SuperGeneratorBundlePanel(Clone)/Bought"));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void TheTeslaBundleBuildsItsFloorAndBringsItBackOnStartWhenLost()
    {
        NewGame(0);
        Play.Tap("GemShop");
        Play.Tap("BundlesTab");
        Approve("bundle_tesla");
        Assert.Equal(1, Play.Saved("FloorSaveFloorTesla1Quantity"));
        // The bundle also grants the dark punch auto-cast research.
        Assert.Equal(1, Play.Saved("BonuSaveResearchAutoCastDarkPunchQuantity"));

        // An apocalypse clears the tesla floor; the bundle puts it back once the store is ready.
        PlayerPrefs.SetString("FloorSaveFloorTesla1Quantity", "0");
        // A fresh store makes the store set-up run again, and after one second the lost floor is
        // back at a count of 1.
        StartWithStore();
        Play.Wait(1);
        Assert.Equal(1, Play.Saved("FloorSaveFloorTesla1Quantity"));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void BoostTiersStopAtThreeRefillToFourHoursAndResetWhenTheBoostRunsOut()
    {
        NewGame(0);
        Play.Tap("Advert");
        Play.Tap("Watch");
        Play.Tap("Watch");
        // Three watches reach the top tier. Tier 3 is the last, so the panel then offers only a
        // refill.
        Play.Tap("Watch");
        Assert.Equal("Boost 3 active", Play.Shown("Tier3/Check"));
        Assert.Equal("Watch an Ad to set your remaining time to 4h...", Play.Shown("Advert/Panel/maxedText"));
        // Past tier 3, a watch sets the remaining time to 4h and does not raise the tier.
        Play.Tap("Watch");
        Assert.Equal("4h", Play.Shown("Advert/Panel/ProductionBoost/amountText"));
        // With tier 3 active, the all-producer speed bonus is 1.5, compared to three decimal
        // places.
        Assert.Equal(1.5, GameManager.gameManager.bonusManager.GetBonusAmount(BonusID.BonusAllProducerSpeed), 3);

        // Four hours plus a minute, so the boost has surely run out.
        Play.Wait(4 * 3600 + 60);
        // When the boost runs out, all three tier counts return to 0 and the speed bonus drops to
        // 0.
        Assert.Equal(0, Play.Saved("BonuSaveResearchAdBoost1Quantity"));
        Assert.Equal(0, Play.Saved("BonuSaveResearchAdBoost2Quantity"));
        Assert.Equal(0, Play.Saved("BonuSaveResearchAdBoost3Quantity"));
        Assert.Equal(0, GameManager.gameManager.bonusManager.GetBonusAmount(BonusID.BonusAllProducerSpeed));
        Play.Tap("Back");
        Play.Tap("Advert");
        // After the reset, the advert panel offers tier 1 again.
        Assert.Equal("Next: boost 1", Play.Shown("Tier1/Next"));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void AnUnclaimedShipLeavesAndASavedCountdownGoesOnAfterARestart()
    {
        NewGame(100);
        BuildPortAndOpenIt();
        // Fifty seconds after the port opens, the first ship has already docked.
        Play.Wait(50);
        Assert.Equal("Leaving in...", Play.Shown("Reinforcements/Panel/Status"));
        // TimeLeft reads whole seconds with a trailing s, such as "12s". Waiting that long plus
        // one second lets the ship leave unclaimed.
        Play.Wait(int.Parse(Play.Shown("Timer/TimeLeft").TrimEnd('s')) + 1);
        Assert.Equal("Just left...", Play.Shown("Reinforcements/Panel/Status"));
        // An unclaimed ship grants nothing.
        Assert.Equal(0, Play.Saved("CurrencySaveGemsQuantity"));

        Play.Wait(100);
        double left = Play.Saved("CurrencySaveDropShipTimeQuantity");
        // 100 s after leaving, the saved countdown to the next arrival lies between 190 and 210 s.
        Assert.InRange(left, 190, 210);
        Play.Start();
        Play.Wait(1);
        Play.Tap("Reinforcements");
        Assert.Equal("Arriving in...", Play.Shown("Reinforcements/Panel/Status"));
        // After the restart, the countdown goes on from the saved value. It is at most left and at
        // most 3 s below it, so it neither reset nor jumped ahead.
        Assert.InRange(Play.Saved("CurrencySaveDropShipTimeQuantity"), left - 3, left);
        Assert.Equal(0, Engine.exceptionCount);
    }
}
