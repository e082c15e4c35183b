/// <summary>
/// Shared math constants.
/// </summary>
public static class Const
{
	// one degree in radians
	public const float									DEG1 = 3.14159274f / 180f;
}
