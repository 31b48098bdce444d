/*
 * Types lines into Player.Play as a person would and checks the views it prints and the other
 * console lines, such as ads, sounds and opened links. Play captures the console, keeps the lines
 * starting "[scene" as views and leaves the rest in printed for Count. Views are printed once at
 * the start and then after each non-empty command line that finds a button, so views[k] follows
 * the k-th line, and the asserts pick their indexes by counting lines. Engine, PlayerPrefs and the
 * console are static, so each Play builds scene 0 anew while PlayerPrefs keep their keys.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the player, each test typed in as a person would.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Four command lines, so views[1] to views[4]: loadLevel, five seconds for the game scene to
    /// load, three more seconds, then ShowGamePanel. A test's own lines start at views[5].
    /// </summary>
    private const string StartLevel = "loadLevel {0}\nwait 5\nwait 3\nShowGamePanel\n";
    /// <summary>
    /// Moves the car onto the checkpoints that Player builds at 0 0 20, 40 and 60, with five frames
    /// (0.1 s) after each. These six lines add six views.
    /// </summary>
    private const string PassCheckPoints = "car 0 0 20\nwait 0.1\ncar 0 0 40\nwait 0.1\ncar 0 0 60\nwait 0.1\n";
    private const string Ad = "ad: a full-screen ad would show\n";
    private string printed;

    // Plays the lines from the start and gives back the views: the first at the start, then one a line.
    private string[] Play(string lines, int levelsCompleted = 0)
    {
        // PlayerPrefs are static in the stub and outlive each Play, so only this key is reset
        // here; others, such as Level, keep their last value.
        PlayerPrefs.SetInt("LevelsCompleted", levelsCompleted);
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Player.Play(new StringReader(lines));
        printed = output.ToString();
        return printed.Split('\n').Where(line => line.StartsWith("[scene")).ToArray();
    }

    private int Count(string line)
    {
        // Counts non-overlapping matches: splitting on two matches gives three parts, so the
        // result is 2.
        return printed.Split(line).Length - 1;
    }

    [Fact]
    public void MenuStartShowsAdsAndLoadingThenTheMainPanel()
    {
        // The waits add up to 5.0 s and give views[1] to views[5]. With one level completed only
        // lock2 stays shown; with two, none is.
        string[] views = Play("wait 0.4\nwait 0.4\nwait 0.4\nwait 3.7\nwait 0.1", 1);

        Assert.Equal(1, Count(Ad));
        Assert.Equal(1, Count("ad: the banner would show\n"));
        Assert.Contains("[scene 0] panels: LoadingPanel | loadingText: Loading. |", views[0]);
        Assert.Contains("loadingText: Loading.. |", views[1]);
        Assert.Contains("loadingText: Loading... |", views[2]);
        Assert.Contains("loadingText: Loading |", views[3]);
        Assert.Contains("panels: LoadingPanel", views[4]);
        Assert.EndsWith("panels: MainPanel | locks: lock2", views[5]);
        Assert.EndsWith("locks: none", Play(string.Empty, 2)[0]);
    }

    [Fact]
    public void LevelPanelOpensAndGoesBack()
    {
        string[] views = Play("showLevel\nshowMain");

        Assert.Contains("panels: LevelPanel |", views[1]);
        Assert.Contains("panels: MainPanel |", views[2]);
    }

    [Fact]
    public void LoadLevelSavesItAndStartsItFiveSecondsLater()
    {
        // 4.9 s is 245 frames, and the scene is still 0. The next 0.1 s reaches five seconds and
        // loads scene 1. Level 2 shows stage 3, so its checkpoints are named 3/….
        string[] views = Play("loadLevel 2\nwait 4.9\nwait 0.1");

        Assert.Equal(2, PlayerPrefs.GetInt("Level", 0));
        Assert.Contains("[scene 0] panels: LoadingPanel", views[1]);
        Assert.StartsWith("[scene 0]", views[2]);
        Assert.Contains("[scene 1] panels: LoadingPanel | loadingText: Loading. | checkpoints: 3/checkpoint1 |", views[3]);
        Assert.Equal(1, Count("ad: the banner would hide\n"));
    }

    [Fact]
    public void LinksOpenTheirAddresses()
    {
        Play("likefacebook\nliketwitter\nRateUs\nmore");

        Assert.Contains("open: https://www.facebook.com/examplegamesdev/\n", printed);
        Assert.Contains("open: https://twitter.com/ExampleGamesDev\n", printed);
        Assert.Contains("open: market://details?id=com.examplegames.offroad1\n", printed);
        Assert.Contains("open: market://search?q=pub:ExampleGames\n", printed);
    }

    [Fact]
    public void LevelStartShowsLoadingThenCarSelection()
    {
        string[] views = Play("loadLevel 1\nwait 5\nwait 0.4\nwait 2.5\nwait 0.1\nshowObjective");

        Assert.Equal(2, Count(Ad));
        Assert.EndsWith("checkpoints: 2/checkpoint1 | camera: MainCam | flash: off | car selection: off", views[2]);
        Assert.Contains("panels: LoadingPanel | loadingText: Loading.. |", views[3]);
        Assert.Contains("panels: LoadingPanel", views[4]);
        Assert.Contains("panels: none |", views[5]);
        Assert.EndsWith("car selection: on", views[5]);
        Assert.Contains("panels: ObjectivePanel | objectiveText: Pass All Security Cameras & Get Noticed |", views[6]);
    }

    [Fact]
    public void ObjectiveThenTheTimerCountsDown()
    {
        string[] views = Play("loadLevel 0\nwait 5\nwait 3\nshowObjective\nShowGamePanel\nwait 1");

        Assert.Contains("panels: ObjectivePanel | objectiveText: How Fast Can You Pass Through All Checkpoints |", views[4]);
        // ShowGamePanel runs one 0.02 s frame, so the timer already reads 01:29:98; wait 1 takes
        // it one second lower.
        Assert.Contains("panels: GamePanel | timerText: 01:29:98 | checkPointsText: 0/3 |", views[5]);
        Assert.Contains("timerText: 01:28:98 |", views[6]);
    }

    [Fact]
    public void CheckPointsCountOnlyTheShownOne()
    {
        string[] views = Play(string.Format(StartLevel, 0) + "car 0 0 40\nwait 0.1\ncar 0 0 20\nwait 0.1\ncar 0 0 40\nwait 0.1");

        // views[6] follows the first move to 0 0 40. Checkpoint2 is not shown yet, so the count
        // stays 0/3; it rises only once the car reaches the shown checkpoint.
        Assert.Contains("checkPointsText: 0/3 | checkpoints: 1/checkpoint1 |", views[6]);
        Assert.Contains("checkPointsText: 1/3 | checkpoints: 1/checkpoint2 | camera: MainCam | flash: off", views[8]);
        Assert.Contains("checkPointsText: 2/3 | checkpoints: 1/checkpoint3 |", views[10]);
    }

    [Fact]
    public void OddLevelsFlashTheScreenshotCameraAtATenthOfNormalSpeed()
    {
        string[] views = Play(string.Format(StartLevel, 1) + "car 0 0 20\nwait 0.1\nwait 4.5\nwait 1");

        // views[6] follows wait 0.1. Frames add 0.02 s times timeScale, so at a tenth of speed the
        // wait 4.5 is about 0.45 s of game time, and the flash is still on at views[7].
        Assert.Contains("camera: ScreenshotCam | flash: on", views[6]);
        Assert.Equal(1, Count("sound: cameraSound plays\n"));
        Assert.Equal(1, Count("\n0.95\n"));
        Assert.Contains("camera: ScreenshotCam | flash: on", views[7]);
        Assert.Contains("camera: MainCam | flash: off", views[8]);
    }

    [Fact]
    public void LastCheckPointCompletesTheLevelOneSecondLater()
    {
        // The six PassCheckPoints lines are views 5 to 10, so views[11] follows wait 0.9 and
        // views[12] reaches the full second.
        string[] views = Play(string.Format(StartLevel, 0) + PassCheckPoints + "wait 0.9\nwait 0.1");

        Assert.Equal(1, PlayerPrefs.GetInt("LevelsCompleted", 0));
        Assert.Contains("panels: none", views[11]);
        Assert.Contains("panels: GameCompletePanel", views[12]);
        // Replaying an earlier level keeps the progress already made.
        Play(string.Format(StartLevel, 0) + PassCheckPoints, 2);
        Assert.Equal(2, PlayerPrefs.GetInt("LevelsCompleted", 0));
    }

    [Fact]
    public void TimeRunningOutEndsTheGame()
    {
        string[] views = Play(string.Format(StartLevel, 0) + "wait 89.9\nwait 0.2");

        Assert.Contains("panels: GamePanel", views[5]);
        Assert.Contains("panels: GameoverPanel", views[6]);
    }

    [Fact]
    public void PauseStopsTimeUntilTheGameGoesOn()
    {
        string[] views = Play(string.Format(StartLevel, 0) + "wait 1\nShowPause\nwait 2\nShowGamePanel");

        // Three ads: pausing adds one to the two of a level start.
        Assert.Equal(3, Count(Ad));
        Assert.Contains("panels: PausePanel", views[7]);
        // The timer has lost 1.04 s: the second waited plus two 0.02 s command frames. The two
        // paused seconds count for none.
        Assert.Contains("panels: GamePanel | timerText: 01:28:96 |", views[8]);
    }

    [Fact]
    public void AfterALevelReloadNextHomeAndMore()
    {
        string[] views = Play(string.Format(StartLevel, 0) + PassCheckPoints + "wait 1\nreload\nloadNext\nmore\nhome");

        // views[12] to views[15] follow reload, loadNext, more and home; each scene swap happens
        // within that command's single frame.
        Assert.Contains("panels: GameCompletePanel", views[11]);
        Assert.Contains("[scene 1] panels: LoadingPanel | loadingText: Loading. | checkpoints: 1/checkpoint1", views[12]);
        Assert.Contains("[scene 1] panels: LoadingPanel | loadingText: Loading. | checkpoints: 2/checkpoint1", views[13]);
        Assert.Contains("open: market://search?q=pub:SydeFen\n", printed);
        Assert.EndsWith("[scene 0] panels: LoadingPanel | loadingText: Loading. | locks: lock2", views[15]);
    }
}
