/*
 * Holds a currency cost that changes with each level of the linked entity, kept as up to two cost
 * entries, each a pair of arrays indexed by level. LoadData fills the entries from an imported
 * table. The getters read the entry at the entity's current quantity, clamping to the last element
 * past the end or once maxed. CheckRequirements and SpendRequirements test or take every entry at
 * a given level through the currency manager; once maxed, checks pass and nothing is spent.
 */
using UnityEngine;
using System.Collections.Generic;

public class CurrencyRequirement : Requirement {
    public CurrencyRequirementObject[] currencyRequirements;

    public override void LoadData(TextAsset textAsset, ImportManager importManager) {
        List<CurrencyRequirementObject> newList = new List<CurrencyRequirementObject>();

        for(int i = 0; i < 2; i++) {
            // Columns are purchaseType1/2 and purchaseAmount1/2, read from the row keyed by the
            // linked entity's ID, so linkedEntity must be set first; a missing column or an empty
            // type array adds no entry.
            if(importManager.DoesColumnExist(textAsset, "purchaseType" + (i + 1))) {

                CurrencyID[] purchaseTypes = importManager.GetCurrencyIDArray(textAsset, linkedEntity.GetEntityID().ToString(), "purchaseType" + (i + 1));

                if(purchaseTypes.Length > 0) {
                    newList.Add(new CurrencyRequirementObject());
                    newList[newList.Count - 1].currencyType = purchaseTypes;
                    newList[newList.Count - 1].currencyAmount = importManager.GetDoubleArray(textAsset, linkedEntity.GetEntityID().ToString(), "purchaseAmount" + (i + 1));
                }
            }
        }

        currencyRequirements = newList.ToArray();
    }

    public bool IsRequirementMaxed() {
        if(linkedEntity != null && linkedEntity.IsQuantityMax()){
            return true;
        }

        // Maxed once the level reaches the length of the first entry's amounts: with 5 amounts,
        // level 5 or more is maxed.
        if(currencyRequirements[0] != null && GetLinkedLevel() >= currencyRequirements[0].currencyAmount.Length) {
            return true;
        }

        return false;
    }

    public override bool CheckRequirements(int level) {
        if(FindFirstFailedCurrency(level) != CurrencyID.None) {
            return false;
        }

        return true;
    }

    public override void SpendRequirements(int level) {
        for(int i = 0; i < currencyRequirements.Length; i++) {
            if(!IsRequirementMaxed()) {
                // Indexes by level directly with no clamping, so the level must fall inside each
                // entry's arrays unless the requirement is maxed.
                SpendCurrencyAmount(currencyRequirements[i].currencyType[level], currencyRequirements[i].currencyAmount[level]);
            }
        }
    }

    public CurrencyID FindFirstFailedCurrency(int level) {
        for(int i = 0; i < currencyRequirements.Length; i++) {
            // Returns the currency of the first entry that is short at this level; None means all
            // entries are met, or the requirement is maxed.
            if(!IsRequirementMaxed() && !CheckCurrencyAmount(currencyRequirements[i].currencyType[level], currencyRequirements[i].currencyAmount[level])) {
                return currencyRequirements[i].currencyType[level];
            }
        }

        return CurrencyID.None;
    }

    public bool DoesCurrencyMatchAnyCost(CurrencyID newCurrencyID) {
        for(int i = 0; i < currencyRequirements.Length; i++) {
            if(GetCurrencyID(i) == newCurrencyID) {
                return true;
            }
        }

        return false;
    }

    public CurrencyID GetCurrencyID(int number) {
        return GetCurrencyID(number, GetLinkedLevel());
    }

    public CurrencyID GetCurrencyID(int number, int level) {
        if(number >= currencyRequirements.Length) {
            return CurrencyID.None;
        } else if(IsRequirementMaxed()) {
            // This branch and the next clamp to the last type: with three types and level 7, index
            // 2 is returned.
            return currencyRequirements[number].currencyType[currencyRequirements[number].currencyType.Length - 1];
        }else if(level >= currencyRequirements[number].currencyType.Length) {
            return currencyRequirements[number].currencyType[currencyRequirements[number].currencyType.Length - 1];
        } else {
            return currencyRequirements[number].currencyType[level];
        }
    }

    public double GetNextCurrencyAmount(int number) {
        // Uses level + 1, clamped the same way, so at the last level the next amount equals the
        // current one.
        return GetCurrencyAmount(number, GetLinkedLevel() + 1);
    }

    public double GetCurrencyAmount(int number) {
        return GetCurrencyAmount(number, GetLinkedLevel());
    }

    public double GetCurrencyAmount(int number, int level) {
        if(number >= currencyRequirements.Length) {
            return 0;
        } else if(IsRequirementMaxed()) {
            return currencyRequirements[number].currencyAmount[currencyRequirements[number].currencyAmount.Length - 1];
        } else if(level >= currencyRequirements[number].currencyAmount.Length) {
            return currencyRequirements[number].currencyAmount[currencyRequirements[number].currencyAmount.Length - 1];
        } else {
            return currencyRequirements[number].currencyAmount[level];
        }
    }

    public double CalculateAmountSpentOnSpecificCurrency(CurrencyID currencyID) {
        int curLevel = GetLinkedLevel();
        double total = 0;
        for(int i = 0; i < currencyRequirements.Length; i++) {
            for(int x = 0; x < currencyRequirements[i].currencyType.Length; x++) {
                // Sums every matching cost for levels below the current one, i.e. what has already
                // been paid: at level 3 with one currency costing 10, 20, 40, 80, the total is 70.
                if(currencyID == currencyRequirements[i].currencyType[x] && curLevel > x) {
                    total += currencyRequirements[i].currencyAmount[x];
                }
            }
        }

        return total;
    }

    public bool CheckCurrencyAmount(CurrencyID newCurrencyID, double currencyAmount) {
        // Cost slots typed None always count as met, and SpendCurrencyAmount skips them.
        if(newCurrencyID == CurrencyID.None) {
            return true;
        }
        if(newCurrencyID == CurrencyID.Days) {
            Currency days = GetCurrencyManager().FindCurrencyByID(CurrencyID.Days);
            return days.SpendDays(currencyAmount);
        } else {
            Currency newCurrency = GetCurrencyManager().FindCurrencyByID(newCurrencyID);
            if(newCurrency.GetQuantity() >= currencyAmount) {
                return true;
            } else {
                return false;
            }
        }
    }

    public void SpendCurrencyAmount(CurrencyID newCurrencyID, double currencyAmount) {
        if(newCurrencyID != CurrencyID.None) {
            Currency newCurrency = GetCurrencyManager().FindCurrencyByID(newCurrencyID);
            // The amount is passed negated, so SpendQuantity receives a negative value for a
            // positive cost.
            newCurrency.SpendQuantity(-1 * currencyAmount);
        }
    }
}

/// <summary>
/// One cost entry: currencyType[level] and currencyAmount[level] give the currency and amount for
/// that level, so the two arrays are read in step.
/// </summary>
[System.Serializable]
public class CurrencyRequirementObject {
	public CurrencyID[] currencyType;
	public double[] currencyAmount;
}
