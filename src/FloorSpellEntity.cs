/*
 * Research floor whose room animation follows its level, and where each upgrade unlocks the first
 * bonus of the latest holder.
 */
using UnityEngine;

public class FloorSpellEntity : FloorResearchEntity {

	public void SetRoom(){
		roomAnimator.SetInteger("SpellLevel", (int)GetQuantity());
	}

	public override void Initialize(){
		base.Initialize();
		SetRoom();
	}

	public override void PurchaseOrUnlockSuccessful(){
		base.PurchaseOrUnlockSuccessful();
		SetRoom();
		// Index Quantity minus 1 is the highest holder covered by the current quantity, read after
		// the base handler has run.
		researchBonusHolders[(int)GetQuantity()-1].bonus[0].Unlock();
	}
}
