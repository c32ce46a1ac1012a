/*
 * Follows the player's path through start-up, the main menu, settings, the level select and the
 * loading screen. MenuTest supplies the shared steps: loading a scene by build index, finding
 * buttons by name, and tapping the screen. Each test writes saves or signs in first, then checks
 * scene names, visible objects, saved values and the text Output returns for presses.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>What the start-up and menu tests share: opening scenes, finding buttons, tapping.</summary>
public abstract class MenuTest : GameTest
{
    /// <summary>
    /// One frame is stepped after loading so the scene is in place before the caller inspects it.
    /// </summary>
    protected static void Open(int scene)
    {
        SceneManager.LoadScene(scene);
        Host.Frames(1);
    }

    protected static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Inactive buttons are searched too, so hidden panels can be reached; First throws if no
    /// button has the name.
    /// </summary>
    protected static Button Find(Component root, string name) => root.GetComponentsInChildren<Button>(true).First(b => b.name == name);

    /// <summary>
    /// Two frames down and two up let both the press and the release register.
    /// </summary>
    protected static void Tap()
    {
        Host.Pointer(new Vector3(960, 540, 0), true);
        Host.Frames(2);
        Host.Pointer(new Vector3(960, 540, 0), false);
        Host.Frames(2);
    }
}

/// <summary>Start-up and the menus, each along the player's path (the cloud save after a run is in SaveManagerTests).</summary>
public class StartAndMenuTests : MenuTest
{
    [Fact]
    public void StartUpGivesDefaultsKeepsTheScreenAwakeAndStopsAtTheGenuineCheck()
    {
        // A player is set, yet start-up must stop at the not-genuine dialog without signing in.
        // Clearing sleepTimeout first makes the NeverSleep assertion prove start-up set it.
        Environment.SetEnvironmentVariable("PLAYGAMES_PLAYER", "Tester");
        Screen.sleepTimeout = 0;
        string shown = Output(() => { SceneManager.LoadScene(0); Host.Seconds(2); });

        Assert.Contains("setMessage(This copy is not genuine)", shown);
        Assert.Contains("create().show()", shown);
        Assert.Equal(11, SaveManager.GetActualLevel());
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.Equal("Start", Scene);
        Assert.False(Social.localUser.authenticated);
    }

    [Fact]
    public void SignedInTheCloudSaveIsRestoredAndTheMenuOpens()
    {
        SignIn();
        SaveManager.CheckSaves();
        SaveManager.ReleaseNextLevel(16);
        SaveManager.CheckSetNewHighscore(4000);
        SaveManager.SetPlayTime(120);
        SaveManager.SaveGame("CloudSave");
        // Reset leaves only the cloud copy, so level 21 and highscore 4000 in the menu can only
        // come from it.
        Host.Reset();
        Scenes.Register();

        Open(0);
        Scenes.gameStart.StartCoroutine("Run");
        Host.Seconds(2);

        Assert.Equal("Menu", Scene);
        Assert.Equal("4000", Scenes.mainMenu.highscoreText.text);
        Assert.Equal(21, SaveManager.GetActualLevel());
    }

    [Fact]
    public void SignedInTheMenuShowsThePlayerAndTheServicesShowTheHighscore()
    {
        SignIn();
        SaveManager.CheckSaves();
        SaveManager.CheckSetNewHighscore(30000);
        Open(1);
        MainMenu menu = Scenes.mainMenu;
        // Highscore 30000 is past 25000, so the endless achievement is reported at 100%.
        string shown = Output(() => { Host.Press(Find(menu, "Leaderboard")); Host.Press(Find(menu, "Achievements")); });

        Assert.Equal("30000", menu.highscoreText.text);
        Assert.Equal("Tester", menu.playServices.GetComponentInChildren<Text>().text);
        Assert.False(menu.loggedOutGoogle.activeSelf);
        Assert.Contains("Leaderboard LEADERBOARD_ID_PLACEHOLDER: 30000", shown);
        Assert.Contains("Achievement ACHIEVEMENT_ID_ENDLESS_25000: 100%", shown);
    }

    [Fact]
    public void FirstPlayOpensTheTutorialWhichPagesThenLoadsTheLevelSelect()
    {
        SaveManager.CheckSaves();
        Open(1);
        GameObject tutorial = Scenes.mainMenu.tutorial;
        // With no play time, the levels button opens the tutorial for id 2; its two pages lead to
        // the level select with play time 1.
        Host.Press(Scenes.levelsButton);
        Assert.True(tutorial.activeSelf);
        Assert.Equal(2, tutorial.GetComponent<Tutorial>().levelId);
        Assert.Equal("Tutorial1", tutorial.GetComponent<Image>().sprite.name);

        Host.Press(tutorial.GetComponent<Button>());
        Assert.Equal("Tutorial2", tutorial.GetComponent<Image>().sprite.name);
        Host.Press(tutorial.GetComponent<Button>());

        Assert.Equal("LevelSelect", Scene);
        Assert.Equal(1, SaveManager.GetPlayTime());
    }

    [Fact]
    public void AChosenCloudSaveIsLoadedWithLessPlayTimeAndThePanelCloses()
    {
        SignIn();
        SaveManager.CheckSaves();
        SaveManager.SetMedal(11, 2);
        SaveManager.SetPlayTime(10);
        SaveManager.SaveGame("CloudSave");
        SaveManager.SetMedal(11, 0);
        SaveManager.SetPlayTime(40);
        Open(1);
        MainMenu menu = Scenes.mainMenu;

        // Local 40 exceeds the cloud's 10, so the load is an explicit choice. Load must read the
        // file exactly once, counted in the debug log, and restore medal 2 and play time 10.
        Host.Press(Find(menu, "CloudSaves"));
        Host.Press(Find(menu, "CloudSaves"));
        Assert.True(menu.cloudSavePanel.activeSelf);
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        Assert.Single(Output(() => Host.Press(Find(menu, "Load"))).Split('\n'), line => line.Contains("read CloudSave"));

        Assert.Equal(2, SaveManager.GetLevelMedal(11));
        Assert.Equal(10, SaveManager.GetPlayTime());
        Assert.False(menu.cloudSavePanel.activeSelf);
    }

    [Fact]
    public void SettingsOpenWithTheSavedStatesAndBackHidesThem()
    {
        SaveManager.CheckSaves();
        SaveManager.SetRumble(true);
        SaveManager.SetMusicMute(true);
        Open(1);
        Settings settings = Scenes.settings;
        // Only active buttons are listed, so the names show each setting's displayed state.
        string Shown() => string.Join(" ", settings.GetComponentsInChildren<Button>().Select(b => b.name));

        Host.Press(Find(Scenes.mainMenu, "Settings"));
        Host.Frames(1);
        Assert.Equal("RumbleOn EffectsOn MusicOff QualityHigh Back", Shown());
        Host.Press(settings.backButton.GetComponent<Button>());
        Host.Frames(1);
        Assert.Equal("", Shown());
    }

    [Fact]
    public void OneMenuMusicPlaysAcrossMenusSilentWhenMusicIsOffAndTheCoreLightsFollowTheMusic()
    {
        SaveManager.CheckSaves();
        SaveManager.SetMusicMute(true);
        Open(1);
        // The kept menu music must be the only MainCameraMenu object in the level select, disabled
        // while muted.
        GameObject music = MenuMusic.instance;
        Open(2);

        Assert.Same(music, GameObject.FindGameObjectsWithTag("MainCameraMenu").Single());
        Assert.False(music.GetComponent<AudioSource>().enabled);

        SceneManager.LoadScene("Level11");
        Host.Frames(1);
        // Both lights must stay within 2.1 to 6.9 and change between samples while the level's
        // second track plays; a silent clip sets them to 2.
        Light[] lights = { GameObject.FindGameObjectWithTag("MusicLight").GetComponent<Light>(), GameObject.FindGameObjectWithTag("MusicLight2").GetComponent<Light>() };
        float[] track1 = lights.Select(l => l.intensity).ToArray();
        Host.Seconds(5);
        AudioSource level = LevelTests.Named("Music").GetComponent<AudioSource>();
        Assert.Equal("Track2", level.clip.name);
        Assert.All(track1.Concat(lights.Select(l => l.intensity)), i => Assert.InRange(i, 2.1f, 6.9f));
        Assert.All(lights, (l, i) => Assert.NotEqual(track1[i], l.intensity));

        level.clip = new AudioClip("Silent", 90);
        level.Play();
        Host.Frames(1);
        Assert.Equal(new[] { 2f, 2f }, lights.Select(l => l.intensity));
    }

    [Fact]
    public void TheLevelSelectOpensReachedLevelsWithTheirMedalsAndPickingOneLoadsIt()
    {
        SaveManager.CheckSaves();
        // Winning 11 opens 12: the first two buttons show child 1, the third child 0, and medal 2
        // shows Silver.
        SaveManager.ReleaseNextLevel(11);
        SaveManager.SetMedal(11, 2);
        Open(2);
        Transform[] levels = Scenes.levelMenu.levels[0].stagesButtons.Select(b => b.transform).ToArray();

        Assert.Equal(new[] { false, false, true }, levels.Take(3).Select(l => l.GetChild(0).gameObject.activeSelf));
        Assert.Equal(new[] { true, true, false }, levels.Take(3).Select(l => l.GetChild(1).gameObject.activeSelf));
        Image medal = levels[0].GetChild(1).GetChild(0).GetComponent<Image>();
        Assert.True(medal.gameObject.activeSelf);
        Assert.Equal("Silver", medal.sprite.name);
        Assert.False(levels[1].GetChild(1).GetChild(0).gameObject.activeSelf);

        Host.Press(levels[1].GetChild(1).GetComponent<Button>());
        Assert.Equal("Loading", Scene);
        Assert.Equal(12, GameLoader.getLevel());
    }

    [Fact]
    public void TheLoadingScreenLoadsEndlessInTheBackgroundAndATapEntersIt()
    {
        SaveManager.CheckSaves();
        Open(1);
        // The first text shows while Endless loads. After five frames the tap prompt replaces it,
        // and a tap enters Endless without the menu music object.
        GameLoader.LoadEndless();
        Host.Frames(1);
        LoadingScene loading = Scenes.loadingScene;
        Assert.True(loading.texts[0].activeSelf);
        Assert.False(loading.tapToStart.activeSelf);

        Host.Frames(5);
        Assert.False(loading.texts[0].activeSelf);
        Assert.True(loading.tapToStart.activeSelf);
        Assert.Equal("Loading", Scene);
        Tap();

        Assert.Equal("Endless", Scene);
        Assert.Null(GameObject.FindGameObjectWithTag("MainCameraMenu"));
    }

    [Fact]
    public void TheLevelSelectsBackButtonLoadsTheMenu()
    {
        SaveManager.CheckSaves();
        Open(2);
        Host.Press(Find(Scenes.levelMenu, "Back"));
        Assert.Equal("Menu", Scene);
    }
}
