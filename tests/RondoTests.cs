using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The rondo, Play in scenePlay1, as the host runs it: boot, the rondo menu, the stage select and
// the rounds. The scenarios play by touch over ground points unless they say otherwise.
public class RondoTests
{

    // Score 240 fields three attackers against one defender: the kicker at the ball, team-mates
    // near (-7.6, 7.6) and (-7.6, -7.6).
    static readonly string[] ThreePasses = Run.Joined(Run.Start,
        Run.Flick(3f, 0f, 0f, -7.5f, 7.5f),
        Run.Flick(5.6f, -10f, 10f, -8.5f, -5f),
        Run.Flick(8f, -8f, -6f, 3f, 0f));

    [Fact]
    public void TheStageSelectMovesWorldAndLevelAsFarAsTheTopScoreAllows()
    {
        string output = Run.Script(new[] { "1 click OnButtonWarmup1_2", "1.5 click OnButtonNext", "2 click OnButtonWarmup1_3",
            "2.5 click OnButtonWarmup1_2", "3 click OnButtonNext" }, "--seconds", "3.5", "--prefs", Run.Prefs("TopRondoScore=150"));

        Assert.Contains("scene scenePlay1", output);
        Assert.Contains("canvas cvsWarmup_1 on", output);
        Assert.Contains("text cvsWarmup_1/btn_4/Text \"1-4\"", output);
        Assert.Contains("text cvsWarmup_1/txtMission_ \"Mission\"", output);
        Assert.Contains("text cvsWarmup_1/btnPlay/txtScore \"30\"", output);
        Assert.Contains("text cvsWarmup_1/btn_1/Text \"2-1\"", output);
        Assert.Contains("image cvsWarmup_1/btn_3/imgLock on", output);
        Assert.DoesNotContain("\"180\"", output);
        Assert.DoesNotContain("\"3-1\"", output);
        Assert.Equal(150, GameState.nRondoScore);
    }

    [Fact]
    public void PlayStartsRoundOneWithItsHintsAndRunsAMinuteUntouched()
    {
        string output = Run.Script(Run.Start, "--seconds", "61");

        Assert.Contains("text cvsWarmup/txtStage \"1-1\"", output);
        Assert.Contains("text cvsWarmup/txtStage on", output);
        Assert.Contains("canvas cvsArrow on", output);
        Assert.Contains("image cvsPoint/imgFinger on", output);
        Assert.DoesNotContain("exception", output);
        Assert.Equal(2, Run.Field<int[]>(Run.Play, "m_nPlayerCount2_")[0]);
        Assert.Equal(3, Run.Field<int[]>(Run.Play, "m_nPlayerCount2_")[1]);
        // Each player is drawn where he stands: (x, y) of the game is Unity's (x, z).
        Play.PLAYER player = Run.Player(0, 0);
        Vector3 drawn = GameObject.Find("meshPlayer_0_0(Clone)").transform.position;
        Assert.Equal(player.pos.x, drawn.x, 2);
        Assert.Equal(player.pos.y, drawn.z, 2);
        Assert.False(GameObject.Find("meshPlayer_0_2(Clone)") != null, "a player left out of the round is hidden");
    }


    // STATE -> INPUT -> PLAYERSTATE -> PLAYER.STATE, with MOTION and KICK in the look-ahead and
    // MODE and GAME in the ready mode: a flick in round one is the kick the tutorial asks for; the
    // kicker runs in to kick (SHOOT), the look-ahead finds the moment of the kick, and the kick
    // puts the round into play. PLAY, TEAM.NUM and the receive: the team-mate meets the pass that
    // crossed between two defenders, the through ball takes the score to ten, the round is cleared
    // and the next loads. PLAYER.STATE at the physics: a defender knocked aside by the through
    // ball goes down, is released (RELEASED to RELEASED2) and gets up into play again.
    [Fact]
    public void AFlickIsAThroughBallThatClearsTheRound()
    {
        Run.Android(Run.Joined(Run.Start, Run.Flick(6f, 0f, 0f, 0f, 7f)), 6.3f, Run.NewPrefs());

        Play.PLAYER kicker = Run.Player(0, Run.Field<Play.TEAM[]>(Run.Play, "m_team_")[0].nSel);
        Assert.Equal(Play.PLAYER.STATE.SHOOT, kicker.nState);
        Assert.InRange(kicker.posKickTo.y, 5f, 10f);
        Assert.InRange(kicker.timeAnimKick - Run.Field<int>(Run.Play, "m_time"), 0, 1500);
        Assert.Equal(15, Run.Field<int>(Run.Play, "m_nMode"));

        string output = Run.More(null, 1f);

        Assert.Contains("audio sound kick", output);
        Assert.Equal(0, Run.Field<int>(Run.Play, "m_nMode"));
        Assert.Equal(2, g_play.nTime);

        output += Run.More(null, 0.7f);

        Assert.Contains(new[] { Run.Player(1, 0), Run.Player(1, 1) }, p => p.nState == Play.PLAYER.STATE.RELEASED2 && p.bStateSub_[4]);

        output += Run.More(null, 1f);

        Assert.Contains("text cvsPoint/txtPointThrough_ on", output);
        Assert.Contains("audio sound Explosives-IntoTheLilt", output);
        Assert.Contains("particles airBall4", output);
        Assert.Contains("text cvsWarmup/txtScore \"10\"", output);
        Assert.Contains("text cvsPoint/txtPointClear_ on", output);
        Assert.Equal(3, g_play.nTime);
        // Every touch unlinks all players of both teams from the through-ball check.
        Assert.All(new[] { Run.Player(0, 0), Run.Player(0, 1), Run.Player(1, 0), Run.Player(1, 1), Run.Player(1, 2) }, p => Assert.Equal(-1, p.nPosition));

        output = Run.More(null, 1f);

        Assert.DoesNotContain("scene scenePlay1", output);
        Assert.All(new[] { Run.Player(1, 0), Run.Player(1, 1) }, p => Assert.False(p.bStateSub_[4]));
        Assert.All(new[] { Run.Player(1, 0), Run.Player(1, 1) }, p => Assert.NotEqual(Play.PLAYER.STATE.RELEASED2, p.nState));

        output = Run.More(null, 1f);

        Assert.Contains("scene scenePlay1", output);
        Assert.Equal(10f * 0.7f * PitchDimensions.width / 10f, Run.Field<float>(Run.Play, "m_widthWarmup"), 2);
        Assert.Equal(2, Run.Field<int[]>(Run.Play, "m_nPlayerCount2_")[1]);
    }

    // The mouse moves the cursor by its axes, and a press, drag and release is the kick.
    [Fact]
    public void TheMouseAimsAndKicks()
    {
        string output = Run.Script(Run.Joined(Run.Start, new[] { "6 mouse down 0", "6.1 mouse move 0 0.92", "6.15 mouse move 0 0.92",
            "6.2 mouse move 0 0.92", "6.25 mouse move 0 0.92", "6.4 mouse up 0" }), "--seconds", "8");

        Assert.Equal(2, GameState.nOperation);
        Assert.Equal(7.36f, Run.Field<Vector2>(Run.Play, "m_posCursor").y, 1);
        Assert.Contains("audio sound kick", output);
    }

    // A left press dropped for a right one in the same frame leaves the newest samples unpressed;
    // the release that follows rewrites them as one straight stroke from the older pressed sample,
    // each with the average frame step of that time.
    [Fact]
    public void AReleaseRewritesTheUnpressedSamplesWithFrameSteps()
    {
        Run.Script(Run.Joined(Run.Start, new[] { "6 mouse down 0", "6.1 mouse move 0 0.92", "6.2 mouse move 0 0.92", "6.4 mouse up 0",
            "6.5 mouse down 1", "6.5 mouse down 0", "6.55 mouse up 0" }), "--seconds", "6.64");

        Vector2[] samples = Run.Field<Vector2[]>(Run.Play, "m_posCursorSv2_");
        Assert.Equal(0f, samples[0].x);
        Assert.Equal(1f, samples[1].x);
        Assert.All(samples, s => Assert.InRange(s.y, 1f, 48f));
    }


    // Topspin pulls a ball in the air down by its height alone: a flick ahead and one behind,
    // mirror images, bounce alike.
    [Fact]
    public void TopspinActsAlikeInBothHalves()
    {
        float[] height = new float[2];
        for (int k = 0; k < 2; k++)
        {
            Run.Android(Run.Joined(Run.Start, Run.Flick(6f, 0f, 0f, 0f, k == 0 ? 7f : -7f)), 7.45f, Run.NewPrefs());
            Play.BALL ball = Run.Field<Play.BALL>(Run.Play, "m_ball");
            Assert.NotEqual(0f, ball.drive);
            height[k] = ball.pos.z;
        }

        Assert.Equal(height[0], height[1], 4);
    }

    [Fact]
    public void ThreePassesScoreThree()
    {
        string output = Run.Android(ThreePasses, 11f, Run.Prefs("RondoScore=240", "LastRondoScore=240", "TopRondoScore=240"));

        Assert.Contains("text cvsWarmup/txtScore \"241\"", output);
        Assert.Contains("text cvsWarmup/txtScore \"242\"", output);
        Assert.Contains("text cvsWarmup/txtScore \"243\"", output);
        Assert.Equal(243, GameState.nRondoScore);
        Assert.Equal(2, g_play.nTime);
    }

    // MODE.RETRY, PLAY.STAGEFAILED and the defenders' STATE_INPUT: the defender presses, wins the
    // ball and touches it again; the round ends on the result panel and the scores are saved.
    [Fact]
    public void ADefenderWinningTheBallEndsTheRoundOnTheResultPanel()
    {
        string prefs = Run.Prefs("RondoScore=240", "LastRondoScore=240", "TopRondoScore=240");
        string output = Run.Android(Run.Joined(Run.Start, Run.Flick(3f, 0f, 0f, -3f, -3f)), 11f, prefs);

        Assert.Contains("text cvsWarmup/txtScore \"241\"", output);
        // The defender dribbles the ball he wins: only the attackers' pass was a kick.
        Assert.Single(output.Split('\n'), l => l.Contains("audio sound kick"));
        Assert.Equal(29, Run.Field<int>(Run.Play, "m_nMode"));
        Assert.Equal(9, g_play.nTime);
        Assert.Contains("canvas cvsScore_4_1 on", output);
        Assert.Contains("text cvsScore_4/txtResult \"241\"", output);
        Assert.Contains("text cvsScore_4/Image/txtResult1 \"241\"", output);
        Assert.Contains("leaderboard YOUR_LEADERBOARD_ID: score 241", output);
        Assert.Contains("TopRondoScore=241", File.ReadAllText(prefs));
        Assert.Contains("TodayRondoScore0=241", File.ReadAllText(prefs));
        Assert.Equal(241, GameState.nTopRondoScore);
    }

    // On the result panel, Play at a level's first round goes back to the selection; later in
    // the level it plays the same round again at once.
    [Fact]
    public void PlayOnTheResultPanelRetries()
    {
        string[] kickOut = Run.Joined(Run.Start, Run.Flick(3f, 0f, 0f, 8f, 0f), new[] { "9 click OnButtonPlay" });

        string output = Run.Android(kickOut, 11f, Run.Prefs("RondoScore=250", "LastRondoScore=250", "TopRondoScore=250"));

        Assert.Contains("canvas cvsScore_4_1 on", output);
        Assert.Equal(250, GameState.nRondoScore);
        Assert.Equal(1, g_play.nTime);
        Assert.Equal("canvas cvsWarmup_1 off", output.Split('\n').Last(l => l.Contains("canvas cvsWarmup_1")).Substring(10));

        output = Run.Android(kickOut, 11f, Run.Prefs("RondoScore=240", "LastRondoScore=240", "TopRondoScore=240"));

        Assert.Equal(240, GameState.nRondoScore);
        Assert.Equal("canvas cvsWarmup_1 on", output.Split('\n').Last(l => l.Contains("canvas cvsWarmup_1")).Substring(10));
    }

    // STATE.THROW -> INPUT.BALLDRIBBLE -> PLAYERSTATE.DRIBBLE -> a touch, with BALL.JUMP and
    // RECIEVE in the queue: in round two the tutorial asks for a dribble first, and a tap ahead of
    // the kicker is one; he touches the ball on along the ground.
    [Fact]
    public void ATapIsADribbleTouch()
    {
        Run.Android(Run.Joined(Run.Start, new[] { "6 touch began at 0 -3", "6.1 touch ended at 0 -3" }), 6.3f,
            Run.Prefs("RondoScore=10", "LastRondoScore=10", "TopRondoScore=10"));

        Play.PLAYER player = Run.Player(0, Run.Field<Play.TEAM[]>(Run.Play, "m_team_")[0].nSel);
        Assert.Equal(Play.PLAYER.STATE.RUNTO, player.nState);
        Assert.InRange(player.timeAnimKick - Run.Field<int>(Run.Play, "m_time"), 0, 1500);

        string output = Run.More(null, 1.7f);

        Assert.Contains("audio sound dribble", output);
        Assert.True(Run.Field<bool>(Run.Play, "m_bFirstInput"));
        Assert.InRange(Run.Field<Play.BALL>(Run.Play, "m_ball").pos.z, 0f, 0.5f);
        Assert.Equal(2, g_play.nTime);
    }

    // A tutorial round lets nothing through for five seconds, then only the command it teaches
    // (round one: a kick; a tap is dropped), and hides its arrows and finger at the first touch.
    [Fact]
    public void TheTutorialGatesTheFirstCommandAndShowsItsHintsUntilTheFirstTouch()
    {
        string output = Run.Android(Run.Joined(Run.Start, Run.Flick(3f, 0f, 0f, 0f, 7f), new[] { "6 touch began at 0 -3", "6.1 touch ended at 0 -3" }), 7f, Run.NewPrefs());

        Assert.DoesNotContain("audio sound", output);
        Assert.False(Run.Field<bool>(Run.Play, "m_bFirstInput"));

        output = Run.More(null, 2f, Run.Flick(0f, 0f, 0f, 0f, 7f));

        Assert.Contains("audio sound kick", output);
        Assert.Contains("canvas cvsArrow off", output);
        Assert.DoesNotContain("image cvsPoint/imgFinger on", output.Substring(output.IndexOf("canvas cvsArrow off")));
        Assert.False(GameObject.Find("cvsPoint/imgFinger").GetComponent<UnityEngine.UI.Image>().enabled);
    }

}
