/*
 * Tests the game's rules on tiny levels built with Play.Level, each test opening its level through
 * the typed menu commands. Loaded opens level 1 of Revenge and waits one second. Guard and Steps
 * then read and move the first guard directly through the loadmap and guard singletons, step by
 * step, apart from the timed waits. The game state is static, so each Play is disposed at the end
 * of its test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on, each on a small level of its own.
/// </summary>
public class RuleTests
{
    // A level loaded at 1 s; its guards set off only at 3 s, so a test can step them itself.
    static Play Loaded(params string[] rows)
    {
        var p = new Play(null, Play.Level(rows));
        p.Do("click Play\nclick Revenge\nclick 1\nwait 1");
        return p;
    }

    static enemy Guard => loadmap.Instance.lsGuard[0];

    static void Steps(int count)
    {
        // Each pass asks bestMove again from the guard's current position, so the path turns as
        // the guard moves.
        for (int i = 0; i < count; i++) guard.Instance.guardMoveStep(0, guard.Instance.bestMove(0));
    }

    [Fact]
    public void EveryLevelOfEverySetHasTheFullGridAndOneRunner()
    {
        foreach (var maps in new[] { classic.maps, professional.maps, revenge.maps, fanBookMod.maps, championship.maps })
            foreach (var level in maps)
            {
                // A level is the whole grid read row by row, and it must hold exactly one '&', the
                // runner.
                Assert.Equal(Def.NO_OF_TILES_X * Def.NO_OF_TILES_Y, level.Length);
                Assert.Single(level, c => c == '&');
            }
    }

    [Fact]
    public void OnlyTheLastFiveGuardsInReadingOrderLoad()
    {
        using var p = Loaded("0000000", "", "&");
        // The top row holds seven guards and only x = 2 to 6 remain; the Rows check shows the two
        // dropped guards drawn as blanks.
        Assert.Equal(new[] { 2, 3, 4, 5, 6 }, loadmap.Instance.lsGuard.Select(g => g.pos.x));
        Assert.Equal("  00000", p.Rows[0].Substring(0, 7));
    }

    [Fact]
    public void GuardsLaterInReadingOrderThanTheRunnerSetOffWhenTheIntroHides()
    {
        using var p = Loaded("", "", "&   0");
        // Loaded has already waited 1 s, so 1.98 s more stops just short of the 3 s start and 0.04
        // s more passes it.
        p.Do("wait 1.98");
        Assert.False(Guard.isInit);
        p.Do("wait 0.04");
        Assert.True(Guard.isInit && Guard.isMove);
    }

    [Fact]
    public void GuardChasesAlongTheRowAndStopsAtAWall()
    {
        using (var p = Loaded("", "", "0   &"))
        {
            Assert.Equal(Def.KEY_RIGHT, guard.Instance.bestMove(0));
            Steps(10);
            Assert.Equal((1, 0), (Guard.pos.x, Guard.pos.xOffset));
            // The cell the guard left and the cell it now holds are marked differently in row 2 of
            // the grid.
            Assert.Equal((Def.CMD_KOSDK, Def.CMD_GUARD), (loadmap.Instance.Grid[0, 2]._act, loadmap.Instance.Grid[1, 2]._act));
        }
        using (var p = Loaded("", "", "0#  &"))
        {
            // A brick next to the guard leaves bestMove with no move, and even a forced step right
            // leaves the guard where it was.
            Assert.Equal(Def.STAND_STILL, guard.Instance.bestMove(0));
            guard.Instance.guardMoveStep(0, Def.KEY_RIGHT);
            Assert.Equal((0, 0), (Guard.pos.x, Guard.pos.xOffset));
        }
    }

    [Fact]
    public void GuardTakesTheLadderUpAndDownTowardTheRunner()
    {
        // The guard is on row 3 and the runner on row 1, and the ladder at column 4 is the only
        // way up through the solid row between them.
        using var p = Loaded("", "      &", "@@@@H@@", "0   H");
        Assert.Equal(Def.KEY_RIGHT, guard.Instance.bestMove(0));
        Steps(40);
        Assert.Equal(Def.KEY_UP, guard.Instance.bestMove(0));
        Steps(17);
        Assert.Equal((4, 1), (Guard.pos.x, Guard.pos.y));
        Assert.Equal(Def.KEY_RIGHT, guard.Instance.bestMove(0));
        // Moving the runner below the guard's row turns the choice at the ladder from up to down.
        p.scene.runner.pos = new pos { x = 0, y = 3 };
        Assert.Equal(Def.KEY_DOWN, guard.Instance.bestMove(0));
        Steps(17);
        Assert.Equal((4, 3), (Guard.pos.x, Guard.pos.y));
    }

    [Fact]
    public void GuardFallsWhereNothingHoldsItWhateverTheAction()
    {
        using var p = Loaded("", "0", "", "      &");
        guard.Instance.guardMoveStep(0, Def.KEY_RIGHT);
        // No floor lies under the guard, so a step right becomes a fall: x stays 0 and yOffset
        // moves by 4.
        Assert.Equal((0, 0, 4, Def.KEY_FALLING), (Guard.pos.x, Guard.pos.xOffset, Guard.pos.yOffset, Guard.action));
        Steps(21);
        // Play.Level fills every row below the given ones with solid '@', so the fall ends on row
        // 3.
        Assert.Equal((0, 3, 0), (Guard.pos.x, Guard.pos.y, Guard.pos.yOffset));
    }

    [Fact]
    public void GuardInAHoleDropsItsGoldThenClimbsOutSidewaysLeavingIt()
    {
        using var p = Loaded("", "", " 0      &", "###");
        Guard.hasGold = 1;
        // Destroying the brick at (1, 3) opens the hole that the guard walks into.
        loadmap.Instance.Grid[1, 3].GetComponent<brick>().changeState(brick.STATE_DESTROY);
        Steps(11);
        Assert.Equal((1, 3, Def.GUARD_ST_IN_HOLE, true), (Guard.pos.x, Guard.pos.y, Guard.action, Guard.isHole));
        // Once in the hole, the guard's gold sits in the cell above it, row 2, and the guard has
        // none left.
        Assert.Equal((Def.CMD_VANG, 0), (loadmap.Instance.Grid[1, 2]._base, Guard.hasGold));
        p.Do("wait 2.9");
        Assert.Equal((1, 3), (Guard.pos.x, Guard.pos.y));
        p.Do("wait 1.5");
        Assert.Equal(2, Guard.pos.y);
        Assert.True(Guard.pos.x >= 2);
        // The gold stays drawn at column 1 after the guard leaves sideways.
        Assert.Equal('$', p.Rows[2][1]);
    }

    [Fact]
    public void GuardsTouchKillsTheRunner()
    {
        using var p = Loaded("", "", "0 &");
        Steps(12);
        Assert.False(p.scene.runner.isDie);
        // The thirteenth step is the first that brings the guard onto the runner's cell two
        // columns away.
        Steps(1);
        Assert.True(p.scene.runner.isDie);
        Assert.Equal(2, p.scene.runner.Health);
    }

    [Fact]
    public void DigNeedsAnEmptySideCellOverABrick()
    {
        using var p = new Play(null, Play.Level("", "", "  $& ", "####@"));
        p.Do("click Play\nclick Revenge\nclick 1\nwait 3\nkey Z 1\nkey X 1");
        // One side cell holds gold and the other stands over solid '@', so neither dig changes the
        // brick row.
        Assert.Equal("####@", p.Rows[3].Substring(0, 5));
    }

    [Fact]
    public void WinningNeedsAllTheGold()
    {
        using var p = new Play(null, Play.Level("&  $"));
        // The short walk has not yet reached the gold at column 3, so no result screen shows; the
        // longer walk reaches it.
        Assert.DoesNotContain("-- Result --", p.Do("click Play\nclick Revenge\nclick 1\nwait 3\nkey Right 10\nshow"));
        Assert.Contains("-- Result --", p.Do("key Right 20\nshow"));
    }

    [Fact]
    public void IntroKeepsTheBestScore()
    {
        using var p = new Play(null, Play.Level("&"));
        PlayerPrefs.SetInt("score_0", 300);
        Assert.Contains("Score: 00000300\nHiScore: 00000300", p.Do("click Play\nclick Revenge\nclick 1\nshow"));
        PlayerPrefs.SetInt("score_0", 100);
        // The lower score is shown as it is set, but the best score stays 300.
        Assert.Contains("Score: 00000100\nHiScore: 00000300", p.Do("wait 3\nclick Pause\nwait 0.2\nclick Back\nclick Revenge\nclick 1\nshow"));
    }

    [Fact]
    public void OnlyTheFirstLockedLevelOffersTheVideo()
    {
        using var p = new Play(null, Play.Level("&"), Play.Level("&"), Play.Level("&"));
        PlayerPrefs.SetInt("showvideoREVENGE", 6);
        // With this pref, choosing level 3 shows no offer and choosing level 2 does.
        Assert.DoesNotContain("VideoOffer", p.Do("click Play\nclick Revenge\nclick 3\nshow"));
        Assert.Contains("-- VideoOffer --", p.Do("click 2\nshow"));
    }

    [Fact]
    public void WrongCommandsAndMissingButtonsSayNoAndTheGameGoesOn()
    {
        using var p = new Play();
        // Each bad line prints one line of its own, and the menu still answers afterwards.
        Assert.Equal(3, p.Do("jump\nkey Space 3\nclick Nothing").Split('\n', System.StringSplitOptions.RemoveEmptyEntries).Length);
        Assert.Contains("[Classic]", p.Do("click Play\nshow"));
    }
}
