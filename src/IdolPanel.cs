/*
 * Shows an idle lair's damage and duration when it is unlocked. A locked lair gets a black icon
 * and "???" in both fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class IdolPanel : UIPanel {

	public FloorIdleLairEntity idleLair;
	public Text damageText;
	public Text durationText;

	public override void UpdatePanel () {
		//Check if lair is unlocked
		if (idleLair.IsUnlocked () == true) {
			mainIcon.color = Color.white;
			damageText.text = ConvertToNiceNumber (idleLair.GetDamage(1d));
			durationText.text = ConvertToTime (idleLair.GetStartTime (), true);
		} else {
			mainIcon.color = Color.black;
			damageText.text = "???";
			durationText.text = "???";
		}
	}
}
