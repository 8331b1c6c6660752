/*
 * Base class for every tower floor. It loads above-ground and buildable flags from imported data,
 * then builds the "FloorSave" + ID key that all saved values (quantity, floor number, pause) hang
 * off. Quantity doubles as the floor's level: reaching 1 places the floor in the tower, and higher
 * values are upgrades. The virtual methods that return null, an empty string or false let
 * subclasses supply UI entities, names and floor-type flags.
 */
using UnityEngine;

public class FloorEntity : GameEntity {

	public FloorID floorID;

	public bool isAboveGround;
	public bool isBuildable;
    public UIFloorPanel floorPanel;
    public Sprite entityIcon;

    /// <summary>
    /// A cached copy of the saved pause flag. Initialize loads it and SavePause keeps it in step
    /// with the save.
    /// </summary>
    private bool isPaused;

    public FloorReset floorReset;
    public DoorEntity doorEntity;

    public Animator roomAnimator;
    public float xOffset;

    public int floorHeight = 5;

    public float fieldOfView = 95f;

    public bool isIAP;

    public ConversationHolder conversationHolder;


    public void PlayCutscene(){
        if (GetConversationHolder() != null){
            // Nothing plays unless a holder exists and its cutscene conversation has a non-empty
            // ID.
            if (GetConversationHolder().cutsceneConversation.conversationID.Length > 0){
                GetConversationManager().StartSpecificConversation(GetConversationHolder(), GetConversationHolder().cutsceneConversation);
            }
        }
    }

    public override ConversationHolder GetConversationHolder(){
        return conversationHolder;
    }
    public void PlayNormalConversation(){
        GetConversationManager().StartRandomConversation(GetConversationHolder());
    }



    public virtual void DegradeOffline(int amountOfTime){
    }

    /// <summary>
    /// The vertical offset starts at -0.2. Height 7 gives 1.0, heights 5 and 6 give 0.4, and any
    /// other height keeps -0.2.
    /// </summary>
    public Vector3 GetFloorOffset(){
        float y = -.2f;
        if (floorHeight == 7){
            y += 1.2f;
        } else if (floorHeight == 6){
            y += .6f;
        } else if (floorHeight == 5)
        {
            y += .6f;
        }
        return new Vector3(xOffset,y,0);
    }

    public virtual bool IsFloorAProducer(){
        return false;
    }

    public virtual bool IsFloorIdleLair(){
        return false;
    }

    public float GetFieldOfView(){
        return fieldOfView;
    }

    public virtual bool CountsForFloorAchievement(){
        return true;
    }


    /// <summary>
    /// Subtracting (-2,0) puts the cultist 2 units to the right of a left-hand door, and a
    /// right-hand door gets them 2 units to its left. Without a door the result is the origin.
    /// </summary>
    public virtual Vector2 GetHeadCultistPosition(){
        if (doorEntity != null){
            if (doorEntity.isLeft){
                return GetDoorPosition() - new Vector2(-2,0);
            }
            return GetDoorPosition() - new Vector2(2,0);
        }
        return new Vector2(0,0);
    }

    public void OpenDoor(){
        if (doorEntity != null){
            doorEntity.RequestDoorOpen();
        }
    }

    public Vector2 GetDoorPosition(){
        if (doorEntity != null){
            return doorEntity.GetDoorPosition();
        }
        return new Vector2(0,0);
    }

	public override void LoadData(TextAsset textAsset, ImportManager importManager){
        base.LoadData(textAsset, importManager);

		isAboveGround = importManager.GetBool(textAsset, GetEntityID().ToString(), "isAboveGround");
		isBuildable = importManager.GetBool(textAsset, GetEntityID().ToString(), "isBuildable");

        // Every save key for this floor starts with this string, so LoadData must run before any
        // saved value is read or written.
        saveString = "FloorSave" + GetEntityID().ToString();

        if (purchaseRequirement != null){
            purchaseRequirement.LoadData(textAsset, importManager);
        }
	}

	/// <summary>
	/// Only unlocked floors are reset. Nothing drops the floor back to quantity 0, Levels keeps it
	/// at level 1, and any other FloorReset value leaves the quantity alone.
	/// </summary>
	public override void Reset(){
        if (IsUnlocked()){
            if (floorReset == FloorReset.Nothing){
                SetQuantity(0);
            } else if (floorReset == FloorReset.Levels){
                SetQuantity(1);
            }
        }
    }
    public FloorID GetFloorID(){
    	return floorID;
    }

    public int GetMaxNumberOfBuildings(){
    	return GetTowerManager().GetNumberOfBuildingPerType(GetFloorID(),false);
    }
    public int GetCurrentNumberOfBuildings(){
    	return GetTowerManager().GetNumberOfBuildingPerType(GetFloorID(),true);
    }


    /// <summary>
    /// A hidden entity requirement always fails. The buildable flag is checked only on request. The
    /// floor must then sit on the same side as the one asked for, above or below ground.
    /// </summary>
    public bool CanBeBuilt(bool aboveGround, bool doBuildableCheck){
        if (entityRequirement != null && !entityRequirement.ShouldShowEntity()){
            return false;
        } 

        if (doBuildableCheck){
            if (!isBuildable){
                return false;    
            }               
        }  

        if (aboveGround & isAboveGround){
            return true;
        }
        else if (!aboveGround & !isAboveGround){
            return true;
        }
        return false;
    }

	public void SetFloorNumber(int floorNumber){
    	GetSaveManager().SetSaveInt(GetSaveString() + "FloorNumber", floorNumber);
    }

    public virtual int GetFloorNumber(){
    	return GetSaveManager().GetSaveInt(GetSaveString() + "FloorNumber");
    }

    public override string GetSaveString(){
    	return saveString;
    }
	
	/// <summary>
	/// The pause tutorial is shown only when pausing, not when resuming.
	/// </summary>
	public void TogglePause(){
		if (IsPaused()){
			SavePause(false);
		} else {
			SavePause(true);
            PlayTutorial(TutorialID.TutorialPause);
		}    
    }

    public void SavePause(bool state){
    	int amount = 0;
        if (state){
            amount = 1;
        }
    	// Saved as 1 for paused and 0 for running. RefreshPause treats any non-zero value as
    	// paused.
    	GetSaveManager().SetSaveInt(GetSaveString() + "FloorPaused", amount);
        isPaused = state;
    }

    private void RefreshPause(){
    	if (GetSaveManager().GetSaveInt(GetSaveString() + "FloorPaused") == 0){
    		isPaused = false;
    	} else {
    		isPaused = true;
    	}
    }

    public bool IsPaused(){
    	return isPaused;
    }
    
    public override Sprite GetEntityIcon(){
        return entityIcon;
    }

    public virtual void PressUpgradeButton(){
        ShowConfirmPanel(ConfirmID.None, this);
    }

    public virtual void PressTapButton(){
	}

    public UIFloorPanel GetFloorPanel(){
        return floorPanel;
    }

	public override void Initialize(){
		base.Initialize();
		RefreshPause();
	}
		
	public virtual GameEntity[] GetFloorGameEntities(int slotNumber){
		return null;
	}

	public virtual UIPanel GetEntityTemplate(int mode){
		return null;
	}

	public virtual string GetUIName(int slotNumber){
		return string.Empty;
	}

	public bool IsActiveFloor(){
		if (GetTowerManager().GetActiveFloor() == this){
			return true;
		} 
		return false;
	}


    public virtual bool IsCombatFloor(){
        return false;
    }

    public virtual bool IsReinforcementFloor(){
        return false;
    }
 
    public virtual bool ShowBuildingUpgradePanel(){
        if (purchaseRequirement != null){
            // Needs a purchase requirement whose first currency requirement has a Length above 1,
            // plus the tower's building upgrade requirement being met.
            if (purchaseRequirement.currencyRequirements[0].currencyType.Length > 1){
                if (GetTowerManager().buildingUpgradeRequirement.CheckRequirements()){
                      return true;
                }
            }      
        }
        return false;
    }

    public override bool IsUnlocked(){
        if (GetQuantity() > 0){
            return true;
        }
        return false;
    }

    /// <summary>
    /// The first purchase places the floor in the tower. Later purchases are upgrades that only
    /// refresh the panels. Unless the floor is an in-app purchase, the cutscene of whichever floor
    /// is active then plays.
    /// </summary>
    public override void PurchaseOrUnlockSuccessful(){
        IncreaseQuantity(1);
        if (GetQuantity() == 1){
            GetTowerManager().PlaceNewFloor(this, isAboveGround, isIAP);
        } else{ 
            GetUIManager().UpdatePanels();
            
        }
        
        if (!isIAP && GetTowerManager().GetActiveFloor() != null){
            GetTowerManager().GetActiveFloor().PlayCutscene();
        }
        
    }

    public virtual bool IsBuildFloor(){
        return false;
    }

    public override string GetPlayerFacingLevel(){
        if (ShowBuildingUpgradePanel()){
            // The level label is the quantity, shown only when the upgrade panel applies.
            return "Level " + (int)GetQuantity();
        }
        return string.Empty;
    }

}
