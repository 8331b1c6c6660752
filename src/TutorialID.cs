/// <summary>
/// Int tutorial step identifiers, with None as 0. The first group of steps is numbered 1 to 17, and
/// the later feature tutorials run from 30 to 40, so 18 to 29 have no name. Casting an int outside
/// these values still compiles and gives a value with no name.
/// </summary>
public enum TutorialID : int
{
	None = 0,
	TutorialInitial = 1,
	TutorialBuild = 2,
	TutorialMudFarmBuilt = 3,
	TutorialChampionsMet = 4,
	TutorialUpgradeGremlin = 5,
	TutorialUpgradeGremlinComplete = 6,
	TutorialHatcheryBuilt = 7,
	TutorialDarkFist = 8,
	TutorialGenerator = 9,
	TutorialArbitarium = 10,
	TutorialUpgradeMudFarm = 11,
	TutorialPause = 12,
	TutorialSpellFactory = 13,
	TutorialLibrary = 14,
	TutorialJuicer = 15,
	TutorialSelectOrcMages = 16,
	TutorialSelectedOrcMages = 17,
	TutorialOffline = 30,
	TutorialSoulStore = 31,
	TutorialGemStore = 32,
	TutorialInventory = 33,
	TutorialAchievements = 34,
	TutorialWheelOfFortune = 35,
	TutorialDailyRewards = 36,
	TutorialDropOff = 37,
	TutorialTV = 38,
	TutorialApocalypse = 39,
	TutorialPostApocalypse = 40,
}
