/*
 * Shows or hides a tutorial pointer when the tutorial manager raises updateTutorialPointers. It
 * checks a hide requirement, the entity shown by a linked panel, and a show requirement, in that
 * order.
 */
using UnityEngine;

public class TutorialPointer : GameClass {

	public UIPanel linkedPanel;
	public EntityID entityIDToCheck;
	public Requirement showRequirement;
	public Requirement hideRequirement;
	public Transform pointer;

	private void OnEnable () {
		if (GetGameManager () != null) {
			GetTutorialManager ().updateTutorialPointers += UpdateTutorialPointer;
			UpdateTutorialPointer ();
		}
	}

	private void OnDisable () {
		if (GetGameManager () != null) {
			GetTutorialManager ().updateTutorialPointers -= UpdateTutorialPointer;
		}
	}

	private void Awake () {
		if (GetGameManager () != null) {
			GetTutorialManager ().updateTutorialPointers += UpdateTutorialPointer;
		}
	}

	private void OnDestroy () {
		if (GetGameManager () != null) {
			GetTutorialManager ().updateTutorialPointers -= UpdateTutorialPointer;
		}
	}

	/// <summary>
	/// A met hide requirement destroys the whole object, not just the pointer. A linked panel with
	/// no entity does not block the pointer; a panel showing a different entity ID does.
	/// </summary>
	private bool ShowPointer () {
		if (hideRequirement != null) {
			if (hideRequirement.CheckRequirements () == true) {
				Destroy (gameObject);
				return false;
			}
		}
		if (linkedPanel != null) {
			if (linkedPanel.GetGameEntity () != null) {
				if (linkedPanel.GetGameEntity ().GetEntityID () != entityIDToCheck) {
					return false;
				}
			}
		}
		if (showRequirement != null) {
			if (showRequirement.CheckRequirements () == false) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Without a game manager, or without a pointer, nothing is checked, so the hide requirement
	/// cannot destroy the object.
	/// </summary>
	public void UpdateTutorialPointer () {
		if (GetGameManager () != null) {
			if (pointer != null) {
				pointer.gameObject.SetActive (ShowPointer());
			}
		
		}
	}
}
