/*
 * Bonus with a fixed amount that applies only to its own BonusID.
 */
using UnityEngine;

public class BonusEntitySingle : BonusEntity {

	public double bonusAmount;

	public override double GetBonusAmount(BonusID newBonusID){
		if(newBonusID == bonusID){
			return bonusAmount;
		}
		return 0;
	}
}
