/*
 * These tests check the game end to end through the Play host. Each test builds a Play, optionally
 * with a PlayerPrefs file path and level strings, and drives it with newline-separated commands
 * such as click, key, stick, wait and show. The assertions read the text that Do returns, the
 * Screen and Rows views, the scene's objects, and static state such as PlayerPrefs, Time.timeScale
 * and AudioListener.volume. Each Play is disposed by its using declaration when its test ends. The
 * position asserts show that a held key or stick moves the runner one tile in about 10 frames of
 * 0.02 s.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of shared/JOBS.md, driven through the host's commands as a user drives it.
/// </summary>
public class JobTests
{
    /// <summary>
    /// This opens Revenge level 1 and waits out its intro, which the timing test shows closes
    /// exactly 3 s after the level button is clicked.
    /// </summary>
    const string Start = "click Play\nclick Revenge\nclick 1\nwait 3";
    // Take the gold, climb the hidden ladder that appears, win on the top row.
    static readonly string Winnable = Play.Level("S", "S&$");
    /// <summary>
    /// With Winnable the runner starts at (1,1): 10 frames right take the gold at column 2, 20
    /// frames left reach column 0, and 11 frames up reach row 0.
    /// </summary>
    const string Win = "key Right 10\nkey Left 20\nkey Up 11";

    [Fact]
    public void StartOpensHome()
    {
        using var p = new Play();
        Assert.Equal("== Home ==\n[Play] [More] [Rate] [Sound:sound_on]\n", p.Screen);
    }

    [Fact]
    public void SoundFlipsOnHomeLevelListAndPause()
    {
        // Passing null for the file keeps the prefs in memory only.
        using var p = new Play(null, Play.Level("&"));
        Assert.Contains("[Sound:sound_off]", p.Do("click Sound\nshow"));
        // The off state is stored as sound = 1 and takes effect by setting AudioListener.volume to
        // 0.
        Assert.Equal(1, PlayerPrefs.GetInt("sound"));
        Assert.Equal(0, AudioListener.volume);
        Assert.Contains("[Sound:sound_on]", p.Do("click Play\nclick Sound\nshow"));
        Assert.Equal(1, AudioListener.volume);
        // The pause panel needs 0.2 s after Pause before its buttons exist, which is why the test
        // waits before clicking Sound there.
        Assert.Contains("[Sound:sound_off]", p.Do("click Revenge\nclick 1\nwait 3\nclick Pause\nwait 0.2\nclick Sound\nshow"));
        Assert.Equal(0, AudioListener.volume);
    }

    [Fact]
    public void MoreAndRateOpenTheConfiguredAddresses()
    {
        using var p = new Play();
        // In this host, Application.OpenURL prints one line per call, and Do returns those lines.
        Assert.Equal("open https://more.example/\nopen https://rate.example/\n", p.Do("click More\nclick Rate"));
    }

    [Fact]
    public void StageSelectOpensEachSetAndBackReturns()
    {
        using var p = new Play();
        Assert.Contains("[Classic] [Professional] [Revenge] [FanBookMod] [Championship]", p.Do("click Play\nshow"));
        var sets = new[] { ("Classic", classic.maps), ("Professional", professional.maps), ("Revenge", revenge.maps), ("FanBookMod", fanBookMod.maps), ("Championship", championship.maps) };
        foreach (var (button, maps) in sets)
        {
            var screen = p.Do("click " + button + "\nshow");
            // Each set shows exactly as many active level buttons as its maps array holds, and
            // only level 1 starts unlocked.
            Assert.Equal(maps.Length, p.scene.levelManager.lsButton.Count(b => b.gameObject.activeSelf));
            Assert.Contains("[1:unlocked] [2:locked]", screen);
            Assert.Contains("[Classic]", p.Do("click Back\nshow"));
        }
        Assert.Equal("== Home ==\n[Play] [More] [Rate] [Sound:sound_on]\n", p.Do("click Back\nshow"));
    }

    [Fact]
    public void LevelListPagesOpenOnTheHighestUnlockedLevel()
    {
        using var p = new Play(null, Enumerable.Repeat(Play.Level("&"), 40).ToArray());
        // The stored value counts cleared levels, so 20 unlocks levels up to 21. With forty levels
        // and pages of 15, the list opens on page 16-30, Next shows 31-40 with no further Next,
        // and two Prev clicks reach 1-15.
        PlayerPrefs.SetInt("maxlevelREVENGE", 20);
        var screen = p.Do("click Play\nclick Revenge\nshow");
        Assert.Contains("[16:unlocked]", screen);
        Assert.Contains("[21:unlocked] [22:locked]", screen);
        Assert.DoesNotContain("[15:", screen);
        Assert.Contains("[Next] [Prev]", screen);
        screen = p.Do("click Next\nshow");
        Assert.Contains("[31:locked]", screen);
        Assert.Contains("[40:locked]", screen);
        Assert.DoesNotContain("[Next]", screen);
        screen = p.Do("click Prev\nclick Prev\nshow");
        Assert.Contains("[1:unlocked]", screen);
        Assert.DoesNotContain("[Prev]", screen);
    }

    [Fact]
    public void UnlockedLevelStartsWithTheIntroAndLockedDoesNothing()
    {
        using var p = new Play();
        // Clicking the locked level 2 prints nothing and leaves the level list on screen.
        Assert.Equal("", p.Do("click Play\nclick Revenge\nclick 2"));
        Assert.Contains("== Level ==", p.Screen);
        var screen = p.Do("click 1\nshow");
        Assert.Contains("-- Intro --\nTitle: REVENGE\nStage: 1\nLives: 3\nScore: 00000000\nHiScore: 00000000\n", screen);
        // The intro shows alone for 1 s.
        Assert.DoesNotContain("|", p.Do("wait 0.98\nshow"));
        // The sum is 16 only if the wait printed nothing and Rows holds the 16 map rows that
        // appear on that frame.
        Assert.Equal(16, p.Do("wait 0.02").Length + p.Rows.Length);
        // The intro overlay is still up at 2.96 s and gone by 3.00 s.
        Assert.Contains("-- Intro --", p.Do("wait 1.96\nshow"));
        Assert.DoesNotContain("-- Intro --", p.Do("wait 0.04\nshow"));
    }

    [Fact]
    public void MapLoadsTilesGuardsAndRunnerCentred()
    {
        using var p = new Play(null, Play.Level("  S", "  S  0    $", "&#@H-X"));
        p.Do("click Play\nclick Revenge\nclick 1\nwait 1");
        // The S cells show blank until they are revealed, the X given in the third row shows as
        // '#', and every cell past the given text is blank.
        Assert.Equal(new[] { "                            ", "     0    $                 ", "&#@H-#                      " }, p.Rows.Take(3));
        // Row 15 is all '@' even though only three rows were given.
        Assert.Equal(new string('@', 28), p.Rows[15]);
        Assert.Single(p.scene.map.lsGuard);
        // The expected z is the camera's own value, so only x and y are actually checked.
        Assert.Equal(new Vector3(5.4f, -3.3f, Camera.main.transform.position.z), Camera.main.transform.position);
    }

    [Fact]
    public void RunnerRunsClimbsHangsFallsTakesGoldAndRevealsLadders()
    {
        using var p = new Play(null, Play.Level("  S", "  S", "  S  H------", "& S$ H       $"));
        // The runner starts at (0,3). The 11 frames of stick move it one tile, and the 40 frames
        // of Right move it four more, over the gold at column 3.
        p.Do(Start + "\nstick 1 0 11");
        Assert.Equal((1, 3), (p.scene.runner.pos.x, p.scene.runner.pos.y));
        p.Do("key Right 40");
        Assert.Equal((5, 3), (p.scene.runner.pos.x, p.scene.runner.pos.y));
        Assert.Equal(' ', p.Rows[3][3]);
        p.Do("key Up 11\nkey Right 10");
        // After climbing the ladder and going 10 frames right, the runner hangs on the bar at
        // (6,2), where the grid's _base is 4.
        Assert.Equal((6, 2, 4), (p.scene.runner.pos.x, p.scene.runner.pos.y, loadmap.Instance.Grid[6, 2]._base));
        p.Do("key Right 60\nwait 1");
        // The runner drops off the end of the bar to (12,3). The S column still shows blank until
        // the last gold at column 13 is taken, and then it fills with H in rows 0-3.
        Assert.Equal((12, 3), (p.scene.runner.pos.x, p.scene.runner.pos.y));
        Assert.Equal(' ', p.Rows[0][2]);
        p.Do("key Right 10");
        Assert.Equal("HHHH", string.Concat(p.Rows.Take(4).Select(r => r[2])));
        Assert.True(def.goldComplete);
    }

    [Fact]
    public void DigOpensBricksThatRefillAndKill()
    {
        using var p = new Play(null, Play.Level("", "", "   &", new string('#', 28)));
        // The runner stands at column 3 on row 2 over a brick floor: DigRight opens column 4 and Z
        // opens column 2.
        p.Do(Start + "\nclick DigRight\nwait 2\nkey Z 1");
        Assert.Equal(new[] { ' ', ' ' }, new[] { p.Rows[3][2], p.Rows[3][4] });
        // Walking left drops the runner into the hole at (2,3). By 4.7 s the brick at column 4 has
        // refilled, and one second later the hole refilling over the runner has cost a life.
        p.Do("key Left 20\nwait 4.7");
        Assert.Equal('#', p.Rows[3][4]);
        Assert.Equal((2, 3, 3), (p.scene.runner.pos.x, p.scene.runner.pos.y, p.scene.runner.Health));
        Assert.Contains("Lives: 2", p.Do("wait 1\nshow"));
    }

    [Fact]
    public void GuardsChaseFallInHolesDropGoldDieAndComeBack()
    {
        using var p = new Play(null, Play.Level("", "", "0    $    &", new string('#', 28)));
        // The guard starts at column 0, the gold at 5 and the runner at 10; Z digs (9,3). After
        // 2.5 s the guard has picked up the gold.
        p.Do(Start + "\nkey Z 1\nwait 2.5");
        Assert.Equal(' ', p.Rows[2][5]);
        p.Do("wait 2.5");
        var guard = p.scene.map.lsGuard[0];
        // By 5 s the guard is caught in the hole, and the gold it carried is dropped just above it
        // at (9,2), beside the runner.
        Assert.Equal((9, 3, Def.GUARD_ST_IN_HOLE), (guard.pos.x, guard.pos.y, guard.action));
        Assert.Equal("$&", p.Rows[2].Substring(9, 2));
        p.Do("wait 1.1");
        // The hole refills over the guard, which is deactivated and counted in guard_die. A second
        // later it is active again at row 3 or above, and within 8 s it catches the runner.
        Assert.False(guard.gameObject.activeSelf);
        Assert.Equal(1, def.guard_die);
        p.Do("wait 1");
        Assert.True(guard.gameObject.activeSelf && guard.pos.y <= 3);
        p.Do("wait 8");
        Assert.Equal(2, p.scene.runner.Health);
    }

    [Fact]
    public void DeathShowsTheIntroAndGameOverOffersHomeAndLevel()
    {
        using var p = new Play(null, Play.Level("", "", "0 &"));
        // The guard two cells away kills the runner within a second: lives drop to 2 and the intro
        // replaces the map rows.
        var screen = p.Do(Start + "\nwait 1\nshow");
        Assert.Contains("Lives: 2", screen);
        Assert.DoesNotContain("|", screen);
        // The sum equals '&' only when the wait prints nothing and the runner is back at (2,2).
        Assert.Equal('&', p.Do("wait 1").Length + p.Rows[2][2]);
        // Two more deaths within 8 s end the game, and Level then returns to the level list.
        screen = p.Do("wait 8\nshow");
        Assert.Contains("-- Intro --\nTitle: REVENGE\nMessage: Game over\n[Home] [Level]", screen);
        Assert.Contains("[1:unlocked]", p.Do("click Level\nshow"));
    }

    [Fact]
    public void WinShowsTheResultUnlocksAndNextLoadsTheNextLevel()
    {
        using var p = new Play(null, Winnable, Winnable);
        var screen = p.Do(Start + "\n" + Win + "\nshow");
        // One gold scores 100, and the total is saved under score_0 at once.
        Assert.Contains("-- Result --\nGold: 100\nEnemies: 0\nItems: 0\nTotal: 100\n", screen);
        Assert.Equal(100, PlayerPrefs.GetInt("score_0"));
        screen = p.Do("wait 7\nshow");
        Assert.Equal(1, PlayerPrefs.GetInt("maxlevelREVENGE"));
        // Clearing a level adds a life, so stage 2 opens with 4.
        Assert.Contains("Stage: 2\nLives: 4", screen);
        Assert.Contains("[Next]", screen);
        Assert.DoesNotContain("|", screen);
        // Next starts level 2 straight away, with no intro 3 s later and the runner at (1,1).
        Assert.DoesNotContain("-- Intro --", p.Do("click Next\nwait 3\nshow"));
        Assert.Equal('&', p.Rows[1][1]);
        // Clearing the last of the two levels returns to the level list with both levels unlocked.
        Assert.Contains("== Level ==\n[1:unlocked] [2:unlocked]", p.Do(Win + "\nwait 7\nshow"));
        // The hi score carries over into a new start of level 1.
        Assert.Contains("Score: 00000100\nHiScore: 00000100", p.Do("click Revenge\nclick 1\nshow"));
    }

    [Fact]
    public void PauseFreezesTimeAndWorksAgainAfterResume()
    {
        using var p = new Play(null, Play.Level("", "", "&"));
        // Back while the first intro shows, before any map has loaded
        Assert.Contains("[Classic]", p.Do("click Play\nclick Revenge\nclick 1\nclick Pause\nwait 0.2\nclick Back\nshow"));
        // Leaving through the pause panel restores timeScale 1, even when the map never loaded.
        Assert.Equal(1, Time.timeScale);
        p.Do("click Revenge\nclick 1\nwait 3\nclick Pause");
        Assert.DoesNotContain("Pause", p.Screen);
        Assert.Contains("-- PausePanel --\n[Sound:sound_on] [Back] [Resume]", p.Do("wait 0.2\nshow"));
        Assert.Equal(0, Time.timeScale);
        // With timeScale 0, ten frames of Right move nothing. After Resume the same input moves
        // one tile, and a second Pause opens the panel again.
        p.Do("key Right 10");
        Assert.Equal(0, p.scene.runner.pos.x);
        p.Do("click Resume\nkey Right 10\nclick Pause\nwait 0.2");
        Assert.Equal(1, p.scene.runner.pos.x);
        Assert.Contains("-- PausePanel --", p.Screen);
        Assert.Contains("[Classic]", p.Do("click Back\nshow"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void RewardVideoUnlocksTheFirstLockedLevel()
    {
        using var p = new Play(null, Play.Level("&"), Play.Level("&"));
        p.Do("click Play");
        // Six entries into level 1, each left through the pause panel, put the video marker on
        // level 2.
        for (int i = 0; i < 6; i++) p.Do("click Revenge\nclick 1\nwait 3\nclick Pause\nwait 0.2\nclick Back");
        Assert.Contains("VideoMarker on 2", p.Do("click Revenge\nshow"));
        Assert.Contains("-- VideoOffer --", p.Do("click 2\nshow"));
        // No leaves level 2 locked. Yes unlocks it at once because the ad stub runs the reward
        // callback immediately.
        Assert.Contains("[2:locked]", p.Do("click No\nshow"));
        var screen = p.Do("click 2\nclick Yes\nshow");
        Assert.Contains("[2:unlocked]", screen);
        Assert.DoesNotContain("VideoMarker", screen);
        Assert.DoesNotContain("VideoOffer", screen);
    }

    [Fact]
    public void ProgressSurvivesARestart()
    {
        // Both Play instances share one temp prefs file, so the second can only show sound off,
        // the unlock and the hi score if they were read back from disk.
        string file = Path.GetTempFileName();
        using (var p = new Play(file, Winnable, Winnable))
            p.Do("click Sound\n" + Start + "\n" + Win + "\nwait 7");
        using (var p = new Play(file, Winnable, Winnable))
        {
            Assert.Contains("[Sound:sound_off]", p.Screen);
            Assert.Contains("[1:unlocked] [2:unlocked]", p.Do("click Play\nclick Revenge\nshow"));
            Assert.Contains("HiScore: 00000100", p.Do("click 1\nshow"));
        }
        File.Delete(file);
    }
}
