/*
 * Plays level 11 (loaded by name) and the endless level (build index 3) as a player would. Taps
 * and swipes go in as pointer positions through Host, buttons through Host.Press, and time passes
 * in whole frames or seconds. The helpers keep one order: load, let frames run, act, then give the
 * engine frames again before anything is read. LevelRuleTests imports these helpers statically.
 * Between steps, state lives in the engine's statics, such as the money and score texts,
 * SaveManager and Time.timeScale, and in the scene parts that Scenes points at.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Playing level 11 or the endless level as the example builds them.</summary>
public class LevelTests : GameTest
{
    /// <summary>
    /// Both read the texts shown on screen, so values are compared in their shown form, such as "$:
    /// 300" and "Score: 0".
    /// </summary>
    internal static string Money => MoneyController.moneyText.text;
    internal static string Score => ScoreController.scoreText.text;
    internal static BuildingMenue Menu => Scenes.buildingMenue;

    /// <summary>
    /// This runs between frames, so SceneManager loads at once rather than at a frame's end. The
    /// two frames then run before the caller acts.
    /// </summary>
    internal static void Play(bool endless = false)
    {
        if (endless) SceneManager.LoadScene(3);
        else SceneManager.LoadScene("Level11");
        Host.Frames(2);
    }

    /// <summary>An active object of the scene that has no tag, by name.</summary>
    internal static GameObject Named(string name) => GameObject.FindGameObjectsWithTag("Untagged").FirstOrDefault(g => g.name == name);

    /// <summary>
    /// The world point becomes a screen point. The pointer is held for 3 frames and released for 2,
    /// because Input.BeginFrame compares each frame's state with the last and so yields exactly one
    /// frame with GetMouseButtonDown and one with GetMouseButtonUp.
    /// </summary>
    internal static void Tap(Vector3 world)
    {
        Vector3 point = Scenes.ScreenPoint(world);
        Host.Pointer(point, true);
        Host.Frames(3);
        Host.Pointer(point, false);
        Host.Frames(2);
    }

    /// <summary>
    /// The assertion requires Host.Press to return true. Two frames follow so that the press has
    /// its effect before the next check.
    /// </summary>
    internal static void Press(Button button)
    {
        Assert.True(Host.Press(button));
        Host.Frames(2);
    }

    /// <summary>Builds with the building menu's button: 0 and 1 the first tower type in colour 0 and 1, 2 and 3 the rocket tower.</summary>
    internal static Tower Build(int button, TowerBase towerBase = null)
    {
        // Returns null when no tower stands on the base afterwards, as when the money is short,
        // because actualTower is then null.
        towerBase ??= Scenes.towerBase;
        Tap(towerBase.transform.position);
        Press(Menu.towerButtons[button]);
        return towerBase.actualTower?.GetComponentInChildren<Tower>();
    }

    internal static bool Until(Func<bool> done, int frames)
    {
        // done is checked before each frame and once more at the end, so a check with side effects
        // runs one extra time. When done is already true, no frame runs.
        for (int i = 0; i < frames && !done(); i++) Host.Frames(1);
        return done();
    }

    /// <summary>Signs in as the game does behind the genuine check, which brings the main menu.</summary>
    static void SignInAtStart()
    {
        // The player name is set before the first scene loads. The start coroutine is then begun
        // by name on the scene's GameStart and given two seconds of frames.
        Environment.SetEnvironmentVariable("PLAYGAMES_PLAYER", "Tester");
        SceneManager.LoadScene(0);
        Host.Frames(1);
        Scenes.gameStart.StartCoroutine("Run");
        Host.Seconds(2);
    }

    /// <summary>Endless with 500 points, then the core is destroyed (its last 100 life cost 100 points).</summary>
    static void EndEndless()
    {
        // Trace: 500 points less the 100 that the core's last life costs leave 400, the score the
        // endless tests expect.
        Play(true);
        ScoreController.PositivScore(500);
        Scenes.coreLife.Damage(100);
        Assert.True(Until(() => Scenes.endPanel.gameObject.activeSelf, 200));
    }

    /// <summary>A circular swipe around the screen's centre, anticlockwise for positive degrees, then the turn's time.</summary>
    internal static void Swipe(int degrees, int frames)
    {
        // i runs from 0 to frames, giving frames + 1 positions on a 350-pixel circle around (960,
        // 540), the centre of the default 1920x1080 screen. For example, 120 degrees over 12
        // frames moves 10 degrees a frame. The release happens at the last position, and 3 s then
        // let the turn finish.
        for (int i = 0; i <= frames; i++)
        {
            double a = degrees * i / (double)frames * Math.PI / 180;
            Host.Pointer(new Vector3(960 + 350 * (float)Math.Cos(a), 540 + 350 * (float)Math.Sin(a), 0), true);
            Host.Frames(1);
        }
        Host.Pointer(Input.mousePosition, false);
        Host.Seconds(3);
    }

    /// <summary>
    /// lights holds one light per side, index 0 or 1.
    /// </summary>
    static Light Light(Component owner, int side) => owner.GetComponent<BaseLight>().lights[side];

    /// <summary>
    /// The second child of the first tower base's parent.
    /// </summary>
    static TowerBase OtherBase => Scenes.towerBase.transform.parent.GetChild(1).GetComponent<TowerBase>();

    [Fact]
    public void CircularSwipeTurnsTheBaseOneStepToTheExactAngle()
    {
        // With the level's own turret count, a 120-degree swipe ends the base at 180 degrees and
        // carries the first tower base to z = 3.
        Play();
        Swipe(120, 12);
        Assert.Equal(180, Scenes.movementBase.transform.eulerAngles.y, 3);
        Assert.Equal(3, Scenes.towerBase.transform.position.z, 3);
    }

    [Fact]
    public void TappingAnEmptyTowerBaseOffersTowersUntilClosed()
    {
        Play();
        TowerBase towerBase = Scenes.towerBase;
        Tap(towerBase.transform.position);
        Assert.True(Menu.gameObject.activeSelf && Menu.towerPart.activeSelf && towerBase.waveClickMark.activeSelf);
        Assert.False(Menu.upgradePart.activeSelf);
        Press(Menu.closeButton);
        Assert.False(Menu.gameObject.activeSelf || towerBase.waveClickMark.activeSelf);
    }

    [Fact]
    public void BuildingATowerPaysItAndLightsTheBaseInItsColour()
    {
        // Trace: the tower costs 100, taking 300 to 200. Colour 1 is blue and colour 0 orange.
        // Each base lights its own side 0 and one side of each wall beside it, so after both
        // builds every wall has one light of each colour.
        Play();
        Tower tower = Build(1);
        Color blue = ColorService.GetColor(1);
        Assert.Equal("$: 200", Money);
        Assert.Equal(Scenes.towerBase.transform, Scenes.towerBase.actualTower.transform.parent);
        Assert.Equal(blue, tower.GetComponent<MeshRenderer>().materials[0].GetColor("_Color"));
        Assert.False(Scenes.towerBase.arrow.activeSelf || Menu.gameObject.activeSelf);
        foreach (Light light in new[] { Light(Scenes.towerBase, 0), Light(Scenes.walls[0], 0), Light(Scenes.walls[1], 1) })
            Assert.True(light.enabled && light.color == blue);
        Build(0, OtherBase);
        Color orange = ColorService.GetColor(0);
        Assert.Equal(new[] { blue, blue, orange, orange }, new[] { Light(Scenes.walls[0], 0), Light(Scenes.walls[1], 1), Light(Scenes.walls[1], 0), Light(Scenes.walls[0], 1) }.Select(l => l.color));
    }

    [Fact]
    public void UpgradingATowerRaisesItsStageUntilTheLast()
    {
        // Trace: 300 + 200 = 500, less 100 for the tower, is 400. The upgrades cost 50, 100 and
        // then 150 (350 - 100 - 150 = 100), and after stage 3 the upgrade button is hidden.
        Play();
        MoneyController.GetMoney(200);
        Tower tower = Build(1);
        TowerBase towerBase = Scenes.towerBase;
        Tap(towerBase.transform.position);
        Assert.True(Menu.upgradePart.activeSelf && towerBase.upgradeUi.activeSelf);
        Assert.False(Menu.towerPart.activeSelf);
        Assert.Equal("$: 50", Menu.upgradePrice.text);
        Press(Menu.upgradeButton);
        Assert.Equal(1, tower.upgradeStage);
        Assert.Equal("$: 350", Money);
        Assert.Equal("$: 100", Menu.upgradePrice.text);
        Assert.True(towerBase.upgradeUi.transform.GetChild(0).GetChild(0).gameObject.activeSelf);
        Press(Menu.upgradeButton);
        Press(Menu.upgradeButton);
        Assert.Equal(3, tower.upgradeStage);
        Assert.Equal("$: 100", Money);
        Assert.False(Menu.upgradeButton.gameObject.activeSelf);
    }

    [Fact]
    public void SellingATowerRemovesItAndResetsTheBase()
    {
        // The tower is sold after one upgrade, so the reset must also clear the upgrade mark that
        // stage 1 showed.
        Play();
        Build(1);
        TowerBase towerBase = Scenes.towerBase;
        Tap(towerBase.transform.position);
        Press(Menu.upgradeButton);
        Press(Menu.sellButton);
        Assert.True(towerBase.actualTower == null);
        Assert.True(towerBase.arrow.activeSelf);
        Assert.False(Light(towerBase, 0).enabled || Light(Scenes.walls[0], 0).enabled || Light(Scenes.walls[1], 1).enabled);
        Assert.False(towerBase.upgradeUi.activeSelf || towerBase.upgradeUi.transform.GetChild(0).GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void TheCampaignIsWonWhenItsLastWaveAndTheBossAreGoneAndNextPlaysTheNextLevel()
    {
        // A colour-1 tower and the rocket tower hold level 11 to its end within 1500 frames. The
        // 400 score meets the gold threshold, so medal 3 is shown and saved and level 12 is
        // released. Sixty more seconds check that the won panel does not change. The next-level
        // button and the loading scene's start button then bring up Level12.
        Play();
        Build(1);
        Build(2, OtherBase);
        Assert.Equal("Blue", Scenes.waveController.spawnPoints[0].GetComponentInChildren<SpriteRenderer>().sprite.name);
        Assert.True(Until(() => Scenes.endPanel.gameObject.activeSelf, 1500));
        Assert.True(Scenes.endPanel.levelPart.activeSelf && Scenes.endPanel.nextLevelButton.activeSelf);
        Assert.Equal("Score: 400", Scenes.endPanel.scoreText.text);
        Assert.Equal(ColorService.GetMedalColor(3), Scenes.endPanel.medal.color);
        Assert.Equal(3, SaveManager.GetLevelMedal(11));
        Assert.Equal(400, SaveManager.GetLevelScore(11));
        Assert.Equal(12, SaveManager.GetActualLevel());
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("BossShip").Count(w => w.GetComponent<Wing>().dead));
        Host.Seconds(60);
        Assert.True(Scenes.endPanel.levelPart.activeSelf && Scenes.endPanel.nextLevelButton.activeSelf && !Scenes.endPanel.losePart.activeSelf);
        Assert.Equal("Score: 400", Scenes.endPanel.scoreText.text);

        Press(Scenes.endPanel.nextLevelButton.GetComponent<Button>());
        Host.Frames(5);
        Press(Scenes.loadingScene.startButton.GetComponent<Button>());
        Assert.Equal("Level12", SceneManager.GetActiveScene().name);
        Assert.Equal(12, GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().levelId);
    }

    [Fact]
    public void ShipsStopAtAWallFireAtItAndFlyOnWhenItIsGone()
    {
        // After 12 s the first ship stands between x = 5 and 6, firing at wall 1. With the wall
        // gone, 10 more seconds bring the ship to between 3 and 4, and the core takes damage.
        Play();
        Host.Seconds(12);
        Transform ship = GameObject.FindGameObjectWithTag("Ship").transform;
        float stop = ship.position.x;
        Assert.True(Scenes.walls[1].life < 100);
        Assert.InRange(stop, 5, 6);
        Scenes.walls[1].Damage(100);
        Host.Seconds(10);
        Assert.InRange(ship.position.x, 3, 4);
        Assert.True(Scenes.coreLife.life < 100);
    }

    [Fact]
    public void ABeamShipHoldsItsBeamOnAWallUntilTheWallIsGone()
    {
        // A heavy ship is placed at x = -8 facing +x (90 degrees). Once its beam has entered, the
        // beam takes 4 life from wall 0 in 1.2 s.
        Play();
        GameObject ship = ObjectPool.instance.GetObjectForType("HeavyShip", false);
        ship.transform.position = new Vector3(-8, 0, 0);
        ship.transform.rotation = Quaternion.Euler(0, 90, 0);
        ShipBeam beam = null, next = null;
        // Gives an active untagged object's ShipBeam that passes the filter, else null.
        ShipBeam Beam(Func<ShipBeam, bool> which) => GameObject.FindGameObjectsWithTag("Untagged").Select(g => g.GetComponent<ShipBeam>()).FirstOrDefault(b => b != null && which(b));
        Assert.True(Until(() => (beam = Beam(b => b.enter)) != null, 300));
        float life = Scenes.walls[0].life;
        Host.Seconds(1.2f);
        Assert.Equal(life - 4, Scenes.walls[0].life);

        // The beam pools itself (as when what it hits is gone) and serves another ship: this one fires a new beam and leaves the other's.
        beam.PoolShoot();
        beam.gameObject.SetActive(true);
        Assert.True(Until(() => (next = Beam(b => b != beam && b.enter)) != null, 300));
        Scenes.walls[0].Damage(100);
        Host.Frames(2);
        Assert.False(next.gameObject.activeSelf);
        Assert.True(beam.gameObject.activeSelf);
    }

    [Fact]
    public void ShotsLiveTheirLifetimeFromWhenTheyAreFiredAndArePooledOnce()
    {
        // Both shots and the ship are moved to y = 10, away from the level, and 0.8 s pass. The
        // tower shot is then put on the ship's body (child 1). Within 0.26 s it hits, leaving the
        // body 20 life, and is pooled.
        Play();
        Host.Seconds(5);
        var away = new Vector3(0, 10, 0);
        GameObject shipShot = ObjectPool.instance.GetObjectForType("Shot", false);
        GameObject ship = ObjectPool.instance.GetObjectForType("LightShip", false);
        TowerShot shot = ObjectPool.instance.GetObjectForType("TowerShot", false).GetComponent<TowerShot>();
        shipShot.transform.position = ship.transform.position = shot.transform.position = away;
        Host.Seconds(0.8f);
        Transform body = ship.transform.GetChild(1);
        shot.target = body;
        shot.transform.position = body.position;
        Host.Seconds(0.26f);
        Assert.Equal(20, body.GetComponent<HealthManager>().life);
        Assert.False(shot.gameObject.activeSelf);

        // Its lifetime ended before the hit's explosion did; fired again, it flies its whole lifetime.
        shot.gameObject.SetActive(true);
        shot.resetShot(0);
        shot.target = null;
        Host.Seconds(0.2f);
        Assert.True(shot.gameObject.activeSelf);
        // The ship's shot, fired earlier and left alone since, must be pooled within 100 frames.
        Assert.True(Until(() => !shipShot.activeSelf, 100));
    }

    [Fact]
    public void AnUpgradedTowerHitsHarderAndADestroyedShipPays()
    {
        // Trace: a body showing 15 life has taken one stage-1 hit from its 30. The money is 300 -
        // 100 for the tower - 50 for the upgrade + 25 for the ship = 175.
        Play();
        Build(1);
        Tap(Scenes.towerBase.transform.position);
        Press(Menu.upgradeButton);
        HealthManager body = null;
        Assert.True(Until(() => (body = GameObject.FindGameObjectsWithTag("ShipBody").Select(b => b.GetComponent<HealthManager>()).FirstOrDefault(h => h.life < 30)) != null, 600));
        Assert.Equal(15, body.life);
        Assert.True(Until(() => Score == "Score: 100", 200));
        Assert.Equal("$: 175", Money);
        Assert.Contains(GameObject.FindGameObjectsWithTag("Untagged"), g => g.GetComponent<Fragment>() != null);
    }

    [Fact]
    public void DamagingAWallCostsScoreShakesFlickersAndSmokes()
    {
        // Trace: the score goes 100 - 30 = 70. The shake and the light's flicker end within a
        // second, and at 70 life only the first smoke burns. After 60 damage the core has 40 life,
        // so 4 s later the bar reads 40 with a red fill.
        Play();
        Vector3 rest = Scenes.levelCamera.transform.position;
        ScoreController.PositivScore(100);
        HealthManager wall = Scenes.walls[0];
        wall.Damage(30);
        Host.Frames(2);
        Assert.Equal("Score: 70", Score);
        Assert.NotEqual(rest, Scenes.levelCamera.transform.position);
        Assert.Equal(0, Light(wall, 0).intensity);
        Assert.True(wall.GetComponent<Wall>().smokes[0].activeSelf);
        Assert.False(wall.GetComponent<Wall>().smokes[1].activeSelf);
        Host.Seconds(1);
        Assert.Equal(rest, Scenes.levelCamera.transform.position);
        Assert.Equal(1, Light(wall, 0).intensity);
        Scenes.coreLife.Damage(60);
        Host.Seconds(4);
        Slider bar = Named("Healtbar").GetComponent<Slider>();
        Assert.Equal(40, bar.value, 0);
        Assert.Equal(new Color(1, 0, 0), bar.GetComponent<Healtbar>().fill.color);
    }

    [Fact]
    public void RepairRestoresEveryWallTakesTheCostAndRaisesIt()
    {
        // Trace: 300 + 1000 = 1300, and the repair takes 1000, leaving 300. The next repair's
        // label reads 6k, more than the 300 left, so the button is disabled.
        Play();
        MoneyController.GetMoney(1000);
        Scenes.walls[0].Damage(10);
        Scenes.walls[1].Damage(100);
        Host.Frames(2);
        Assert.False(Scenes.walls[1].gameObject.activeSelf);
        Button repair = Named("Repair").GetComponent<Button>();
        Assert.True(repair.interactable);
        Press(repair);
        Assert.True(Scenes.walls.All(w => w.life == 100 && w.gameObject.activeSelf));
        Assert.DoesNotContain(Scenes.walls[1].GetComponent<Wall>().smokes, s => s.activeSelf);
        Assert.Equal("$: 300", Money);
        Assert.Equal("6k", repair.GetComponentInChildren<Text>().text);
        Assert.False(repair.interactable);
    }

    [Fact]
    public void MoneyAndScoreStartAgainInEachLevel()
    {
        // Play(true) loads the endless level after level 11, and the money and score go back to
        // 300 and 0.
        Play();
        Assert.Equal("$: 300", Money);
        Assert.Equal("Score: 0", Score);
        MoneyController.GetMoney(25);
        ScoreController.PositivScore(100);
        Assert.Equal("$: 325", Money);
        Assert.Equal("Score: 100", Score);
        Play(true);
        Assert.Equal("$: 300", Money);
        Assert.Equal("Score: 0", Score);
    }

    [Fact]
    public void AnEndlessRunEndsInSlowMotionWithItsScoreSavedAndShown()
    {
        // The cloud save's image is expected in folder/saves, where GameTest points
        // PLAYGAMES_SAVES. Slow motion is checked right at the end, between 0.01 and 0.99, and 4 s
        // later time stands at 0.
        SignInAtStart();
        EndEndless();
        EndPanel end = Scenes.endPanel;
        Assert.InRange(Time.timeScale, 0.01f, 0.99f);
        Assert.True(end.endlessPart.activeSelf && end.newHighscoreMark.activeSelf);
        Assert.False(end.levelPart.activeSelf || end.losePart.activeSelf || end.pausePart.activeSelf);
        Assert.Equal("Score: 400", end.scoreText.text);
        Assert.Equal(400, SaveManager.GetHighscore());
        Assert.True(File.Exists(Screenshot.tempScreenDestination));
        Assert.True(File.Exists(Path.Combine(folder, "saves", "CloudSave.png")));
        Host.Seconds(4);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void PauseStopsTimeAndTouchUntilPlay()
    {
        // While the game is paused, a tap on the tower base opens no menu; after Play the same tap
        // does. The pause text lists the score and the three medal thresholds.
        Play();
        Press(Named("Pause").GetComponent<Button>());
        Assert.Equal(0, Time.timeScale);
        Assert.True(Scenes.endPanel.gameObject.activeSelf && Scenes.endPanel.pausePart.activeSelf);
        Assert.Equal("Score: 0\nBronze: 100\nSilver: 200\nGold: 400", Scenes.endPanel.pauseText.text);
        Tap(Scenes.towerBase.transform.position);
        Assert.False(Menu.gameObject.activeSelf);
        Press(Named("Play").GetComponent<Button>());
        Assert.Equal(1, Time.timeScale);
        Assert.False(Scenes.endPanel.gameObject.activeSelf);
        Tap(Scenes.towerBase.transform.position);
        Assert.True(Menu.gameObject.activeSelf);
    }

    [Fact]
    public void SharingHandsTheScoreAndScreenshotToThePhone()
    {
        // Output catches what Debug.Log writes to the console, which is where these stubs put the
        // Android bridge calls and the OpenURL addresses. In the escaped score text the colon
        // appears as %3A.
        EndEndless();
        void PressAll(params string[] names) { foreach (string name in names) Press(Named(name).GetComponent<Button>()); }
        string log = Output(() => PressAll("Share", "Facebook", "Twitter"));
        Assert.Contains("file://" + Screenshot.tempScreenDestination, log);
        Assert.Contains("Score: 400", log);
        Assert.Contains("facebook.com/dialog/feed", log);
        Assert.Contains("Score%3A400", log);
        // The path is kept before Menu is pressed, because the check is that Menu deletes the
        // file.
        string path = Screenshot.tempScreenDestination;
        Press(Named("Menu").GetComponent<Button>());
        Assert.False(File.Exists(path));
        log = Output(() => PressAll("ShareGame", "Website", "Facebook", "Twitter"));
        Assert.Contains("text/plain", log);
        // Splitting on "OpenURL" gives one more part than there are matches, so this counts three
        // addresses.
        Assert.Equal(3, log.Split("OpenURL").Length - 1);
    }

    [Fact]
    public void TheLevelSelectReportsStageAndMedalAchievementsWhenSignedIn()
    {
        // Play time, levels released up to 16 and gold medals for levels 11 to 16 are saved before
        // the level select opens. The ShowAchievementsUI log then lists the stage achievements at
        // 100%.
        SignInAtStart();
        SaveManager.SetPlayTime(1);
        SaveManager.ReleaseNextLevel(16);
        for (int level = 11; level <= 16; level++) SaveManager.SetMedal(level, 3);
        Press(Scenes.levelsButton);
        string log = Output(Social.ShowAchievementsUI);
        foreach (string id in new[] { "STAGE1_COMPLETE", "STAGE1_BRONZE", "STAGE1_SILVER" })
            Assert.Contains("ACHIEVEMENT_ID_" + id + ": 100%", log);
    }

    [Fact]
    public void SceneEffectsFollowTheGyroAndTheirSettings()
    {
        // Build index 1 is checked first. A gyro rate of (1, 2, 0) held for 2 s moves the
        // background to (20, 10). In level 11, a rock put at x = 29.995 is at -30 one frame later.
        SceneManager.LoadScene(1);
        ParalaxGyro background = Named("Background").GetComponent<ParalaxGyro>();
        Host.Gyro(new Vector3(1, 2, 0));
        Host.Seconds(2);
        Vector2 moved = ((RectTransform)background.transform).anchoredPosition;
        Assert.Equal(20, moved.x, 2);
        Assert.Equal(10, moved.y, 2);
        Assert.Equal("version: 1.0", Named("Version").GetComponent<Text>().text);
        Play();
        GameObject planet = Named("Planet"), rock = Named("Rock");
        Assert.Equal((Color)new Color32(90, 40, 160, 255), planet.GetComponent<MeshRenderer>().material.GetColor("_Color"));
        Assert.Equal((Color)new Color32(200, 180, 255, 255), Named("Ring").GetComponent<MeshRenderer>().material.GetColor("_Color"));
        rock.transform.position = new Vector3(29.995f, -5, 20);
        Host.Frames(1);
        Assert.Equal(-30, rock.transform.position.x);
    }

    [Theory]
    [InlineData(1920, 1080, 60)]
    [InlineData(1440, 960, 68)]
    [InlineData(1024, 768, 72)]
    [InlineData(2160, 1080, 64)]
    public void TheLevelCameraFitsTheScreensRatio(int width, int height, float fieldOfView)
    {
        // The size is set before the load. Then 16:9 gives 60 degrees, 3:2 gives 68, 4:3 gives 72
        // and 2:1 gives 64.
        Host.ScreenSize(width, height);
        Play();
        Assert.Equal(fieldOfView, Scenes.levelCamera.fieldOfView);
    }
}
