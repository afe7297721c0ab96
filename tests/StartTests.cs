/*
 * Runs the game as a separate process through HostRun for a number of frames, with scripted input
 * and a prefs file, and checks from its output the frame at which pages were shown. shownAt gives
 * -1 for a page that was never shown, and a new prefs file is a first run.
 */
using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void theFirstRunAsksForTheScreenFit()
    {
        HostRun r = HostRun.run(120, "", HostRun.newPrefs());
        Assert.True(r.exitCode == 0, r.output);
        Assert.True(r.shownAt("MainInterfaceParallax", "sc_AdjustScreen") > 0, r.output);
        Assert.Equal(-1, r.shownAt("sc_splash"));
    }

    [Fact]
    public void confirmingTheScreenFitShowsTheTitleAndIsKept()
    {
        string prefs = HostRun.newPrefs();
        // A press while the input is still blocked does nothing; the stick then widens the picture a step.
        HostRun r = HostRun.run(260, "20 1 O\n60 1 LX 1\n100 1 O\n", prefs);
        Assert.True(r.exitCode == 0, r.output);
        int fit = r.shownAt("sc_AdjustScreen");
        int title = r.shownAt("sc_splash", "pop_introToto");
        Assert.True(fit > 20 && title >= 100, r.output);
        Assert.True(r.shownAt("pressStartSplash", "pressToSettings") > title, r.output);
        string saved = File.ReadAllText(prefs);
        Assert.Contains("setScreen\\u0022:true", saved);
        // The default camAdj is 1, so one step gives 1.005.
        Assert.Contains("camAdj\\u0022:1.005", saved);

        // The second run reuses the saved file, so the fit page must not appear again.
        HostRun again = HostRun.run(100, "", prefs);
        Assert.True(again.exitCode == 0, again.output);
        Assert.Equal(-1, again.shownAt("sc_AdjustScreen"));
        Assert.True(again.shownAt("sc_splash", "pop_introToto") > 0, again.output);
        File.Delete(prefs);
    }
}
