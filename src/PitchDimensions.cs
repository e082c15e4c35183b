/// <summary>
/// The pitch of the stadium being played, in metres. Play.Awake sets every value for the
/// stadium size; each starts at 0f until then.
/// </summary>
public static class PitchDimensions
{
	public static float									width;
	public static float									height;
	public static float									lengthFreeKick;
	public static float									radiusCircle;
	public static float									widthPenaltyArea;
	public static float									heightPenaltyArea;
	public static float									widthGoalArea;
	public static float									heightGoalArea;
	public static float									lengthPenaltySpot;
	public static float									widthWallArea;
	public static float									heightWallArea;
	public static float									lengthWallArea;
	public static float									widthGoal;
	public static float									heightGoal;
	public static float									lengthGoal;
}
