/*
 * Holds a fixed set of panels that keep their own entities, refreshing each one and passing
 * progress-bar updates down to all of them.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelHolder : UIClass {
	public UIPanel[] allPanels;
	
	public ScrollRect scrollRect;

	public override void Initialize () {
		SendToTopOfList();
		for (int i = 0; i < allPanels.Length; i++){
			allPanels[i].BuildPanel(allPanels[i].GetGameEntity());
		}
	}

	public override void UpdateProgressBars () {
		base.UpdateProgressBars();
		for (int i = 0; i < allPanels.Length; i++){
			allPanels[i].UpdateProgressBars();
		}
	}

	public override void UpdatePanel () {
		for (int i = 0; i < allPanels.Length; i++){
			allPanels[i].UpdatePanel();
		}
	}

	public void SendToTopOfList () {
		if (scrollRect != null){
			// A normalized vertical position of 1 is the top of the scroll content.
			scrollRect.verticalNormalizedPosition = 1;
		}
	}
}
