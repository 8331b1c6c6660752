/*
 * Lets the active-state animator run only while the button is overridden. When the override flag
 * changes, the animator is updated again to match the current active state.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropShipButton : GameButton {

	/// <summary>
	/// When the button is not overridden, the animator stays disabled even when state is true.
	/// </summary>
	public override void UpdateActiveButtonAnimator(bool state) {
		if (activeButtonAnimator != null) {
			if (IsOverridden ()) {
				activeButtonAnimator.enabled = state;
			} else {
				activeButtonAnimator.enabled = false;
			}
		}
	}

	public override void OverrideButton (bool state) {
		// The old flag is read first, so the animator is updated only when the base call actually
		// changes it.
		bool oldState = IsOverridden ();
		base.OverrideButton (state);
		if (oldState != IsOverridden ()) {
			UpdateActiveButtonAnimator (IsButtonActive ());
		}
	}
}
