/*
 * Drives the cup menu scene through the host and checks both its printed text, image, scene and
 * audio lines and the static GameState and g_play fields it leaves behind. Runs are scripted as
 * timed actions such as clicks, keys and dialog answers, and Run.More continues the current run.
 * The helpers therefore chain in order: ToYourFirstMatch or ToTheHandOver comes first, a test may
 * then edit static fields, and Return feeds a match result back. A prefs file path lets a later
 * run read what an earlier one saved.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The cup screen, scriptMenu in sceneMenu, as the host runs it.
public class MenuTests
{
    /// <summary>
    /// Searches the first seven pairings for the row holding your team, nTeam_[0], and returns the
    /// other team in that row, or -1 if your team is in none.
    /// </summary>
    static int Opponent()
    {
        for (int i = 0; i < 7; i++)
        {
            if (GameState.nRoundTeam_[i, 0] == GameState.nTeam_[0]) return GameState.nRoundTeam_[i, 1];
            if (GameState.nRoundTeam_[i, 1] == GameState.nTeam_[0]) return GameState.nRoundTeam_[i, 0];
        }
        return -1;
    }

    // From a fresh cup: the draw, the other matches up to yours, and your match handed over.
    static string ToYourFirstMatch(string prefs)
    {
        // Uses the same two Play clicks as ToTheHandOver but runs to 6 seconds with a caller-given
        // prefs file, so a later run can read what this one saved.
        return Run.Script(new[] { "0.5 click OnClickBtnPlay", "5 click OnClickBtnPlay" }, "sceneMenu", "--seconds", "6", "--prefs", prefs);
    }

    // Up to the moment the match is handed over, before the play scene has taken it.
    static string ToTheHandOver()
    {
        // Stops at 5.6 seconds, when the draw is printed and the match fields are set; the
        // scenePlay2 load only shows once Run.More adds half a second.
        return Run.Script(new[] { "0.5 click OnClickBtnPlay", "5 click OnClickBtnPlay" }, "sceneMenu", "--seconds", "5.6");
    }

    // Your match comes back from scenePlay2 with this result, and the screen takes it.
    static string Return(int goals, int against)
    {
        // Writes the result into g_play and continues in sceneMenu for 4 seconds, so a match must
        // already have been handed over.
        g_play.nTime = 9;
        g_play.nGoal_[0] = goals;
        g_play.nGoal_[1] = against;
        return Run.More("sceneMenu", 4);
    }

    [Fact]
    public void TheStageScreenDrawsStageOnesSeededBracket()
    {
        string output = Run.Host("sceneMenu", "--seconds", "0.1");

        // On a fresh start the screen shows stage 1 with its title and cup emblem.
        Assert.Contains("text cvsBase/txtStage \"1\"", output);
        Assert.Contains("text cvsBase/txtTitle \"アジア & オセアニア\"", output);
        Assert.Contains("image cvsStage/imgCup sprite guiEmblem_34", output);
        // Each of the eight bracket slots must show the emblem and name of the team that
        // nStageTeam_ seeds there for stage one.
        for (int i = 0; i < 8; i++)
        {
            Assert.Contains("image cvsStage/imgTeam" + i + " sprite guiEmblem_" + GameState.nStageTeam_[0, i], output);
            Assert.Contains("text cvsStage/imgTeam" + i + "/txtTeam \"" + GameState.team_[GameState.nStageTeam_[0, i]].sTeam + "\"", output);
        }
        // A fresh player is team 1 at level 1 with 0 of 50 experience, and the slider's maximum
        // equals that cap.
        Assert.Contains("image cvsBase/panelLv/btnTeam/imgTeam sprite guiEmblem_1", output);
        Assert.Contains("text cvsBase/panelLv/txtTeam \"T01\"", output);
        Assert.Contains("text cvsBase/panelLv/txtLv \"LV.1\"", output);
        Assert.Contains("text cvsBase/panelLv/txtValue \"0 / 50\"", output);
        Assert.Equal(50f, GameObject.Find("cvsBase/panelLv/sliderLv").GetComponent<UnityEngine.UI.Slider>().maxValue);
    }

    [Fact]
    public void PlayDrawsSimulatesUpToYourMatchThenHandsItOver()
    {
        string output = ToTheHandOver();

        Assert.Contains("text cvsStage/txtMsg \"( 組み合せ )\"", output);
        Assert.Contains("\"★\"", output);
        Assert.Contains("\"△\"", output);
        // The second team slot must hold the drawn opponent, and both sides start with counts of
        // 5, no goals and time 1.
        Assert.Equal(Opponent(), GameState.nTeam_[1]);
        Assert.Equal(new[] { 5, 5 }, g_play.nPlayerCount1st_);
        Assert.Equal(new[] { 5, 5 }, g_play.nPlayerCount2nd_);
        Assert.Equal(new[] { 0, 0 }, g_play.nGoal_);
        Assert.Equal(1, g_play.nTime);
        Assert.Equal(1, GameState.nStadium);
        Assert.Contains("scene scenePlay2", Run.More(null, 0.5f));
    }

    [Fact]
    public void BackWhileACupRunsAbandonsItAndSaves()
    {
        string prefs = Run.NewPrefs();
        Run.Script(new[] { "0.5 click OnClickBtnPlay" }, "sceneMenu", "--seconds", "5", "--prefs", prefs);
        // bRun is true once the Play click has started a cup; nExp is set to 7 so the save can be
        // found in the prefs file.
        Assert.True(GameState.bRun);
        GameState.nExp = 7;

        string output = Run.More(null, 1, "0 click OnClickBtnBack");

        Assert.Contains("text cvsBase/txtResultSub \"中断しました\"", output);
        Assert.False(GameState.bRun);
        Assert.Contains("Exp1=7", File.ReadAllText(prefs));
    }

    [Fact]
    public void BackWhenIdleAndEscapeLoadTheTitle()
    {
        // sceneTitle is not in the host's scene table, so both cases only look for the load
        // attempt the host prints.
        Assert.Contains("scene sceneTitle (not in the scene table", Run.Script(new[] { "0.5 click OnClickBtnBack" }, "sceneMenu", "--seconds", "1.5"));
        Assert.Contains("scene sceneTitle (not in the scene table", Run.Script(new[] { "0.5 key Escape" }, "sceneMenu", "--seconds", "1.5"));
    }

    [Fact]
    public void PrevAndNextMoveTheStageWithinTheTopStage()
    {
        string prefs = Run.NewPrefs();
        // The prefs cap the stage at index 1, so Next reaches the displayed stage 2 but never 3,
        // and the two Prev clicks bring the index back to 0.
        File.WriteAllLines(prefs, new[] { "TopStage1=1" });

        string output = Run.Script(new[] { "0.5 click OnClickBtnNext", "1.5 click OnClickBtnNext", "2.5 click OnClickBtnPrev", "3.5 click OnClickBtnPrev" }, "sceneMenu", "--seconds", "4.5", "--prefs", prefs);

        Assert.Contains("text cvsBase/txtStage \"2\"", output);
        Assert.Equal(0, GameState.nStage);
        Assert.Equal(4, System.Text.RegularExpressions.Regex.Matches(output, "scene sceneMenu").Count);
        Assert.DoesNotContain("txtStage \"3\"", output);
    }

    [Fact]
    public void AWonMatchGivesExperienceAndTheNextRound()
    {
        ToYourFirstMatch(Run.NewPrefs());
        int round = GameState.nRound;

        string output = Return(3, 1);

        // A win from zero experience gives 10, which is shown against the 50 cap, and the next
        // round's score text appears.
        Assert.Equal(10, GameState.nExp);
        Assert.Contains("text cvsBase/panelLv/txtValue \"10 / 50\"", output);
        Assert.Contains("text cvsStage/txtScore" + (round + 1), output);
        Assert.True(GameState.nRound > round);
        Assert.True(GameState.bRun);
        Assert.Contains("audio play BoxyKu Future City Loop", output);
    }

    [Fact]
    public void ALevelIsGainedPastTheExperienceCap()
    {
        ToYourFirstMatch(Run.NewPrefs());
        // 45 plus the 10 for a win makes 55; passing the 50 cap raises the level to 2 and carries
        // 55 - 50 = 5 over.
        GameState.nExp = 45;

        string output = Return(2, 0);

        Assert.Equal(2, GameState.nLevel);
        Assert.Equal(5, GameState.nExp);
        Assert.Contains("text cvsBase/panelLv/txtLv \"LV.2\"", output);
    }

    [Fact]
    public void ALostMatchShowsTheEliminationAndPastNinetyAsksForARating()
    {
        ToYourFirstMatch(Run.NewPrefs());
        GameState.nStartScore = 60;
        GameState.nScore = 90;
        GameState.nItemRunToSpace = 1;
        GameState.nItemPowerKick = 1;

        // The RATED answer to the rating dialog is what sets nReview to 1.
        string output = Return(0, 2) + Run.More(null, 1, "0 dialog RATED");

        Assert.Contains("text cvsBase/txtResultSub \"ざんねん..\"", output);
        Assert.Contains("text cvsBase/txtResult \"1回戦敗退..\"", output);
        Assert.Contains("dialog \"Rate us\"", output);
        Assert.False(GameState.bRun);
        Assert.Equal(1, GameState.nReview);
    }

    [Fact]
    public void ASecondRunShowsWhatTheFirstSaved()
    {
        string prefs = Run.NewPrefs();
        ToYourFirstMatch(prefs);
        // nTopStage is raised before the win so that the save carries it; the next run with the
        // same prefs shows 10 experience, level 1 and an unlocked Next button.
        GameState.nTopStage = 2;
        Return(5, 0);

        string output = Run.Host("sceneMenu", "--seconds", "0.1", "--prefs", prefs);

        Assert.Contains("text cvsBase/panelLv/txtValue \"10 / 50\"", output);
        Assert.Contains("text cvsBase/panelLv/txtLv \"LV.1\"", output);
        Assert.Contains("text cvsBase/btnNext/txtLock off", output);
        Assert.Equal(2, GameState.nTopStage);
    }
}
