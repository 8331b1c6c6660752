/*
 * Shows the floor reinforcement's timer and progress bar, and switches the linked button's
 * override on only during the leave phase. It is redrawn on each currency-manager updateCurrency
 * event while enabled, and does nothing when the floor has no reinforcement entity.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReinforcementDisplay : GameClass {

	public GameButton newGameButton;
	public ProgressBar progressBar;
	public Text timeLeft;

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

	private void UpdateCurrencyAmount () {
		if (GetTowerManager ().GetFloorReinforcementEntity () != null) {
			// Just left: the bar is shown full, the time is unknown, and the button is not
			// overridden.
			if (GetTowerManager ().GetFloorReinforcementEntity ().HasJustLeft () == true) {
				if (progressBar != null) {
					progressBar.UpdateProgressBar (1d, 1d);
				}
				timeLeft.text = "???";
				if (newGameButton != null) {
					newGameButton.OverrideButton (false);
				}
			} else if (GetTowerManager ().GetFloorReinforcementEntity ().IsLeaveTime () == true) {
				if (progressBar != null) {
					progressBar.UpdateProgressBar (GetTowerManager ().GetFloorReinforcementEntity ().GetReinforcementLeaveTime (), GetTowerManager ().GetFloorReinforcementEntity ().GetTargetLeaveTime ());
				}
				timeLeft.text = ConvertToTime (GetTowerManager ().GetFloorReinforcementEntity ().GetReinforcementLeaveTime (),true);
				if (newGameButton != null) {
					newGameButton.OverrideButton (true);
				}
			} else {
				if (progressBar != null) {
					progressBar.UpdateProgressBar (GetTowerManager ().GetFloorReinforcementEntity ().GetReinforcementArriveTime (), GetTowerManager ().GetFloorReinforcementEntity ().GetTargetArriveTime ());
				}
				timeLeft.text = ConvertToTime (GetTowerManager ().GetFloorReinforcementEntity ().GetReinforcementArriveTime (),true);
				if (newGameButton != null) {
					newGameButton.OverrideButton (false);
				}
			}
		}
	}
}
