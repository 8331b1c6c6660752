/// <summary>
/// Int identifiers for floor buttons: None at 0, then five buttons numbered 1 to 5.
/// </summary>
public enum FloorButtonID : int
{
	None = 0,
	Boost = 1,
	Upgrade = 2,
	UnitSelect = 3,
	Build = 4,
	Pause = 5,
}
