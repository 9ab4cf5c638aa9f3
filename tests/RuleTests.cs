/*
 * Checks two counting rules below the game's jobs: how many kills end a level, including levels
 * past the designed list, and how often restarts show an interstitial ad.
 */
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The rules the jobs rest on.</summary>
public class RuleTests
{
    [Fact]
    public void LevelEndsAtItsTargetCountAndBeyondTheLevelsAtThePoolCount()
    {
        Start();
        var levels = Game._levelManager;
        // Level 0 ends on its second kill. Past the last designed level, the total comes from the
        // target pool, and here the third kill ends it and resets the count to 0.
        Assert.False(levels.OnKillTarget());
        Assert.True(levels.OnKillTarget());
        Assert.Equal(1, levels.KilledTargets);
        levels.CurrentLevel = levels.Levels.Length;
        levels.ResetCurrentLevel();
        Assert.Equal(Game._targetPool.MaxTargetAfterLevels, levels.GetCurrentTotalTargets());
        Assert.False(levels.OnKillTarget());
        Assert.False(levels.OnKillTarget());
        Assert.True(levels.OnKillTarget());
        Assert.Equal(0, levels.KilledTargets);
    }

    [Fact]
    public void EveryThirdRestartInARowShowsAnInterstitial()
    {
        Start();
        PressPlay();
        for (int restart = 1; restart <= 4; restart++)
        {
            ThrowAt("DeathZone");
            EngineHost.Run(2);
            Press("Skip");
            Press("Restart");
            EngineHost.Frame();
            // The log is cleared after each pass, so the count is per restart. Only the third
            // restart shows an ad, and DeathInARow runs 1, 2, 0, 1.
            Assert.Equal(restart == 3 ? 1 : 0, System.Text.RegularExpressions.Regex.Count(Log.ToString(), "Ad shown: interstitial"));
            Assert.Equal(restart % 3, Game.UiManager.DeathInARow);
            Log.GetStringBuilder().Clear();
        }
    }
}
