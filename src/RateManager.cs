using UnityEngine;

public class RateManager : Manager {

	// Show the Rating Panel after so many seconds of gameplay.
	// Don't show it again if they have rated it.
	private const double timeToShowRating = 5000;
	
	private Currency rateTime;
	private bool stopRating;

	public override void InitializeManager ()
	{
		rateTime = GetCurrencyManager().FindCurrencyByID(CurrencyID.Rate);
	}

	public Currency GetRateTime ()
	{
		return rateTime;
	}
	
	public override void ActionsPerSecond ()
	{
		if(stopRating)
		{
			return;
		}
		
		if(!ShowRatingPanelAgain())
		{
			// Once a rating version is saved, the check stops for the rest of the session.
			stopRating = true;
			return;
		}
		
		GetRateTime().IncreaseQuantity(1);
		// When interruption is not allowed the counter keeps rising and the panel shows at the
		// next allowed second.
		if(CanShowRating())
		{
			ShowConfirmPanel(ConfirmID.Rate, null);
			GetRateTime().SetQuantity(0);
		}
	}
	
	private bool CanShowRating ()
	{
		if(!GetUIManager().AllowInterruption())
		{
			return false;
		}
		
		if(GetRateTime().GetQuantity() >= timeToShowRating)
		{
			return true;
		}
		return false;
	}

	
	// CALLBACK FUNCTIONS
	public void PressRate ()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.dravatro.idleapocalypse");
		
		// Any stored version value stops the prompt, not only the current version.
		GetSaveManager().SetSaveString("VersionNumberRate", GetGameManager().versionNumber);
		GetRateTime().SetQuantity(0);
	}
	
	public bool ShowRatingPanelAgain ()
	{
		// If PlayerPref has not recorded, then show the rating.
		if(GetSaveManager().GetSaveString("VersionNumberRate") == string.Empty)
		{
			return true;
		} 
		
		return false;
	}
	
}
