/*
 * Checks that a new game plays the great hall cutscene within three seconds without errors.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewGameOpensTheTowerOnTheGreatHallAndPlaysItsCutscene()
    {
        Play.NewGame();
        Play.Wait(3);
        Assert.Contains("At last, the tower is ours!", Play.Screen());
        Assert.Equal(0, Engine.exceptionCount);
    }
}
