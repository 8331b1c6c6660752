/*
 * Drives the tower through Play helpers and checks screen text, owned currencies and TowerManager
 * state. It covers the loading bar and save reload, production and pausing, drop and floor
 * upgrades, building costs, movement between floors, conversations, tutorials, options, restart,
 * the back key and data import rows. Most tests start from Play.Veteran with a dark energy amount,
 * build floors by name, wait in game seconds and end by checking that Engine.exceptionCount is
 * zero. Tower reads the tower manager so floor numbers and unlocks can be checked directly.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 1-6, 17, 18, 23, 24 and 27: starting, producing, building and moving through the tower,
/// its conversations and tutorials, the options and the back key.
/// </summary>
public class TowerTests
{
    /// <summary>
    /// Read on every call, so after a restart it returns whatever manager GameManager.gameManager
    /// holds at that moment.
    /// </summary>
    static TowerManager Tower()
    {
        return GameManager.gameManager.towerManager;
    }

    [Fact]
    public void StartLoadsThroughTheLoadingBarAndASecondRunRestoresTheSave()
    {
        PlayerPrefs.DeleteAll();
        Engine.Reset();
        // Starts through Program.Start on empty prefs so the loading bar is seen from its first
        // step: 10% at once, then 40% two seconds later.
        Program.Start();
        Assert.Contains("ProgressText: 10%", Play.Screen());
        Play.Wait(2);
        Assert.Contains("ProgressText: 40%", Play.Screen());
        Play.Wait(3);
        Assert.Contains("At last, the tower is ours!", Play.Screen());
        // The tower view on floor 0 must appear within 15 s, or WaitFor returns false.
        Assert.True(Play.WaitFor("FloorNumber: 0", 15));
        Play.Build("Orc Pit");

        // A second start on the same prefs: the Orc Pit is back as floor 1, and the welcome text
        // appears again.
        Play.Start();
        Assert.Equal(1, Tower().FindActiveFloorEntityByID(EntityID.FloorOrcsProducer1).GetFloorNumber());
        Play.Wait(1);
        Assert.Contains("Welcome to your tower, master.", Play.Screen());
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void AProducerMakesItsDropAtTheDataRateUntilPaused()
    {
        Play.Veteran(100);
        Play.Build("Mine");
        Play.Wait(11);
        // Eleven seconds of Mine production yields 2 ore. The next spawn's countdown then shows
        // between 1 and 4 s.
        Assert.Equal(2, Play.Owned(CurrencyID.FloorDropMineA));
        Assert.True(Play.WaitFor("Panel1/timeLeftText", 5));
        Assert.Matches("Panel1/timeLeftText: [1-4]s", Play.Screen());

        // Tapping the selected panel pauses the floor. Ten more seconds add no ore, and the
        // countdown shows ---.
        Play.Tap("Panel1/Select");
        Assert.True(Tower().GetActiveFloor().IsPaused());
        Play.Wait(10);
        Assert.Equal(2, Play.Owned(CurrencyID.FloorDropMineA));
        Assert.Contains("Panel1/timeLeftText: ---", Play.Screen());
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void UpgradingADropSpendsItsCostAndRaisesTheAmountPerSpawn()
    {
        Play.Veteran(100);
        Play.Give(CurrencyID.FloorDropMineA, 10);
        Play.Build("Mine");
        Assert.True(Play.WaitFor("Panel1/UpgradeDrop", 10));
        // Pauses the drop so the ore count stays fixed while it is read and upgraded. The second
        // Select resumes production.
        Play.Tap("Panel1/Select");
        double ore = Play.Owned(CurrencyID.FloorDropMineA);
        // The drop line reads as current amount >> next amount per spawn.
        Assert.Contains("Panel1/Drops/Currency1/amountText: 1 >> 2", Play.Screen());
        Play.Tap("Panel1/UpgradeDrop");
        Play.Tap("Confirm");
        // The drop upgrade costs 5 ore.
        Assert.Equal(ore - 5, Play.Owned(CurrencyID.FloorDropMineA));
        Assert.Contains("Panel1/Drops/Currency1/amountText: 2 >> 3", Play.Screen());
        Play.Tap("Panel1/Select");
        Play.Wait(5);
        // After resuming, five seconds give one spawn of 2: ore − 5 + 2 = ore − 3.
        Assert.Equal(ore - 3, Play.Owned(CurrencyID.FloorDropMineA));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void MovementButtonsChangeTheFloorAndMoveTheCamera()
    {
        Play.Veteran(100);
        Play.Build("Orc Pit");
        Play.WaitForTower();
        Play.Tap("Bottom");
        Assert.Contains("FloorNumber: 0", Play.Screen());
        Play.Tap("Bottom");
        Assert.Contains("FloorNumber: -1", Play.Screen());
        // Floor -1 is the lowest here, so Bottom is disabled once it is reached.
        Assert.Contains("Bottom] (can't be pressed)", Play.Screen());
        Play.Tap("Up");
        Play.Tap("Up");
        Assert.Contains("FloorNumber: 1", Play.Screen());
        Assert.Contains("mainName: Orc Pit", Play.Screen());
        Vector3 camera = Camera.main.transform.position;
        Play.Tap("Top");
        // Top goes to the build floor at 2, above the Orc Pit at 1.
        Assert.Contains("FloorNumber: 2", Play.Screen());
        Play.Wait(2);
        // Two seconds later, the camera has risen by more than 4 units.
        Assert.True(Camera.main.transform.position.y > camera.y + 4);
        Play.Tap("Down");
        Play.Tap("Down");
        Assert.Contains("FloorNumber: 0", Play.Screen());
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void BuildingSpendsTheCostOrOpensTheNotEnoughDialog()
    {
        Play.Veteran(5);
        Play.Build("Mine");
        // With 5 dark energy the Mine can't be paid for. The dialog names the missing currency,
        // and the floor stays locked.
        Assert.Contains("NotEnoughCurrencyPanel(Clone)/mainName: Dark Energy", Play.Screen());
        Play.Tap("Confirm");
        Assert.False(Tower().FindFloorEntityByID(EntityID.FloorMine1).IsUnlocked());

        Play.Give(CurrencyID.DarkEnergy, 25);
        Play.Build("Mine");
        Assert.Equal(15, Play.Owned(CurrencyID.DarkEnergy));
        // Once it is paid for, the Mine becomes floor 1, plays its line and brings the view to
        // that floor.
        Assert.Equal(1, Tower().FindActiveFloorEntityByID(EntityID.FloorMine1).GetFloorNumber());
        Assert.True(Play.WaitFor("Dig deep, and dig for me.", 3));
        Assert.True(Play.WaitFor("FloorNumber: 1", 5));

        // A floor whose requirement has an empty entry is listed as locked.
        FloorEntity juicer = Tower().FindFloorEntityByID(EntityID.FloorJuicer1);
        // Adds a requirement component at runtime with one default entry. The locked text is then
        // built from an entry with nothing set, and it reads "Requires Nothing".
        juicer.entityRequirement = juicer.gameObject.AddComponent<EntityRequirement>();
        juicer.entityRequirement.entityRequirements = new EntityRequirementObject[] { new EntityRequirementObject() };
        Play.Tap("Top");
        Assert.Equal("Requires Nothing", Play.Shown(Play.PanelNamed("Juicer") + "/Locked/Requirement"));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void UpgradingAFloorRaisesItsLevelAndListsMoreDrops()
    {
        Play.Veteran(150);
        Play.Build("Mine");
        Assert.True(Play.WaitFor("Panel0/Upgrade", 10));
        // Before the upgrade, the floor lists no third drop panel.
        Assert.DoesNotContain("Panel2", Play.Screen());
        Play.Tap("Panel0/Upgrade");
        Play.Tap("Confirm");
        Assert.Equal(40, Play.Owned(CurrencyID.DarkEnergy));
        Assert.True(Play.WaitFor("Panel0/levelText: Level 2", 10));
        Assert.Contains("Panel2/Select", Play.Screen());
        // Level 2 is the Mine's maximum, so the cost reads Maxed and the upgrade button can't be
        // pressed.
        Assert.Contains("Panel0/Cost/freeText: Maxed", Play.Screen());
        Assert.Contains("Panel0/Upgrade] (on) (can't be pressed)", Play.Screen());
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void FloorsShowTheirConversationsAndTheFirstCombatVisitItsCutscene()
    {
        Play.Veteran(0);
        // Either hall line is accepted, each within 60 s.
        Assert.True(Play.WaitFor("Text: The hall looks emptier every day.", 60) || Play.WaitFor("Text: Dark energy comes from fallen creatures.", 60));
        Play.Tap("Combat");
        Play.Wait(3);
        Assert.Contains("So these are the champions.", Play.Screen());
        // The first combat visit records the one-time cutscene in prefs, so it does not play
        // again.
        Assert.Equal(1, PlayerPrefs.GetInt("OneTimeCombatCutscene"));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void TheTutorialAdvancesOnTapAndDoesNotComeBackOnceDone()
    {
        Play.NewGame();
        Play.Wait(15);
        Assert.Contains("Text: Welcome to your tower, master.", Play.Screen());
        Play.Tap("Next");
        Assert.Contains("Text: Go up to the top of the tower to build your first floor.", Play.Screen());
        Play.Tap("Next");
        Play.Wait(1);
        // After the second Next, the tutorial panel is gone and only the hint remains.
        Assert.DoesNotContain("Next", Play.Screen());
        Assert.Contains("Hint/Text: Go up and build a floor.", Play.Screen());

        // The Orc Pit's cutscene plays out before its tutorial; choosing a creature waits for level 2.
        Play.Tap("Top");
        Play.SkipTutorial();
        Play.Build("Orc Pit");
        Play.Wait(3);
        Assert.Contains("Listen to them squeal. Perfect little soldiers.", Play.Screen());
        Assert.True(Play.WaitFor("Text: Orcs spawn here and march to the champions.", 20));
        // Creature selection is not shown while the Orc Pit is still at level 1.
        Assert.DoesNotContain("Select a creature", Play.Screen());
        Play.Give(CurrencyID.DarkEnergy, 50);
        // Restarts with 50 dark energy given. The finished welcome tutorial does not return.
        Play.Start();
        Play.Wait(1);
        Assert.DoesNotContain("Welcome to your tower", Play.Screen());
        Play.Tap("Up");
        Play.Tap("Panel0/Upgrade");
        Play.Tap("Confirm");
        // Upgrading the Orc Pit to level 2 brings up the creature-selection step.
        Assert.True(Play.WaitFor("Text: Select a creature to breed it instead.", 5));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void OptionsToggleSoundAndMusicAndSaveThem()
    {
        Play.Veteran(0);
        Play.Tap("Options");
        Assert.Contains("Version: Version 1.0", Play.Screen());
        Assert.Contains("[Main/UI/Options/Panel/Sound] (on)", Play.Screen());
        Play.Tap("Sound");
        // The sound pref holds 1 once sound is turned off, and the on marker disappears from the
        // screen.
        Assert.Equal(1, PlayerPrefs.GetInt("sound"));
        // Carriage returns are removed so the check doesn't depend on line endings.
        Assert.Contains("[Main/UI/Options/Panel/Sound]\n", Play.Screen().Replace("\r", ""));
        Play.Tap("Music");
        Assert.Equal(1, PlayerPrefs.GetInt("music"));
        // Music off sets the sound manager's audio volume to 0. A second tap sets the pref back to
        // 0.
        Assert.Equal(0, GameManager.gameManager.soundManager.GetComponent<AudioSource>().volume);
        Play.Tap("Music");
        Assert.Equal(0, PlayerPrefs.GetInt("music"));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void RestartAfterTwoConfirmationsWipesTheSave()
    {
        Play.Veteran(100);
        Play.Build("Orc Pit");
        Play.WaitForTower();
        Play.Tap("Options");
        Play.Tap("Restart");
        Assert.Contains("Instruction/Text: Restart the game?", Play.Screen());
        Play.Tap("Confirm");
        Assert.Contains("Instruction/Text: Are you sure? Everything will be lost.", Play.Screen());
        // Only the second confirmation wipes the save. The dark energy and the Orc Pit are gone,
        // and the opening cutscene plays again.
        Play.Tap("Confirm");
        Assert.Equal(0, Play.Owned(CurrencyID.DarkEnergy));
        Assert.False(Tower().FindFloorEntityByID(EntityID.FloorOrcsProducer1).IsUnlocked());
        Play.Wait(3);
        Assert.Contains("At last, the tower is ours!", Play.Screen());
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void TheBackKeyClosesAPanelAndOnTheTowerQuitsTheGame()
    {
        Play.Veteran(0);
        Play.Tap("Inventory");
        Assert.Equal(UIID.UIInventory, GameManager.gameManager.uiManager.activeUI.uiID);
        // Escape from the inventory returns to the tower view. A second Escape on the tower quits,
        // which is seen through Application.quitting.
        Input.PressKey(KeyCode.Escape);
        Engine.Frame();
        Assert.Equal(UIID.UITower, GameManager.gameManager.uiManager.activeUI.uiID);
        bool quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        Input.PressKey(KeyCode.Escape);
        Engine.Frame();
        // The handler is removed before asserting, so a failed assert does not leave it attached
        // for later tests.
        Application.quitting -= onQuit;
        Assert.True(quit);
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void DataRowsWithAnEmptyIdContinueTheEntityAbove()
    {
        ImportManager import = new GameObject("Import").AddComponent<ImportManager>();
        // Rows: A with amount 1, two rows with an empty ID that continue A, then B, whose quoted
        // name holds a comma. The unparsable "x" is left out of the doubles, giving {1, 3}, while
        // the kinds take all three rows.
        TextAsset data = new TextAsset("ID,amount,kind,name,\r\nA,1,Gems,First,\r\n,x,Souls,,\r\n,3,Gems,,\r\nB,4,Souls,\"Second, last\",");
        Assert.Equal(new double[] { 1, 3 }, import.GetDoubleArray(data, "A", "amount"));
        Assert.Equal(new CurrencyID[] { CurrencyID.Gems, CurrencyID.Souls, CurrencyID.Gems }, import.GetCurrencyIDArray(data, "A", "kind"));
        Assert.Equal("First", import.GetString(data, "A", "name"));
        Assert.Equal("Second, last", import.GetString(data, "B", "name"));
        Assert.Equal(new string[] { "A", "B" }, import.GetEntityIDsAsString(data).ToArray());
        // An ID that is not in the data gives null.
        Assert.Null(import.GetImportData(data, "C", "amount"));

        // A line break after the last row, and a quoted last cell with nothing after it.
        TextAsset ended = new TextAsset("ID,amount,name\r\nA,1,\"x\"\r\nB,2,\r\n");
        // The trailing line break adds no empty entity, and the quoted last cell doesn't shift the
        // columns.
        Assert.Equal(new string[] { "A", "B" }, import.GetEntityIDsAsString(ended).ToArray());
        Assert.Equal(1, import.GetDouble(ended, "A", "amount"));
        Assert.Equal(2, import.GetDouble(ended, "B", "amount"));
        Assert.Null(import.GetImportData(ended, "C", "amount"));

        // A drop with only a second drop column.
        CurrencyDrop drop = new GameObject("Drop").AddComponent<CurrencyDrop>();
        drop.entityID = EntityID.DropMine1;
        // Only dropType2 and dropAmount2 are set, and the drop still ends up with Gems as its
        // single type at index 0.
        drop.LoadData(new TextAsset("ID,dropType2,dropAmount2,\r\nDropMine1,Gems,5,"), import);
        Assert.Equal(new CurrencyID[] { CurrencyID.Gems }, drop.currencyDropObject[0].dropType);
    }

    [Fact]
    public void CostsFollowTheLevelAndSpawnCostsHoldProductionBack()
    {
        Play.Veteran(95);
        PurchaseRequirement cost = Tower().FindFloorEntityByID(EntityID.FloorMine1).purchaseRequirement;
        // FindFirstFailedCurrency takes a level and returns CurrencyID.None when nothing is
        // missing. With 95 dark energy, level 0's cost is met but level 1's is not until more is
        // given.
        Assert.Equal(CurrencyID.None, cost.FindFirstFailedCurrency(0));
        Assert.Equal(CurrencyID.DarkEnergy, cost.FindFirstFailedCurrency(1));
        Play.Build("Mine");
        Assert.Equal(85, Play.Owned(CurrencyID.DarkEnergy));
        Play.Give(CurrencyID.DarkEnergy, 100);
        Assert.Equal(CurrencyID.None, cost.FindFirstFailedCurrency(1));
        Assert.True(Play.WaitFor("Panel0/Upgrade", 10));
        Play.Tap("Panel0/Upgrade");
        Play.Tap("Confirm");
        Assert.True(Play.WaitFor("Panel2/Select", 10));
        Play.Tap("Panel2/Select");
        Play.Give(CurrencyID.FloorDropMineA, 3);
        Play.Wait(17);
        // Drop B is paid for in ore A. Starting from 3, one B spawn leaves 1 ore A, and after 17 s
        // there is still only one B.
        Assert.Equal(1, Play.Owned(CurrencyID.FloorDropMineA));
        Assert.Equal(1, Play.Owned(CurrencyID.FloorDropMineB));
        Assert.Equal(0, Engine.exceptionCount);
    }

    [Fact]
    public void FloorsAboveGroundCountUpAndLairsBelowGroundCountDown()
    {
        Play.Veteran(200);
        Play.Build("Orc Pit");
        Play.WaitForTower();
        Play.Build("Idle Portal");
        // The Idle Portal is placed above the Orc Pit at floor 2, which moves the top of the tower
        // to 3.
        Assert.Equal(2, Tower().FindActiveFloorEntityByID(EntityID.FloorIdlePortal1).GetFloorNumber());
        Assert.Equal(3, Tower().topOfTower.GetFloorNumber());
        Assert.True(Play.WaitFor("mainName: Lair of Ruin", 10));
        Play.Tap(Play.PanelNamed("Lair of Ruin") + "/Build");
        Assert.Contains("Instruction/Text: Summon?", Play.Screen());
        Play.Tap("Confirm");
        // Summoned lairs go below ground: the first one is at -1, and the bottom moves to -2.
        // Summoning also switches the view to the lair.
        Assert.Equal(-1, Tower().FindActiveFloorEntityByID(EntityID.FloorIdleLair1).GetFloorNumber());
        Assert.Equal(-2, Tower().bottomOfTower.GetFloorNumber());
        Assert.Equal(EntityID.FloorIdleLair1, Tower().GetActiveFloor().GetEntityID());
        Assert.True(Play.WaitFor("Panel/Top]", 10));
        Play.Tap("Top");
        // Top then returns the view to the great hall.
        Assert.Equal(EntityID.FloorGreatHall1, Tower().GetActiveFloor().GetEntityID());
        Assert.Equal(0, Engine.exceptionCount);
    }
}
