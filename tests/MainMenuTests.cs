/*
 * Xunit tests of the main menu scene, each starting from the fresh state the base class builds.
 * Tests click through panels with host commands, change saved values through Configration between
 * clicks, and check which objects are shown, their texts and the stored values. They cover panel
 * navigation, the order of checks when choosing or buying themes, stages and cars, upgrades,
 * settings, coin packs, the message popup, touch and swipe handling, and the interstitial shown on
 * main menu visits.
 */
using System.Linq;
using GoogleMobileAds.iOS;
using UnityEngine;
using Xunit;

public class MainMenuTests : GameTest
{
    /// <summary>
    /// Approves every purchase at once; the coin pack test swaps it in after the default store has
    /// turned one down.
    /// </summary>
    class PaidStore : Stores.Store
    {
        public override void Purchase(string productId, System.Action<bool> onResult) { onResult(true); }
    }

    static string Heading() { return Text("Heading"); }

    [Fact]
    public void PanelsFadeInAndBackOrEscapeStepBack()
    {
        // A half-transparent text is added under the hint panel first. This shows that fading in
        // brings the panel sprite to full alpha but leaves the text at its own alpha.
        Make("Note", Find("HintPanel")).AddComponent<tk2dTextMesh>().color = new Color(1, 1, 1, 0.5f);
        Run("click Hint", "wait 1");
        Assert.True(Shown("HintPanel") && Shown("Back"));
        Assert.False(Shown("MainMenuPanel"));
        Assert.NotNull(Find("HintPanel").GetComponent<AlphaModel>());
        Assert.Equal(1, Find("HintPanel").GetComponent<tk2dSprite>().color.a);
        Assert.Equal(0.5f, Find("HintPanel/Note").GetComponent<tk2dTextMesh>().color.a);
        Run("click Back");
        Assert.True(Shown("MainMenuPanel"));
        Assert.False(Shown("HintPanel") || Shown("Back"));
        // Escape on the stage panel goes back to the theme panel, and a second Escape reaches the
        // main menu without asking to quit; only the Quit button sets QuitRequested.
        Run("click SelectTheme", "click Theme_1", "key Escape");
        Assert.True(Shown("ThemePanel") && Shown("Back"));
        Run("key Escape");
        Assert.True(Shown("MainMenuPanel"));
        Assert.False(EngineHost.QuitRequested);
        Run("click Quit");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void ThemeListShowsStarsNeededAndPricesOfLockedThemes()
    {
        Run("click SelectTheme");
        Assert.Equal("get 120 stars", Text("Theme_2/StarsAlert"));
        Assert.Equal("25000", Text("Theme_2/CoinsRequiredParent/CoinsRequiredText"));
        // Theme 1 starts unlocked, so neither its stars alert nor its price is active.
        Assert.False(Find("Theme_1").transform.FindChild("StarsAlert").gameObject.activeSelf);
        Assert.False(Find("Theme_1").transform.FindChild("CoinsRequiredParent").gameObject.activeSelf);
    }

    [Fact]
    public void ChoosingAThemeChecksStarsThenLockThenCoins()
    {
        // The checks come in a fixed order. With too few stars the stars heading shows; with 120
        // stars the lock message shows; with 25000 coins the purchase confirmation shows. Theme 1
        // needs none of these and opens the stage panel.
        Run("click SelectTheme", "click Theme_2");
        Assert.Equal("stars required", Heading());
        Config.SetTotalStars(120);
        Run("click CancelPopupButton", "click Theme_2");
        Assert.Equal("This Theme Is Locked", Heading());
        Config.SetMoneyInLot(25000);
        Run("click OkPopupButtonWithCancel", "click Theme_2");
        Assert.Equal("please confirm", Heading());
        Assert.True(Shown("OkPopupButtonPurchaseTheme"));
        Run("click CancelPopupButton", "click Theme_1");
        Assert.True(Shown("StagePanel"));
        Assert.Equal(1, Config.GetCurrTheme());
    }

    [Fact]
    public void BuyingAThemePaysItsPriceAndUnlocksIt()
    {
        Config.SetTotalStars(120);
        Config.SetMoneyInLot(30000);
        // 30000 coins minus the 25000 price leaves 5000, which both the coins label and the saved
        // value show.
        Run("click SelectTheme", "click Theme_2", "click OkPopupButtonPurchaseTheme");
        Assert.Equal(5000, Config.GetMoneyInLot());
        Assert.Equal("5000", Text("CoinsText"));
        Assert.Equal(0, Config.GetThemeLockedStatus(2));
        Assert.False(Shown("MessagePopup") || Shown("Theme_2/CoinsRequiredParent"));
        Run("click Theme_2");
        Assert.True(Shown("StagePanel"));
    }

    [Fact]
    public void StageListIsFilledInPagesAndEmptiedOnClosing()
    {
        // Stage 1 of theme 1 gets two stars and stage 2 is unlocked. Stage 2 shows no stars, and
        // stage 3 stays locked and is drawn dark.
        Config.SetStarsValue(1, 1, 2);
        Config.SetStageLockedStatus(1, 2, 0);
        Run("click SelectTheme", "click Theme_1");
        StageCellHandler first = Find("Stage_1").GetComponent<StageCellHandler>();
        Assert.Equal(new[] { true, true, false }, first.StarsGameObj.Select(s => s.activeSelf));
        Assert.False(first.DarkSprite.activeSelf || Find("Stage_2").GetComponent<StageCellHandler>().StarsGameObj[0].activeSelf);
        Assert.True(Find("Stage_3").GetComponent<StageCellHandler>().DarkSprite.activeSelf);
        Assert.Equal(36, Find("CellsParent").transform.childCount);
        // Eight cells a page: stage 9 opens the second page one page width to the right.
        Assert.Equal(-4.5f + 12, Find("Stage_9").transform.position.x, 3);
        Assert.Equal(1.5f, Find("Stage_9").transform.position.y, 3);
        // At eight cells a page, the 36 cells fill five pages of width 12, which gives the content
        // length of 60.
        Assert.Equal(60, Find("StagePanel").GetComponent<tk2dUIScrollableArea>().ContentLength);
        Run("click Back");
        // Back removes the cells, so reopening the theme must build them again.
        Assert.Equal(0, Find("SceneRoot").transform.FindChild("StagePanel").FindChild("CellsParent").childCount);
        Run("click Theme_1");
        // The rebuilt cells point to the stage panel's scroll handler, so dragging a cell scrolls
        // that panel.
        Assert.Same(Find("StagePanel").GetComponent<DalrorenScollHandler>(), Find("Stage_36").GetComponent<DalrorenTouchEventHandler>().DalrorenScrollHandler);
    }

    [Fact]
    public void ChoosingAStageSavesItOrSaysItIsLocked()
    {
        Run("click SelectTheme", "click Theme_1", "click Stage_2");
        // Stage 2 starts locked. Once it is unlocked through Configration, the same click opens
        // the vehicle panel and saves theme 1, stage 2 as the current choice.
        Assert.Equal("This Stage Is Locked", Heading());
        Config.SetStageLockedStatus(1, 2, 0);
        Run("click CancelPopupButton", "click Stage_2");
        Assert.True(Shown("VehiclePanel"));
        Assert.Equal(new[] { 1, 2 }, new[] { Config.GetCurrTheme(), Config.GetCurrStage() });
    }

    [Fact]
    public void CarListShowsStarsPricesAndTheSelectedCar()
    {
        // 130 stars meets car 2's requirement of 120 but not car 3's 250, so only car 3 still
        // shows its alert.
        Config.SetTotalStars(130);
        Run("click SelectTheme", "click Theme_1", "click Stage_1");
        Assert.False(Find("Car_2").transform.FindChild("StarsAlert").gameObject.activeSelf);
        Assert.Equal("get 250 stars", Text("Car_3/StarsAlert"));
        Assert.Equal("100000", Text("Car_2/CoinsRequiredParent/CoinsRequiredText"));
        Assert.True(Shown("Car_1/Selected"));
        Assert.False(Shown("Car_1/CoinsRequiredParent") || Find("Car_2").transform.FindChild("Selected").gameObject.activeSelf);
    }

    [Fact]
    public void ChoosingACarChecksStarsThenLockThenCoins()
    {
        // Cars are checked in the same order as themes: stars, then lock, then coins. After car 2
        // is unlocked, clicking it selects it, moves the Selected mark off car 1 and opens the
        // upgrade panel with car 2's tyre price.
        Run("click SelectTheme", "click Theme_1", "click Stage_1", "click Car_2");
        Assert.Equal("stars required", Heading());
        Config.SetTotalStars(120);
        Run("click CancelPopupButton", "click Car_2");
        Assert.Equal("This Car Is Locked", Heading());
        Config.SetMoneyInLot(100000);
        Run("click CancelPopupButton", "click Car_2");
        Assert.True(Shown("OkPopupButtonPurchaseCar"));
        Config.SetCarLockedStatus(2, 0);
        Run("click CancelPopupButton", "click Car_2");
        Assert.Equal(2, Config.GetCurrCar());
        Assert.False(Find("Car_1").transform.FindChild("Selected").gameObject.activeSelf);
        Assert.True(Shown("UpgradePanel"));
        Assert.Equal("2000", Text("TyreUpgradeButton/CoinsRequiredText"));
    }

    [Fact]
    public void BuyingACarPaysItsPriceAndUnlocksIt()
    {
        Config.SetTotalStars(120);
        Config.SetMoneyInLot(150000);
        // 150000 minus the 100000 price leaves 50000.
        Run("click SelectTheme", "click Theme_1", "click Stage_1", "click Car_2", "click OkPopupButtonPurchaseCar");
        Assert.Equal("50000", Text("CoinsText"));
        Assert.Equal(new[] { 50000, 0 }, new[] { Config.GetMoneyInLot(), Config.GetCarLockedStatus(2) });
        Assert.False(Shown("Car_2/CoinsRequiredParent") || Shown("MessagePopup"));
    }

    [Fact]
    public void UpgradePaysRaisesTheLevelAndStopsAtTheTop()
    {
        OpenUpgrades();
        // Shocks start at level 1 of 11. The starting 1000 coins pay for exactly one upgrade and
        // leave 0. The next level then costs 2200, and the progress bar's clip width becomes the
        // level divided by 11.
        Assert.Equal("1/11", Text("ShwaksUpgradeButton/UpgradePercentageText"));
        Run("click ShwaksUpgradeButton");
        Assert.Equal("0", Text("CoinsText"));
        Assert.Equal("2/11", Text("ShwaksUpgradeButton/UpgradePercentageText"));
        Assert.Equal("2200", Text("ShwaksUpgradeButton/CoinsRequiredText"));
        Assert.Equal(2f / 11, Find("ShwaksUpgradeButton/Slider/Background/ProgressBarHighlight").GetComponent<tk2dClippedSprite>().ClipRect.width, 4);
        Run("click TyreUpgradeButton");
        // With no coins left, the tyre upgrade is refused and its index stays 0.
        Assert.Equal("Insufficient Coins", Heading());
        Assert.Equal(0, Config.GetCartUpgradeIndex(1, Configration.UpgradeType.Tyre));
        // Index 10 is the last of 11 levels, so clicking flips charges nothing even with a million
        // coins and opens no popup.
        Config.SetCarUpgradeIndex(1, Configration.UpgradeType.Flips, 10);
        Config.SetMoneyInLot(1000000);
        Run("click CancelPopupButton", "click FlipsUpgradeButton");
        Assert.Equal(1000000, Config.GetMoneyInLot());
        Assert.False(Shown("MessagePopup"));
    }

    [Fact]
    public void DifficultyFollowsTheToggleGroupAndIsShownAgain()
    {
        Run("click Settings");
        // The toggle group starts at index 1.
        Assert.Equal(1, Find("DifficultyToggle").GetComponent<tk2dUIToggleButtonGroup>().SelectedIndex);
        Run("set DifficultyToggle 2");
        Assert.Equal(2, Config.GetGameDifficultyLevel());
        // Leaving and reopening settings shows that the panel reads the saved level back into the
        // toggle group.
        Run("set DifficultyToggle 0", "click Back", "click Settings");
        Assert.Equal(0, Config.GetGameDifficultyLevel());
        Assert.Equal(0, Find("DifficultyToggle").GetComponent<tk2dUIToggleButtonGroup>().SelectedIndex);
    }

    [Fact]
    public void VolumeBarSetsAndSavesTheVolume()
    {
        Config.SetGameVolume(0.5f);
        Run("click Settings");
        // The bar starts at the saved volume. Moving it sets AudioListener.volume and saves the
        // same value.
        Assert.Equal(0.5f, Find("VolumeBar").GetComponent<tk2dUIScrollbar>().Value);
        Run("set VolumeBar 0.25");
        Assert.Equal(0.25f, AudioListener.volume);
        Assert.Equal(0.25f, Config.GetGameVolume());
    }

    [Fact]
    public void CoinPacksAreCreditedOnlyWhenPaid()
    {
        // The default store answers unpaid, so the first pack leaves the starting 1000. With the
        // paying store the pack adds 60000, giving 61000.
        Run("click BuyCoins", "click BuyCoins3");
        Assert.Equal("1000", Text("CoinsText"));
        Stores.Store.Instance = new PaidStore();
        Run("click BuyCoins3");
        Assert.Equal("61000", Text("CoinsText"));
        Assert.Equal(61000, Config.GetMoneyInLot());
    }

    [Fact]
    public void PlayLoadsTheRace()
    {
        OpenUpgrades();
        Run("click Play");
        Assert.Equal("HillTerrain2D", Application.loadedLevelName);
        Assert.True(Shown("PlayerCar"));
    }

    [Fact]
    public void MessagePopupShowsItsButtonsAndOkOrCancelHideIt()
    {
        // The popup handler is taken from the scene handler and called directly, so each button
        // layout can be checked without a menu action first.
        MessagePopupHandler popup = Find("SceneRoot").GetComponent<MainMenuSceneHandler>().messagePopupHandler;
        popup.ShowPopupOnlyOkBtn("heading", "body");
        Assert.True(Shown("OkPopupButton"));
        Assert.False(Shown("CancelPopupButton") || Shown("OkPopupButtonWithCancel"));
        Run("click OkPopupButton");
        Assert.False(Shown("MessagePopup"));
        popup.ShowPopup("heading", "body");
        Assert.True(Shown("OkPopupButtonWithCancel") && Shown("CancelPopupButton"));
        Assert.False(Shown("OkPopupButton"));
        Run("click CancelPopupButton");
        Assert.False(Shown("MessagePopup"));
    }

    [Fact]
    public void PressScalesReleaseOverClicksAndDraggingOffDropsBoth()
    {
        Assert.True(Input.multiTouchEnabled);
        // A press over Hint scales it to 1.2. Moving off while still held returns it to 1, and
        // releasing away from it triggers nothing, so the main menu stays.
        Vector3 hint = Camera.main.WorldToScreenPoint(Find("Hint").transform.position);
        EngineHost.SetMouse(hint, true);
        EngineHost.Frame();
        Assert.Equal(1.2f, Find("Hint").transform.localScale.x, 4);
        EngineHost.SetMouse(new Vector3(400, 400, 0), true);
        EngineHost.Frame();
        Assert.Equal(1f, Find("Hint").transform.localScale.x, 4);
        EngineHost.SetMouse(new Vector3(400, 400, 0), false);
        EngineHost.Frame();
        Assert.True(Shown("MainMenuPanel"));
        // Released over the button but more than 0.1 world units (about 5 pixels) away: no click.
        Run("drag Hint 10");
        Assert.True(Shown("MainMenuPanel"));
        // A drag of 3 stays within the limit and opens the hint panel.
        Run("drag Hint 3");
        Assert.True(Shown("HintPanel"));
    }

    [Fact]
    public void SwipeMovesTheCellsGlidesAndBouncesBackAtTheEnds()
    {
        Run("click SelectTheme", "click Theme_1");
        Transform cells = Find("CellsParent").transform;
        // Dragging left moves the cells with the pointer, and after release they keep gliding
        // left. A long drag right past the start bounces back until stage 1 rests at x -4.5.
        Run("drag Stage_1 -96");
        float released = cells.position.x;
        Assert.True(released < -1.5f);
        Run("wait 1");
        Assert.True(cells.position.x < released - 0.1f);
        Run("drag Stage_1 200", "wait 1");
        Assert.Equal(-4.5f, Find("Stage_1").transform.position.x, 3);
    }

    [Fact]
    public void EveryThirdMainMenuVisitShowsAnInterstitial()
    {
        // The open callback is checked through what it prints, so console output is redirected and
        // then restored before the asserts.
        System.IO.TextWriter console = System.Console.Out;
        System.IO.StringWriter output = new System.IO.StringWriter();
        System.Console.SetOut(output);
        // Host.Start counts as the first main menu visit, so these loads are visits two and three.
        // Only the third records an ad request, exactly one, with the targeting values checked
        // below.
        EngineHost.LoadScene("MainMenuScene");
        EngineHost.Frame();
        Assert.Empty(Externs.Requests);
        EngineHost.LoadScene("MainMenuScene");
        EngineHost.Frame();
        System.Console.SetOut(console);
        NativeRequest request = Assert.Single(Externs.Requests);
        Assert.Equal(new[] { "game" }, request.Keywords);
        Assert.Equal(new System.DateTime(1985, 1, 1), request.Birthday);
        Assert.Equal("9B30FF", request.Extras["color_bg"]);
        Assert.Contains("HandleInterstitialOpened", output.ToString());
    }
}
