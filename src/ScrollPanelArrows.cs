/*
 * Shows scroll hint arrows and hint text for a horizontal ScrollRect, based on whether dragging is
 * allowed and where the scroll position is. The state is refreshed on enable, when draggable
 * changes, and whenever PanelsChanged is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollPanelArrows : GameClass {

	public ScrollRect scrollRect;
	public Animator rightArrow;
	public Animator leftArrow;
	public Animator textAnimator;
	private bool draggable;

	public void SetDraggableNow (bool newDraggable) {
		draggable = newDraggable;
		PanelsChanged ();
	}

	private void OnEnable () {
		PanelsChanged ();
	}

	public void PanelsChanged () {
		// Near the start (below 0.1), the right arrow and the text show. Near the end (above 0.9),
		// only the left arrow shows. In between, only the text shows. When dragging is not
		// allowed, everything is hidden.
		if (draggable == true) {
			if (scrollRect.horizontalNormalizedPosition < 0.1) {
				UpdateRightAnimator (true);
				UpdateLeftAnimator (false);
				UpdateTextAnimator (true);
			} else if ( scrollRect.horizontalNormalizedPosition > 0.9) {
				UpdateRightAnimator (false);
				UpdateLeftAnimator (true);
				UpdateTextAnimator (false);
			} else {
				UpdateRightAnimator (false);
				UpdateLeftAnimator (false);
				UpdateTextAnimator (true);
			}
		} else {
			UpdateRightAnimator (false);
			UpdateLeftAnimator (false);
			UpdateTextAnimator (false);
		}
	}

	/// <summary>
	/// Inactive or disabled animators are skipped, so they keep their old "Show" value until a
	/// later refresh finds them active.
	/// </summary>
	private void UpdateLeftAnimator (bool state) {
		if (leftArrow != null && leftArrow.isActiveAndEnabled == true) {
			leftArrow.SetBool ("Show", state);
		}
	}

	private void UpdateRightAnimator (bool state) {
		if (rightArrow != null && rightArrow.isActiveAndEnabled == true) {
			rightArrow.SetBool ("Show", state);
		}
	}

	private void UpdateTextAnimator (bool state) {
		if (textAnimator != null && textAnimator.isActiveAndEnabled == true) {
			textAnimator.SetBool ("Show", state);
		}
	}
}
