using UnityEngine;

/// <summary>
/// The rondo menu: sets the match up for the rondo and goes on to the stadium's play scene, which
/// opens on the stage select.
/// </summary>
public class scriptRondo : MonoBehaviour
{
	void Start ()
	{
		g_play.Initialize ();
		g_play.nPlayerCount1st_ [0] = 5;
		g_play.nPlayerCount1st_ [1] = 5;
		g_play.nPlayerCount2nd_ [0] = 5;
		g_play.nPlayerCount2nd_ [1] = 5;
		g_play.nTime = 1;
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel ("scenePlay" + (GameState.nStadium + 1), 0.25f, -1);
	}
}
