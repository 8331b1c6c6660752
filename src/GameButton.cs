/*
 * A base button that sets its active state from an optional requirement, shows a pressed sprite
 * while held, moves its first child 3 units down while held, and either hides itself or disables
 * interaction when it is inactive. A "Pulse" animator keeps running until the first press. After
 * that press, a save int under "ButtonSaveString" plus alreadyTappedSaveString turns the pulse off
 * permanently. Subclasses add behaviour through OnPressSpecific, OnEnableSpecific,
 * OnDisableSpecific and UpdateActiveButtonAnimator.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameButton : GameClass {

	public Button mainButton;
	public RectTransform rectTransform;
	public Image mainImage;
	public Requirement requirement;
	public Sprite overrideUnpressedState;
	public Sprite overridePressedState;
	public Sprite unpressedState;
	public Sprite pressedState;
	public Animator activeButtonAnimator;
	public Animator pulseUntilTappedAnimator;
	public string alreadyTappedSaveString;
	public bool doNotInitialize;

	/// <summary>
	/// Set once the pointer triggers have been added, so that enabling the button again does not
	/// add a second EventTrigger.
	/// </summary>
	private bool initialized;

	private bool buttonOveridden;
	private bool buttonIsActive;
	public bool hideIfFailedRequirement = true;
	private bool isTapped;
	private bool alreadyCheckedTapped;

	private Transform buttonContents;
	private Vector2 buttonContentsPosition;

	public bool IsButtonActive () {
		return buttonIsActive;
	}

	/// <summary>
	/// Without a pulse animator this always returns false. Otherwise the save is read at most once
	/// for each instance, and the result is kept in isTapped.
	/// </summary>
	private bool CheckIfAlreadyTapped () {
		if (pulseUntilTappedAnimator == null) {
			return false;
		}
		if (isTapped == true) {
			return true;
		}
		if (alreadyCheckedTapped == false) {
			alreadyCheckedTapped = true;
			if (GetSaveManager().GetSaveInt ("ButtonSaveString"+alreadyTappedSaveString) == 1) {
				isTapped = true;
				return true;
			}
		}
		return false;
	}

	private void Awake () {
		if (rectTransform == null) {
			rectTransform = gameObject.GetComponent<RectTransform> ();
		}
		if (mainImage == null && gameObject.GetComponent<Image>() != null) {
			mainImage = gameObject.GetComponent<Image> ();
		}
	}

	public virtual void OnEnableSpecific () {
		
	}

	public virtual void OnDisableSpecific () {

	}

	/// <summary>
	/// Passing true runs UpdateInteractibility, which can set interactable back from buttonIsActive
	/// or hide the button. So true does not override a failed requirement.
	/// </summary>
	public void SetInteractability (bool state) {
		if (mainButton != null) {
			mainButton.interactable = state;
		}
		if (state == true) {
			UpdateInteractibility ();
		}
	}

	/// <summary>
	/// CheckIfInteractable must run before Initialize, because Initialize ends with
	/// UpdateInteractibility, which reads buttonIsActive.
	/// </summary>
	private void OnEnable () {
		CheckIfInteractable ();
		Initialize ();
		OnEnableSpecific ();
	}

	private void OnDisable () {
		OnDisableSpecific ();
	}

	/// <summary>
	/// With no game manager the button counts as active and the pulse animator is not touched.
	/// </summary>
	public void CheckIfInteractable () {
		if (GetGameManager() != null) {			
				if (requirement != null) {
					if (requirement.CheckRequirements () == true) {
						buttonIsActive = true;
					} else {
						buttonIsActive = false;
					}
				} else {
					buttonIsActive = true;
				}
			PulseButton ();
		} else {
			buttonIsActive = true;
		}
	}

	public RectTransform GetRectTransform () {
		return rectTransform;
	}

	/// <summary>
	/// The first press writes the tapped flag to the save before the pulse is refreshed, so
	/// PulseButton sees it and stops the pulse.
	/// </summary>
	public void OnPress () {
		OnPressSpecific ();

		//Turn off tapped lights
		if (CheckIfAlreadyTapped () == false) {
			GetSaveManager ().SetSaveInt ("ButtonSaveString" + alreadyTappedSaveString, 1);
			isTapped = true;
		}
		PulseButton ();
	}

	/// <summary>
	/// The pulse plays only while the button has not been tapped and is active.
	/// </summary>
	private void PulseButton () {
		if (CheckIfAlreadyTapped () == true) {
			if (pulseUntilTappedAnimator != null) {
				pulseUntilTappedAnimator.SetBool ("Pulse", false);
			}
		} else {
			//Check if button is active 
			if (pulseUntilTappedAnimator != null) {
				if (IsButtonActive()) {
					pulseUntilTappedAnimator.SetBool ("Pulse", true);
				} else {
					pulseUntilTappedAnimator.SetBool ("Pulse", false);
				}
			}
		}
	}

	public virtual void OnPressSpecific () {

	}

	public virtual void UpdateButton () {
		
	}

	public void OverrideSprite (Sprite newSprite) {
		if (mainImage != null) {
			mainImage.sprite = newSprite;
		}
	}

	/// <summary>
	/// The first child is taken as the movable contents, and its resting position is recorded only
	/// on the first call. With doNotInitialize, no triggers are added and no sprite or colour setup
	/// is done.
	/// </summary>
	public void Initialize () {
		if (initialized == false) {
			if (transform.childCount > 0) {
				buttonContents = transform.GetChild (0);
				buttonContentsPosition = buttonContents.localPosition;
			}
		}
		if (doNotInitialize == true) {
			initialized = true;
		}
		if (initialized == false) {
			//Add event triggers
			if (GetComponent<Button> () != null) {
				mainButton = GetComponent<Button> ();
			}
			EventTrigger trigger = gameObject.AddComponent< EventTrigger > ();
			EventTrigger.Entry entry = new EventTrigger.Entry ();
			entry.eventID = EventTriggerType.PointerDown;
			entry.callback.AddListener((eventData) => { OnPressButton(); });
			trigger.triggers.Add(entry);

			EventTrigger.Entry entryUp = new EventTrigger.Entry ();
			entryUp.eventID = EventTriggerType.PointerUp;
			entryUp.callback.AddListener((eventData) => { OnPressUp(); });
			trigger.triggers.Add(entryUp);

			// The pressed tint is set to white so the Button does not tint the swapped pressed
			// sprite. The unpressed sprite defaults to the button image's current sprite.
			if (mainButton != null) {
				if (unpressedState == null) {
					unpressedState = mainButton.image.sprite;
				}
				ColorBlock newColor = mainButton.colors;
				newColor.pressedColor = Color.white;
				mainButton.colors = newColor;
			}
			initialized = true;
		}
		UpdateInteractibility ();
	}

	/// <summary>
	/// This relies on rectTransform, which Awake fills from the button's own object when it is
	/// unset.
	/// </summary>
	public void UpdateInteractibility () {
		if (hideIfFailedRequirement == true) {
			GetRectTransform ().gameObject.SetActive (IsButtonActive ());
		} else {
			if (mainButton != null) {
				mainButton.interactable = buttonIsActive;
			}
			UpdateActiveButtonAnimator (IsButtonActive ());
		}
	}

	public virtual void UpdateActiveButtonAnimator (bool state) {
		if (activeButtonAnimator != null) {
			activeButtonAnimator.enabled = state;
		}
	}

	public Button GetMainButton () {
		return mainButton;
	}

	/// <summary>
	/// The override sprites are used only while the button is overridden and the sprite is set.
	/// Otherwise the normal sprites are used.
	/// </summary>
	public Sprite GetPressedState () {
		if (IsOverridden () && overridePressedState != null) {
			return overridePressedState;
		}
		return pressedState;
	}

	public Sprite GetUnpressedState () {
		if (IsOverridden () && overrideUnpressedState != null) {
			return overrideUnpressedState;
		}
		return unpressedState;
	}

	/// <summary>
	/// A press on a non-interactable button changes nothing; the release still runs.
	/// </summary>
	public void OnPressButton () {
		if (mainButton != null && mainButton.interactable == true) {
			mainButton.image.sprite = GetPressedState ();

			MoveButtonContents (false);

		
			UpdateActiveButtonAnimator (false);
		}
	}

	public bool IsOverridden () {
		return buttonOveridden;
	}

	public void OnPressUp () {
		if (mainButton != null) {
			UpdateActiveButtonAnimator (true);
			mainButton.image.sprite = GetUnpressedState ();
			MoveButtonContents (true);
		}

		PulseButton ();
	}

	/// <summary>
	/// For example, a resting position of (0, 5) becomes (0, 2) while pressed and returns to (0, 5)
	/// on release.
	/// </summary>
	private void MoveButtonContents (bool up) {
		//Move button placeholder if there is one
		if (buttonContents != null) {
			if (up == true) {
				//Move placeholder up			
				buttonContents.localPosition = buttonContentsPosition;
			} else {
				//Move placeholder down 
				buttonContents.localPosition = buttonContentsPosition - new Vector2 (0f, 3f);
			}
		}
	}

	/// <summary>
	/// Only a real change swaps the image to the unpressed sprite for the new override state.
	/// </summary>
	public virtual void OverrideButton (bool state) {
		if (buttonOveridden != state) {
			buttonOveridden = state;
			if (mainButton != null) {
				mainButton.image.sprite = GetUnpressedState ();
			}
		}
	}
}
