/// <summary>
/// The match being played, shared by the menu and the play scene. nTime holds an ID_TIME phase.
/// The arrays are indexed by side (0 your team, 1 the opponent) and stay null until Initialize.
/// </summary>
public static class g_play
{
	public static int									nTime;
	public static int									nEndTime;
	public static int[]									nGoal_;
	public static int[]									nFoul_;
	public static int[]									nShot_;
	public static int[]									nSog_;
	public static int[]									timeBp_;
	public static int[]									nPlayerCount1st_;
	public static int[]									nPlayerCount2nd_;

	public static void Initialize()
	{
		nGoal_ = new int[2];
		nFoul_ = new int[2];
		nShot_ = new int[2];
		nSog_ = new int[2];
		timeBp_ = new int[2];
		nPlayerCount1st_ = new int[2];
		nPlayerCount2nd_ = new int[2];
	}
}
