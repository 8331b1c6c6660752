/// <summary>
/// Int currency categories: None at 0, then Misc, Creature and Building as 1 to 3.
/// </summary>
public enum CurrencyType : int
{
	None = 0,
	Misc = 1,
	Creature = 2,
	Building = 3,
}
