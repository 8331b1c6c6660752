/// <summary>
/// Int panel identifiers, with None as 0. The numbering skips 7, 10, 11, 20 and 21, so casting
/// those gives a value with no name.
/// </summary>
public enum UIID : int
{
	None = 0,
	UIOptions = 1,
	UIWheelOfFortune = 2,
	UIAchievements = 3,
	UIDailyRewards = 4,
	UIInventory = 5,
	UITower = 6,
	UICombat = 8,
	UIGemShop = 9,
	UIAdvert = 12,
	UIOffline = 13,
	UIRate = 14,
	UIReinforcements = 15,
	UIConfirmation = 16,
	UICredits = 17,
	UIApocalypse = 18,
	UISoulShop = 19,
	UICutscene = 22,
	UITutorial = 23,
}
