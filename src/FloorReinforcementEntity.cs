/*
 * Runs the drop ship cycle in one-second ticks. An arrival countdown runs first; the ship heads in
 * under 16 seconds, and at zero a 60-second leave window opens with a random ad reward and the
 * crate shown. When the window ends, SendShipAway restarts the countdown. The remaining arrival
 * time is stored in the DropShipTime currency.
 */
using UnityEngine;
using System.Collections;

public class FloorReinforcementEntity : FloorEntity {

	/// <summary>
	/// Both values count one-second ticks of the coroutine.
	/// </summary>
	const int targetReinforcementArriveTime = 300;
	const int targetReinforcementLeaveTime = 60;
	int reinforcementArriveTime;
	int reinforcementLeaveTime;
	public DropOffShipEntity dropOffShip;
	public DropOffShipEntity activeDropOffShip;
	public RewardEntity activeAdReward;
	public RewardEntity[] dropShipAdvertRewards;
	public Transform crate;
	Currency dropShipCurrency;
	bool justLeft;

	public RewardEntity GetRandomDropShipAdvertReward(){
		return dropShipAdvertRewards[Random.Range(0,dropShipAdvertRewards.Length)];
	}

	public override bool IsReinforcementFloor(){
		return true;
	}

	public int GetReinforcementArriveTime(){
		return reinforcementArriveTime;
	}

	public int GetReinforcementLeaveTime(){
		return reinforcementLeaveTime;
	}

	public double GetTargetArriveTime(){
		return targetReinforcementArriveTime;
	}

	public double GetTargetLeaveTime(){
		return targetReinforcementLeaveTime;
	}

	/// <summary>
	/// The leave phase is simply the arrival countdown having reached zero.
	/// </summary>
	public bool IsLeaveTime(){
		if(GetReinforcementArriveTime() > 0){
			return false;
		}
		return true;
	}

	public bool IsArriveTime(){
		return true;
	}

	public bool HasJustLeft(){
		return justLeft;
	}

	public void PlaceNewAdvertReward(){
		activeAdReward = GetRandomDropShipAdvertReward();
	}

	void DestroyAdvertReward(){
		activeAdReward = null;
	}

	public void SendShipAway(){
		if(activeDropOffShip.HeadedToDropOff()){
			activeDropOffShip.SetHeadingToDropOff(false);
		}
		// 305 is just above the 300 target, so justLeft stays set until the countdown drops below
		// 300 about six ticks later.
		reinforcementArriveTime = 305;
		DestroyAdvertReward();
		justLeft = true;
		reinforcementLeaveTime = 0;
		GetUIManager().FindUI(UIID.UIReinforcements).UpdatePanel();
	}

	public override void Initialize(){
		dropShipCurrency = GetCurrencyManager().FindCurrencyByID(CurrencyID.DropShipTime);

		// A stored time under 60 is raised to 60 so the first arrival isn't immediate; otherwise
		// the saved countdown goes on.
		if(dropShipCurrency.GetQuantity() < 60){
			reinforcementArriveTime = 60;
		}else{
			reinforcementArriveTime = (int)dropShipCurrency.GetQuantity();
		}
		// Spawned at the prefab's own shipSpawn position.
		activeDropOffShip = Instantiate(dropOffShip, dropOffShip.shipSpawn, Quaternion.identity);
		activeDropOffShip.Initialize();
		StartCoroutine(DropShipEntityIEnumerator());
	}

	IEnumerator DropShipEntityIEnumerator(){
		// The arrival phase counts down and hides the crate; the leave phase counts the window
		// down, shows the crate, and sends the ship away at zero.
		if(GetReinforcementArriveTime() > 0){
			reinforcementArriveTime --;
			if(justLeft && GetReinforcementArriveTime() < targetReinforcementArriveTime){
				justLeft = false;
				GetUIManager().FindUI(UIID.UIReinforcements).UpdatePanel();
			}
			if(GetReinforcementArriveTime() < 16 &&  !activeDropOffShip.HeadedToDropOff()){
				activeDropOffShip.SetHeadingToDropOff(true);
			}

			if(GetReinforcementArriveTime() <= 0){
				reinforcementLeaveTime = targetReinforcementLeaveTime;
				PlaceNewAdvertReward();
				GetUIManager().FindUI(UIID.UIReinforcements).UpdatePanel();
			}
			crate.gameObject.SetActive(false);
		}else{
			if(GetReinforcementLeaveTime() > 0){
				reinforcementLeaveTime --;
			}else{
				SendShipAway();
			}
			crate.gameObject.SetActive(true);
		}

		// Remaining arrival time is mirrored into a currency, so it is saved and read back in
		// Initialize.
		dropShipCurrency.SetQuantity(reinforcementArriveTime);

		yield return new WaitForSeconds(1);
		// Instead of looping, each tick starts a fresh copy of the coroutine one second later.
		StartCoroutine(DropShipEntityIEnumerator());
	}
}
