/*
 * Shows a resource popup by triggering the "Pulse" animation and setting the drop sprite and the
 * formatted amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class OverheadController : GameClass {

	public Animator resourceAnimator;
	public Image dropImage;
	public Text dropText;

	public void ShowResource (Sprite spriteToShow, double amountToShow) {
		resourceAnimator.SetTrigger ("Pulse");
		dropImage.sprite = spriteToShow;
		dropText.text = ConvertToNiceNumber (amountToShow);
	}
}
