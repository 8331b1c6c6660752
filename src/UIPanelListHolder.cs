/*
 * Stacks all panel-list sections one after another and sizes the scroll content to fit them.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelListHolder : UIClass {

	public UIPanelList[] allPanelLists;
	public RectTransform contentHolder;
	public RectTransform panelHolder;

	public ScrollRect scrollRect;

	public void BuildAllPanelLists () {
		Vector2 startingPlace = new Vector2(0, 0);
		for (int i = 0; i < allPanelLists.Length; i++){
			startingPlace = allPanelLists[i].BuildList(startingPlace);
		}
		// Content is at least 1600 tall plus margins; e.g. ending at y -2000 gives a height of
		// 2125 and moves the panel holder to y 1050.
		if (startingPlace.y >= -1600){
			startingPlace = new Vector2(0, -1600);
		}
		
		contentHolder.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, startingPlace.y * -1 + 125);
		panelHolder.localPosition = new Vector2(0, startingPlace.y / 2 * -1 + 50);
		
		SendToTopOfList();
	}

	public override void Initialize () {
		BuildAllPanelLists();
	}

	public override void UpdatePanel () {
		for (int i = 0; i < allPanelLists.Length; i++){
			allPanelLists[i].UpdatePanels();
		}
	}

	public void SendToTopOfList () {
		if (scrollRect != null){
			scrollRect.verticalNormalizedPosition = 1;
		}
	}

}
