/// <summary>
/// Four int values, 0 to 3, naming combinations of confirm, deny and more buttons.
/// </summary>
public enum ConfirmButtonsToShow : int
{
	Confirm = 0,
	ConfirmMore = 1,
	ConfirmDeny = 2,
	ConfirmDenyMore = 3,
}
