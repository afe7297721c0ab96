/*
 * Drives the unlock flow of the unpaid game through a store that the test controls: a locked level
 * brings up the buy page, a cancelled purchase changes nothing, and a paid one unlocks, thanks and
 * saves. Later starts reuse the saved prefs file and show that the unlock at start follows the
 * store's receipts, not the saved flag. Listeners are registered before the steps that raise their
 * events, and each stage ends with no logged error.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class BuyTests
{
    /// <summary>
    /// Holds the button down for exactly one frame, then releases it and runs 10 more frames before
    /// the caller checks anything.
    /// </summary>
    static void press(string button)
    {
        Input.SetButton("P1 " + button, true);
        EngineLoop.step(1);
        Input.SetButton("P1 " + button, false);
        EngineLoop.step(10);
    }

    /// <summary>
    /// Shows the mode select and runs two frames before looking for its "lock" child; the asserts
    /// read a null result as an unlocked game.
    /// </summary>
    static Transform theLock()
    {
        Page modes = UI.getPage("sc_modeSelect");
        modes.show(false, false);
        EngineLoop.step(2);
        return modes.transform.FindChild("lock");
    }

    [Fact]
    public void theGameStaysLockedUntilTheStoreKnowsItIsBought()
    {
        // unpaid: a locked level asks to buy and does not load; the store cancels the purchase
        Play.start(200);
        // Kept aside because Play.start is called again later, and the file saved here is copied
        // over the prefs of those later starts.
        string saved = Play.prefs;
        bool cancelled = false;
        Master.caller.Listen("purchaseCancelled", () => cancelled = true);
        Assert.False(Master.stats.progressionStats.unlockedGame);
        string scene = Application.loadedLevelName;
        Caroussel2.currentlySelectedLevel = FPI.levels[3];
        FPI.instance.BeginGameFromMainScreen(null);
        EngineLoop.step(60);
        Assert.True(UI.getPage("buyLevel").shown);
        Assert.Equal(scene, Application.loadedLevelName);
        press("O");
        Assert.True(cancelled);
        Assert.False(Master.stats.progressionStats.unlockedGame);
        press("A");
        Assert.False(UI.getPage("buyLevel").shown);

        // a purchase the test pays for unlocks, thanks and is saved
        OuyaSDK.payNextPurchase();
        FPI.instance.BeginGameFromMainScreen(null);
        EngineLoop.step(20);
        press("O");
        Assert.True(Master.stats.progressionStats.unlockedGame);
        Assert.True(UI.getPage("sc_thanksForBuying").shown);
        Assert.False(UI.getPage("buyLevel").shown);
        EngineLoop.step(3);
        Assert.Contains("unlockedGame\\u0022:true", File.ReadAllText(saved));
        Assert.True(theLock() == null);
        Assert.Empty(EngineLoop.errors);

        // the next start: the saved unlock has no receipt in this store and is revoked
        Play.start(0);
        File.Copy(saved, Play.prefs, true);
        EngineLoop.step(200);
        Assert.False(Master.stats.progressionStats.unlockedGame);
        Assert.Contains("unlockedGame\\u0022:false", File.ReadAllText(Play.prefs));
        Assert.True(theLock() != null);
        Assert.Empty(EngineLoop.errors);

        // a receipt that the test gives the store unlocks at the start
        Play.start(0);
        OuyaSDK.Receipt receipt = new OuyaSDK.Receipt();
        receipt.identifier = "toto_fullgame_001";
        OuyaSDK.ownedReceipts.Add(receipt);
        EngineLoop.step(10);
        bool already = false;
        Master.caller.Listen("alreadyBought", () => already = true);
        EngineLoop.step(190);
        Assert.True(already);
        Assert.True(Master.stats.progressionStats.unlockedGame);
        Assert.True(theLock() == null);
        Assert.Empty(EngineLoop.errors);
        File.Delete(saved);
        File.Delete(Play.prefs);
    }
}
