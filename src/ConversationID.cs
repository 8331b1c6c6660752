/// <summary>
/// Int identifiers 0 to 4 for conversations, with None as 0 and the default.
/// </summary>
public enum ConversationID : int
{
	None = 0,
	HeadCultist = 1,
	Entity1 = 2,
	Entity2 = 3,
	Entity3 = 4,
}
