/*
 * Producer floor panel for a creature. After the base producer fill, it adds the creature's
 * currency drop to the drop display.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFloorPanelCreatureProducer : UIFloorPanelProducer {
	public Image creatureDrop;
	public DropBundleDisplay dropDisplay;

	//Convert Game entity to Creature Entity
	public CreatureEntity GetCreatureEntity() {
		return (CreatureEntity)GetGameEntity();
	}

	public override void UpdatePanel() {
        base.UpdatePanel();
		dropDisplay.UpdatePanel(GetCreatureEntity().currencyDrop);
	}
}
