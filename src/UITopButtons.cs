/*
 * Shows the core tutorial text bar only while the core text is on and no tutorial entity is
 * active.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITopButtons : UIClass {

	public Transform tutorialTextHolder;
	public Text tutorialText;

	public override void UpdatePanel () {
		if (GetTutorialManager().ShowCoreTutorialText() == true && GetTutorialManager().activeTutorialEntity == null){
			tutorialTextHolder.gameObject.SetActive(true);
			tutorialText.text = GetTutorialManager().GetCoreTutorialText();
		} else {
			tutorialTextHolder.gameObject.SetActive(false);
		}
	}
}
