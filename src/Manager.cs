/*
 * Base for the game's managers: every hook is a virtual that does nothing or returns false or null
 * until a subclass overrides it. ImportManager.LoadAllData and RebuildAllData call the
 * one-argument LoadData and RebuildData on each manager in array order. Those calls pass the
 * manager's own inspector-assigned textAsset on to the overridable two-argument versions.
 */
using UnityEngine;

public class Manager : GameClass {

	public TextAsset textAsset;
	
	public virtual bool ShowPromotionalButton ()
	{
		return false;
	}
	
	// OVERRIDES
	public virtual void ResetManager ()
	{
		
	}
	
	public virtual void InitializeManager ()
	{
		
	}
	
	public virtual void ActionsPerSecond ()
	{
		
	}
	
	public virtual void ActionsPerTick ()
	{
		
	}
	
	public virtual void CheckAchievements ()
	{
		
	}

	public virtual void AdjustForOfflineTime (double amount, bool timeWarp)
	{
		
	}
	
	// Data Management
	public virtual GameEntity[] GetAllEntitiesForLoadData ()
	{
			// A null result is allowed: ImportManager.GetAllGameEntities skips managers that
			// return null.
			return null;
	}
	public void LoadData (ImportManager importManager)
	{
		LoadData(textAsset, importManager);
	}
	
	public virtual void LoadData (TextAsset fileToCheck, ImportManager importManager)
	{
		
	}
	
	public void RebuildData (ImportManager importManager)
	{
		RebuildData(textAsset, importManager);
	}
	
	public virtual void RebuildData (TextAsset fileToCheck, ImportManager importManager)
	{
		
	}
	// END Data Management
	
	public virtual GameEntity[] GetEntityListBySlotID (int slotNumber)
	{
		return null;
	}
	
	public virtual GameEntity GetAssignedEntityBySlotID (int slotNumber)
	{
		return null;
	}
	
	public virtual void AssignEntityToSlot (int slotNumber, EntityID entityID)
	{
		
	}
}
