/*
 * Decides whether a promotional panel should be shown and plays its "Show" animation.
 */
using UnityEngine;

public class PromotionalPanel : GameClass {

	public Manager manager;
	public RectTransform rectTransform;
	public Animator animator;
	public Requirement requirement;

	public void ShowAnimation () {
		if (animator != null && gameObject.activeSelf == true) {
			animator.SetTrigger ("Show");
		}
	}

	/// <summary>
	/// Returns false without a manager or when the requirement fails; otherwise the manager
	/// decides.
	/// </summary>
	public bool ShowPromotionalPanel () {
		if (manager == null) {
			return false;
		}
		if (requirement != null && requirement.CheckRequirements () == false) {
			return false;
		}
		return manager.ShowPromotionalButton ();
	}
}
