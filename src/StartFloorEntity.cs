/*
 * The always-unlocked ground floor, numbered 0 and left out of floor achievements. Its panel
 * entries depend on game progress.
 */
using UnityEngine;
using System.Collections.Generic;

public class StartFloorEntity : FloorEntity {

	public Vector2 headCultistPosition;
	public FloorIdleLairEntity idleLair1;
	public GameEntity[] gameEntities;

	public override bool CountsForFloorAchievement(){
		return false;
	}

	public override bool IsUnlocked(){
		return true;
	}

	public override int GetFloorNumber (){
		return 0;
	}

	public override Vector2 GetHeadCultistPosition(){
		// headCultistPosition is an offset from the floor's world position.
		return (Vector2)transform.position + headCultistPosition;
	}

	/// <summary>
	/// Entry 0 appears once the first idle lair is unlocked and entry 1 once any Prestige is held,
	/// so the result has zero to two items and entry 1 can come first.
	/// </summary>
	public override GameEntity[] GetFloorGameEntities(int slotNumber){
		List<GameEntity> newList = new List<GameEntity>();
		if(idleLair1.IsUnlocked()){
			newList.Add(gameEntities[0]);
		}
		if(GetCurrencyManager().FindCurrencyByID(CurrencyID.Prestige).GetQuantity() > 0){
			newList.Add(gameEntities[1]);
		}
		return newList.ToArray();
	}
}
