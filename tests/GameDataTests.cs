/*
 * Checks the game data that Configration holds after the first start: money, lock states, prices,
 * star totals, stage counts and terrain strings, as well as the HUD texts that show them. The
 * tests also check that upgrade values and costs grow step by step, that a later start keeps what
 * was unlocked and earned, and that money and upgrade indices stay within their bounds.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameDataTests : GameTest
{
    [Fact]
    public void FirstStartWritesTheGameDataAndTheHudShowsIt()
    {
        Configration c = Config;
        Assert.Equal("1000", Text("CoinsText"));
        Assert.Equal("0", Text("StarsText"));
        Assert.Equal(10, c.GetThemeMaxIndex());
        Assert.Equal(new[] { 0, 1, 1 }, new[] { c.GetCarLockedStatus(1), c.GetCarLockedStatus(2), c.GetCarLockedStatus(10) });
        Assert.Equal(new[] { 0, 100000, 900000 }, new[] { c.GetCarMoneyValue(1), c.GetCarMoneyValue(2), c.GetCarMoneyValue(10) });
        Assert.Equal(1580, c.GetCarTotalGameStars(10));
        Assert.Equal(new[] { 0, 1 }, new[] { c.GetThemeLockedStatus(1), c.GetThemeLockedStatus(2) });
        Assert.Equal(new[] { 25000, 120 }, new[] { c.GetThemeMoneyValue(2), c.GetThemeStarsRequired(2) });
        Assert.Equal(36, c.GetStageMaxIndex(10));
        Assert.Equal(new[] { 0, 1 }, new[] { c.GetStageLockedStatus(3, 1), c.GetStageLockedStatus(3, 2) });
        Assert.StartsWith("1,2,1,1,2", c.GetTerrainValue(1, 1));
    }

    [Fact]
    public void UpgradeTablesGrowStepByStepInValueAndCost()
    {
        Configration c = Config;
        Assert.Equal(10, c.GetCarMaxUpgradeIndex(1, Configration.UpgradeType.Engine));
        Assert.Equal(15, c.GetCarMaxUpgradeIndex(9, Configration.UpgradeType.DownForce));
        Assert.Equal(3600f, c.GetValue(1, Configration.UpgradeType.Engine, 0));
        Assert.Equal(3630f, c.GetValue(1, Configration.UpgradeType.Engine, 1), 2);
        // The engine value rises by 30 per step: 3600 at step 0, 3630 at step 1 and 3600 + 30 × 10
        // = 3900 at step 10.
        Assert.Equal(3900f, c.GetValue(1, Configration.UpgradeType.Engine, 10), 1);
        // Each step costs the last plus multiplier x base x step: 5000, then 5000 + 1.5 x 1000 x 1.
        Assert.Equal(new[] { 5000, 6500, 9500 }, new[] { 0, 1, 2 }.Select(i => c.GetUpgradeMoney(1, Configration.UpgradeType.Engine, i)));
    }

    [Fact]
    public void LaterStartsKeepWhatThePlayerUnlockedAndEarned()
    {
        Configration c = Config;
        c.SetThemeLockedStatus(2, 0);
        c.SetStageLockedStatus(1, 2, 0);
        c.SetCarLockedStatus(2, 0);
        c.SetMoneyInLot(77);
        // Turning canInitiate back on and reloading the menu runs the start-up again, which must
        // keep the values set above.
        SetStatic(typeof(Configration), "canInitiate", true);
        EngineHost.LoadScene("MainMenuScene");
        EngineHost.Frame();
        Assert.Equal(new[] { 0, 0, 0 }, new[] { Config.GetThemeLockedStatus(2), Config.GetStageLockedStatus(1, 2), Config.GetCarLockedStatus(2) });
        Assert.Equal("77", Text("CoinsText"));
    }

    [Fact]
    public void MoneyAndUpgradeLevelsHaveTheirBounds()
    {
        Configration c = Config;
        // Taking 1001 from 1000 fails with -1 and leaves the money at 1000. Taking exactly 1000 is
        // allowed and returns 0.
        Assert.Equal(-1, c.AddMoneyInLot(-1001));
        Assert.Equal(1000, c.GetMoneyInLot());
        Assert.Equal(0, c.AddMoneyInLot(-1000));
        c.SetCarUpgradeIndex(1, Configration.UpgradeType.Nitro, 99);
        // A level of 99 is stored as the car's maximum Nitro index, 10.
        Assert.Equal(10, c.GetCartUpgradeIndex(1, Configration.UpgradeType.Nitro));
        Assert.Equal(1, c.GetCurrCar());
        Assert.Equal(1, c.GetGameDifficultyLevel());
    }
}
