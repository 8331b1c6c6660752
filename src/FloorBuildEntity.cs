/*
 * A build slot placed at the top or bottom of the tower rather than a real floor. It offers the
 * tower manager's list of floors that can still be built on its side, shows one fixed template
 * panel, and reports the current highest or lowest floor number as its own position.
 */
using UnityEngine;

public class FloorBuildEntity : FloorEntity {

    public UIPanel templatePanel;
    public bool aboveGround = true;

    public override bool CountsForFloorAchievement(){
        return false;
    }
    public bool IsAboveGround(){
        return aboveGround;
    }

    public override bool IsUnlocked(){
        return true;
    }

    /// <summary>
    /// The slot number is ignored. The candidates depend only on whether this slot sits above or
    /// below ground.
    /// </summary>
    public override GameEntity[] GetFloorGameEntities(int slotNumber){
        return GetTowerManager().FindPossibleFloorsToBuild(IsAboveGround());
    }
    public override UIPanel GetEntityTemplate(int number){
        return templatePanel;
    }
    /// <summary>
    /// A build slot has no saved floor number. Instead it takes the tower's current edge floor on
    /// its own side.
    /// </summary>
    public override int GetFloorNumber(){
        if (IsAboveGround()){
            return GetTowerManager().GetHighestFloor();
        }
        return GetTowerManager().GetLowestFloor();
    }
    public override bool IsBuildFloor(){
        return true;
    }

    public override string GetUIName(int slotNumber){
        return "Build"; 
    }

}
