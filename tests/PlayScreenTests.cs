using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// What the play screen offers beside the round: pause, leaving, the toggles, recording, ads,
// unlocks, the leaderboard and the camera, through Play as the host runs it, by touch.
public class PlayScreenTests
{

    // Round one's through ball: the kick at about 6.7 s, the touch that clears the round at 7.6 s.
    static readonly string[] ThroughBall = Run.Joined(Run.Start, Run.Flick(6f, 0f, 0f, 0f, 7f));

    // From 119 the pass clears the world; the next round (120) has loaded and settled by 11 s.
    static readonly string[] IntoWorldTwo = Run.Joined(Run.Start, Run.Flick(3f, 0f, 0f, 1.4f, 7f));

    static string Last(string output, string about) { return output.Split('\n').Last(l => l.Contains(about)).Substring(10); }

    [Fact]
    public void PauseFreezesTheRoundAndResumeGoesOn()
    {
        string output = Run.Android(Run.Joined(ThroughBall, new[] { "7 click OnButtonPause" }), 7.5f, Run.NewPrefs());
        int time = Run.Field<int>(Run.Play, "m_time");
        Vector3 ball = Run.Field<Play.BALL>(Run.Play, "m_ball").pos;

        output += Run.More(null, 1f);

        Assert.Contains("canvas cvsScore_4_2 on", output);
        Assert.Equal(2, GameState.nPause);
        Assert.Equal(time, Run.Field<int>(Run.Play, "m_time"));
        Assert.True(ball == Run.Field<Play.BALL>(Run.Play, "m_ball").pos);

        output = Run.More(null, 1f, "0 click OnButtonResume");

        Assert.Contains("canvas cvsScore_4 off", output);
        Assert.Equal(0, GameState.nPause);
        Assert.True(Run.Field<int>(Run.Play, "m_time") > time);
    }

    // Pausing on the stage select makes two panels in a row, and Resume goes back to the select.
    [Fact]
    public void ResumeAfterTwoPanelsGoesBackToTheSelection()
    {
        string output = Run.Script(new[] { "1 click OnButtonPause", "1.5 click OnButtonResume" }, "--seconds", "2");

        Assert.Equal("canvas cvsWarmup_1 on", Last(output, "canvas cvsWarmup_1"));
        Assert.Equal(1, GameState.nPause);
    }

    [Fact]
    public void MenuAndBackSaveAndFadeToTheRondoMenu()
    {
        string prefs = Run.NewPrefs();
        string output = Run.Android(Run.Joined(ThroughBall, new[] { "7 click OnButtonPause", "7.5 click OnButtonMenu" }), 9f, prefs);

        Assert.Contains("scene sceneRondo", output);
        Assert.Contains("Sound=2", File.ReadAllText(prefs));

        output = Run.Android(Run.Joined(ThroughBall, new[] { "7.8 click OnButtonPause", "8.1 click OnButtonBack" }), 9f, prefs);

        Assert.Contains("scene sceneRondo", output);
        Assert.Contains("TopRondoScore=10", File.ReadAllText(prefs));
    }

    // Escape goes to the menu from the stage select, and aborts from the pause panel.
    [Fact]
    public void EscapeDoesWhatThePanelOnScreenSays()
    {
        Assert.Contains("scene sceneRondo", Run.Script(new[] { "1 key Escape" }, "--seconds", "1.5").Split("scene scenePlay1")[1]);

        string prefs = Run.Prefs("RondoScore=119", "LastRondoScore=119", "TopRondoScore=119");
        string output = Run.Android(Run.Joined(IntoWorldTwo, new[] { "11 click OnButtonPause", "11.5 key Escape" }), 12f, prefs);

        Assert.Contains("dialog \"World 1 cleared\"", output);
    }

    // Crossing 120 unlocks the run to space, 240 the power kick, and past 360 the game asks for a
    // rating; each message closes into the next or into the menu.
    [Fact]
    public void AbortingAfterAWorldIsClearedUnlocksItsReward()
    {
        string[] abort = Run.Joined(IntoWorldTwo, new[] { "11 click OnButtonPause", "11.5 click OnButtonAbort", "13 dialog close" });
        string prefs = Run.Prefs("RondoScore=119", "LastRondoScore=119", "TopRondoScore=119");

        string output = Run.Android(abort, 14f, prefs);

        Assert.Contains("leaderboard YOUR_LEADERBOARD_ID: score 120", output);
        Assert.Contains("dialog \"World 1 cleared\": \"Unlocked [Run to space] in the menu\" [Close]", output);
        Assert.Contains("scene sceneRondo", output.Split("closed")[1]);
        Assert.Contains("ItemRunToSpace=1", File.ReadAllText(prefs));
        Assert.Contains("RunToSpace=1", File.ReadAllText(prefs));

        output = Run.Android(abort, 14f, Run.Prefs("RondoScore=239", "LastRondoScore=239", "TopRondoScore=239", "ItemRunToSpace=1"));

        Assert.Contains("dialog \"World 2 cleared\": \"Unlocked [Power kick] in the menu\" [Close]", output);
        Assert.Equal(1, GameState.nPowerKick);
    }

    [Fact]
    public void PastThreeHundredAndSixtyTheGameAsksForARating()
    {
        string[] abort = Run.Joined(IntoWorldTwo, new[] { "11 click OnButtonPause", "11.5 click OnButtonAbort", "13 dialog RATED" });

        string output = Run.Android(abort, 14f, Run.Prefs("RondoScore=359", "LastRondoScore=359", "TopRondoScore=359", "ItemRunToSpace=1", "ItemPowerKick=1"));

        Assert.Contains("dialog \"Rate us\"", output);
        Assert.Equal(1, GameState.nReview);
        Assert.Contains("scene sceneRondo", output.Split("answered RATED")[1]);
    }

    // Music off stops the music; the menu saves it, and the next start stays silent.
    [Fact]
    public void MusicOffIsKeptAcrossRuns()
    {
        string prefs = Run.NewPrefs();
        string output = Run.Script(new[] { "1 click OnButtonMusic", "2 click OnButtonMenu" }, "--seconds", "3.5", "--prefs", prefs);

        Assert.Contains("audio stop BoxyKu Future City Loop 1", output);
        Assert.Contains("Sound=1", File.ReadAllText(prefs));

        Assert.DoesNotContain("audio play", Run.Host("--seconds", "2", "--prefs", prefs));
    }

    // The trace shows the finger's stroke with the kick point while it is on.
    [Fact]
    public void TraceOnShowsTheStrokeOfAKick()
    {
        string output = Run.Android(Run.Joined(new[] { "0.8 click OnButtonTrace" }, ThroughBall), 6.3f, Run.NewPrefs());

        Assert.Contains("canvas cvsTrace on", output);
        Assert.True(Run.Field<GameObject>(Run.Play, "m_planeCursorTrace").GetComponent<Renderer>().enabled);
    }

    // With recording on, the first command records; a pause stops it and the replay plays it.
    [Fact]
    public void RecordingRunsFromTheFirstCommandAndReplays()
    {
        string output = Run.Android(Run.Joined(new[] { "0.8 click OnButtonRec" }, ThroughBall, new[] { "7 click OnButtonPause", "8 click OnButtonRecPlay" }), 8.5f,
            Run.Prefs("Rec=0", "RondoScore=30", "LastRondoScore=30", "TopRondoScore=30"));

        Assert.Equal(2, GameState.nRec);
        Assert.Contains("recording starts", output);
        Assert.Contains("recording stops", output);
        Assert.Contains("image cvsRT/btnRecPlay on", output);
        Assert.Contains("recording replays", output);
    }

    // After a cleared round past 120, with an ad slot saved and the ads not removed, an ad shows
    // with the music stopped, and the music comes back when it closes.
    [Fact]
    public void AnAdShowsAfterAClearedRoundAndTheMusicComesBack()
    {
        string[] clear = Run.Joined(Run.Start, Run.Flick(3f, 0f, 0f, 0f, 7f));
        string output = Run.Android(clear, 9f, Run.Prefs("RondoScore=129", "LastRondoScore=129", "TopRondoScore=129", "AdSlotPrimary=2"));

        string afterAd = output.Split("ad (AppLovin): interstitial shown")[1];
        Assert.StartsWith("audio stop", afterAd.Split('\n')[1].Substring(10));
        Assert.Contains("ad (AppLovin): interstitial closed", afterAd);
        Assert.Contains("audio play", afterAd.Split("interstitial closed")[1]);

        Assert.DoesNotContain("ad (", Run.Android(clear, 9f, Run.Prefs("RondoScore=129", "LastRondoScore=129", "TopRondoScore=129", "AdSlotPrimary=2", "RemoveAds=1")));
    }

    // The camera takes the kick-off look before the first touch, the player's look in play, and the
    // whole square on the result.
    [Fact]
    public void TheCameraFollowsTheLookOfEachPhase()
    {
        Run.Android(Run.Joined(Run.Start, Run.Flick(3f, 0f, 0f, -3f, -3f)), 3.5f, Run.Prefs("RondoScore=240", "LastRondoScore=240", "TopRondoScore=240"));
        Assert.Equal(16, Run.Field<int>(Run.Play, "m_nLook"));

        Run.More(null, 2.5f);
        Assert.Equal(GameState.LookVertical, Run.Field<int>(Run.Play, "m_nLook"));

        Run.More(null, 8f);
        Assert.Equal(27, Run.Field<int>(Run.Play, "m_nLook"));
        Vector3 to = Run.Field<Vector3>(Run.Play, "m_posCameraTo");
        Assert.InRange(Mathf.Abs(to.x), 0f, 0.01f);
        Vector3 corner = Camera.main.WorldToScreenPoint(new Vector3(Run.Field<float>(Run.Play, "m_widthWarmup") / 2, 0f, Run.Field<float>(Run.Play, "m_heightWarmup") / 2));
        Assert.InRange(corner.x, 0f, Screen.width);
        Assert.InRange(corner.y, 0f, Screen.height);
    }
}
