/*
 * Keeps the tower's floors. allFloorEntities holds the floor templates and their unlock state, and
 * allActiveFloors holds the instances built from unlocked templates, numbered zero and up above
 * ground and negative below it. Building or placing floors feeds RefreshAllFloors, which sorts and
 * stacks the instances. SetActiveFloor then aims the camera, switches the floor panels, moves the
 * head cultist and fires floor tutorials. Offline time is settled producer by producer in
 * dependency order, and the summed result is passed on as combat damage. TutorialManager, in the
 * same file, starts tutorials by ID, keeps the current core tutorial in a save int and steps the
 * active tutorial through its text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class TowerManager : Manager
{
    /// <summary>
    /// Templates, searched by ID, renumbered on reset and instantiated by BuildFloor; their unlock
    /// state decides which floors get built.
    /// </summary>
    public FloorEntity[] allFloorEntities;
    /// <summary>
    /// Live floor instances, sorted by floor number after each RefreshAllFloors; the reinforcement
    /// floor is never added here.
    /// </summary>
    public List<FloorEntity> allActiveFloors = new List<FloorEntity>();
    /// <summary>
    /// Rebuilt by CreateFloorProducerList from unlocked active instances that carry a
    /// FloorProducerEntity component.
    /// </summary>
    public List<FloorProducerEntity> allProducerFloors;
    public FloorEntity activeFloor;
    public FloorCombatEntity combatFloor;
    public FloorReinforcementEntity reinforcementFloor;
    public FloorBuildEntity topOfTower;
    public FloorBuildEntity bottomOfTower;
    /// <summary>
    /// The last normal floor left for a combat or reinforcement floor, restored by
    /// ReturnToLastFloorAfterCombat.
    /// </summary>
    private FloorEntity lastFloor;

    public HeadCultistEntity headCultist;
    public UIPanel overridePanel;
    public Requirement buildingUpgradeRequirement;

    public override void LoadData(TextAsset fileToCheck, ImportManager importManager)
    {
        for (int i = 0; i < allFloorEntities.Length; i++)
        {
            allFloorEntities[i].LoadData(fileToCheck, importManager);
        }
    }

    public override GameEntity[] GetAllEntitiesForLoadData()
    {
        return allFloorEntities;
    }

    /// <summary>
    /// The idle-lair count comes from the templates, but the floor count comes from the built
    /// instances through CalculateNumberOfFloorsForAchievement.
    /// </summary>
    public override void CheckAchievements()
    {
        base.CheckAchievements();

        int numberOfIdlesUnlocked = 0;

        for (int i = 0; i < allFloorEntities.Length; i++)
        {
            if (allFloorEntities[i].IsUnlocked() && allFloorEntities[i].IsFloorIdleLair())
            {
                numberOfIdlesUnlocked += 1;
            }
        }


        GetAchievementManager().IncreaseAchievementValue(EntityID.AchievementFloorsUnlocked, CalculateNumberOfFloorsForAchievement());
        GetAchievementManager().IncreaseAchievementValue(EntityID.AchievementIdlesUnlocked, numberOfIdlesUnlocked);
    }

    /// <summary>
    /// Only the juicer floor is checked. It is returned when it is built, unlocked and not paused
    /// and its active drop matches the creature; otherwise the result is null.
    /// </summary>
    public FloorEntity GetFloorToMoveToOverride(EntityID entityID)
    {
        if (entityID == EntityID.None)
        {
            return null;
        }
        return GetProducerFloorUsingCreature(EntityID.FloorJuicer1, entityID);

    }

    private FloorEntity GetProducerFloorUsingCreature(EntityID floorEntityID, EntityID creatureEntityID)
    {
        if (floorEntityID == EntityID.FloorJuicer1)
        {
            // Looks among built instances, so an unbuilt juicer gives null and fails the check
            // below.
            FloorJuicerProducerEntity floorProducer = (FloorJuicerProducerEntity)FindActiveFloorEntityByID(floorEntityID);

            if (floorProducer != null && floorProducer.IsUnlocked() && !floorProducer.IsPaused())
            {
                JuicerCurrencyDrop juicer = (JuicerCurrencyDrop)floorProducer.GetActiveGameEntity();
                if (juicer.DoesJuicerCreatureMatch(creatureEntityID))
                {
                    return floorProducer;
                }
            }
        }

        return null;
    }

    public UIPanel GetOverridePanel()
    {
        return overridePanel;
    }

    public override void AdjustForOfflineTime(double offlineTime, bool timeWarp)
    {
        // Clears every producer's settled flag so that each producer is awarded once in the loop
        // below.
        for (int i = 0; i < allProducerFloors.Count; i++)
        {
            allProducerFloors[i].SetOfflineTimeToBeCalculated(false);
        }

        double currencyTotalForCombat = 0;
        bool settleAll = false;

        // Producers that need each other's primary drop never become ready; once a pass settles
        // none, the rest are settled as they are.
        while (!HaveAllOfflineProducersBeenCalculated())
        {
            // Settling a producer inside a pass can free producers later in the same pass. If A
            // needs B's drop and A comes first, pass one settles B and pass two settles A. When no
            // pass settles anything, settleAll turns true and the next pass settles everything
            // left, so the loop ends. An empty list skips the loop entirely.
            bool settledAny = false;
            for (int i = 0; i < allProducerFloors.Count; i++)
            {
                if (!allProducerFloors[i].IsOfflineTimeCalculated() && (settleAll || IsFloorReadytoProduceResources(allProducerFloors[i])))
                {
                    settledAny = true;
                    // Each producer is awarded offlineTime divided by 6, and whatever
                    // AwardOfflineCurrency returns is added to the combat total.
                    currencyTotalForCombat += allProducerFloors[i].AwardOfflineCurrency(offlineTime / 6d);
                    allProducerFloors[i].SetOfflineTimeToBeCalculated(true);
                }
            }
            settleAll = !settledAny;
        }
        FindFloorEntityByID(EntityID.FloorTesla1);
        FindFloorEntityByID(EntityID.FloorMortar1);


        GetCombatManager().ApplyOfflineDamage(currencyTotalForCombat);

        // Time warps skip degradation. The int cast drops any fraction of offlineTime before
        // DegradeOffline runs.
        if (!timeWarp)
        {
            for (int i = 0; i < allActiveFloors.Count; i++)
            {
                allActiveFloors[i].DegradeOffline((int)offlineTime);
            }
        }
    }

    /// <summary>
    /// Returns true for an empty producer list.
    /// </summary>
    private bool HaveAllOfflineProducersBeenCalculated()
    {
        bool allProducersBeenCalculated = true;
        for (int i = 0; i < allProducerFloors.Count; i++)
        {
            if (!allProducerFloors[i].IsOfflineTimeCalculated())
            {
                allProducersBeenCalculated = false;
            }
        }
        return allProducersBeenCalculated;
    }

    /// <summary>
    /// True when no other still-unsettled producer has a primary drop matching either of this
    /// floor's first two active requirements.
    /// </summary>
    public bool IsFloorReadytoProduceResources(FloorProducerEntity floorProducerEntity)
    {

        // The floor itself and producers already settled are skipped, so settling a supplier
        // unblocks its consumers on the next check.
        CurrencyID drop1 = floorProducerEntity.OfflineGetActiveRequirement(0);
        CurrencyID drop2 = floorProducerEntity.OfflineGetActiveRequirement(1);

        for (int i = 0; i < allProducerFloors.Count; i++)
        {
            if (allProducerFloors[i] != floorProducerEntity && !allProducerFloors[i].IsOfflineTimeCalculated())
            {
                CurrencyID drop = allProducerFloors[i].OfflineGetPrimaryActiveDrop();
                if (drop == drop1 || drop == drop2)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Reads allActiveFloors, so it runs after the floors are built;
    /// CreatePossibleDroppableCurrencies is called once the list is rebuilt.
    /// </summary>
    public void CreateFloorProducerList()
    {
        allProducerFloors.Clear();
        for (int i = 0; i < allActiveFloors.Count; i++)
        {
            if (allActiveFloors[i].GetComponent<FloorProducerEntity>() != null && allActiveFloors[i].IsUnlocked())
            {
                allProducerFloors.Add(allActiveFloors[i].GetComponent<FloorProducerEntity>());
            }
        }
        GetCurrencyManager().CreatePossibleDroppableCurrencies();
    }

    public void PressUpgradeButton()
    {
        if (activeFloor != null)
        {
            activeFloor.PressUpgradeButton();
        }
    }

    public void PressTapButton()
    {
        if (activeFloor != null)
        {
            activeFloor.PressTapButton();
        }
    }

    public FloorReinforcementEntity GetFloorReinforcementEntity()
    {
        return reinforcementFloor;
    }

    public FloorCombatEntity GetFloorCombatEntity()
    {
        return combatFloor;
    }

    public FloorEntity GetActiveFloor()
    {
        return activeFloor;
    }

    /// <summary>
    /// Returns one above the highest non-build floor, and never less than 1 because the search
    /// starts at 0. For example, floors -2 to 3 give 4.
    /// </summary>
    public int GetHighestFloor()
    {
        int highestFloor = 0;
        for (int i = 0; i < allActiveFloors.Count; i++)
        {
            if (!allActiveFloors[i].IsBuildFloor())
            {
                int thisFloor = allActiveFloors[i].GetFloorNumber();
                if (thisFloor > highestFloor)
                {
                    highestFloor = thisFloor;
                }
            }
        }

        return highestFloor + 1;
    }
    /// <summary>
    /// Mirrors GetHighestFloor: returns one below the lowest non-build floor, and never more than
    /// -1. Floors -2 to 3 give -3.
    /// </summary>
    public int GetLowestFloor()
    {
        int lowestFloor = 0;
        for (int i = 0; i < allActiveFloors.Count; i++)
        {
            if (!allActiveFloors[i].IsBuildFloor())
            {
                int thisFloor = allActiveFloors[i].GetFloorNumber();
                if (thisFloor < lowestFloor)
                {
                    lowestFloor = thisFloor;
                }
            }
        }

        return lowestFloor - 1;
    }

    /// <summary>
    /// Clamps the target between GetLowestFloor and GetHighestFloor, then looks the floor up by
    /// number. For example, on floor 3 with a highest of 4, a modifier of +2 gives 5, which is
    /// clamped to 4.
    /// </summary>
    public void ChangeActiveFloor(int modifier)
    {
        int activeFloorNumber = activeFloor.GetFloorNumber();
        if (activeFloorNumber + modifier < GetLowestFloor())
        {
            activeFloorNumber = GetLowestFloor();
        }
        else if (activeFloorNumber + modifier >= GetHighestFloor())
        {
            activeFloorNumber = GetHighestFloor();
        }
        else
        {
            activeFloorNumber += modifier;
        }

        SetActiveFloor(FindFloorEntityByFloorNumber(activeFloorNumber));


    }

    private void PostChangeEffects()
    {
        TutorialChecks();
    }

    public void TutorialChecks()
    {
        // Only the floor types listed here request tutorials; any other active floor requests
        // none.
        switch (activeFloor.GetEntityID())
        {
            case EntityID.FloorBuildAbove:
                {
                    PlayTutorial(TutorialID.TutorialBuild);
                    break;
                }
            case EntityID.FloorOrcsProducer1:
                {
                    PlayTutorial(TutorialID.TutorialUpgradeGremlin);
                    PlayTutorial(TutorialID.TutorialMudFarmBuilt);
                    PlayTutorial(TutorialID.TutorialUpgradeMudFarm);
                    break;
                }
            case EntityID.FloorLibrary1:
                {
                    PlayTutorial(TutorialID.TutorialLibrary);
                    break;
                }
            case EntityID.FloorJuicer1:
                {
                    PlayTutorial(TutorialID.TutorialJuicer);
                    break;
                }
            case EntityID.FloorSpell1:
                {
                    PlayTutorial(TutorialID.TutorialSpellFactory);
                    break;
                }
            case EntityID.FloorArbitrarium1:
                {
                    PlayTutorial(TutorialID.TutorialArbitarium);
                    break;
                }
            case EntityID.FloorCreatureGenerator1:
                {
                    PlayTutorial(TutorialID.TutorialGenerator);
                    break;
                }
            case EntityID.FloorBeastProducer1:
                {
                    PlayTutorial(TutorialID.TutorialHatcheryBuilt);
                    break;
                }
            case EntityID.FloorCombat:
                {
                    PlayTutorial(TutorialID.TutorialDarkFist);
                    break;
                }
        }
    }

    /// <summary>
    /// Upward from floor 0 or above goes to the top of the tower, but from a negative floor it goes
    /// to the great hall. Downward mirrors this with the bottom of the tower for floors at 0 or
    /// below.
    /// </summary>
    public void JumpToFloor(bool topFloor)
    {
        FloorEntity activeFloor = GetTowerManager().GetActiveFloor();
        int activeFloorNumber = activeFloor.GetFloorNumber();
        FloorEntity movetoFloor = null;
        if (topFloor)
        {
            if (activeFloorNumber >= 0)
            {
                movetoFloor = FindFloorEntityByFloorNumber(topOfTower.GetFloorNumber());
            }
            else
            {
                movetoFloor = FindFloorEntityByFloorNumber(FindFloorEntityByID(EntityID.FloorGreatHall1).GetFloorNumber());
            }

        }
        else
        {
            if (activeFloorNumber <= 0)
            {
                movetoFloor = FindFloorEntityByFloorNumber(bottomOfTower.GetFloorNumber());
            }
            else
            {
                movetoFloor = FindFloorEntityByFloorNumber(FindFloorEntityByID(EntityID.FloorGreatHall1).GetFloorNumber());

            }
        }

        SetActiveFloor(movetoFloor);
    }

    /// <summary>
    /// Searches built instances and returns the first one with that number, or null.
    /// </summary>
    public FloorEntity FindFloorEntityByFloorNumber(int floorNumber)
    {
        for (int i = 0; i < allActiveFloors.Count; i++)
        {
            if (allActiveFloors[i].GetFloorNumber() == floorNumber)
            {
                return allActiveFloors[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Searches templates, not instances; FindActiveFloorEntityByID below does the same search over
    /// built instances.
    /// </summary>
    public FloorEntity FindFloorEntityByID(EntityID entityID)
    {
        for (int i = 0; i < allFloorEntities.Length; i++)
        {
            if (allFloorEntities[i].GetEntityID() == entityID)
            {
                return allFloorEntities[i];
            }
        }

        return null;
    }

    public FloorEntity FindActiveFloorEntityByID(EntityID entityID)
    {
        for (int i = 0; i < allActiveFloors.Count; i++)
        {
            if (allActiveFloors[i].GetEntityID() == entityID)
            {
                return allActiveFloors[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Resets and destroys every instance and renumbers the templates, but builds nothing;
    /// instances come back through BuildFloor, for example from InitializeManager.
    /// </summary>
    public override void ResetManager()
    {
        for (int i = 0; i < allActiveFloors.Count; i++)
        {
            allActiveFloors[i].Reset();
        }
        for (int i = 0; i < allActiveFloors.Count; i++)
        {
            Destroy(allActiveFloors[i].gameObject);
        }
        allActiveFloors.Clear();
        int floorCount = 1;
        int basementCounte = -1;

        // Unlocked templates not marked DoNotReset are renumbered in array order. Above-ground
        // floors get 1, 2 and so on, with the reinforcement floor skipped, and below-ground floors
        // get -1, -2 and so on. Locked and DoNotReset templates keep their old numbers.
        for (int i = 0; i < allFloorEntities.Length; i++)
        {
            if (allFloorEntities[i].IsUnlocked())
            {
                if (allFloorEntities[i].floorReset != FloorReset.DoNotReset)
                {
                    if (allFloorEntities[i].isAboveGround)
                    {
                        if (allFloorEntities[i].GetEntityID() != EntityID.FloorReinforcement)
                        {
                            allFloorEntities[i].SetFloorNumber(floorCount);
                            floorCount += 1;
                        }
                    }
                    else
                    {
                        allFloorEntities[i].SetFloorNumber(basementCounte);
                        basementCounte -= 1;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Instances are built and laid out before a floor is activated, so the camera aims at their
    /// final positions. The producer list is made only after the instances exist.
    /// </summary>
    public override void InitializeManager()
    {
        for (int i = 0; i < allFloorEntities.Length; i++)
        {
            BuildFloor(allFloorEntities[i], allFloorEntities[i].GetFloorNumber());
        }

        // The top and bottom build floors are built from their own entities at their stored
        // numbers, after the regular floors and only if they are unlocked.
        BuildFloor(topOfTower, topOfTower.GetFloorNumber());
        BuildFloor(bottomOfTower, bottomOfTower.GetFloorNumber());

        RefreshAllFloors();
        // Floor 0 is the starting focus.
        SetActiveFloor(FindFloorEntityByFloorNumber(0));
        CreateFloorProducerList();
        headCultist.Initialize();
        CheckAchievements();
    }

    /// <summary>
    /// The new floor takes the number held by the top or bottom build floor. After the relayout,
    /// focus goes to the reinforcement floor, or to the second-to-last sorted instance when placed
    /// on top, or to the second instance when placed at the bottom. Placements with isIAP set skip
    /// the focus change, the tower panel and the tutorials.
    /// </summary>
    public void PlaceNewFloor(FloorEntity floorToPlace, bool isTowerTop, bool isIAP)
    {
        if (isTowerTop)
        {
            BuildFloor(floorToPlace, topOfTower.GetFloorNumber());
        }
        else
        {
            BuildFloor(floorToPlace, bottomOfTower.GetFloorNumber());
        }

        RefreshAllFloors();
        if (isIAP == false)
        {
            if (floorToPlace.IsReinforcementFloor())
            {
                SetReenforcementFloor();
            }
            else if (isTowerTop)
            {
                SetActiveFloor(allActiveFloors[allActiveFloors.Count - 2]);
            }
            else
            {
                SetActiveFloor(allActiveFloors[1]);
            }


            GetUIManager().OpenUIByID(UIID.UITower);

            TutorialChecks();
        }
    }

    /// <summary>
    /// Sorts by ascending floor number; used by RefreshAllFloors.
    /// </summary>
    static int SortByFloorNumber(FloorEntity p1, FloorEntity p2)
    {
        return p1.GetFloorNumber().CompareTo(p2.GetFloorNumber());
    }

    /// <summary>
    /// Creates the reinforcement instance at a fixed world point. It is stored only in
    /// reinforcementFloor, not in allActiveFloors, so RefreshAllFloors never moves it. Each call
    /// replaces the stored reference.
    /// </summary>
    private void BuildReinforcementFloor()
    {
        FloorEntity floorTemplate = FindFloorEntityByID(EntityID.FloorReinforcement);
        FloorEntity floorInstance = Instantiate(floorTemplate, new Vector2(14, -0.5f), Quaternion.identity);
        floorInstance.Initialize();
        reinforcementFloor = (FloorReinforcementEntity)floorInstance;
    }

    /// <summary>
    /// Locked floors are skipped without any message. The number is set after Initialize, and
    /// achievements are rechecked for every floor built.
    /// </summary>
    private void BuildFloor(FloorEntity floorToPlace, int floorNumber)
    {
        if (floorToPlace.IsUnlocked())
        {
            if (floorToPlace.IsReinforcementFloor())
            {
                BuildReinforcementFloor();
            }
            else
            {
                FloorEntity floorInstance = Instantiate(floorToPlace, new Vector2(0, 0), Quaternion.identity);
                floorInstance.Initialize();
                allActiveFloors.Add(floorInstance);
                floorInstance.SetFloorNumber(floorNumber);
                CheckAchievements();
            }
        }
    }

    private int CalculateNumberOfFloorsForAchievement()
    {
        int numberOfFloors = 0;
        for (int i = 0; i < allActiveFloors.Count; i++)
        {
            if (allActiveFloors[i].CountsForFloorAchievement())
            {
                numberOfFloors += 1;
            }
        }

        return numberOfFloors;
    }

    private void RefreshAllFloors()
    {
        float totalFloorHeight = 0;

        //Render Floors above ground.
        allActiveFloors.Sort(SortByFloorNumber);
        for (int i = 0; i < allActiveFloors.Count; i++)
        {
            if (allActiveFloors[i].GetFloorNumber() >= 0)
            {
                // Each floor sits on the summed height of the floors below it. For example, floor
                // 0 of height 4 goes to y = -3 and floor 1 to y = 1.
                allActiveFloors[i].transform.localPosition = new Vector2(0, totalFloorHeight - 3f);
                totalFloorHeight += allActiveFloors[i].floorHeight;
            }
        }

        totalFloorHeight = 0;

        //Lastly render floors below ground, since they are attached to more floors.
        for (int i = (allActiveFloors.Count - 1); i >= 0; i--)
        {
            if (allActiveFloors[i].GetFloorNumber() < 0)
            {
                // Walking the sorted list backwards reaches -1 first. The height is subtracted
                // before placing, so each floor's top meets the floor above it: -1 of height 5
                // goes to y = -8, then -2 of height 2 to y = -10.
                totalFloorHeight -= allActiveFloors[i].floorHeight;
                allActiveFloors[i].transform.localPosition = new Vector2(0, totalFloorHeight - 3f);
            }
        }

        // Re-aims the camera at the active floor's new position; does nothing while no floor is
        // active.
        SetCamera();

    }

    /// <summary>
    /// A save int makes the combat cutscene play only on the first visit; later visits request the
    /// champions tutorial instead.
    /// </summary>
    public void SetCombatFloor()
    {
        SetActiveFloor(combatFloor);
        if (GetSaveManager().GetSaveInt("OneTimeCombatCutscene") == 0)
        {
            GetSaveManager().SetSaveInt("OneTimeCombatCutscene", 1);
            GetTowerManager().combatFloor.PlayCutscene();
        }
        else
        {
            PlayTutorial(TutorialID.TutorialChampionsMet);
        }

    }

    public void SetReenforcementFloor()
    {
        SetActiveFloor(reinforcementFloor);
    }

    private void SetCamera()
    {
        if (activeFloor != null)
        {
            // Combat floors are framed 4 units below their origin; every other floor is framed 0.7
            // units right of its origin plus its own floor offset.
            if (activeFloor.entityID == EntityID.FloorCombat)
            {
                GetCameraManager().MoveMainCamera(activeFloor.transform.position + new Vector3(0, -4f, 0), false, 5f, GetActiveFloor().GetFieldOfView());
            }
            else
            {
                GetCameraManager().MoveMainCamera(activeFloor.transform.position + new Vector3(0.7f, 0) + activeFloor.GetFloorOffset(), false, 5f, GetActiveFloor().GetFieldOfView());
            }
        }
    }

    /// <summary>
    /// Returns early when the new floor has the same entity ID as the current one, so reselecting a
    /// floor does no camera, UI or tutorial work. activeFloor is assigned first because SetCamera
    /// and the tutorial checks read it, while SetFloorUI and StoreFloor compare the old and new
    /// floors.
    /// </summary>
    public void SetActiveFloor(FloorEntity newFloor)
    {
        FloorEntity oldFloor = activeFloor;
        if (oldFloor != null && oldFloor.GetEntityID() == newFloor.GetEntityID())
        {
            return;
        }

        activeFloor = newFloor;
        SetCamera();
        SetFloorUI(oldFloor, newFloor);
        StoreFloor(oldFloor, newFloor);
        headCultist.MoveHeadCultist(newFloor);
        PlayNormalConversation();
        PostChangeEffects();
    }

    /// <summary>
    /// Starts the floor's normal conversation only when none is playing or the current one is
    /// reported as too far away.
    /// </summary>
    public void PlayNormalConversation()
    {
        if (GetConversationManager().NoActiveConversation())
        {
            GetActiveFloor().PlayNormalConversation();
        }
        else if (GetConversationManager().ConversationIsTooFarAway())
        {
            GetActiveFloor().PlayNormalConversation();
        }
    }

    /// <summary>
    /// Stores the old floor only on a step from a normal floor into combat or reinforcement. Moving
    /// between those two kinds of floor therefore keeps the original normal floor for
    /// ReturnToLastFloorAfterCombat.
    /// </summary>
    private void StoreFloor(FloorEntity oldFloor, FloorEntity newFloor)
    {
        if (newFloor != null && (newFloor.IsCombatFloor() || newFloor.IsReinforcementFloor()) && !(oldFloor.IsCombatFloor() || oldFloor.IsReinforcementFloor()))
        {
            lastFloor = oldFloor;
        }
    }

    public void ReturnToLastFloorAfterCombat()
    {
        SetActiveFloor(lastFloor);
    }


    /// <summary>
    /// Entering a combat or reinforcement floor opens that floor's own panel. Leaving one for a
    /// normal floor reopens the tower panel, and a move between normal floors only refreshes the
    /// tower panel. The top buttons refresh in every case.
    /// </summary>
    private void SetFloorUI(FloorEntity oldFloor, FloorEntity newFloor)
    {

        bool oldFloorOverride = false;
        bool newFloorOverride = false;
        if (oldFloor != null && (oldFloor.IsCombatFloor() || oldFloor.IsReinforcementFloor()))
        {
            oldFloorOverride = true;
        }
        if (newFloor != null && (newFloor.IsCombatFloor() || newFloor.IsReinforcementFloor()))
        {
            newFloorOverride = true;
        }

        if (newFloorOverride == true)
        {
            if (newFloor.IsCombatFloor())
            {
                GetUIManager().SetActivePanel(GetUIManager().FindUI(UIID.UICombat));

            }
            else
            {
                GetUIManager().SetActivePanel(GetUIManager().FindUI(UIID.UIReinforcements));
            }
        }
        else if (oldFloorOverride == true)
        {
            GetUIManager().SetActivePanel(GetUIManager().FindUI(UIID.UITower));
        }
        else
        {
            GetUIManager().FindUI(UIID.UITower).UpdatePanel();
        }

        GetUIManager().uiTopButtons.UpdatePanel();
    }

    /// <summary>
    /// Passes the request to the active floor's slot lookup; returns null while no floor is active.
    /// </summary>
    public override GameEntity[] GetEntityListBySlotID(int slotNumber)
    {
        if (activeFloor != null)
        {
            return activeFloor.GetFloorGameEntities(slotNumber);
        }

        return null;
    }

    /// <summary>
    /// Lists locked templates that CanBeBuilt for the chosen ground level, with those passing their
    /// entity requirement sorted first.
    /// </summary>
    public FloorEntity[] FindPossibleFloorsToBuild(bool isAboveGround)
    {
        List<FloorEntity> buildableFloors = new List<FloorEntity>();
        for (int i = 0; i < allFloorEntities.Length; i++)
        {
            if (allFloorEntities[i].IsUnlocked() == false && allFloorEntities[i].CanBeBuilt(isAboveGround, true))
            {
                buildableFloors.Add(allFloorEntities[i]);
            }
        }
        buildableFloors.Sort(SortByEntityRequirement);
        return buildableFloors.ToArray();
    }

    static int SortByEntityRequirement(FloorEntity p1, FloorEntity p2)
    {
        // Comparing p2 to p1 puts true before false, because false orders below true for bool.
        return p2.PassedEntityRequirement().CompareTo(p1.PassedEntityRequirement());
    }

    /// <summary>
    /// Counts templates of one floor type: all of them, or only the unlocked ones when built is
    /// true.
    /// </summary>
    public int GetNumberOfBuildingPerType(FloorID newFloorId, bool built)
    {
        int numberOfFloors = 0;
        for (int i = 0; i < allFloorEntities.Length; i++)
        {
            if (allFloorEntities[i].GetFloorID() == newFloorId)
            {
                if (built)
                {
                    if (allFloorEntities[i].IsUnlocked())
                    {
                        numberOfFloors += 1;
                    }
                }
                else
                {
                    numberOfFloors += 1;
                }
            }
        }
        return numberOfFloors;
    }

    public void AttemptToGiveShipReward()
    {
        // The reward is granted and the ship sent away only when an ad is ready and a reward is
        // pending.
        if (GetAdvertManager().IsAdReady() && GetFloorReinforcementEntity().activeAdReward != null)
        {
            GetFloorReinforcementEntity().activeAdReward.PurchaseOrUnlockEntity();
            GetFloorReinforcementEntity().SendShipAway();
        }
    }
}
/// <summary>
/// Tutorial manager: handles all the tutorials in the game.
/// </summary>

public class TutorialManager : Manager
{
    public TutorialEntity[] tutorialEntities;
    private UITutorial tutorialUI;
    public TutorialEntity activeTutorialEntity;

    /// <summary>
    /// Subscribers are told to refresh their pointers through UpdateTutorialPointersNow after
    /// initialization, after a tutorial starts and after one ends.
    /// </summary>
    public delegate void UpdateTutorialPointers();
    public event UpdateTutorialPointers updateTutorialPointers;
    public override void LoadData(TextAsset fileToCheck, ImportManager importManager)
    {
        for (int i = 0; i < tutorialEntities.Length; i++)
        {
            tutorialEntities[i].LoadData(fileToCheck, importManager);
        }
    }

    /// <summary>
    /// Returns the first tutorial with the ID, or null.
    /// </summary>
    public TutorialEntity FindTutorialByID(TutorialID tutorialID)
    {
        for (int i = 0; i < tutorialEntities.Length; i++)
        {
            if (tutorialEntities[i].GetTutorialID() == tutorialID)
            {
                return tutorialEntities[i];
            }
        }

        return null;
    }

    /// <summary>
    /// The core tutorial ID is saved as an int under the ActiveCoreTutorial key, and
    /// GetCoreTutorial casts it back.
    /// </summary>
    public void SaveCoreTutorial(TutorialID newTutorialID)
    {
        GetSaveManager().SetSaveInt("ActiveCoreTutorial", (int)newTutorialID);
    }

    public TutorialID GetCoreTutorial()
    {
        return (TutorialID)GetSaveManager().GetSaveInt("ActiveCoreTutorial");
    }

    public TutorialEntity GetActiveTutorialEntity()
    {
        return activeTutorialEntity;
    }

    /// <summary>
    /// Caches the tutorial UI, which StartTutorial and ProgressTutorial rely on, so this runs
    /// first. Locked tutorials have their quantity set to 0.
    /// </summary>
    public override void InitializeManager()
    {
        base.InitializeManager();
        tutorialUI = (UITutorial)GetUIManager().FindUI(UIID.UITutorial);

        for (int i = 0; i < tutorialEntities.Length; i++)
        {
            if (!tutorialEntities[i].IsUnlocked())
            {
                tutorialEntities[i].SetQuantity(0);
            }
        }
        UpdateTutorialPointersNow();
    }

    public void UpdateTutorialPointersNow()
    {
        if (updateTutorialPointers != null)
        {
            updateTutorialPointers();
        }
    }

    public void StartTutorial(int i)
    {
        StartTutorial((TutorialID)i);
    }

    /// <summary>
    /// True whenever the saved core tutorial ID is anything other than None.
    /// </summary>
    public bool ShowCoreTutorialText()
    {
        if (GetCoreTutorial() != TutorialID.None)
        {
            return true;
        }
        return false;
    }

    public string GetCoreTutorialText()
    {
        TutorialEntity tutorial = FindTutorialByID(GetCoreTutorial());
        return tutorial.instructionText;
    }

    /// <summary>
    /// Runs only for a tutorial that is not yet unlocked and passes its entity requirement. A final
    /// tutorial saves None as the core ID, which overrides the core save above when both flags are
    /// set. The quantity becomes 2 on start, any running conversation is stopped, and the tutorial
    /// text appears after the 0.5 second delay in StartConversation.
    /// </summary>
    public void StartTutorial(TutorialID tutorialID)
    {
        TutorialEntity tutorial = FindTutorialByID(tutorialID);
        if (!tutorial.IsUnlocked() && tutorial.PassedEntityRequirement())
        {
            if (tutorial.coreTutorial)
            {
                SaveCoreTutorial(tutorial.GetTutorialID());
            }
            if (tutorial.finalTutorial)
            {
                SaveCoreTutorial(TutorialID.None);
            }
            activeTutorialEntity = tutorial;
            activeTutorialEntity.StartTutorial();
            activeTutorialEntity.SetQuantity(2);
            tutorialUI.ShowMainPanel();
            GetUIManager().uiTopButtons.UpdatePanel();
            GetConversationManager().StopConversation(true);
            StartCoroutine(StartConversation());
            UpdateTutorialPointersNow();
        }
    }

    IEnumerator StartConversation()
    {
        yield return new WaitForSeconds(0.5f);
        tutorialUI.UpdateConversation();
    }

    IEnumerator StopConversation()
    {
        yield return new WaitForSeconds(0.5f);
        // A tutorial started meanwhile keeps its panel.
        if (activeTutorialEntity == null)
        {
            tutorialUI.HideMainPanel();
        }
    }

    /// <summary>
    /// When the text is complete, the tutorial is closed, its quantity set to 3 and the active
    /// entry cleared; otherwise the next text step is shown. All panels are refreshed only when the
    /// tower panel is open.
    /// </summary>
    public void ProgressTutorial()
    {
        if (GetActiveTutorialEntity() != null)
        {
            if (GetActiveTutorialEntity().IsTutorialTextComplete())
            {
                CloseTutorialText();
                activeTutorialEntity.SetQuantity(3);
                activeTutorialEntity = null;
                GetUIManager().uiTopButtons.UpdatePanel();
                if (GetUIManager().activeUI.GetUIUD() == UIID.UITower)
                {
                    GetUIManager().UpdatePanels();
                }
                UpdateTutorialPointersNow();
            }
            else
            {
                activeTutorialEntity.ProgressTutorialText();
                tutorialUI.UpdateConversation();
            }
        }
    }

    /// <summary>
    /// The conversation is hidden at once and the main panel half a second later. ProgressTutorial
    /// clears activeTutorialEntity after this coroutine starts, but the delayed check still sees
    /// the cleared value.
    /// </summary>
    private void CloseTutorialText()
    {
        tutorialUI.HideConversation();
        StartCoroutine(StopConversation());
    }


}
