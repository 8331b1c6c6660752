/// <summary>
/// Back button actions as ints: Nothing is 0 and the default, CloseGame is 1 and ClosePanel is 2.
/// </summary>
public enum OnBackButtonPress : int
{
	Nothing = 0,
	CloseGame = 1,
	ClosePanel = 2,
}
