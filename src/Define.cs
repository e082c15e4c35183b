/// <summary>
/// Shared marker values.
/// </summary>
public static class Define
{
	// no player: the index GetNearPlayer returns when it finds none
	public const int									nDummyNone = -1;
}
