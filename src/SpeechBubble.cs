/*
 * Shows text in an animated speech bubble on either side of its owner, and keeps the bubble
 * upright.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeechBubble : GameClass {

	public RectTransform rectTransform;
	public Text mainText;
	public Transform holder;
	public Animator bubbleAnimator;

	public void UpdateText (string newText, bool showOnLeft) {
		// A bubble that is already showing pulses for the new text instead of being shown again.
		if (bubbleAnimator.GetBool("Show") == true) {
			bubbleAnimator.SetTrigger ("Pulse");
		} else {
			bubbleAnimator.SetBool ("Show", true);
		}
		
		mainText.text = newText;
		//Change side if we should
		if (showOnLeft == true) {
			holder.localPosition = new Vector3 (-20f, 20f, 0f);
			holder.localEulerAngles = new Vector3 (0f, 180f, 0f);
			mainText.transform.localEulerAngles = new Vector3 (0f, 180f, 0f);
		} else {
			holder.localEulerAngles = new Vector3 (0f, 0f, 0f);
			holder.localPosition = new Vector3 (20f, 20f, 0f);
			mainText.transform.localEulerAngles = new Vector3 (0f, 0f, 0f);
		}
	}

	public void HideBubble () {
		bubbleAnimator.SetBool ("Show", false);
	}

	/// <summary>
	/// The world rotation is reset every frame, so a rotating parent does not tilt the bubble.
	/// </summary>
	private void Update () {
		transform.eulerAngles = new Vector3 (0f, 0f, 0f);
	}
}
