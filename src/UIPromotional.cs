/*
 * Shows only the promotional panels that currently want to be seen, stacked in one column. It then
 * reveals them and marks the bundle button by whether the super generator bundle is owned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPromotional : UIClass {

	public PromotionalPanel[] panels;

	public GameButton promotionalIAPButton;

	public override void UpdatePanel () {
		List<PromotionalPanel> activePanels = new List<PromotionalPanel>();
		for (int i = 0; i < panels.Length; i++){
			if (panels[i].ShowPromotionalPanel()){
				activePanels.Add(panels[i]);
				panels[i].gameObject.SetActive(true);
			} else {
				panels[i].gameObject.SetActive(false);
			}
		}

		// Visible panels sit at x -380, starting at y -360 and each 130 lower: -360, -490, -620.
		float height = -360;
		float xpos = -380;
		for (int i = 0; i < activePanels.Count; i++){
			activePanels[i].rectTransform.anchoredPosition = new Vector2(xpos, height);
			height -= 130;
		}

		if (isActiveAndEnabled) {
			StopAllCoroutines();
			StartCoroutine(ShowPanels());
		}

		promotionalIAPButton.OverrideButton(GetIAPManager().superGeneratorBundle.IsUnlocked());
	}

	IEnumerator ShowPanels () {
		int i = 0;
		float delay = 0.1f;
		while (i < panels.Length) {
			yield return new WaitForSeconds(delay);
			panels[i].ShowAnimation();
			i++;
		}
	}
}
