using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Rewarded adverts: a reward is granted once its advert has been watched to the end, or at once
/// when ads are removed. Also holds the production boost reward that the boost currency resets.
/// </summary>
public class AdvertManager : Manager
{
    public ProductionBoostReward productionBoost;
    public string gameID;
    public string placementID = "rewardedVideo";

    private RewardEntity rewardToGive;
    private bool productionBoostRunning;

    public override void InitializeManager()
    {
        Advertisement.Initialize(gameID, false);
        productionBoostRunning = IsProductionBoostRunning();
    }

    /// <summary>
    /// Players who removed ads never wait for one, so an advert always counts as ready for them.
    /// </summary>
    public bool IsAdReady()
    {
        if (AdsRemoved())
        {
            return true;
        }
        return Advertisement.IsReady(placementID);
    }

    /// <summary>
    /// Grants through PurchaseOrUnlockSuccessful, since PurchaseOrUnlockEntity of an ad reward
    /// would come back here.
    /// </summary>
    public void ShowAdvert(RewardEntity reward)
    {
        if (AdsRemoved())
        {
            reward.PurchaseOrUnlockSuccessful();
        }
        else if (IsAdReady())
        {
            rewardToGive = reward;
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show(placementID, options);
        }
    }

    /// <summary>
    /// Skipped or failed adverts give nothing.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        RewardEntity reward = rewardToGive;
        rewardToGive = null;
        if (result == ShowResult.Finished && reward != null)
        {
            reward.PurchaseOrUnlockSuccessful();
        }
    }

    private bool IsProductionBoostRunning()
    {
        return GetCurrencyManager().FindCurrencyByID(productionBoost.currencyID).GetQuantity() > 0;
    }

    /// <summary>
    /// When the boost time runs out the currency zeroes the boost tiers directly, so the bonus
    /// totals are rebuilt once the boost is seen to have stopped.
    /// </summary>
    public override void ActionsPerSecond()
    {
        bool running = IsProductionBoostRunning();
        if (productionBoostRunning && !running)
        {
            GetBonusManager().UpdateAllBonusValues();
        }
        productionBoostRunning = running;
    }
}
