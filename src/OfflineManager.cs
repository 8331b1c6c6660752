/*
 * Measures time spent away from the game and keeps a daily login streak, with every timestamp
 * stored as a string through SaveManager. On start, InitializeManager checks the daily streak and
 * then measures offline time. The "Initial" flag makes a first-ever run skip the reward. While the
 * game runs, ActionsPerSecond rewrites the "OfflineTime" timestamp each second, so on resume
 * GetOfflineTime measures the gap since the last tick. That gap is capped at seven days, then
 * capped at 4 hours plus bonus hours, and passed on to the currency and tower managers.
 */
using UnityEngine;
using System;


public class OfflineManager : Manager {

	public UIOffline uiOffline;
	
	double cachedOfflineTime;
	
	public RewardEntity doubleOfflineReward;
	
	public bool DoubleOfflineRewardClaimed ()
	{
		return doubleOfflineReward.IsQuantityMax();
	}

	public override void InitializeManager ()
	{
		bool initialStart = false;
		DailyRewardCheck();
		
		// PlayerPrefs.GetInt yields 0 for an unset key, so only the very first launch sees 0 here.
		if(GetSaveManager().GetSaveInt("Initial") == 0)
		{
			initialStart = true;
			GetSaveManager().SetSaveInt("Initial", 1);
		}
		
		// On a first start nothing is rewarded; the call only records the current time as the
		// offline mark.
		CalculateTimeOffline(initialStart);
		DailyRefresh();
	}
	
	public override void ActionsPerSecond ()
	{
		MarkOffline();
	}
	
	// DAILY REFRESH ///////////////////
	public void DailyRefresh ()
	{
		if(CanDailyRefresh())
		{
			// Stores today's midnight as a DateTime binary; CanDailyRefresh compares only the date
			// part.
			GetSaveManager().SetSaveString("LastDaily", System.DateTime.Now.Date.ToBinary().ToString());
		}
	}
	
	public int GetTimeToNextRefresh ()
	{
		System.DateTime now = System.DateTime.Now;
		int nHours = 23-now.Hour;
		int nMinutes = 59-now.Minute;
		int nSeconds = 60-now.Second;
		// Example: at 22:30:15 this gives 1*3600 + 29*60 + 45 = 5385 seconds, the time left until
		// midnight.
		return (nHours*3600) + (nMinutes*60) + (nSeconds);
	}
	
	public bool CanDailyRefresh ()
	{
		// An empty string means no refresh was ever recorded.
		if(GetSaveManager().GetSaveString("LastDaily") == "") {return true;}
		
		long dateBinary = Convert.ToInt64(GetSaveManager().GetSaveString("LastDaily"));
        System.DateTime startTick = System.DateTime.FromBinary(dateBinary);
        
        if(startTick.Date != System.DateTime.Now.Date)
        {
			return true;
		}
		
		return false;
	}
	
	public void DailyRewardCheck ()
	{
		string lastTick = GetSaveManager().GetSaveString("DailyRewardDate");
        if (lastTick != string.Empty)
		{
            // The date is written with Convert.ToString and read with Convert.ToDateTime, both
            // using the current culture.
            DateTime lt = Convert.ToDateTime(lastTick);
            DateTime ct = DateTime.Now;
			Currency daysCurrency = GetCurrencyManager().FindCurrencyByID(CurrencyID.Days);
			Currency daysClaimedCurrency = GetCurrencyManager().FindCurrencyByID(CurrencyID.DaysClaimed);

            TimeSpan dif = ct.Subtract(lt);
            // TimeSpan.Days counts whole 24-hour spans, not calendar days. A reset happens here
            // when at least one span has passed and Days differs from DaysClaimed, meaning the
            // last day's reward went unclaimed. When less than a day has passed, the stored date
            // is left unchanged.
            if (dif.Days >= 1 && daysCurrency.GetQuantity() != daysClaimedCurrency.GetQuantity())
            {
				// FORCED FULL RESET; the new streak starts counting from now.
				GetSaveManager().SetSaveString("DailyRewardDate", Convert.ToString(ct));
				ResetDailyReward();
				return;
            }
			// Shift by ONE Day - and already claimed.
            else if (dif.Days == 1)
            {
                    // Exactly one day passed and the reward was claimed, so the streak advances.
                    // For example, Days 15 becomes 16 and is then reset to 1.
                    string now = Convert.ToString(ct);
                    GetSaveManager().SetSaveString("DailyRewardDate", now);
					daysCurrency = GetCurrencyManager().FindCurrencyByID(CurrencyID.Days);
					daysCurrency.IncreaseQuantity(1);
					// A new day makes the doubled offline reward claimable again.
					doubleOfflineReward.SetQuantity(0);
			
					// If 16 or more, Reset to one.
					if(daysCurrency.GetQuantity() >= 16)
					{
						ResetDailyReward();
					}
			}
			else if (dif.Days > 1) 
			{
				// Reset back to one.
				string now = Convert.ToString(ct);
				// Two or more days passed even though the last reward was claimed, so the streak
				// restarts.
				GetSaveManager().SetSaveString("DailyRewardDate", now);
				ResetDailyReward();
			}
        }
        else
        {
            // No date stored yet: start the streak today.
            string now = Convert.ToString(DateTime.Now);
            GetSaveManager().SetSaveString("DailyRewardDate", now);
			ResetDailyReward();
        }
		
		// Achievement
		GetAchievementManager().IncreaseAchievementValue(EntityID.AchievementDaysActive, GetCurrencyManager().FindCurrencyByID(CurrencyID.Days).GetQuantity());
	}
	
	private void ResetDailyReward ()
	{
		// Restarts the streak at day 1 with nothing claimed and makes the doubled offline reward
		// claimable.
		doubleOfflineReward.SetQuantity(0);
		GetCurrencyManager().FindCurrencyByID(CurrencyID.Days).SetQuantity(1);
		GetCurrencyManager().FindCurrencyByID(CurrencyID.DaysClaimed).SetQuantity(0);
	}
	
	public double GetTimeTillNextDay()
	{
		DateTime currentDateTime = System.DateTime.Now;
		// AddDays(1).Date is the next midnight, so the result is the seconds left today.
		DateTime nextDateTime = currentDateTime.AddDays(1).Date;
		return (nextDateTime - currentDateTime).TotalSeconds;
	}
	
	public void MarkOffline ()
	{
		// Called every second while playing, so after a quit the mark trails the real quit time by
		// at most about a second.
		GetGameManager().saveManager.SetSaveString("OfflineTime", System.DateTime.Now.ToBinary().ToString());
	}
	
	void OnApplicationPause(bool isPaused)
	{
		// Only on resume, and only once the game has initialized, so the saved mark exists.
		if(!isPaused && GetGameManager().IsInitialized())
		{
			CalculateTimeOffline(false);
			DailyRewardCheck();
		}
	}
	
	public void CalculateTimeOffline (bool firstTime)
	{
		if (!firstTime)
		{
			double offlineTime = GetOfflineTime("OfflineTime");
			// Gaps of a minute or less give no reward, but MarkOffline below still restarts the
			// clock.
			if(offlineTime > 60)
			{
				AdjustForOfflineTime(offlineTime);
			}
		}
		MarkOffline();
	}
	
	
	
	
	public double GetMaxOfflineTime ()
	{
		// Example: a bonus of 2 gives 60*60*6 = 21600 seconds.
		return 60 * 60 * (4 + GetBonusManager().GetBonusAmount(BonusID.BonusOfflineTime));
	}
	
	private void AdjustForOfflineTime (double offlineTime)
	{
		// Offline amount cannot be greater than 4 hours + BonusOfflineTime in Hours.
		if(offlineTime > GetMaxOfflineTime())
		{
			offlineTime = GetMaxOfflineTime();
		}
		
		// Cached for later display; GetCachedOfflineTime clamps again because the bonus may have
		// changed.
		cachedOfflineTime = offlineTime;
		RewardOfflineTime(offlineTime, false);
		GetCurrencyManager().AdjustForOfflineTime(offlineTime, false);
	}
	
	public double GetCachedOfflineTime () {
		if(cachedOfflineTime > GetMaxOfflineTime())
		{
			return GetMaxOfflineTime();
		}
		return cachedOfflineTime;
	}
	
	
	public void RewardOfflineTime (double offlineTime, bool timeWarp)
	{
		// Earned-offline counters are reset before the tower manager is given the time. The panel
		// then opens if offline currencies are reported or this is a time warp.
		GetCurrencyManager().ResetOfflineCurrenciesEarned();
		GetTowerManager().AdjustForOfflineTime(offlineTime, timeWarp);
			
		if(GetCurrencyManager().IsThereAnyOfflineCurrencies() || timeWarp)
		{
			uiOffline.SetTimeWarpPanel(timeWarp);
			GetUIManager().OpenUIByID(UIID.UIOffline);
		}
	}
	
	
	
	
	public double GetOfflineTime(string offlineName)
	{
		DateTime currentDateTime = System.DateTime.Now;
		double totalSeconds = 0;
		
		if(GetSaveManager().GetSaveString(offlineName) != string.Empty)
		{
			long dateBinary = Convert.ToInt64(GetSaveManager().GetSaveString(offlineName));
        	DateTime prevDateTime = DateTime.FromBinary(dateBinary);
			TimeSpan ts = currentDateTime.Subtract(prevDateTime);
			
			double newTotalSeconds = ts.TotalSeconds;
			// Seven full days of time is the max
			if(newTotalSeconds > (60 * 60 * 24 * 7))
			{
				// Example: a mark 10 days old gives 604800 seconds.
				newTotalSeconds = (60 * 60 * 24 * 7);
			}
			totalSeconds = newTotalSeconds;
		}
		
		// The mark is cleared after reading, so a second call made before the next MarkOffline
		// returns 0.
		GetSaveManager().SetSaveString(offlineName, string.Empty);
		
		return totalSeconds;
	}
	
}
