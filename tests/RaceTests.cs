/*
 * Xunit tests of the race scene. Most begin with StartRace, then set car positions or rotations
 * directly, switch ground contact, or press controls with host commands, and check physics values,
 * HUD texts and saved results. The helpers at the top fetch an opponent's controller or a tyre
 * body, and move or turn a car body without driving it, so the tests can set up distance, flip and
 * crash cases in a single step. The tests cover setup and difficulty, tutorials, the countdown,
 * terrain, driving, opponents, flips, nitro, the HUD, crashes, the finish, pausing and clouds.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests : GameTest
{
    static CarControllerOpponent Opponent(string car) { return Find(car).GetComponent<CarControllerOpponent>(); }
    static Rigidbody2D Tyre(string car, string tyre) { return Find(car + "/" + tyre).GetComponent<Rigidbody2D>(); }
    /// <summary>
    /// Only x changes; y keeps its current value and z is set to 0.
    /// </summary>
    static void MoveBody(string car, float x) { Transform body = Find(car + "/Body").transform; body.position = new Vector3(x, body.position.y, 0); }
    /// <summary>
    /// Replaces the whole rotation with z degrees about the z axis, dropping any earlier tilt.
    /// </summary>
    static void Turn(string car, float z) { Find(car + "/Body").transform.eulerAngles = new Vector3(0, 0, z); }

    [Fact]
    public void TheChosenCarAndFourOpponentsAreSetUp()
    {
        // Shawks level 3 is saved before the race, so the player's first wheel joint must take the
        // damping ratio Configration gives for that level.
        Config.SetCarUpgradeIndex(1, Configration.UpgradeType.Shawks, 3);
        StartRace();
        Assert.Null(Find("PlayerCar").GetComponent<CarControllerOpponent>());
        Assert.Null(Find("PlayerCar").GetComponent<AICar>());
        Assert.Equal(Config.GetValue(1, Configration.UpgradeType.Shawks, 3), Find("PlayerCar/Body").GetComponents<WheelJoint2D>()[0].suspension.dampingRatio);
        Assert.NotNull(Find("SceneRoot").GetComponent<MainCameraController>());
        Assert.NotNull(Find("PlayerCar/Body").GetComponent<StuntHandler>());
        Assert.Same(Find("PlayerCar/Body").transform, Find("MeParent").transform.parent);
        GameObject[] opponents = GameObject.FindGameObjectsWithTag("OpponentCar");
        // There are exactly four opponents, named Car1 to Car4 in this order, and none has the
        // player's controller.
        Assert.Equal(new[] { "Car1", "Car2", "Car3", "Car4" }, opponents.Select(o => o.name));
        Assert.All(opponents, o => Assert.Null(o.GetComponent<CarController>()));
        Assert.All(opponents, o => Assert.NotNull(o.transform.FindChild("BackTyre").GetComponent<CollisionHandler>()));
        // Theme 1, stage 1 at medium difficulty: (3500 + 650 / 36 x 3) x one each of 0.6, 0.7, 0.9, 1.
        float engine = 3500 + 650f / 36 * 3;
        // The opponent speeds are sorted before comparing, so it does not matter which car got
        // which factor. Worked: 650 / 36 x 3 = 54.17, the engine is 3554.17, and the slowest is
        // 0.6 x 3554.17 = 2132.5.
        Assert.Equal(new[] { 0.6f, 0.7f, 0.9f, 1f }.Select(f => f * engine), opponents.Select(o => o.GetComponent<CarControllerOpponent>().tyreMaxRotSpeed).OrderBy(v => v), new FloatComparer());
    }

    [Fact]
    public void EasyDifficultyWeakensTheOpponentsEngines()
    {
        Config.SetGameDifficultyLevel(0);
        StartRace();
        // Easy scales the same engine by 0.88: 3554.17 x 0.88 is about 3127.7. Both the fastest
        // opponent and the difficulty controller's maximum must match this within 0.1.
        float engine = (3500 + 650f / 36 * 3) * 0.88f;
        Assert.Equal(engine, GameObject.FindGameObjectsWithTag("OpponentCar").Max(o => o.GetComponent<CarControllerOpponent>().tyreMaxRotSpeed), 1);
        Assert.Equal(engine, Find("SceneRoot").GetComponent<CarDifficultyController>().GetMaxOpponentEngine(), 1);
    }

    class FloatComparer : System.Collections.Generic.IEqualityComparer<float>
    {
        /// <summary>
        /// Values within 0.5 count as equal; the constant hash code keeps hashing consistent with
        /// this loose equality.
        /// </summary>
        public bool Equals(float a, float b) { return System.Math.Abs(a - b) < 0.5f; }
        public int GetHashCode(float f) { return 0; }
    }

    [Fact]
    public void TutorialPopupPausesTheRaceUntilOk()
    {
        OpenUpgrades();
        // Without the OK click, the first tutorial appears by 3 seconds, stops time and holds back
        // the countdown. After OK and 1.1 seconds, the 3 is shown.
        Run("click Play", "wait 3");
        Assert.Equal("accel control", Text("Heading"));
        Assert.Equal(0, Time.timeScale);
        Assert.True(Game.isPaused);
        Assert.False(Shown("Counter3"));
        Run("click OkPopupButton", "wait 1.1");
        Assert.False(Shown("MessagePopup"));
        Assert.True(Shown("Counter3"));
    }

    [Fact]
    public void TutorialsComeInOrderAndEachOnlyAsOftenAsItShould()
    {
        StartRace();
        TutorialHandler tutorial = Game.tutorialHandler;
        // StartRace has already closed the accel tutorial. The next six calls show these headings
        // in this order, with the nitro one twice; a seventh call shows nothing and leaves time
        // running.
        string[] expected = { "brake control", "nos booster", "achieve 3 stars", "achieve 4th star", "achieve 5th star", "nos booster" };
        foreach (string heading in expected)
        {
            tutorial.ShowTutorial();
            Assert.Equal(heading, Text("Heading"));
            Run("click OkPopupButton");
        }
        tutorial.ShowTutorial();
        Assert.False(Shown("MessagePopup"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void CountdownThreeTwoOneThenAllCarsMayRun()
    {
        OpenUpgrades();
        // Counting from the OK click: the 3 shows by 1.1 s, the 1 by 3.1 s, and all cars are
        // released by 4.1 s with the progress bar up and the marker hidden. The counter is gone by
        // 5.1 s.
        Run("click Play", "click OkPopupButton", "wait 1.1");
        Assert.True(Shown("Counter3"));
        Assert.False(Shown("Counter2") || Game.isPlayerCarRunnable);
        Run("wait 2");
        Assert.True(Shown("Counter1"));
        Assert.False(Opponent("Car1").isOpponentCarRunnable);
        Run("wait 1");
        Assert.True(Game.isPlayerCarRunnable && Opponent("Car1").isOpponentCarRunnable && Opponent("Car4").isOpponentCarRunnable);
        Assert.True(Shown("OverallPercentage"));
        Assert.False(Shown("MeParent"));
        Run("wait 1");
        Assert.False(Shown("StartCounter"));
    }

    [Fact]
    public void TerrainIsBuiltFromTheStageStringWithTheThemesSettings()
    {
        StartRace();
        // Gravity, terrain friction and the background's red channel come from the theme 1
        // settings; the theme 2 particles stay off.
        Assert.Equal(-60, Physics2D.gravity.y);
        Assert.Equal(0.7f, Find("SceneRoot").GetComponent<Generate2dTerrain>().physicsMat.friction);
        Assert.Equal(Find("SceneRoot").GetComponent<Generate2dTerrain>().themeColorArr[0].r, Find("Background").GetComponent<tk2dSprite>().color.r);
        Assert.True(Shown("Clouds") && Shown("ParticlesTheme1"));
        Assert.False(Shown("ParticlesTheme2"));
        GameObject[] pieces = EngineHost.SceneObjects.Where(g => g.name.StartsWith("Theme_P")).OrderBy(g => g.transform.position.x).ToArray();
        // Themes below 5 take the first third of "1,2,1,1,2,1,2,1,3,2, ...": ten pieces, 588 apart.
        Assert.Equal(new[] { "Theme_P1", "Theme_P2", "Theme_P1", "Theme_P1", "Theme_P2", "Theme_P1", "Theme_P2", "Theme_P1", "Theme_P3", "Theme_P2" }, pieces.Select(p => p.name.Replace("(Clone)", "")));
        Assert.Equal(588, pieces[0].transform.position.x);
        Assert.Equal(-251.6f - 0.3f * 2, pieces[1].transform.position.y, 3);
        Assert.All(pieces, p => Assert.Null(p.GetComponent<Ferr2DT_PathTerrain>()));
        // The end position is 11 x 588 + 300 = 6768.
        Assert.Equal(11 * 588 + 300, Game.gameEndPos);
        // The back wall sits 60 left of the start x of 31.8, at -28.2.
        Assert.Equal(31.8f - 60, Find("TerrainStartBackCollider").transform.position.x, 3);
    }

    [Fact]
    public void AccelDrivesTheTyresUpToTheEngineSpeedWithSoundAndDownForce()
    {
        StartRace();
        // With the ground touched and accel held, both tyres spin with negative angular velocity,
        // the engine sound rises and the body is pushed down.
        Run("ground on", "press Accel", "wait 0.5");
        Assert.True(Tyre("PlayerCar", "FrontTyre").angularVelocity < 0 && Tyre("PlayerCar", "BackTyre").angularVelocity < 0);
        Assert.True(Player.raiseSound.volume > 0.1f);
        Assert.True(Body("PlayerCar").velocity.y < 0);
        Body("PlayerCar").velocity = new Vector2(5, 0);
        Run("wait 0.1");
        // Moving at 5 with accel held makes the burnout particles emit at 100.
        Assert.Equal(100, Player.tyreBurnoutPS.emissionRate);
        Body("PlayerCar").velocity = Vector2.down * 0;
        string[] opponents = { "Car1", "Car2", "Car3", "Car4" };
        // The player's top tyre speed depends on where the opponents are: about 3600 with all of
        // them at x 500, and about 3700 once they are moved to x 80.
        foreach (string car in opponents) MoveBody(car, 500);
        Run("wait 10");
        Assert.InRange(-Tyre("PlayerCar", "FrontTyre").angularVelocity, 3600, 3607);
        foreach (string car in opponents) MoveBody(car, 80);
        Run("wait 1");
        Assert.InRange(-Tyre("PlayerCar", "FrontTyre").angularVelocity, 3700, 3707);
        Run("release Accel");
        // Releasing resets the input and stops the burnout.
        Assert.Equal(0, Player.currInput);
        Assert.Equal(0, Player.tyreBurnoutPS.emissionRate);
    }

    [Fact]
    public void TyresJamWhenRollingAgainstThePedalAndTheCarSpinsInTheAir()
    {
        StartRace();
        Run("ground on");
        // Rolling backwards at 5 with accel pressed locks the front tyre, and releasing frees it.
        // Moving forward at 5 with brake pressed locks the back tyre.
        Body("PlayerCar").velocity = new Vector2(-5, 0);
        Run("press Accel");
        Assert.True(Tyre("PlayerCar", "FrontTyre").fixedAngle);
        Run("release Accel");
        Assert.False(Tyre("PlayerCar", "FrontTyre").fixedAngle);
        Body("PlayerCar").velocity = new Vector2(5, 0);
        Run("press Brake", "wait 0.1");
        Assert.True(Tyre("PlayerCar", "BackTyre").fixedAngle);
        Run("release Brake", "ground off", "wait 0.1");
        // A touch handler added to Accel is driven by pointer enter and exit. In the air, holding
        // it spins the body at 30 or more, and leaving it stops the spin at 0.
        Find("Accel").AddComponent<tk2dTouchHandler>();
        Run("wait 0.1");
        Find("Accel").GetComponent<tk2dTouchHandler>().OnPointerEnter();
        Run("wait 0.2");
        Assert.True(Body("PlayerCar").angularVelocity >= 30);
        Find("Accel").GetComponent<tk2dTouchHandler>().OnPointerExit();
        Run("wait 0.1");
        Assert.Equal(0, Body("PlayerCar").angularVelocity);
    }

    [Fact]
    public void OpponentsAccelerateAndRightThemselvesInTheAir()
    {
        StartRace();
        Run("ground on", "wait 0.5");
        // On the ground the opponent's back tyre turns and its engine sound plays. In the air,
        // tilted to 100 degrees, it rotates back; tilted to only 10 degrees, its body angle is
        // fixed.
        Assert.True(Tyre("Car1", "BackTyre").angularVelocity < 0);
        Assert.True(Opponent("Car1").raiseSound.isPlaying);
        Run("ground off");
        Turn("Car1", 100);
        Run("wait 0.1");
        Assert.True(Body("Car1").angularVelocity < 0);
        Turn("Car1", 10);
        Run("wait 0.1");
        Assert.True(Body("Car1").fixedAngle);
    }

    [Fact]
    public void OpponentsSpeedUpWhenLeftBehindAndEaseOffAhead()
    {
        StartRace();
        CarControllerOpponent car = Opponent("Car1");
        float original = Get<float>(car, "tyreMaxOrignalSpeed");
        // With the player 300 ahead, the opponent gets 400 to 600 of extra top speed; with the
        // player 300 behind, it returns exactly to its saved original.
        MoveBody("PlayerCar", Body("Car1").transform.position.x + 300);
        Run("wait 0.1");
        Assert.InRange(car.tyreMaxRotSpeed, original + 400, original + 600);
        MoveBody("PlayerCar", Body("Car1").transform.position.x - 300);
        Run("wait 0.1");
        Assert.Equal(original, car.tyreMaxRotSpeed);
        // Engine volume: loud near, silent from 45 away: a gap of 35 gives 0.5 - (35 - 25) / 40.
        MoveBody("PlayerCar", Body("Car1").transform.position.x + 35);
        Run("wait 0.1");
        Assert.Equal(0.25f, Get<float>(car, "volumeMultiplier"), 3);
    }

    [Fact]
    public void OpponentNitroConfigurationAndTyreJam()
    {
        StartRace();
        CarControllerOpponent car = Opponent("Car2");
        Run("ground on");
        // The nitro coroutine is started by hand with 2. Within a second the bar is partly spent
        // and the car moves faster than 20; after 4 seconds in all, the bar is empty.
        car.StartCoroutine(car.AssignNosThrustValue(2));
        Run("wait 1");
        Assert.InRange(car.NosSlider.value, 0.01f, 0.99f);
        Assert.True(Body("Car2").velocity.x > 20);
        Run("wait 3");
        Assert.Equal(0, car.NosSlider.value);
        // Rolling back at 5 jams both tyres and rolling back at 1 frees them, so the limit lies
        // between those speeds.
        Body("Car2").velocity = new Vector2(-5, 0);
        Run("wait 0.01");
        Assert.True(Tyre("Car2", "FrontTyre").fixedAngle && Tyre("Car2", "BackTyre").fixedAngle);
        Body("Car2").velocity = new Vector2(-1, 0);
        Run("wait 0.01");
        Assert.False(Tyre("Car2", "FrontTyre").fixedAngle);
        // ApplyConfiguration replaces the start-of-race top speed with this car's engine value at
        // upgrade level 0.
        car.ApplyConfiguration();
        Assert.Equal(Config.GetValue(car.carIndex, Configration.UpgradeType.Engine, 0), car.tyreMaxRotSpeed);
    }

    [Fact]
    public void WholeTurnsInTheAirAreCountedOnLanding()
    {
        StartRace();
        // Holding accel in the air for 2.5 s spins the car. Landing counts the whole turns, shows
        // them on the counter and the flip animation, and brings up the nitro button.
        Run("ground on", "press Accel", "ground off", "wait 2.5", "release Accel", "wait 3", "ground on", "wait 0.1");
        int flips = int.Parse(Text("FlipCountText"));
        Assert.True(flips >= 1);
        Assert.Equal(flips, Player.statflipCount);
        Assert.True(Shown("NosButton"));
        Assert.Equal(flips.ToString(), Text("ForwardFlipAnim/Text"));
    }

    [Fact]
    public void OnlyAFullTurnEitherWayCounts()
    {
        StartRace();
        Run("ground off");
        // Rotation is sampled every 0.05 s. Going 45, 135, 225 and back to 0 is less than a full
        // turn, so no flip counts. 315, 225, 135, 45 and then 0 is one whole turn the other way,
        // giving 1. The nine-step run covers 720 degrees, two turns, so the total reaches 3.
        foreach (float z in new[] { 45f, 135, 225 }) { Turn("PlayerCar", z); Run("wait 0.05"); }
        Turn("PlayerCar", 0);
        Run("ground on", "wait 0.1");
        Assert.Equal(0, Player.statflipCount);
        Run("ground off");
        foreach (float z in new[] { 315f, 225, 135, 45 }) { Turn("PlayerCar", z); Run("wait 0.05"); }
        Turn("PlayerCar", 0);
        Run("ground on", "wait 0.1");
        Assert.Equal(1, Player.statflipCount);
        Run("ground off");
        foreach (float z in new[] { 45f, 135, 225, 315, 45, 135, 225, 315, 45 }) { Turn("PlayerCar", z); Run("wait 0.05"); }
        Turn("PlayerCar", 0);
        Run("ground on", "wait 0.1");
        Assert.Equal(3, Player.statflipCount);
    }

    [Fact]
    public void NitroPushesTheCarWhileTheBarDrains()
    {
        StartRace();
        Run("ground on");
        // After a second the bar's clip y is 1 - 0.334, a third of the bar filled. Clicking nitro
        // pushes the car faster than 10 and lights the fire. A second later the bar is spent, the
        // button is hidden and the fire is off.
        Player.AssignNosThrustValue(1);
        Run("wait 1");
        Assert.Equal(1 - 0.334f, Find("FillNos").GetComponent<tk2dClippedSprite>().ClipRect.y, 3);
        Run("click NosButton", "wait 0.5");
        Assert.Equal("1", Text("NosCountText"));
        Assert.True(Body("PlayerCar").velocity.x > 10);
        Assert.Equal(100, Find("PlayerCar/Body/NosFire").GetComponent<ParticleSystem>().emissionRate);
        Run("wait 1");
        Assert.False(Shown("NosButton") || Player.isNosDessipating);
        Assert.Equal(0, Find("PlayerCar/Body/NosFire").GetComponent<ParticleSystem>().emissionRate);
    }

    [Fact]
    public void HudShowsPositionProgressAndHiddenOpponentsAndTheCameraFollows()
    {
        StartRace();
        // The player starts third. Hiding bodies makes the HUD show the distance to the nearest
        // hidden car ahead and behind: 20 m each way, then 10 m ahead once Car3 is hidden too.
        // With nothing hidden ahead, the front text is empty.
        Assert.Equal("3", Text("PositionText"));
        Run("hide Car4/Body", "hide Car1/Body");
        Assert.Equal("20 m >>", Text("MetersInFront"));
        Assert.Equal("<< 20 m", Text("MetersInBack"));
        Run("hide Car3/Body");
        Assert.Equal("10 m >>", Text("MetersInFront"));
        Run("show Car4/Body", "show Car3/Body");
        Assert.Equal("", Text("MetersInFront"));
        // Halfway between the start x of 31.8 and the end puts the player first at 50%, with the
        // camera 20 ahead of the body.
        MoveBody("PlayerCar", 31.8f + (Game.gameEndPos - 31.8f) / 2);
        Run("wait 0.1");
        Assert.Equal("1", Text("PositionText"));
        Assert.Equal("50%", Text("PercentageText"));
        Assert.Equal(Body("PlayerCar").transform.position.x + 20, Camera.main.transform.position.x, 3);
    }

    [Fact]
    public void LandingUpsideDownCrashesAndRespawnsAfterTwoSeconds()
    {
        StartRace();
        Player.AssignNosThrustValue(1);
        Run("ground on");
        Vector3 crashPoint = Body("PlayerCar").transform.position;
        // Upside down on the ground with accel pressed is a crash: particles appear, the crash
        // count is 1, nitro is hidden and the player is stopped and kinematic. At 1.8 s the speed
        // is zero; at 2 s the car is released upright, 24.5 to 25 above the crash point.
        Turn("PlayerCar", 180);
        Run("wait 0.1", "press Accel");
        Assert.True(Shown("CarCrashParticle(Clone)"));
        Assert.Equal(1, Player.statcrashCount);
        Assert.False(Shown("NosButton") || Game.isPlayerCarRunnable);
        Assert.True(Body("PlayerCar").isKinematic);
        Run("wait 1.8");
        Assert.Equal(0, ((Vector3)Body("PlayerCar").velocity).magnitude);
        Run("wait 0.2");
        Assert.True(Game.isPlayerCarRunnable);
        Assert.False(Body("PlayerCar").isKinematic);
        Assert.Equal(0, Body("PlayerCar").transform.eulerAngles.z);
        Assert.InRange(Body("PlayerCar").transform.position.y - crashPoint.y, 24.5f, 25);
    }

    [Fact]
    public void OnlyAnUpsideDownBodyOnTheGroundIsACrash()
    {
        StartRace();
        Run("ground off");
        Turn("PlayerCar", 180);
        Run("wait 0.1");
        // Landing at 129 degrees is not a crash; turning to 230 degrees while on the ground is.
        Turn("PlayerCar", 129);
        Run("ground on", "wait 0.05");
        Assert.Equal(0, Player.statcrashCount);
        Turn("PlayerCar", 230);
        Run("wait 0.05");
        Assert.Equal(1, Player.statcrashCount);
    }

    [Fact]
    public void FinishShowsTheResultPaysAndUnlocksTheNextStage()
    {
        StartRace();
        // The player at x 100 crosses first. The result is hidden at 1.9 s and shown by 3.4 s. The
        // coins are the 1000 start plus the fastest opponent engine x 0.6 x 5, truncated: an
        // engine of 3554.17 gives 10662. Five stars unlock stage 2, and exactly one ad request is
        // made.
        MoveBody("PlayerCar", 100);
        Run("trigger FinishLine PlayerCar", "wait 1.9");
        Assert.False(Shown("GameOverPopup"));
        Run("wait 1.5");
        Assert.Equal("position : 1", Text("PositionStat"));
        Assert.Equal("stage : 1/36", Text("StageStat"));
        Assert.Equal(5, Enumerable.Range(1, 5).Count(i => Shown("GameOverPopup/Star" + i)));
        int rankCoins = (int)(Find("SceneRoot").GetComponent<CarDifficultyController>().GetMaxOpponentEngine() * 0.6f * 5);
        Assert.Equal(1000 + rankCoins, Config.GetMoneyInLot());
        Assert.Equal("total coins : " + (1000 + rankCoins), Text("TotalCoins"));
        Assert.Equal(new[] { 5, 0 }, new[] { Config.GetTotalStars(), Config.GetStageLockedStatus(1, 2) });
        Assert.True(Shown("NextLevel"));
        Assert.Single(GoogleMobileAds.iOS.Externs.Requests);
        Run("click NextLevel");
        Assert.Equal(2, Config.GetCurrStage());
        Assert.Equal("HillTerrain2D", Application.loadedLevelName);
    }

    [Fact]
    public void FourthPlaceEarnsNoStarAndOnlyAStarGainIsAdded()
    {
        // Stage 1 already holds 3 stars. With Car1 ahead at 200, the player ends fourth with no
        // stars, so the star total, stage 2's lock and the coins stay unchanged.
        Config.SetStarsValue(1, 1, 3);
        Config.SetTotalStars(3);
        StartRace();
        MoveBody("Car1", 200);
        Run("trigger FinishLine PlayerCar", "wait 2.1");
        Assert.Equal("Not Enough Stars", Text("Heading"));
        Assert.False(Shown("NextLevel"));
        Assert.Equal(new[] { 3, 1, 1000 }, new[] { Config.GetTotalStars(), Config.GetStageLockedStatus(1, 2), Config.GetMoneyInLot() });
    }

    [Fact]
    public void OpponentsStopAtTheLineAndTheEndWallFreezesCars()
    {
        StartRace();
        // An opponent that reaches the finish stops while the others go on. The end collider
        // zeroes the x speed and freezes tyre rotation for opponents and the player alike.
        Run("trigger FinishLine Car1");
        Assert.False(Opponent("Car1").isOpponentCarRunnable);
        Assert.True(Opponent("Car2").isOpponentCarRunnable);
        Body("Car2").velocity = new Vector2(30, 0);
        Body("PlayerCar").velocity = new Vector2(30, 0);
        Run("trigger GameEndCollider Car2", "trigger GameEndCollider PlayerCar");
        Assert.Equal(0, Body("Car2").velocity.x);
        Assert.Equal(0, Body("PlayerCar").velocity.x);
        Assert.True(Tyre("PlayerCar", "BackTyre").freezeRotation && Tyre("Car2", "FrontTyre").freezeRotation);
    }

    [Fact]
    public void PauseResumeAndEscape()
    {
        StartRace();
        // Pausing sets timeScale to 0 and resuming sets it back to 1. Escape opens the pause
        // popup, and a second Escape goes to the main menu.
        Run("click PauseButton");
        Assert.True(Shown("PausePopup") && Game.isPaused);
        Assert.Equal(0, Time.timeScale);
        Run("click ResumeButton");
        Assert.False(Shown("PausePopup") || Game.isPaused);
        Assert.Equal(1, Time.timeScale);
        Run("key Escape");
        Assert.True(Shown("PausePopup"));
        Run("key Escape", "wait 0.1");
        Assert.Equal("MainMenuScene", Application.loadedLevelName);
    }

    [Fact]
    public void RestartMainMenuHideCarAndApplicationPause()
    {
        StartRace();
        // The pause off command opens the pause popup. Restart reloads the level, so the tutorial
        // and countdown run again before HideCar hides the player; leaving for the main menu sets
        // timeScale back to 1.
        Run("pause off");
        Assert.True(Shown("PausePopup"));
        Run("click RestartButton");
        Assert.True(Time.timeSinceLevelLoad < 0.1f);
        Run("click OkPopupButton", "wait 4.2", "click HideCar");
        Assert.False(Shown("PlayerCar"));
        Run("click PauseButton", "click MainMenuButton", "wait 0.1");
        Assert.Equal("MainMenuScene", Application.loadedLevelName);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void CloudsDriftAcross()
    {
        StartRace();
        Run("wait 1");
        // The first cloud clone appears up to 100 ahead of the player and then drifts left.
        GameObject cloud = EngineHost.SceneObjects.First(g => g.name.StartsWith("Cloud") && g.name.EndsWith("(Clone)"));
        float x = cloud.transform.position.x;
        Assert.InRange(x, Body("PlayerCar").transform.position.x, Body("PlayerCar").transform.position.x + 100);
        Run("wait 0.5");
        Assert.True(cloud.transform.position.x < x);
    }
}
