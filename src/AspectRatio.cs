/// <summary>
/// Two int values, Normal 0 and Pixel 1; UIViewPortScaler uses Pixel to pick larger offsets.
/// </summary>
public enum AspectRatio : int
{
	Normal = 0,
	Pixel = 1,
}
