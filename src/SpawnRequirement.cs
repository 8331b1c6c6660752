/*
 * CurrencyRequirement that loads its costs from the costType1/2 and costAmount1/2 columns instead.
 * It reads both columns without first testing that they exist, and a type array that comes back
 * empty adds no entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnRequirement : CurrencyRequirement {
    public override void LoadData(TextAsset textAsset, ImportManager importManager) {
        List<CurrencyRequirementObject> newList = new List<CurrencyRequirementObject>();

        for(int i = 0; i < 2; i++) {
            CurrencyID[] purchaseTypes = importManager.GetCurrencyIDArray(textAsset, linkedEntity.GetEntityID().ToString(), "costType" + (i + 1));

            if(purchaseTypes.Length > 0) {
                newList.Add(new CurrencyRequirementObject());
                newList[newList.Count - 1].currencyType = purchaseTypes;
                newList[newList.Count - 1].currencyAmount = importManager.GetDoubleArray(textAsset, linkedEntity.GetEntityID().ToString(), "costAmount" + (i + 1));
            }
        }

        currencyRequirements = newList.ToArray();
    }
}
