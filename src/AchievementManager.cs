using UnityEngine;

/// <summary>
/// Owns the achievements: records progress as the game reports it, counts the tiers ready to claim
/// and the share completed. Platform achievements and leaderboards are not available here, so
/// their reports are logged.
/// </summary>
public class AchievementManager : Manager
{
    public AchievementEntity[] allAchievements;
    public int numberOfUnclaimedAchievements;

    private double bestSoulsReported;
    private double bestDarkEnergyReported;

    public override void LoadData(TextAsset fileToCheck, ImportManager importManager)
    {
        for (int i = 0; i < allAchievements.Length; i++)
        {
            allAchievements[i].LoadData(fileToCheck, importManager);
        }
    }

    public override GameEntity[] GetAllEntitiesForLoadData()
    {
        return allAchievements;
    }

    public override GameEntity[] GetEntityListBySlotID(int slotNumber)
    {
        return allAchievements;
    }

    public override void InitializeManager()
    {
        for (int i = 0; i < allAchievements.Length; i++)
        {
            allAchievements[i].ReportAllAchievements();
        }
        CalculateNumberOfAchievements();
    }

    public AchievementEntity FindAchievementByID(EntityID entityID)
    {
        for (int i = 0; i < allAchievements.Length; i++)
        {
            if (allAchievements[i].GetEntityID() == entityID)
            {
                return allAchievements[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Additive achievements add the amount; the others are given a running total, which only
    /// raises progress, so spending souls or losing the streak never takes progress back.
    /// </summary>
    public void IncreaseAchievementValue(EntityID entityID, double amount)
    {
        AchievementEntity achievement = FindAchievementByID(entityID);
        if (achievement == null)
        {
            return;
        }
        if (achievement.isAdditive)
        {
            achievement.IncreaseAchievementProgress(amount);
        }
        else if (amount > achievement.GetAchievementProgress())
        {
            achievement.SetAchievementProgress(amount);
        }
        CalculateNumberOfAchievements();
    }

    public void CalculateNumberOfAchievements()
    {
        numberOfUnclaimedAchievements = 0;
        for (int i = 0; i < allAchievements.Length; i++)
        {
            if (allAchievements[i].CheckAchievementGoal())
            {
                numberOfUnclaimedAchievements += 1;
            }
        }
    }

    /// <summary>
    /// Claimed tiers over all tiers, as a percentage: 3 of 39 tiers gives 7.69.
    /// </summary>
    public double AchievementsCompletedPercentage()
    {
        double claimed = 0;
        double total = 0;
        for (int i = 0; i < allAchievements.Length; i++)
        {
            claimed += allAchievements[i].GetQuantity();
            total += allAchievements[i].GetMaxQuantity();
        }
        if (total <= 0)
        {
            return 0;
        }
        return claimed / total * 100;
    }

    public void CompleteAchievement(string platformAchievementID)
    {
        Debug.Log("Achievement unlocked: " + platformAchievementID);
    }

    /// <summary>
    /// A leaderboard keeps each player's best, so only a new best is posted.
    /// </summary>
    public void ReportSoulLeaderboard(double amount)
    {
        if (amount > bestSoulsReported)
        {
            bestSoulsReported = amount;
            Debug.Log("Leaderboard Souls: " + amount);
        }
    }

    public void ReportDarkEnergyLeaderboard(double amount)
    {
        if (amount > bestDarkEnergyReported)
        {
            bestDarkEnergyReported = amount;
            Debug.Log("Leaderboard Dark Energy: " + amount);
        }
    }
}
