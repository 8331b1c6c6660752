/*
 * Passes the import file to each configured currency drop so it can load its data, and returns the
 * drops as entities for load data.
 */
using UnityEngine;

public class DropManager : Manager
{
    // The holder for all items to drop
    public CurrencyDrop[] allCurrencyDrops;

    public override void LoadData(TextAsset fileToCheck, ImportManager importManager)
    {
        for (int i = 0; i < allCurrencyDrops.Length; i++)
        {
            allCurrencyDrops[i].LoadData(fileToCheck, importManager);
        }
    }
    public override GameEntity[] GetAllEntitiesForLoadData()
    {
        return allCurrencyDrops;
    }
}
