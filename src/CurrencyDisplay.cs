/*
 * Shows one currency amount as text, optionally followed by " >> " and a next amount, with a
 * currency icon and an info button. UpdateCurrency and UpdateCurrencyWithNext are the entry
 * points: they resolve the currency by ID, store the amounts, create the info button if needed,
 * redraw the text and then show or hide the text, button and icon. While enabled, the display
 * redraws itself on every updateCurrency event from the currency manager. Subclasses override
 * UpdateCurrencyAmount to change how the text is built.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrencyDisplay : GameClass {

	public RectTransform rectTransform;
	public Text amountText;

	public Image currencyIcon;
	public ConfirmButton currencyButton;
	public bool doNotCreateButton;

	private double storedAmount;
	private double nextStoredAmount;
	private Currency storedCurrency;

	public bool showNextAmount;

	public double GetStoredAmount () {
		return storedAmount;
	}

	public double GetNextStoredAmount () {
		return nextStoredAmount;
	}

	public Currency GetStoredCurrency () {
		return storedCurrency;
	}

	public void MoveCurrencyDisplay (Vector2 newVector2) {
		if (rectTransform != null) {
			rectTransform.anchoredPosition = newVector2;
		}
	}

	/// <summary>
	/// Subscribes before redrawing so that no event raised after enabling is missed; OnDisable
	/// removes the same handler. Both do nothing when there is no game manager.
	/// </summary>
	private void OnEnable () {
		if (GetGameManager () != null) {
			GetCurrencyManager ().updateCurrency += UpdateCurrencyAmount;
			UpdateCurrencyAmount ();
		}
	}

	private void OnDisable () {
		if (GetGameManager () != null) {
			GetCurrencyManager ().updateCurrency -= UpdateCurrencyAmount;
		}
	}

	/// <summary>
	/// With no stored currency the text is cleared to an empty string.
	/// </summary>
	public virtual void UpdateCurrencyAmount () {
		string newString = string.Empty;
		if (GetStoredCurrency () != null) {
			newString = TurnCurrencyToNiceText (GetStoredCurrency ().currencyID, GetStoredAmount (),true);

			if (showNextAmount) {
				newString = newString + " >> " + TurnCurrencyToNiceText (GetStoredCurrency ().currencyID, GetNextStoredAmount (),true);
			}
		}
		amountText.text = newString;
	}

	public bool UpdateCurrency (CurrencyID newCurrencyID, double amount) {
		storedCurrency = GetCurrencyManager ().FindCurrencyByID (newCurrencyID);
		storedAmount = amount;
		PlaceCurrencyButton ();
		UpdateCurrencyAmount ();
		return UpdateCurrencyCore ();
	}

	/// <summary>
	/// The next amount has to be stored before UpdateCurrency runs, because that call redraws the
	/// text and reads it.
	/// </summary>
	public bool UpdateCurrencyWithNext (CurrencyID newCurrencyID, double amount, double nextAmount) {
		nextStoredAmount = nextAmount;
		return UpdateCurrency (newCurrencyID, amount);
	}

	/// <summary>
	/// A button is created only when none is assigned and doNotCreateButton is false. A known
	/// currency must allow it through CreateCurrencyButton; a null currency always gets one.
	/// </summary>
	private void PlaceCurrencyButton () {
		if (currencyButton == null && doNotCreateButton == false) {
			if (storedCurrency != null) {
				if (storedCurrency.CreateCurrencyButton () == true) {
					CreateCurrencyButton ();
				}
			} else {
				CreateCurrencyButton ();
			}
		}
	}

	/// <summary>
	/// The button is parented to this display at unit scale and local origin, and gets a reference
	/// back to this display.
	/// </summary>
	private void CreateCurrencyButton () {
		//Create a new button and childify it
		currencyButton = Instantiate (GetUIManager ().GetCurrencyInfoButton ());
		currencyButton.currencyDisplay = this;
		currencyButton.GetRectTransform ().SetParent (transform);
		currencyButton.GetRectTransform ().localScale = new Vector2 (1f, 1f);
		currencyButton.GetRectTransform ().localPosition = new Vector2 (0f, 0f);
		currencyButton.mainButton = currencyButton.GetComponent<Button> ();
	}

	/// <summary>
	/// Returns true only for a found currency whose ID is not None, and shows the parts in that
	/// case; otherwise it hides them all.
	/// </summary>
	public virtual bool UpdateCurrencyCore () {
		if (GetStoredCurrency () != null && GetStoredCurrency ().currencyID != CurrencyID.None) {
			if (amountText != null) {
				amountText.gameObject.SetActive (true);
			}
			if (currencyButton != null) {
				currencyButton.gameObject.SetActive (true);
			}
			if (currencyIcon != null) {
				currencyIcon.gameObject.SetActive (true);
				currencyIcon.sprite = GetStoredCurrency ().GetEntityIcon ();
			}
			return true;
		}
		if (amountText != null) {
			amountText.gameObject.SetActive (false);
		}
		if (currencyButton != null) {
			currencyButton.gameObject.SetActive (false);
		}
		if (currencyIcon != null) {
			currencyIcon.gameObject.SetActive (false);
		}
		return false;
	}

	/// <summary>
	/// Gems use "N0", which rounds to a whole number with group separators and ignores roundDown:
	/// 1234.6 becomes "1,235" under an English culture.
	/// </summary>
	public string TurnCurrencyToNiceText (CurrencyID newCurrencyID, double amount, bool roundDown) {
		if (newCurrencyID == CurrencyID.Gems) {
			return amount.ToString ("N0");
		}

		return ConvertToNiceNumber (amount, roundDown);
	}
}
