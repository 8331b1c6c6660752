/// <summary>
/// Nothing is declared first but has the value 3, so default(FloorReset) is All, which is 0.
/// </summary>
public enum FloorReset : int
{
	Nothing = 3,
	All = 0,
	Levels = 1,
	DoNotReset = 2,
}
