/// <summary>
/// Int identifiers for confirmation dialogs, with None as 0. Values run from 0 to 16, then jump to
/// 20 through 23, so 17 to 19 have no name.
/// </summary>
public enum ConfirmID : int
{
	None = 0,
	Rate = 1,
	UpgradeCurrencyFloor = 2,
	UpgradeUnit = 3,
	BuildFloor = 4,
	UpgradeResearch = 5,
	CurrencyInformation = 6,
	NotEnoughCurrency = 7,
	GrantedReward = 8,
	UpgradeResearchFloor = 9,
	PurchaseSimple = 10,
	UpgradeDrop = 11,
	ApocalypseDouble = 12,
	ApocalypseCheat = 13,
	UpgradeCreatureFloor = 14,
	StageInfo = 15,
	AdRewardInfo = 16,
	ShowOfflineGold = 20,
	Restart1 = 21,
	Restart2 = 22,
	PurchaseBundle = 23,
}
