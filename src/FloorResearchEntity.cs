/*
 * A floor whose upgrades unlock research bonus holders in order. The panel lists either the
 * holders themselves or the bonuses of the unlocked holders, and upgrading goes through a confirm
 * panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloorResearchEntity : FloorEntity {

	public BonusHolder[] researchBonusHolders;
	public bool showResearchHolders;

	public override GameEntity[] GetFloorGameEntities(int slotNumber){
		if(showResearchHolders){
			// With showResearchHolders set, the holders are listed and the quantity is not
			// checked.
			return researchBonusHolders;
		}

		List<GameEntity> newList = new List<GameEntity>();
		newList.Add(this);
		// Holders 0 to Quantity minus 1 are unlocked, and each adds all of its bonuses after the
		// floor itself.
		for(int i=0;i<GetQuantity();i++){
			for(int j=0;j<researchBonusHolders[i].bonus.Length;j++){
				newList.Add(researchBonusHolders[i].bonus[j]);
			}
		}
		return newList.ToArray();
	}

	public override void PressUpgradeButton(){
		ShowConfirmPanel(ConfirmID.UpgradeResearchFloor, this);
	}

	public override string GetUIName(int slotNumber){
		return GetEntityName();
	}

	public override string GetSecondaryText(){
		// The holder at index Quantity is the one the next upgrade unlocks; with quantity 1 it
		// describes holder 1.
		return "Unlocks " + researchBonusHolders[(int)GetQuantity()].bonus.Length + " new technologies to research.";
	}
}
