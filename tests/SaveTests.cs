/*
 * Starts the game in this process with a new prefs file, then checks that settings and progression
 * survive StatsCentral.save and load, that StatsCentral.reset restores defaults in memory, and
 * that Master.resetSave writes the defaults to the file. Frames are stepped after each save, load
 * or reset before the results are checked.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests
{
    [Fact]
    public void settingsAndProgressGoRoundThePlayerPrefsAndResetToDefaults()
    {
        Play.start(60);
        string prefs = Play.prefs;
        Assert.Empty(EngineLoop.errors);
        Assert.False(Master.stats.progressionStats.setScreen);
        Assert.Equal(1f, Master.stats.settingsStats.camAdj);

        Master.stats.settingsStats.aiDiff = 2;
        Master.stats.settingsStats.camAdj = 0.9f;
        Master.stats.progressionStats.levels[1].bestScore = 4321;
        Master.stats.progressionStats.unlockedGame = true;
        StatsCentral.save();
        EngineLoop.step(3);
        // The file is checked only after 3 frames have been stepped.
        Assert.True(File.Exists(prefs));

        StatsCentral.reset();
        Assert.Equal(0, Master.stats.settingsStats.aiDiff);
        Assert.Equal(0, Master.stats.progressionStats.levels[1].bestScore);
        StatsCentral.load();
        EngineLoop.step(2);
        Assert.Equal(2, Master.stats.settingsStats.aiDiff);
        Assert.Equal(0.9f, Master.stats.settingsStats.camAdj);
        Assert.Equal(4321, Master.stats.progressionStats.levels[1].bestScore);
        // systemName is checked at levels[1] along with bestScore, after the load.
        Assert.Equal("level_01_toto", Master.stats.progressionStats.levels[1].systemName);
        Assert.True(Master.stats.progressionStats.unlockedGame);

        Master.resetSave();
        EngineLoop.step(3);
        Assert.Equal(1f, Master.stats.settingsStats.camAdj);
        Assert.False(Master.stats.progressionStats.unlockedGame);
        string saved = File.ReadAllText(prefs);
        Assert.Contains("aiDiff\\u0022:0", saved);
        Assert.DoesNotContain("4321", saved);
        Assert.Empty(EngineLoop.errors);
        // Each run makes its own prefs file, so it is deleted here.
        File.Delete(prefs);
    }
}
