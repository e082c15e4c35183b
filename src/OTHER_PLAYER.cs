/// <summary>
/// One player of GameState.player_, indexed by team id and player number. The stats are steps
/// around 0 that UpdatePlayer turns into speeds and lengths.
/// </summary>
public class OTHER_PLAYER
{
	public int									nMesh;
	public int									nSpeed;
	public int									nLengthAnim;
	public int									nAccelerate;
	public int									nDribble;
	public int									nShot;
}
