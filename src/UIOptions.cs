/*
 * Options screen that redraws the sound and music toggles from the sound manager and prints the
 * game's version on every update.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOptions : UIClass {

	public GameButton soundButton;
	public GameButton musicButton;
	public GameButton restorePurchases;
	public Text versionNumber;

	public RectTransform topBar;
	
	public override void UpdatePanel () {
		base.UpdatePanel();
		UpdateSoundButtons();
	}

	public void UpdateSoundButtons () {
		soundButton.OverrideButton(GetSoundManager().IsSoundOn());
		// Both toggles are drawn in their on or off state and stay tappable.
		soundButton.SetInteractability(true);
		musicButton.OverrideButton(GetSoundManager().IsMusicOn());
		musicButton.SetInteractability(true);

		versionNumber.text = "Version "+GetGameManager().GetVersionNumber();

		// Restore purchases is offered only on iPhone and macOS players; elsewhere it is hidden
		// and the top bar shifts 65 units right.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer){
			topBar.anchoredPosition = new Vector2(0, 0);
			restorePurchases.gameObject.SetActive(true);
		} else {
			restorePurchases.gameObject.SetActive(false);
			topBar.anchoredPosition = new Vector2(65, 0);
		}
	}
}
