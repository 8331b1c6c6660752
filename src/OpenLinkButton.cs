/*
 * When pressed, opens the URL stored in googlePlayLink through Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.UI;


public class OpenLinkButton : GameButton {

	public string googlePlayLink;
	public string appleLink;

	public override void OnPressSpecific () {
		Application.OpenURL (googlePlayLink);
	}
}
