/*
 * Groups several bonus entities so they can be loaded, reset, refreshed and summed together. Each
 * group-wide call loops over the bonus array and forwards to every member. Totals such as levels
 * bought, maxed research, currency spent and bonus value are sums over the members.
 */
using UnityEngine;

public class BonusHolder : GameEntity {

	public BonusEntity[] bonus;

	public bool clearOnReset;
	public bool bookResearch;

	public override void LoadData(TextAsset fileToCheck, ImportManager importManager){
		for(int i=0;i<bonus.Length;i ++){
			bonus[i].LoadData(fileToCheck, importManager);
		}
	}

	public int GetNumberOfLevel(){
		int numberOfLevels = 0;
		for(int i=0;i<bonus.Length;i++){
			numberOfLevels += (int)bonus[i].GetQuantity();
		}
		return numberOfLevels;
	}

	/// <summary>
	/// Gives 0 unless bookResearch is set, so only holders flagged as book research count toward
	/// this total.
	/// </summary>
	public int GetNumberOfMaxedResearch(){
		int numberMaxed = 0;
		if(bookResearch){
			for(int i=0;i<bonus.Length;i++){
				if(bonus[i].IsQuantityMax()){
					numberMaxed ++;
				}
			}
		}
		return numberMaxed;
	}

	public double CalculateAmountSpentOnResource(CurrencyID currencyID){
		double amountSpent = 0;
		for(int i=0;i<bonus.Length;i++){
			amountSpent += bonus[i].GetPurchaseRequirement().CalculateAmountSpentOnSpecificCurrency(currencyID);
		}
		return amountSpent;
	}

	public bool GetClearOnReset(){
		return clearOnReset;
	}

	/// <summary>
	/// Members are reset only when clearOnReset is set; otherwise their levels survive.
	/// </summary>
	public void ResetBonusHolder(){
		if(GetClearOnReset()){
			for(int i=0;i<bonus.Length;i++){
				bonus[i].Reset();
			}
		}
	}

	public void UpdateBonusValues(){
		for(int i=0;i<bonus.Length;i++){
			bonus[i].UpdateBonusValues();
		}
	}

	public BonusEntity GetBonusEntityByPosition(int position){
		// Returns null when position is past the end of the array.
		if(position < bonus.Length){
			return bonus[position];
		}
		return null;
	}

	/// <summary>
	/// Each member returns 0 for IDs other than its own, so this total is the combined value of all
	/// members that share bonusID.
	/// </summary>
	public double GetBonusValue(BonusID bonusID){
		double valueToReturn = 0;
		for(int i=0;i<bonus.Length;i++){
			valueToReturn += bonus[i].GetBonusAmount(bonusID);
		}
		return valueToReturn;
	}
}
