/// <summary>
/// Holds speed, ratio and ball-size values as public static floats. Each stays zero until other
/// code assigns it.
/// </summary>
public static class g_base
{
	public static float									speedBallDownAir;
	public static float									speedBallDownGrass;
	public static float									speedBallFall;
	public static float									speedRun;
	public static float									speedKick;
	public static float									fBallBoundRatio;
	public static float									fBallSkidRatio;
	public static float									fBallSize;
	public static float									speedRun2;
}
