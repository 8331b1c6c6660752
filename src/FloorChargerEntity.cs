/*
 * A tap-charged floor whose progress is saved under this floor's save string plus "BonusProgress".
 * Taps add to the progress. Going past the requirement calls IncreaseResearch, and draining to
 * zero calls DecreaseResearch. Subclasses override those two hooks and the tap arrays to turn the
 * charge into bonuses. Progress bars are redrawn only when this floor is the active one.
 */
using System.Collections.Generic;
using UnityEngine;

public class FloorChargerEntity : FloorEntity {

    public int[] tapAmount;
    public int[] tapRequirement;
    public Animator pulseAnimator;

    public int GetCurrentBonusProgress(){
        return GetSaveManager().GetSaveInt(GetSaveString()+"BonusProgress");
    }
    public void SetCurrentBonusProgress(int amount){
        GetSaveManager().SetSaveInt(GetSaveString() + "BonusProgress", amount);
    }
    public void IncreaseCurrentBonusProgress(int amount){
        SetCurrentBonusProgress(GetCurrentBonusProgress() + amount);
    }

    public override void Reset(){
        base.Reset();
        SetCurrentBonusProgress(0);
    }

    public override void Initialize(){
        base.Initialize();
    }

    /// <summary>
    /// The base class always uses index 0. The generator indexes these arrays by research level
    /// instead.
    /// </summary>
    public virtual int GetTapAmount(){
        return tapAmount[0];
    }
    public virtual int GetTapRequirement(){
        return tapRequirement[0];
    }

    public override void PressTapButton() {
        // The pulse plays only while still below the requirement, or always when the requirement
        // is 0.
        if (GetCurrentBonusProgress() < GetTapRequirement() || GetTapRequirement() == 0){
            if (pulseAnimator != null){
                pulseAnimator.SetTrigger("Pulse");
            }
        }
        IncreaseCurrentBonusProgress(GetTapAmount());        
        // The check is strictly greater than. With a requirement of 60, progress 58 and a tap of
        // 5, progress becomes 63 and IncreaseResearch clamps it back to 60. Landing exactly on 60
        // does not call it.
        if (GetCurrentBonusProgress() > GetTapRequirement()){
            IncreaseResearch();
        }
        UpdateProgressBars();
    }

    public void DegradeCurrentBonusProgress(){
        if (GetCurrentBonusProgress() > 0){
            IncreaseCurrentBonusProgress(-1);
        }
        // At zero this calls DecreaseResearch on every tick, not just on the first one.
        if (GetCurrentBonusProgress() <= 0){
           DecreaseResearch();
        }
        UpdateProgressBars();
    }

    /// <summary>
    /// Spends offline seconds against progress. For example, progress 30 and 100 seconds leaves 70
    /// seconds, sets progress to 0 and calls DecreaseResearch. If that hook refills progress, as
    /// the generator does, the loop keeps draining. Otherwise it stops on the next pass.
    /// </summary>
    public override void DegradeOffline(int amountOfTime){
        int timeLeft = amountOfTime;
        while( timeLeft != 0){
            if (GetCurrentBonusProgress() == 0){
                timeLeft = 0;
            } else if( GetCurrentBonusProgress() > timeLeft){
                SetCurrentBonusProgress(GetCurrentBonusProgress() - timeLeft);
                timeLeft = 0;
            } else {
                timeLeft = timeLeft - GetCurrentBonusProgress();
                SetCurrentBonusProgress(0);
                DecreaseResearch();
            }
        }
    }

    public void UpdateMainPanel(){
        if(GetTowerManager().GetActiveFloor().GetEntityID() == GetEntityID()){
            UITower uiTower = (UITower) GetUIManager().FindUI(UIID.UITower);
            uiTower.RefreshAllGameEntities();           
        }
    }

    public void UpdateProgressBars(){
        if(GetTowerManager().GetActiveFloor().GetEntityID() == GetEntityID()){
            GetUIManager().UpdateProgressBars();
        }     
    }



    /// <summary>
    /// The list holds this entity once, or twice when the active floor shows the building upgrade
    /// panel.
    /// </summary>
    public override GameEntity[] GetFloorGameEntities(int slotNumber){
        List<GameEntity> entities = new List<GameEntity>();

        if (GetTowerManager().GetActiveFloor().ShowBuildingUpgradePanel()){
            entities.Add(this);
        }

        entities.Add(this);
        return entities.ToArray();
    }



    public virtual void IncreaseResearch(){
        SetCurrentBonusProgress(GetTapRequirement());
    }

    public virtual void DecreaseResearch(){

    }




}
