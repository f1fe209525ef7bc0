using UnityEngine;
using Xunit;

public class MainMenuTests : GameTest
{
    [Fact]
    public void FirstStartWritesTheGameDataAndTheHudShowsIt()
    {
        EngineHost.RegisterScene("MainMenuScene", () =>
        {
            GameObject root = Make("SceneRoot");
            Configration config = root.AddComponent<Configration>();
            HudHandler hud = root.AddComponent<HudHandler>();
            hud.config = config;
            hud.coinsTxt = Make("CoinsText", root).AddComponent<tk2dTextMesh>();
            hud.starsTxt = Make("StarsText", root).AddComponent<tk2dTextMesh>();
        });
        EngineHost.LoadScene("MainMenuScene");
        EngineHost.Frame();

        Configration c = GameObject.Find("SceneRoot").GetComponent<Configration>();
        Assert.Equal("1000", GameObject.Find("CoinsText").GetComponent<tk2dTextMesh>().text);
        Assert.Equal("0", GameObject.Find("StarsText").GetComponent<tk2dTextMesh>().text);
        Assert.Equal(10, c.GetThemeMaxIndex());
        Assert.Equal(0, c.GetCarLockedStatus(1));
        Assert.Equal(1, c.GetCarLockedStatus(2));
        Assert.Equal(100000, c.GetCarMoneyValue(2));
        Assert.Equal(120, c.GetCarTotalGameStars(2));
        Assert.Equal(10, c.GetCarMaxUpgradeIndex(1, Configration.UpgradeType.Engine));
        Assert.Equal(3600f, c.GetValue(1, Configration.UpgradeType.Engine, 0));
        Assert.Equal(0, c.GetThemeLockedStatus(1));
        Assert.Equal(1, c.GetThemeLockedStatus(2));
        Assert.Equal(25000, c.GetThemeMoneyValue(2));
        Assert.Equal(36, c.GetStageMaxIndex(10));
        Assert.Equal(0, c.GetStageLockedStatus(3, 1));
        Assert.Equal(1, c.GetStageLockedStatus(3, 2));
    }
}
