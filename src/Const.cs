using UnityEngine;

/// <summary>
/// Shared math constants.
/// </summary>
public static class Const
{
	// one degree in radians
	public const float									DEG1 = Mathf.PI / 180f;
}
