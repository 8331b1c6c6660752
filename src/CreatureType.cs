/// <summary>
/// Int creature categories: None at 0, then seven types numbered 1 to 7.
/// </summary>
public enum CreatureType : int
{
	None = 0,
	Goblin = 1,
	Beast = 2,
	Undead = 3,
	Plant = 4,
	Mech = 5,
	Demon = 6,
	Abomination = 7,
}
