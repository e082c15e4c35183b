/// <summary>
/// One team of GameState.team_, indexed by team id. The values are read from the team data that
/// GameManager loads at start.
/// </summary>
public class OTHER_TEAM
{
	public string								sTeam;
	public string								sTeamShort;
	public int									nFormation;
	public int									nSkinUv;
	// kit colours: a colour and its brightness, for the field players (1 and 2) and the keeper
	public int									nColor_1;
	public int									nBrightness_1;
	public int									nColor_2;
	public int									nBrightness_2;
	public int									nColorGk_1;
	public int									nBrightnessGk_1;
}
