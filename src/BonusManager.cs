using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns every bonus holder and keeps one total per bonus ID, summed over all of them; gameplay
/// reads bonuses only through GetBonusAmount.
/// </summary>
public class BonusManager : Manager
{
    public BonusHolder[] bonusHolders;
    /// <summary>
    /// The soul shop chants; they are also listed in bonusHolders.
    /// </summary>
    public BonusHolder[] chantHolders;

    private Dictionary<BonusID, double> bonusValues;

    public override void LoadData(TextAsset fileToCheck, ImportManager importManager)
    {
        for (int i = 0; i < bonusHolders.Length; i++)
        {
            bonusHolders[i].LoadData(fileToCheck, importManager);
        }
    }

    public override GameEntity[] GetAllEntitiesForLoadData()
    {
        return bonusHolders;
    }

    public override void InitializeManager()
    {
        UpdateAllBonusValues();
    }

    /// <summary>
    /// Unknown IDs give 0. Floors read bonuses while the tower is built, before this manager is
    /// initialized, so the first read builds the totals.
    /// </summary>
    public double GetBonusAmount(BonusID bonusID)
    {
        if (bonusValues == null)
        {
            UpdateAllBonusValues();
        }
        double amount;
        if (bonusValues.TryGetValue(bonusID, out amount))
        {
            return amount;
        }
        return 0;
    }

    /// <summary>
    /// Totals are rebuilt from nothing, each ID summed over every holder, so bonuses that share an
    /// ID add up and a holder's second bonus ID is counted too.
    /// </summary>
    public void UpdateAllBonusValues()
    {
        bonusValues = new Dictionary<BonusID, double>();
        foreach (BonusID bonusID in Enum.GetValues(typeof(BonusID)))
        {
            for (int i = 0; i < bonusHolders.Length; i++)
            {
                UpdateBonusValue(bonusID, bonusHolders[i].GetBonusValue(bonusID));
            }
        }
    }

    /// <summary>
    /// Adds one source's amount to the total for its ID.
    /// </summary>
    public void UpdateBonusValue(BonusID bonusID, double amount)
    {
        if (bonusValues == null)
        {
            bonusValues = new Dictionary<BonusID, double>();
        }
        double total;
        bonusValues.TryGetValue(bonusID, out total);
        bonusValues[bonusID] = total + amount;
    }

    /// <summary>
    /// Only holders flagged to clear lose their levels; the rest carry over to the next tower.
    /// </summary>
    public override void ResetManager()
    {
        for (int i = 0; i < bonusHolders.Length; i++)
        {
            bonusHolders[i].ResetBonusHolder();
        }
        UpdateAllBonusValues();
    }

    public override void CheckAchievements()
    {
        base.CheckAchievements();

        int maxedResearch = 0;
        for (int i = 0; i < bonusHolders.Length; i++)
        {
            maxedResearch += bonusHolders[i].GetNumberOfMaxedResearch();
        }

        int chantLevels = 0;
        for (int i = 0; i < chantHolders.Length; i++)
        {
            chantLevels += chantHolders[i].GetNumberOfLevel();
        }

        GetAchievementManager().IncreaseAchievementValue(EntityID.AchievementMaxResearch, maxedResearch);
        GetAchievementManager().IncreaseAchievementValue(EntityID.AchievementChantsLevels, chantLevels);
    }
}
