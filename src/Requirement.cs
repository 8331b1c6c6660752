/*
 * Base for unlock conditions tied to a linked entity whose quantity serves as the level.
 * Subclasses override the level-based check and spend, and the public wrappers pass the current
 * level. When saveOnceUnlocked is set, a pass is stored under RequirementSaveString plus
 * saveString, and later checks return true at once.
 */
using UnityEngine;

public class Requirement : GameClass {

	public bool saveOnceUnlocked;
	public string saveString;
	bool isUnlocked, alreadyChecked;

	public GameEntity linkedEntity;

	public virtual void LoadData(TextAsset textAsset, ImportManager importManager) {
		
	}

	public  int GetLinkedLevel() {
		int level = 0;
		if(linkedEntity != null) {
			level = (int)linkedEntity.GetQuantity();
		}
		return level;
	}

	public bool PurchaseOrUnlock() {
		if(CheckIfAlreadyUnlocked()) {
			return true;
		}

		if(CheckRequirements()) {
			SpendRequirements();
			return true;
		}

		return false;
	}

	bool CheckIfAlreadyUnlocked() {
		if(saveOnceUnlocked == false) {
			return false;
		}

		if(isUnlocked) {
			return true;
		}
		
		// The save is read only on the first check; later checks use the cached flag.
		if(alreadyChecked == false) {
			alreadyChecked = true;

			if(GetSaveManager().GetSaveInt("RequirementSaveString" + saveString) == 1) {
				isUnlocked = true;
				return true;
			}
		}

		return false;
	}

	public bool CheckRequirements() {
		if(CheckIfAlreadyUnlocked()) {
			return true;
		}

		if(CheckRequirements(GetLinkedLevel())) {
			GetSaveManager().SetSaveInt("RequirementSaveString" + saveString, 1);
			isUnlocked = true;
			return true;
		}

		return false;
	}
	public virtual bool CheckRequirements(int level) {
		return true;
	}
	public void SpendRequirements() {
		SpendRequirements(GetLinkedLevel());
	}

	public virtual void SpendRequirements(int level) {
		
	}
}
