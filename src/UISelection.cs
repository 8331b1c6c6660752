/*
 * Selection screen that lists the entities a manager holds for the slot given by mode and hands
 * them to the shop holder. SetPanel switches mode and refreshes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UISelection : UIClass {

	public UIShopHolder shopHolder;
	public int mode;
	public Manager manager;
	public List<GameEntity> gameEntities = new List<GameEntity>(); //all the entities to display

	public virtual void SortList () {
		gameEntities.Clear();
		if (manager != null){
			GameEntity[] allEntities = manager.GetEntityListBySlotID(GetMode());
			if (allEntities != null && allEntities.Length > 0){
				for (int i = 0; i < allEntities.Length; i++){
					gameEntities.Add(allEntities[i]);
				}
			}
		}
	}

	public int GetMode () {
		return mode;
	}

	public override void UpdatePanel () {
		SortList();
		// Passes EntityID.None each time, so panels are rebuilt when the count changes or a list
		// is empty, and otherwise just refreshed.
		shopHolder.SetGameEntities(gameEntities, false, EntityID.None);
	}
	public void SetPanel (int number){
		mode = number;
		UpdatePanel();
	}
}
