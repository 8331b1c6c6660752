/*
 * Defines a multi-tier achievement. Its tier is the entity quantity, and each tier indexes
 * parallel arrays of descriptions, goals and Google Play IDs loaded from the text asset. Progress
 * is a separate saved double that is added to from outside and compared with the current tier's
 * goal. ClaimAchievement pays the currency drop, reports the tier's ID, raises the quantity by one
 * and asks the achievement manager to recount. Quantity therefore runs from 0 up to the number of
 * goals.
 */
using UnityEngine;

public class AchievementEntity : GameEntity {
	public string achievementID;
	public string[] achievementDesc;
	public double[] achievementGoals;
	public string[] achievementIDGooglePlay;
	public Sprite entityIcon;
	public bool isAdditive;
	public CurrencyDrop currencyDrop;

	public override void LoadData(TextAsset textAsset, ImportManager importManager){
		entityName = importManager.GetString(textAsset, GetEntityID().ToString(), "entityName");
		achievementDesc = importManager.GetStringArray(textAsset, GetEntityID().ToString(), "achievementDesc");
		achievementGoals = importManager.GetDoubleArray(textAsset, GetEntityID().ToString(), "achievementGoals");
		achievementID = importManager.GetString(textAsset, GetEntityID().ToString(), "achievementID");
		achievementIDGooglePlay = importManager.GetStringArray(textAsset, GetEntityID().ToString(), "achievementIDGooglePlay");
		isAdditive = importManager.GetBool(textAsset, GetEntityID().ToString(), "isAdditive");
		saveString = "AchievementSave" + GetEntityID().ToString();
		string iconToGetName = importManager.GetString(textAsset, GetEntityID().ToString(), "entityIcons");
		Sprite[] allIcons = Resources.LoadAll<Sprite>("AchievementIcons");
		// The last sprite in the AchievementIcons resources whose name equals the configured icon
		// name is kept; if none matches, entityIcon keeps its previous value.
		for(int j=0;j<iconToGetName.Length;j++){
			for(int i=0;i<allIcons.Length;i++){
				if(allIcons[i].name == iconToGetName){
					entityIcon = allIcons[i];
				}
			}
		}
		if(currencyDrop != null){
			currencyDrop.LoadData(textAsset, importManager);
		}
	}
	public override string GetSaveString(){
		return saveString;
	}
	public override Sprite GetEntityIcon(){
		return entityIcon;
	}

	/// <summary>
	/// Quantity is the index into achievementGoals: with goals [10, 100, 1000] and quantity 1 the
	/// goal is 100; once IsQuantityMax reports true the last goal is returned instead.
	/// </summary>
	public double GetAchievementGoal(){
		double goalToReturn = 0;
		if(IsQuantityMax()){
            goalToReturn = achievementGoals[achievementGoals.Length - 1];
		}else{
            goalToReturn = achievementGoals[(int)GetQuantity()];
		}
		
		return goalToReturn;
	}
	
	/// <summary>
	/// Re-reports every tier already claimed: with quantity 2 the IDs at index 0 and 1 are sent.
	/// </summary>
	public void ReportAllAchievements(){
		for(int i=0;i<achievementIDGooglePlay.Length;i ++){
			if(GetQuantity() > i){
				GetAchievementManager().CompleteAchievement(achievementIDGooglePlay[i]);
			}
		}
	}

	public string GetAchievementString(){
		return achievementIDGooglePlay[(int)GetQuantity()];
	}

	/// <summary>
	/// Checked in order: fully completed, then claimable, otherwise the description for the current
	/// tier.
	/// </summary>
	public override string GetEntityDesc(){
		if(IsQuantityMax()){
			return "This achievement has been completed.";
		}else if(CheckAchievementGoal()){
			return "Claim this reward.";
		}
		return achievementDesc[(int)GetQuantity()];
	}

	/// <summary>
	/// Progress is stored under its own key and ClaimAchievement never resets it, so it accumulates
	/// across tiers and each goal is compared against the running total.
	/// </summary>
	public double GetAchievementProgress(){
		return GetSaveManager().GetSaveDouble("Achievement" + entityID + "Progress");
	}

	public void SetAchievementProgress(double amount){
		GetSaveManager().SetSaveDouble("Achievement" + entityID + "Progress", amount);
	}

	public void IncreaseAchievementProgress(double amount){
		SetAchievementProgress(GetAchievementProgress() + amount);
	}

	public bool CheckAchievementGoal(){
		if(GetQuantity() > achievementGoals.Length){
			return false;
		}

		if(!IsQuantityMax() && GetAchievementProgress() >= GetAchievementGoal()){
			return true;
		}
		return false;
	}

	/// <summary>
	/// The currency is paid before the quantity rises, so GetAchievementString still gives the ID
	/// of the tier being claimed.
	/// </summary>
	public void ClaimAchievement(){
		if(!IsQuantityMax() && CheckAchievementGoal ()){
			currencyDrop.GiveDrop(0, 1, 0, 1);
			GetAchievementManager().CompleteAchievement(GetAchievementString());
			SetQuantity(GetQuantity() + 1);
			GetAchievementManager().CalculateNumberOfAchievements();
		}
	}
	/// <summary>
	/// One tier per goal, so with three goals quantity can reach 3.
	/// </summary>
	public override double GetMaxQuantity(){
		return achievementGoals.Length;
	}
}
