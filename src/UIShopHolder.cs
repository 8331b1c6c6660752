/*
 * Lays out a grid or horizontal strip of panels cloned from a template, one per entity, inside a
 * scroll view. SetGameEntities decides whether the current panels can be reused. If so, it only
 * rebinds them to the new entities; otherwise it destroys them, and BuildPanels sizes the holder
 * and places fresh clones. Either way the panels are then revealed one by one. An optional
 * override panel from the tower manager can take the first slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIShopHolder : GameClass {
	
	public UIPanel templatePanel; //has anchor points, should be center center
	public List<UIPanel> uiPanels = new List<UIPanel>(); //used to dupe tempaltePanels, are sized by their distanceBetweenPanelsX/Y values
	public List<GameEntity> gameEntities = new List<GameEntity>(); //used to sort the uipanels
	public RectTransform holder;
	public ScrollRect scrollRect;
	public bool isHorizontal;
	public RectTransform contentHolder;
	public EntityID storedEntityID;
	/// <summary>
	/// -1 means no override; any other value replaces the computed number of columns.
	/// </summary>
	public int overrideMaxPerHorizonatal = -1;
	public float initialYOffset;
	public ScrollPanelArrows scrollPanelArrows;

	public int GetMaxNumberOfEntities () {
		return gameEntities.Count;
	}

	public void DestroyAllPanels () {
		StopAllCoroutines();
		if (uiPanels.Count > 0){
			for (int i = 0; i < uiPanels.Count; i++){
				Destroy(uiPanels[i].gameObject);
			}
		}
		uiPanels.Clear();
	}

	public void BuildPanels (bool overrideInititalPanel) {
		DestroyAllPanels();
		if (gameEntities != null && gameEntities.Count > 0){
		//Now set the size of the panel holder
		int yadd = 0;
		int maxPerHoriz = 0;
		float holderSize = 0;
		// Horizontal layout uses one row holding every entity, so the width is count times slot
		// width, with the override panel's width replacing one slot; e.g. 5 entities, slot 200 and
		// override 300 give 1100.
		if (isHorizontal){
			maxPerHoriz = GetMaxNumberOfEntities();
			float initialAdd = 0f;
			int numberOfPanels = GetMaxNumberOfEntities();
			if (overrideInititalPanel){
				initialAdd = GetTowerManager().GetOverridePanel().distanceBetweenPanelsX;
				numberOfPanels--;
			}
			holderSize = numberOfPanels*templatePanel.GetDistanceBetweenPanelsX() + initialAdd;
			holder.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, holderSize);
		} else {
			// Vertical layout fits columns into 1000 units, and a partly filled row counts as a
			// full row; e.g. a 250 by 300 slot with 10 entities gives 4 columns, 3 rows and 1050,
			// raised to the 1900 minimum.
			maxPerHoriz = (int)(1000/templatePanel.GetDistanceBetweenPanelsX());
		
			if (GetMaxNumberOfEntities() % maxPerHoriz != 0){
				yadd = 1;
			}

			holderSize = (GetMaxNumberOfEntities()/maxPerHoriz + yadd) * templatePanel.GetDistanceBetweenPanelsY() + templatePanel.GetDistanceBetweenPanelsY()/2;
			if (holderSize < 1900) {
				holderSize = 1900;
			}
			holder.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, holderSize);
		}

		if (overrideMaxPerHorizonatal != -1){
			maxPerHoriz = overrideMaxPerHorizonatal;
		}
	
		for (int i = 0; i < GetMaxNumberOfEntities(); i++){
			UIPanel useThisPanel = templatePanel;
			float initialOffset = 0f;
			if (overrideInititalPanel && i == 0){
				useThisPanel = GetTowerManager().GetOverridePanel();
			}
			UIPanel newPanel = Instantiate(useThisPanel);
			newPanel.transform.SetParent(holder);

			float distanceX = newPanel.GetDistanceBetweenPanelsX();
			float distanceY = newPanel.GetDistanceBetweenPanelsY();
			if (overrideInititalPanel){
				initialOffset = newPanel.initialOffset;
			}
			RectTransform panelTransform = newPanel.GetRectTransform();
			// Centres the columns on x 0; with 4 columns of 250 they sit at -375, -125, 125 and
			// 375. In a vertical grid, row 0 of a 1900 holder with 300 slots is at y 800 plus
			// initialYOffset.
			float initialPanelX = distanceX/2 * (maxPerHoriz - 1) * -1 + initialOffset;
			if (isHorizontal){
				panelTransform.anchoredPosition = new Vector2(initialPanelX + (i % maxPerHoriz) * distanceX, 0);
			} else {
				panelTransform.anchoredPosition = new Vector2(initialPanelX + (i % maxPerHoriz) * distanceX, initialYOffset + (holderSize/2 - distanceY /2 + (i/maxPerHoriz) *(distanceY * -1)));
			}
			panelTransform.localScale = new Vector2(1, 1);
			uiPanels.Add(newPanel);
			newPanel.name = "Panel"+i;
		}

		//set the anchor point of the initial panel
		if (overrideInititalPanel){
			// Puts the override panel directly left of the second panel, the two half-widths
			// apart.
			uiPanels[0].rectTransform.anchoredPosition = new Vector2(uiPanels[1].rectTransform.anchoredPosition.x - (uiPanels[0].distanceBetweenPanelsX/2 + uiPanels[1].distanceBetweenPanelsX/2), 0);
		}

		RefreshPanels();
		if (scrollRect != null) {
			if (isHorizontal) {
				if (gameEntities.Count <= 1){
					scrollRect.horizontalNormalizedPosition = 0.5f;
				} else {
					scrollRect.horizontalNormalizedPosition = 0f;
				}
			} else {
				scrollRect.verticalNormalizedPosition = 1;
			}
		}
		}
		UpdateScrollPanelArrows();
	}

	public void UpdateScrollPanelArrows () {
		if (scrollPanelArrows != null){
			if (gameEntities != null){
				// Arrows become draggable only with more than two entities.
				if (gameEntities.Count > 2){
					scrollPanelArrows.SetDraggableNow(true);
				} else {
					scrollPanelArrows.SetDraggableNow(false);
				}
			} else {
				scrollPanelArrows.SetDraggableNow(false);
			}
		}
	}

	IEnumerator ShowPanels (){
		int i = 0;
		float delay = 0.05f;
		// Bigger sets get shorter gaps: 0.05 s, then 0.02 s above 10 panels and 0.01 s above 20;
		// horizontal strips reveal all panels at once.
		if (uiPanels.Count > 20){
			delay = 0.01f;
		} else if (uiPanels.Count > 10){
			delay = 0.02f;
		}

		if (!isHorizontal){
			yield return new WaitForSeconds(0.1f);
		}

		while (i < uiPanels.Count) {
			if (!isHorizontal){
				yield return new WaitForSeconds(delay);
			}
			uiPanels[i].ShowAnimation();
			i++;
		}
	}

	public bool ShouldRebuildPanels (List<GameEntity> newGameEntities, EntityID entityIDToStore) {
		if (entityIDToStore != storedEntityID){
			return true;
		}
		if (newGameEntities == null || gameEntities == null){
			return true;
		}
		if (newGameEntities.Count == 0 || gameEntities.Count == 0){
			return true;
		}
		// Compares against the panels already built, since reuse needs one panel per new entity.
		if (newGameEntities.Count != uiPanels.Count){
			return true;
		}
		return false;
	}
	
	public void SetGameEntities (List<GameEntity> newGameEntities, bool overrideInititalPanel, EntityID entityIDToStore) {
		//before we do anything, we need to figure out whether we should just update 
		//the current gameEntities, or make new ones.
		//if the stored entity id or the count is different, destroy all the current panels and place new ones.
		//Otherwise just set the new gameEntities, and refresh the ui panels.
		if (ShouldRebuildPanels(newGameEntities, entityIDToStore)){
			DestroyAllPanels();
			gameEntities = newGameEntities;
			BuildPanels(overrideInititalPanel);
		} else {
			gameEntities = newGameEntities;
			RefreshPanels();
		}
		storedEntityID = entityIDToStore;
		
		if (gameObject.activeSelf && isActiveAndEnabled){
			StopAllCoroutines();
			StartCoroutine(ShowPanels());
		}
	}
	/// <summary>
	/// Relies on uiPanels having at least as many entries as gameEntities, which SetGameEntities
	/// ensures by rebuilding on a count mismatch.
	/// </summary>
	public void RefreshPanels () {
		for (int i = 0; i < GetMaxNumberOfEntities(); i++){
			uiPanels[i].BuildPanel(gameEntities[i]);
		}
	}

	public void RefreshProgressBars () {
		for (int i = 0; i < GetMaxNumberOfEntities(); i++){
			uiPanels[i].UpdateProgressBars();
		}
	}

}
