/*
 * Builds daily reward entities from an imported data file and flags the promotional button when
 * the claimed-day count differs from the day count. RebuildData runs in a fixed order: destroy
 * existing rewards, instantiate one per ID in the file, assign IDs by list index, then load each
 * reward's data.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyRewardManager : Manager
{
    // Template entity for reward
    public RewardCurrencyEntity rewardTemplate;
    // Holder for all rewards
    public List<RewardCurrencyEntity> allRewards = new List<RewardCurrencyEntity>();

    public override bool ShowPromotionalButton()
    {
        // Any mismatch shows the button, not only when fewer days are claimed; e.g. Days 3 and
        // DaysClaimed 2 returns true.
        if (GetCurrencyManager().FindCurrencyByID(CurrencyID.DaysClaimed).GetQuantity() != GetCurrencyManager().FindCurrencyByID(CurrencyID.Days).GetQuantity())
        {
            return true;
        }
        return false;
    }

    // Building all rewards
    public override void RebuildData(TextAsset fileToCheck, ImportManager importManager)
    {
        DestroyAllRewards();
        AddAllCurrencies(importManager.GetNumberOfIDs(fileToCheck));
        // Must come after AddAllCurrencies, because IDs are matched to rewards by index and the ID
        // array needs at least as many entries as rewards.
        SetAllEntityIDs(fileToCheck, importManager);
        LoadData(fileToCheck, importManager);
    }

    // Destroy all rewards
    public void DestroyAllRewards()
    {
        if (allRewards.Count > 0)
        {
            for (int i = 0; i < allRewards.Count; i++)
            {
                // DestroyImmediate removes the objects right away, so the list can be cleared and
                // refilled within the same rebuild.
                DestroyImmediate(allRewards[i].gameObject);
            }
        }
        allRewards.Clear();
    }
    // Add all currencies
    public void AddAllCurrencies(int number)
    {
        for (int i = 0; i < number; i++)
        {
            RewardCurrencyEntity newReward = Instantiate(rewardTemplate);
            newReward.transform.SetParent(transform);
            allRewards.Add(newReward);
        }
    }

    // Set all entity ids 
    void SetAllEntityIDs(TextAsset fileToCheck, ImportManager importManager)
    {
        EntityID[] allEntityIDs = importManager.GetEntityIDsAsEntityIDs(fileToCheck);
        for (int i = 0; i < allRewards.Count; i++)
        {
            allRewards[i].entityID = allEntityIDs[i];
            allRewards[i].transform.name = allEntityIDs[i].ToString();
        }
    }

    // Loading data
    public override void LoadData(TextAsset fileToCheck, ImportManager importManager)
    {
        for (int i = 0; i < allRewards.Count; i++)
        {
            allRewards[i].LoadData(fileToCheck, importManager);
        }
    }

    public override GameEntity[] GetAllEntitiesForLoadData()
    {
        return allRewards.ToArray();
    }
}
