using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Owns all Currency objects, ticks the decaying ones and picks weighted random drops.
/// </summary>
public class CurrencyManager : Manager {
    // Has to match with its ID above
    public List<Currency> currencies;

    // For those who decay
    public List<Currency> decayCurrencies;
    public List<Currency> possibleDroppableCurrencies;

    public Currency currencyTemplate;

    public bool IsThereAnyOfflineCurrencies()
    {
        for (int i = 0; i < currencies.Count; i++)
        {
            if (currencies[i].GetOfflineAmount() > 0)
            {
                return true;
            }
        }
        return false;
    }

    public override void RebuildData(TextAsset fileToCheck, ImportManager importManager)
    {
        // Order matters: recreate to the file's ID count, assign IDs by position, then load each
        // currency's data.
        DestroyAllCurrencies();
        AddAllCurrencies(importManager.GetNumberOfIDs(fileToCheck));
        SetAllCurrencyIDs(fileToCheck, importManager);
        LoadData(fileToCheck, importManager);
    }

    public void DestroyAllCurrencies()
    {
        if (currencies.Count > 0)
        {
            for (int i = 0; i < currencies.Count; i++)
            {
                // DestroyImmediate also works outside play mode, where Destroy cannot be used.
                DestroyImmediate(currencies[i].gameObject);
            }
        }
        currencies.Clear();
    }

    public void AddAllCurrencies(int number)
    {
        for (int i = 0; i < number; i++)
        {
            Currency newCurrency = Instantiate(currencyTemplate);
            newCurrency.transform.SetParent(transform);
            currencies.Add(newCurrency);
        }
    }

    void SetAllCurrencyIDs(TextAsset fileToCheck, ImportManager importManager)
    {
        CurrencyID[] allCurrenyIDs = importManager.GetEntityIDsAsCurrencyIDs(fileToCheck);

        for (int i = 0; i < currencies.Count; i++)
        {
            // Expects the ID array to have at least as many entries as currencies.
            // AddAllCurrencies sized the list from the same file.
            currencies[i].currencyID = allCurrenyIDs[i];
            currencies[i].transform.name = allCurrenyIDs[i].ToString();
        }
    }

    public override void LoadData(TextAsset fileToCheck, ImportManager importManager)
    {
        for (int i = 0; i < currencies.Count; i++)
        {
            currencies[i].LoadData(fileToCheck, importManager);
        }
    }

    public override GameEntity[] GetAllEntitiesForLoadData()
    {
        return currencies.ToArray();
    }

    // Get the currency from the dungeon
    public void CreatePossibleDroppableCurrencies()
    {
        possibleDroppableCurrencies.Clear();
        // Get the currencies based on the dungeon
        List<FloorProducerEntity> allProducers = GetTowerManager().allProducerFloors;

        // First get a list of all possible ones
        for (int i = 0; i < allProducers.Count; i++)
        {
            // Only check unlocked ones
            if (allProducers[i].IsUnlocked())
            {
                // Loop each currency for each of them
                // Only check up to quantity owned
                for (int n = 0; n < allProducers[i].gameEntities.Length; n++)
                {
                    // Only slots below the quantity owned count; quantity 2 checks slots 0 and 1.
                    // The same currency can be added more than once, which raises its chance in
                    // the weighted pick.
                    if (allProducers[i].GetQuantity() > n)
                    {
                        Currency newCurrency = GetCurrencyManager().FindCurrencyByID(allProducers[i].GetCurrencyDropByEntityNumber(n).GetDropType(0));
                        // Only add currency that CAN drop
                        if (newCurrency.probability > 0)
                        {
                            possibleDroppableCurrencies.Add(newCurrency);
                        }
                    }
                }
            }
        }
    }

    // Get a currency for dark punch
    public Currency GetCurrencyForDarkPunch()
    {
        // If there are no currencies return null
        if (possibleDroppableCurrencies.Count <= 0)
        {
            // An empty list gives null here rather than drawing from it.
            return null;
        }
        // Pick based on probability
        return GetRandomDroppableCurrency(possibleDroppableCurrencies);
    }

    // Get a random currency from the list based on its probability
    public Currency GetRandomDroppableCurrency(List<Currency> newCurrencies)
    {
        // Get the total probability first
        int totalProbability = 0;
        int randomProbability = 0;
        // Getting the total of all available probability pool so can use that as the base pool
        int totalProbabilityValue = 0;
        for (int t = 0; t < newCurrencies.Count; t++)
        {
            // The integer Random.Range below excludes this total, so every roll falls inside one
            // currency's range.
            totalProbabilityValue += newCurrencies[t].probability;
        }

        // Find out a random number in the probability pool, of the loot that COULD drop
        randomProbability = Random.Range(0, totalProbabilityValue);
        // Match the value
        for (int c = 0; c < newCurrencies.Count; c++)
        {
            // Cumulative walk over the weights. With probabilities 3 and 1 the roll is 0 to 3:
            // rolls 0 to 2 pick the first currency and 3 picks the second.
            totalProbability += newCurrencies[c].probability;
            if (randomProbability < totalProbability)
            {
                return newCurrencies[c];
            }
        }

        // Should never reach here but just in case
        return null;
    }

    public override void ResetManager()
    {
        for (int i = 0; i < currencies.Count; i++)
        {
            // Every currency is reset before Prestige is granted, so the grant is not wiped.
            currencies[i].Reset();
        }

        // Give 1 prestige
        FindCurrencyByID(CurrencyID.Prestige).IncreaseQuantity(1);
    }

    // This resets the idle currency used for offline tracker
    public void ResetOfflineCurrenciesEarned()
    {
        for (int i = 0; i < currencies.Count; i++)
        {
            currencies[i].SetOfflineAmount(0);
        }
    }

    public override void AdjustForOfflineTime(double amount, bool timeWarp)
    {
        // Don't apply for time warp
        if (timeWarp == false)
        {
            // Go through each one and decay it from the offline amount
            for (int i = 0; i < decayCurrencies.Count; i++)
            {
                // Offline decay uses the offline duration in place of the tick's 0.1.
                decayCurrencies[i].DecayCurrency(amount);
            }
        }
    }

    public void RewardDoubleOfflineCurrencies()
    {
        for (int i = 0; i < currencies.Count; i++)
        {
            if (currencies[i].GetOfflineAmount() > 0)
            {
                // Adds the offline amount again, and doubles the recorded offline amount so it
                // matches what was given.
                currencies[i].IncreaseQuantity(currencies[i].GetOfflineAmount());
                currencies[i].IncreaseOfflineAmount(currencies[i].GetOfflineAmount());
            }
        }
    }

    // Get a list of all Currencies that were earned while offline
    // This will be used for UI purposes
    public List<GameEntity> GetOfflineCurrenciesEarned()
    {
        List<GameEntity> offlineCurrencies = new List<GameEntity>();
        for (int i = 0; i < currencies.Count; i++)
        {
            // Any nonzero offline amount is listed, negative ones included.
            if (currencies[i].GetOfflineAmount() != 0)
            {
                offlineCurrencies.Add(currencies[i]);
            }
        }
        return offlineCurrencies;
    }

    // Collect the currencies that decay
    public override void InitializeManager()
    {
        for (int i = 0; i < currencies.Count; i++)
        {
            if (currencies[i].decays == true)
            {
                // Appends without clearing, so this expects to run once per scene.
                decayCurrencies.Add(currencies[i]);
            }
        }
    }

    // Every tick
    public override void ActionsPerTick()
    {
        // Go through each one and decay it
        for (int i = 0; i < decayCurrencies.Count; i++)
        {
            // 0.1 matches the GameManager tick interval.
            decayCurrencies[i].DecayCurrency(0.1f);
        }
    }

    public void Cheat()
    {
    }

    public Currency FindCurrencyByID(CurrencyID currencyID)
    {
        for (int i = 0; i < currencies.Count; i++)
        {
            if (currencies[i].currencyID == currencyID)
            {
                return currencies[i];
            }
        }
        // Returns null when no currency has this ID.
        return null;
    }

    // Action to update the UI elements
    public delegate void UpdateCurrencyNow();
    public event UpdateCurrencyNow updateCurrency;
    public void UpdateCurrency()
    {
        // The null check avoids invoking the event when it has no subscribers.
        if (updateCurrency != null)
        {
            updateCurrency();
        }
    }

    public override GameEntity[] GetEntityListBySlotID(int slotNumber)
    {
        return GetCurrencyForInventory(slotNumber);
    }

    // Get all currencies that have quantity are not zero, but allow zero when slotNumber is 0
    public GameEntity[] GetCurrencyForInventory(int slotNumber)
    {
        List<GameEntity> gameEntities = new List<GameEntity>();
        for (int i = 0; i < currencies.Count; i++)
        {
            // If it's shown, you own some of it
            if ((currencies[i].showInWallet == true) && (currencies[i].GetQuantity() > 0))
            {
                // Add all of it
                if (slotNumber == 0)
                {
                    // Slot 0 lists every wallet currency with a positive quantity. Other slots
                    // filter by currency type.
                    gameEntities.Add(currencies[i]);
                }
                // Otherwise, only show for those equal in slotNumber
                else if (currencies[i].GetCurrencyType() == slotNumber)
                {
                    gameEntities.Add(currencies[i]);
                }
            }
        }
        return gameEntities.ToArray();
    }
}
