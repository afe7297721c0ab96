using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests
{
    // The game is started here, in this process, as the host starts it: the only test that does.
    [Fact]
    public void settingsAndProgressGoRoundThePlayerPrefsAndResetToDefaults()
    {
        string prefs = HostRun.newPrefs();
        Environment.SetEnvironmentVariable("TOTO_PREFS", prefs);
        Skeleton.register();
        Application.LoadLevel(Skeleton.boot);
        EngineLoop.step(60);
        Assert.Empty(EngineLoop.errors);
        Assert.False(Master.stats.progressionStats.setScreen);
        Assert.Equal(1f, Master.stats.settingsStats.camAdj);

        Master.stats.settingsStats.aiDiff = 2;
        Master.stats.settingsStats.camAdj = 0.9f;
        Master.stats.progressionStats.levels[1].bestScore = 4321;
        Master.stats.progressionStats.unlockedGame = true;
        StatsCentral.save();
        EngineLoop.step(3);
        Assert.True(File.Exists(prefs));

        StatsCentral.reset();
        Assert.Equal(0, Master.stats.settingsStats.aiDiff);
        Assert.Equal(0, Master.stats.progressionStats.levels[1].bestScore);
        StatsCentral.load();
        EngineLoop.step(2);
        Assert.Equal(2, Master.stats.settingsStats.aiDiff);
        Assert.Equal(0.9f, Master.stats.settingsStats.camAdj);
        Assert.Equal(4321, Master.stats.progressionStats.levels[1].bestScore);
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
        File.Delete(prefs);
    }
}
