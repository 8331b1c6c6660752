/*
 * Builds one titled section of a vertical list: a header panel, then one panel per entity that
 * currently chooses to be listed, stacked downward from a given start point. Panels from the
 * previous build are destroyed first. The returned position is where the next section should
 * begin. After building, the panels are refreshed and revealed one after another.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPanelList : GameClass {

	public RectTransform holder;
	public GameEntity[] allEntities;
	public string headerText;
	public UIPanel headerPanel;
	public UIPanel[] allPanels;
	List<UIPanel> allActivePanels = new List<UIPanel>();

	IEnumerator ShowPanels(){
		int i = 0;
		float delay = 0.05f;
		yield return new WaitForSeconds(0.1f);
		while (i < allActivePanels.Count) {
			allActivePanels[i].ShowAnimation();
			yield return new WaitForSeconds(delay);
			i++;
		}
	}
	
	public void UpdatePanels () {
		for (int i = 0; i < allActivePanels.Count; i++){
			allActivePanels[i].UpdatePanel();
		}
		StopAllCoroutines();
		// A coroutine cannot start on an inactive object, so the staggered reveal is skipped then.
		if (isActiveAndEnabled) {
			StartCoroutine(ShowPanels());
		}
	}
	
	public Vector2 BuildList (Vector2 startPosition) {
		Vector2 newStartPos = startPosition;
		if (allActivePanels.Count > 0){
			for (int i = 0; i < allActivePanels.Count; i++){
				Destroy(allActivePanels[i].gameObject);
			}
		}
		allActivePanels.Clear();
		//the start position is the place where the first panel is created. Each panel afterwards back from there.
		int numberOfDisplayableEntities = 0;
		for (int i = 0; i < allEntities.Length; i++){
			if (allEntities[i].ShowGameEntityInList()){
				numberOfDisplayableEntities++;
			}
		}
		// A section with nothing to list gets no header and leaves the start position unchanged.
		if (numberOfDisplayableEntities > 0){
			//create the header panel
			UIPanel newPanel = PlaceUIPanel(headerPanel, newStartPos);
			
			newPanel.mainName.text = headerText;
			newStartPos = newStartPos - new Vector2(0, newPanel.GetDistanceBetweenPanelsY());
			
			for (int i = 0; i < allEntities.Length; i++){
				if (allEntities[i].ShowGameEntityInList()){
					// allPanels is indexed in step with allEntities, so each entity uses the
					// template at its own index.
					UIPanel actualPanel = PlaceUIPanel(allPanels[i], newStartPos);
					newStartPos = newStartPos - new Vector2(0, actualPanel.GetDistanceBetweenPanelsY());
					actualPanel.activeGameEntity = allEntities[i];
				}
			}
			UpdatePanels();
		}
		return newStartPos;
	}

	UIPanel PlaceUIPanel (UIPanel newPanel, Vector2 position) {
		UIPanel actualPanel = Instantiate(newPanel);
		actualPanel.transform.SetParent(holder);
		actualPanel.transform.localScale = new Vector2(1, 1);
		
		// Panels are centred half a slot below the current start; e.g. a 100-high slot at y 0 is
		// centred at -50, and the next start is -100.
		position = position - new Vector2(0, actualPanel.GetDistanceBetweenPanelsY()/2);
		actualPanel.rectTransform.anchoredPosition = position;
		allActivePanels.Add(actualPanel);

		return actualPanel;
	}

}
