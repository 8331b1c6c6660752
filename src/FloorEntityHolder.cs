/*
 * Links a game entity to a floor through attachedFloor.
 */
using UnityEngine;

public class FloorEntityHolder : GameEntity {

	public FloorEntity attachedFloor;

	public FloorEntity GetFloorEntity(){
		return attachedFloor;
	}


}
