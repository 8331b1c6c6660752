/*
 * Shows the tab set that fits the active floor: only the move-right tab on a combat floor, only
 * the move-left tab on a reinforcement floor, and the remaining tabs on any other floor.
 */
using UnityEngine;

public class UITabs : UIClass {

	public Transform moveLeft;
	public Transform moveRight;
	public Transform allOthers;

	public override void UpdatePanel () {
		FloorEntity activeFloor = GetTowerManager().GetActiveFloor();
		if (activeFloor.IsCombatFloor()){
			moveLeft.gameObject.SetActive(false);
			moveRight.gameObject.SetActive(true);
			allOthers.gameObject.SetActive(false);
		} else if (activeFloor.IsReinforcementFloor()){
			moveLeft.gameObject.SetActive(true);
			moveRight.gameObject.SetActive(false);
			allOthers.gameObject.SetActive(false); 
		} else {
			moveLeft.gameObject.SetActive(false);
			moveRight.gameObject.SetActive(false);
			allOthers.gameObject.SetActive(true);
		}
		base.UpdatePanel();
	}
}
