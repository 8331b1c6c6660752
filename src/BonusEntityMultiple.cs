/*
 * Bonus whose amount is looked up by level in a table loaded from the text asset.
 */
using UnityEngine;

public class BonusEntityMultiple : BonusEntity {

	public GameEntity attachedEntity;

	public double[] bonusAmount;

	public override void LoadData(TextAsset textAsset, ImportManager importManager){
		base.LoadData(textAsset, importManager);
		bonusAmount = importManager.GetDoubleArray(textAsset, GetEntityID().ToString(), "bonusAmount1");
	}

	/// <summary>
	/// When an attached entity is set, its quantity picks the table entry in place of this entity's
	/// own quantity.
	/// </summary>
	public override double GetBonusAmount(BonusID newBonusID){
		if(attachedEntity != null){
			if(newBonusID == bonusID){
				return bonusAmount[(int)attachedEntity.GetQuantity()];
			}
		}else if(newBonusID == bonusID){
			return bonusAmount[(int)GetQuantity()];
		}
		return 0;
	}

	/// <summary>
	/// The maximum is the last index, so with five amounts quantity stops at 4 and always stays a
	/// valid index.
	/// </summary>
	public override double GetMaxQuantity (){
		return bonusAmount.Length - 1;
	}
}
