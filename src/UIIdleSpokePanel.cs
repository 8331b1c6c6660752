/*
 * Draws the status spoke for one idle floor, and only while that floor is unlocked. SetDamage
 * shows the latest gain as a plus-prefixed number and pulses it. UpdateSpoke picks the timer,
 * animation and tint from the apocalypse state.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIIdleSpokePanel : GameClass {

	public FloorIdleLairEntity idleFloorEntity;
	public Transform timeLeftHolder;
	public Text timeLeft;
	public Text damageText;
	public Animator damageTextAnimator;
	public Animator idleAnimator;
	public Image idleImage;

	public void SetDamage (double newDamageAmount) {
		if (idleFloorEntity.IsUnlocked()){
			damageText.text = "+"+ConvertToNiceNumber(newDamageAmount);
			damageTextAnimator.SetTrigger("Pulse");
		}
	}

	public void UpdateSpoke () {
		if (idleFloorEntity.IsUnlocked()){
			// In apocalypse mode the spoke moves and counts down only while time remains; at zero
			// it hides the timer and takes the inactive colour. Outside that mode it shows the
			// start time and stays still.
			if (GetApocalypseManager().InApocalypseMode()){
				if (idleFloorEntity.GetTimeLasted() > 0){
					timeLeftHolder.gameObject.SetActive(true);
					timeLeft.text = ConvertToTime(idleFloorEntity.GetTimeLasted(), true);
					idleAnimator.SetBool("Move", true);
					idleImage.color = GetApocalypseManager().activeColor;
				} else {
					timeLeftHolder.gameObject.SetActive(false);
					idleAnimator.SetBool("Move", false);
					idleImage.color = GetApocalypseManager().inactiveColor;
				}
			} else {
				timeLeftHolder.gameObject.SetActive(true);
				timeLeft.text = ConvertToTime(idleFloorEntity.GetStartTime(), true);
				idleAnimator.SetBool("Move", false);
				idleImage.color = GetApocalypseManager().activeColor;
			}
		}
	}
}
