/*
 * Lists the configured floors that are still locked and could be built on their own side. The
 * buildable flag is ignored in this check.
 */
using System.Collections.Generic;
using UnityEngine;

public class FloorIdlePortalEntity : FloorEntity {
	
	public FloorEntity[] gameEntities;

	public override GameEntity[] GetFloorGameEntities(int slotNumber){

        List<GameEntity> entities = new List<GameEntity>();

        for (int x = 0; x < gameEntities.Length; x++){
        	if (!gameEntities[x].IsUnlocked() && gameEntities[x].CanBeBuilt(gameEntities[x].isAboveGround, false)){
            	entities.Add(gameEntities[x]);
            }
        }

        return entities.ToArray();
    }



}
