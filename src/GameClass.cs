/*
 * Base MonoBehaviour for game scripts, giving accessors that reach each manager through the static
 * GameManager.gameManager. It adds shared helpers for confirm panels, tutorials, and number, time
 * and ordinal formatting. Only GetGameManager returns the static field itself; every other
 * accessor dereferences it. Callers that may run before it exists therefore test GetGameManager()
 * for null first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using CompleteProject;

public class GameClass : MonoBehaviour
{
	// Returns the game manager for easy access
	public GameManager GetGameManager() {
		return GameManager.gameManager;
	}
	public SaveManager GetSaveManager() {
		return GameManager.gameManager.saveManager;
	}
	public UIManager GetUIManager() {
		return GameManager.gameManager.uiManager;
	}
	public CurrencyManager GetCurrencyManager() {
		return GameManager.gameManager.currencyManager;
	}
	public CombatManager GetCombatManager() {
		return GameManager.gameManager.combatManager;
	}
	public BonusManager GetBonusManager() {
		return GameManager.gameManager.bonusManager;
	}
	public CameraManager GetCameraManager() {
		return GameManager.gameManager.cameraManager;
	}
	public AchievementManager GetAchievementManager() {
		return GameManager.gameManager.achievementManager;
	}
	public TowerManager GetTowerManager() {
		return GameManager.gameManager.towerManager;
	}
	public RateManager GetRateManager() {
		return GameManager.gameManager.rateManager;
	}
	public DailyRewardManager GetDailyRewardManager() {
		return GameManager.gameManager.dailyRewardManager;
	}
	public AdvertManager GetAdvertManager() {
		return GameManager.gameManager.advertManager;
	}
	public OfflineManager GetOfflineManager() {
		return GameManager.gameManager.offlineManager;
	}
	public SoundManager GetSoundManager() {
		return GameManager.gameManager.soundManager;
	}
	public ApocalypseManager GetApocalypseManager() {
		return GameManager.gameManager.apocalypseManager;
	}
	public ConversationManager GetConversationManager() {
		return GameManager.gameManager.conversationManager;
	}
	public TutorialManager GetTutorialManager() {
		return GameManager.gameManager.tutorialManager;
	}

	public IAPManager GetIAPManager() {
		return GameManager.gameManager.iapManager;
	}

	public void PlayTutorial(TutorialID tutorialID){
		GetTutorialManager().StartTutorial(tutorialID);
	}

	/// <summary>
	/// Opens the confirm panel at once for the given ID and entity; ConfirmButton calls this.
	/// </summary>
	public void ShowConfirmPanel(ConfirmID confirmID, GameEntity newEntity) {
		GetUIManager().confirmUI.ShowConfirmPanelNow(confirmID, newEntity);
	}

	public bool AdsRemoved() {
		if(GetBonusManager().GetBonusAmount(BonusID.BoostRemoveAds) > 0) {
			return true;
		}

		return false;
	}

	public double GetModifier(int numberToCheck, float newModifier) {
		// Returns newModifier raised to numberToCheck - 1, and 1 for numberToCheck of 1 or less:
		// GetModifier(4, 1.5f) is 1.5 x 1.5 x 1.5 = 3.375.
		double modifier = 1;
		for(int x = 1; x < numberToCheck; x++) {
			modifier *= newModifier;
		}
		return modifier;
	}

	public string ConvertToTime(double time, bool showSeconds) {
		return GetGameManager().ConvertDoubleToTime(time, showSeconds);
	}

	/// <summary>
	/// Below 10 shows one decimal and from 10 up none, so scaled values keep two or three
	/// significant digits.
	/// </summary>
	string GetDecimalPoints(int number) {

		if(number < 10) {
			return "N1";
		}

		return "N0";
	}

	public string ConvertToNiceNumber(double newNumber) {
		return ConvertToNiceNumber(newNumber, false);
	}

	/// <summary>
	/// Picks the largest thousand-power suffix the absolute value reaches, divides by it and
	/// formats the quotient. For example, 1234567 gives 1.234567, formatted N1 as 1.2 with suffix
	/// m, and 15300 gives 15.3, formatted N0 as 15 with suffix k.
	/// </summary>
	public string ConvertToNiceNumber(double newNumber, bool roundDown) {
		string combinedString = string.Empty;
		bool isNegative = false;
		// Working on the magnitude lets negatives share the tiers: -2500 becomes 2.5k, then gets
		// its sign back.
		if(newNumber < 0) {
			newNumber *= -1;
			isNegative = true;
		}
		double numberToSend = 0;
		if(newNumber >= 1e39) {
			numberToSend = newNumber / 1e39;
			combinedString = RoundDown(numberToSend, roundDown).ToString(GetDecimalPoints((int)numberToSend));
			combinedString += "D";
		} else if(newNumber >= 1e36) {
			numberToSend = newNumber / 1e36;
			combinedString = RoundDown(numberToSend, roundDown).ToString(GetDecimalPoints((int)numberToSend));
			combinedString += "u";
		} else if(newNumber >= 1e33) {
			numberToSend = newNumber / 1e33;
			combinedString = RoundDown(numberToSend, roundDown).ToString(GetDecimalPoints((int)numberToSend));
			combinedString += "d";
		} else if(newNumber >= 1e30) {
			numberToSend = newNumber / 1e30;
			combinedString = RoundDown(numberToSend, roundDown).ToString(GetDecimalPoints((int)numberToSend));
			combinedString += "n";
		} else if(newNumber >= 1e27) {
			numberToSend = newNumber / 1e27;
			combinedString = RoundDown(numberToSend, roundDown).ToString(GetDecimalPoints((int)numberToSend));
			combinedString += "o";
		} else if(newNumber >= 1e24) {
			numberToSend = newNumber / 1e24;
			combinedString = RoundDown(numberToSend, roundDown).ToString(GetDecimalPoints((int)numberToSend));
			combinedString += "S";
		} else if(newNumber >= 1e21) {
			numberToSend = newNumber / 1e21;
			combinedString = RoundDown(numberToSend, roundDown).ToString(GetDecimalPoints((int)numberToSend));
			combinedString += "s";
		} else if(newNumber >= 1e18) {
			numberToSend = newNumber / 1e18;
			combinedString = RoundDown(numberToSend, roundDown).ToString(GetDecimalPoints((int)numberToSend));
			combinedString += "Q";
		} else if(newNumber >= 1e15) {
			numberToSend = newNumber / 1e15;
			combinedString = RoundDown(numberToSend, roundDown).ToString(GetDecimalPoints((int)numberToSend));
			combinedString += "q";
		} else if(newNumber >= 1e12) {
			numberToSend = newNumber / 1e12;
			combinedString = RoundDown(numberToSend, roundDown).ToString(GetDecimalPoints((int)numberToSend));
			combinedString += "t";
		} else if(newNumber >= 1000000000f) {
			numberToSend = newNumber / 1000000000f;
			combinedString = RoundDown(numberToSend, roundDown).ToString(GetDecimalPoints((int)numberToSend));
			combinedString += "b";
		} else if(newNumber >= 1000000f) {
			numberToSend = newNumber / 1000000f;
			combinedString = RoundDown(numberToSend, roundDown).ToString(GetDecimalPoints((int)numberToSend));
			combinedString += "m";
		} else if(newNumber >= 1000f) {
			numberToSend = newNumber / 1000f;
			combinedString = RoundDown(numberToSend, roundDown).ToString(GetDecimalPoints((int)numberToSend));
			combinedString += "k";
		} else {
			// Floored rather than rounded, so 999.9 shows as 999 and never as 1,000.
			combinedString = System.Math.Floor(newNumber).ToString("N0");
		}

		if(isNegative) {
			combinedString = "-" + combinedString;
		}
		return combinedString;
	}


	/// <summary>
	/// When roundDown is set, truncates to one decimal, or to a whole number from ten up, so the
	/// display never overstates the value. For example, 2.99 becomes 2.9 rather than 3.0 from N1
	/// rounding, and 12.7 becomes 12 rather than 13 from N0.
	/// </summary>
	public double RoundDown(double number, bool roundDown) {
		if(roundDown) {
			int precision = number < 10 ? 1 : 0;
			return System.Math.Floor(number * System.Math.Pow(10, precision)) / System.Math.Pow(10, precision);
		} else {
			return number;
		}
	}

	// Adds the correct 'st' or 'nd' to ranking numbers
	public string AddOrdinal(int num)
	{
		// Zero and negatives are returned without a suffix.
		if(num <= 0) return num.ToString();

		// The teens are checked first by the last two digits, so 11, 112 and 213 get th rather
		// than st, nd or rd.
		switch(num % 100)
		{
		case 11:
		case 12:
		case 13:
			return num + "th";
		}

		// Otherwise the last digit decides: 21 gives 21st, 42 gives 42nd and 103 gives 103rd.
		switch(num % 10)
		{
		case 1:
			return num + "st";
		case 2:
			return num + "nd";
		case 3:
			return num + "rd";
		default:
			return num + "th";
		}
	}

	public AspectRatio GetAspectRatio(Camera newCamera) {
		// Aspect is width over height, so screens at most half as wide as they are tall get Pixel.
		if(newCamera.aspect <= 0.50f) {
			return AspectRatio.Pixel;
		} else {
			return AspectRatio.Normal;
		}
	}
}
