/*
 * Plays the game end to end through the host: Program.Start loads a scene, and Program.Run takes
 * one typed line and returns the screen as text. A line can be a wait, a button name or a
 * Class.Method call. Level, Until and Catch build on Run, and the tests read the returned screens
 * line by line. Parallel runs are off because the tests share static state, such as
 * GameManager.Instance, ScrollManager.Instance and Time.timeScale.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The game's jobs, through the host's scenes, typed lines and frames.</summary>
public class GameTests
{
    static string Run(string line) => Program.Run(line);

    static string Level()
    {
        // Starting from the menu each time means every call begins a new first round, whatever an
        // earlier test left behind.
        Program.Start("menu");
        return Run("GameManager.Play");
    }

    /// <summary>Runs the game in steps of 0.05 s until the screen after a step satisfies done.</summary>
    static string Until(Func<string, bool> done)
    {
        // The loop is capped at 1200 steps of 0.05 s, which is 60 s of game time, before the test
        // fails.
        for (int i = 0; i < 1200; i++)
        {
            var screen = Run("wait 0.05");
            if (done(screen)) { return screen; }
        }
        throw new XunitException("it never happened");
    }

    /// <summary>
    /// Matching whole lines matters here, because Contains would let "RepairerLives: |||" also
    /// satisfy a check for "||".
    /// </summary>
    static bool Shows(string screen, string line) => screen.Split('\n').Contains(line);

    /// <summary>
    /// This takes the second line of the screen, so it throws if the screen has fewer than two
    /// lines.
    /// </summary>
    static string Lane(string screen) => screen.Split('\n')[1];

    /// <summary>The chaotic cat throws the next object with the key, the repairer answers it.</summary>
    static string Catch(string throwKey, string answerKey)
    {
        // It waits for the matching marker before each key press and returns the first screen that
        // shows the catch sound.
        Until(s => s.Contains("C!"));
        Run(throwKey);
        Until(s => s.Contains("R!"));
        Run(answerKey);
        return Until(s => s.Contains("sounds: catch"));
    }

    static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    /// <summary>
    /// The colour comes from the child named "spr", and the lookup throws if that child is missing.
    /// </summary>
    static Color Color(Component cat) => cat.transform.Find("spr").GetComponent<SpriteRenderer>().color;

    [Fact]
    public void MenuPlaysTheLevelAndExitQuits()
    {
        Assert.StartsWith("[test]", Level());
        Program.Start("menu");
        Run("GameManager.Exit");
        Assert.True(Engine.Quit);
    }

    [Fact]
    public void LevelSpawnsScrollsLoopsAndSpeedsUp()
    {
        Level();
        // No object exists at 2.9 s and exactly one exists at 3.2 s, so the first spawn falls in
        // that window, near the right edge.
        Run("wait 2.9");
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Destruible>());
        Run("wait 0.3");
        Assert.InRange(Assert.Single(UnityEngine.Object.FindObjectsOfType<Destruible>()).transform.position.x, 8f, 10f);

        // The repairer answers each object that broke on the chaotic cat unthrown, with Slide.
        for (int i = 0; i < 140; i++)
        {
            // 140 steps of 0.05 s make 7 s of play.
            if (Run("wait 0.05").Contains("R!")) { Run("Slide"); }
        }
        Assert.True(Find<GatitoReparador>().Vidas > 0);
        Assert.Equal(7f, ScrollManager.Instance.ScrollSpeed);
        var scrollables = UnityEngine.Object.FindObjectsOfType<Scrollable>();
        Assert.All(scrollables, s => Assert.InRange(s.transform.position.x, -10f, 10f));
        // Every scrollable stays within x -10 to 10 while three or four decorations remain, so
        // they wrap around rather than scroll away.
        Assert.InRange(scrollables.Count(s => s.name == "decoration"), 3, 4);
    }

    [Fact]
    public void ChaoticCatThrowsTheWarnedObjectUnlessCoolingDownAndIsHitByTheRest()
    {
        Level();
        Until(s => UnityEngine.Object.FindObjectsOfType<Destruible>().Any(d => d.transform.position.x < 8));
        // This press comes before any marker, and it is what leaves the later Kick_P2 without
        // effect: no "^" in the lane and no sound.
        Run("Slide_P2");
        Until(s => s.Contains("C!"));
        var screen = Run("Kick_P2");
        Assert.DoesNotContain("^", Lane(screen));
        Assert.DoesNotContain("sounds", screen);

        var chaotic = Find<GatitoCaotico>();
        // An unthrown object reaching the chaotic cat takes it from three lives to two, draws "x"
        // in the lane and turns it red for under 0.5 s.
        screen = Until(s => chaotic.Vidas == 2);
        Assert.Contains("x", Lane(screen));
        Assert.Equal(UnityEngine.Color.red, Color(chaotic));
        Run("wait 0.5");
        Assert.Equal(UnityEngine.Color.white, Color(chaotic));

        Until(s => s.Contains("C!"));
        screen = Run("Kick_P2");
        Assert.Contains("^", Lane(screen));
        Assert.Contains("sounds: throw", screen);
    }

    [Fact]
    public void RepairerScoresMatchingKeysAndLosesALifeOnAMiss()
    {
        Level();
        var screen = Catch("Kick_P2", "Kick");
        // The first catch scores 100. The second adds 200, twice as much, which matches combo x2.
        Assert.True(Shows(screen, "Score: Score : 000100") && Shows(screen, "Combo: x1"));
        screen = Catch("Slide_P2", "Slide");
        Assert.True(Shows(screen, "Score: Score : 000300") && Shows(screen, "Combo: x2"));

        Until(s => s.Contains("C!"));
        Run("Kick_P2");
        Until(s => s.Contains("R!"));
        // Throw does not match the Kick_P2 throw, so the repairer loses a life, the score stays
        // the same and the combo line is cleared.
        screen = Run("Throw");
        var repairer = Find<GatitoReparador>();
        screen = Until(s => repairer.Vidas == 2);
        Assert.True(Shows(screen, "Score: Score : 000300") && Shows(screen, "RepairerLives: ||"));
        Assert.DoesNotContain("Combo", screen);
        Assert.Equal(UnityEngine.Color.red, Color(repairer));

        // With a second object in reach behind it, the nearer one stays the target.
        Level();
        Until(s => s.Contains("R!"));
        var near = UnityEngine.Object.FindObjectsOfType<Destruible>().OrderBy(d => d.transform.position.x).First();
        // The clone is placed one unit further right, behind the nearest object, and rolls as
        // well; a single Slide still scores 100 from a fresh level.
        UnityEngine.Object.Instantiate(near, near.transform.position + Vector3.right, Quaternion.identity).Throw(Gatito.ThrowType.Roll);
        Run("wait 0.25");
        Run("Slide");
        Assert.True(Shows(Until(s => s.Contains("sounds: catch")), "Score: Score : 000100"));
    }

    [Fact]
    public void HudShowsLivesScoreAndWholeSeconds()
    {
        var screen = Level();
        Assert.True(Shows(screen, "RepairerLives: |||") && Shows(screen, "ChaoticLives: |||") && Shows(screen, "Score: Score : 000000"));
        Assert.DoesNotContain("Combo", screen);
        screen = Run("wait 4.5");
        // Time shows whole seconds, so 4.5 s appears as 0004.
        Assert.True(Shows(screen, "Time: Time : 0004") && Shows(screen, "ChaoticLives: ||"));
    }

    [Fact]
    public void GameOverFreezesTheRoundAndRetryReloadsIt()
    {
        Level();
        var screen = Until(s => s.Contains("ContinueText"));
        Assert.True(Shows(screen, "ContinueText: Change Role!") && Shows(screen, "GameOverText: Game Over") && Shows(screen, "RepairerLives: "));
        Assert.Equal(0, Time.timeScale);
        var frozen = Run("wait 1.1");
        // Sound lines are left out of the comparison because the game-over sound is added while
        // timeScale 0 freezes everything else.
        Assert.Equal(screen.Split('\n').Where(l => !l.StartsWith("sounds")), frozen.Split('\n').Where(l => !l.StartsWith("sounds")));
        Assert.Contains("sounds: game over", frozen);

        screen = Run("GameManager.RetryLevel");
        Assert.True(Shows(screen, "RepairerLives: |||") && !GameManager.Instance.IsSecondRound);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ContinueSwapsTheRolesThenShowsBothResults()
    {
        Level();
        var time1 = Until(s => s.Contains("ContinueText")).Split('\n').First(l => l.StartsWith("Time:"));
        // Continue switches to the second round and resets the clock to 0000.
        Assert.True(Shows(Run("LevelManager.Continue"), "Time: Time : 0000"));

        // Player one's buttons now throw and player two's repair.
        var screen = Catch("Kick", "Kick_P2");
        Assert.True(Shows(screen, "Score: Score : 000100"));
        screen = Until(s => s.Contains("ContinueText"));
        Assert.True(Shows(screen, "ContinueText: See Results!"));
        var time2 = screen.Split('\n').First(l => l.StartsWith("Time:"));

        screen = Run("LevelManager.Continue");
        Assert.StartsWith("[results]", screen);
        // The results screen shortens the label, for example "Time: Time : 0012" becomes
        // "Time:0012". Player one scored nothing in round one.
        Assert.True(Shows(screen, "TimeP1: " + time1.Replace("Time: Time : ", "Time:")) && Shows(screen, "ScoreP1: Score:000000"));
        Assert.True(Shows(screen, "TimeP2: " + time2.Replace("Time: Time : ", "Time:")) && Shows(screen, "ScoreP2: Score:000100"));
    }

    [Fact]
    public void ResultsClearAndMenuStartsAFreshGame()
    {
        Level();
        for (int round = 0; round < 2; round++)
        {
            Until(s => s.Contains("ContinueText"));
            Run("LevelManager.Continue");
        }
        var manager = GameManager.Instance;
        Run("ResultsScreen.ClearScores");
        Assert.All(manager.GetScores, Assert.Null);
        Assert.StartsWith("[menu]", Run("SceneChanger.ChangeLevel menu"));
        // Unity's == reports a destroyed object as null, so this shows the menu load replaced the
        // old manager.
        Assert.True(manager == null && GameManager.Instance != null);
    }

    [Fact]
    public void QuitToMenuClearsTheRounds()
    {
        Level();
        Until(s => s.Contains("ContinueText"));
        Run("LevelManager.Continue");
        Assert.True(GameManager.Instance.IsSecondRound);
        Assert.StartsWith("[menu]", Run("LevelManager.QuitToMenu"));
        Assert.False(GameManager.Instance.IsSecondRound);
        Assert.All(GameManager.Instance.GetScores, Assert.Null);
    }

    [Fact]
    public void UnreadableLinesAreRefused()
    {
        Program.Start("menu");
        Assert.Throws<FormatException>(() => Run("jump"));
        // A LevelManager call made from the menu scene is refused with InvalidOperationException,
        // while an unknown word gives FormatException.
        Assert.Throws<InvalidOperationException>(() => Run("LevelManager.Continue"));
    }
}
