/*
 * Drives the start, menu, settings, level-select and loading scenes through Host presses, keys,
 * pointer moves and stepped frames or seconds, after setting saved state through SaveManager and
 * GameLoader. Each test puts that state in place before Open, then checks the active scene,
 * visible objects and saved values. Sign-in succeeds only after a test sets PLAYGAMES_PLAYER, and
 * the text Output returns for a press is searched for the vibrate call and achievement reports.
 */
using System;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules that start-up and the menus rest on, and their error paths.</summary>
public class MenuRuleTests : MenuTest
{
    [Fact]
    public void ARefusedSignInShowsTheWarningAndItsRetryOpensTheMenu()
    {
        Open(0);
        // Run is started by name; two simulated seconds give it time to fail the sign-in, since no
        // player name is set yet.
        Scenes.gameStart.StartCoroutine("Run");
        Host.Seconds(2);
        Assert.True(Scenes.gameStart.warning.activeSelf);
        Assert.Equal("Start", Scene);

        // Setting a player name before Retry is what lets the second attempt reach the menu.
        Environment.SetEnvironmentVariable("PLAYGAMES_PLAYER", "Tester");
        Host.Press(Find(Scenes.gameStart, "Retry"));
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void SignedOutTheMenuOffersSignInWhichShowsThePlayerOnlyWhenAccepted()
    {
        // Activating the platform without a signed-in player makes the menu start with the
        // logged-out button shown and the services hidden.
        PlayGamesPlatform.InitializeInstance(null);
        PlayGamesPlatform.Activate();
        SaveManager.CheckSaves();
        Open(1);
        MainMenu menu = Scenes.mainMenu;
        Button signIn = menu.loggedOutGoogle.GetComponent<Button>();
        Assert.False(menu.playServices.activeSelf);

        // With no player name yet, this press must leave the logged-out state as it was.
        Host.Press(signIn);
        Assert.True(menu.loggedOutGoogle.activeSelf);
        Assert.False(menu.playServices.activeSelf);

        Environment.SetEnvironmentVariable("PLAYGAMES_PLAYER", "Tester");
        Host.Press(signIn);
        Assert.False(menu.loggedOutGoogle.activeSelf);
        Assert.True(menu.playServices.activeSelf);
        Assert.Equal("Tester", menu.playServices.GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void WithoutACloudSaveTheChoicePanelStaysClosed()
    {
        SignIn();
        SaveManager.CheckSaves();
        Open(1);
        Host.Press(Find(Scenes.mainMenu, "CloudSaves"));
        Assert.False(Scenes.mainMenu.cloudSavePanel.activeSelf);
    }

    [Theory]
    [InlineData(3, "Loading", 0)]
    [InlineData(2, "LevelSelect", 23)]
    public void LaterPlayLoadsTheSceneOrEndlessThroughTheLoadingScreen(int levelId, string scene, int loaderLevel)
    {
        // The loader is preset to 23. Id 3 goes through Loading and resets it to 0, while id 2
        // opens the level select and leaves 23. Play time 5 keeps the tutorial closed.
        GameLoader.LoadLevel(23);
        SaveManager.CheckSaves();
        SaveManager.SetPlayTime(5);
        Open(1);
        Scenes.mainMenu.loadLevel(levelId);
        Assert.Equal(scene, Scene);
        Assert.Equal(loaderLevel, GameLoader.getLevel());
        Assert.False(Scenes.mainMenu.tutorial.activeSelf);
    }

    [Theory]
    [InlineData(0, 0, "Menu", 0)]
    [InlineData(3, 0, "Loading", 1)]
    [InlineData(2, 5, "Menu", 5)]
    public void TheTutorialWrapsToItsFirstPageAndOnlyTheFirstTimeLoadsTheChosenLevel(int levelId, float playTime, string scene, float playTimeAfter)
    {
        // Rows: id 0 with no play time closes but stays in Menu at play time 0. Id 3 with no play
        // time loads Loading and sets play time 1. Id 2 with play time 5 stays in Menu and keeps
        // 5. Two presses page through and close, back on page one.
        SaveManager.CheckSaves();
        SaveManager.SetPlayTime(playTime);
        Open(1);
        GameObject tutorial = Scenes.mainMenu.tutorial;
        tutorial.GetComponent<Tutorial>().levelId = levelId;
        tutorial.SetActive(true);
        Host.Press(tutorial.GetComponent<Button>());
        Host.Press(tutorial.GetComponent<Button>());

        Assert.False(tutorial.activeSelf);
        Assert.Equal("Tutorial1", tutorial.GetComponent<Image>().sprite.name);
        Assert.Equal(scene, Scene);
        Assert.Equal(playTimeAfter, SaveManager.GetPlayTime());
        // Reopened, one press only turns to page two, so paging restarted from the first page.
        if (scene != "Menu") return;
        tutorial.SetActive(true);
        Host.Press(tutorial.GetComponent<Button>());
        Assert.True(tutorial.activeSelf);
    }

    [Theory]
    [InlineData("Rumble", "RumbleOff", 1, "RumbleOn", 0)]
    [InlineData("Effects", "EffectsOn", 1, "EffectsOff", 0)]
    [InlineData("Music", "MusicOn", 1, "MusicOff", 0)]
    [InlineData("Quality", "QualityHigh", 0, "QualityLow", 5)]
    public void EachSettingsToggleSavesAndShowsItsNewState(string setting, string first, int savedAfterFirst, string second, int savedAfterSecond)
    {
        // The visible button names the current state: pressing it hides it and shows the other.
        // Quality reads 0 after QualityHigh and 5 after QualityLow.
        SaveManager.CheckSaves();
        Open(1);
        Settings settings = Scenes.settings;
        Host.Press(Find(Scenes.mainMenu, "Settings"));
        Host.Frames(1);

        void Toggle(string pressed, string shown, int saved)
        {
            string output = Output(() => Assert.True(Host.Press(Find(settings, pressed))));
            Assert.False(Find(settings, pressed).gameObject.activeSelf);
            Assert.True(Find(settings, shown).gameObject.activeSelf);
            Assert.Equal(saved, setting switch
            {
                "Rumble" => SaveManager.GetRumble(),
                "Effects" => SaveManager.GetEffectMute(),
                "Music" => SaveManager.GetMusicMute(),
                _ => QualitySettings.GetQualityLevel()
            });
            // Vibration is expected only when rumble has just been turned on.
            Assert.Equal(setting == "Rumble" && saved == 1, output.Contains("Handheld.Vibrate"));
            // After every press, the settings source follows the saved effect mute, and the menu
            // music follows the saved music mute by being disabled.
            Assert.Equal(SaveManager.IsEffectMute(), settings.GetComponent<AudioSource>().mute);
            Assert.Equal(SaveManager.IsMusicMute(), !MenuMusic.instance.GetComponent<AudioSource>().enabled);
        }
        Toggle(first, second, savedAfterFirst);
        Toggle(second, first, savedAfterSecond);
    }

    [Fact]
    public void LevelMusicIsMutedWhenMusicIsOffAndThePlaylistPlaysTheNextTrackThenWraps()
    {
        // Music is muted before the object is built, so the source starts muted. Each track lasts
        // one second: at 1.5 s the second plays, and at 2.5 s the list has wrapped.
        SaveManager.SetMusicMute(true);
        AudioSource music = null;
        Host.Build(() =>
        {
            music = new GameObject("Music", typeof(AudioSource), typeof(Music), typeof(Playlist)).GetComponent<AudioSource>();
            music.GetComponent<Playlist>().tracks = new[] { new AudioClip("Track1", 1), new AudioClip("Track2", 1) };
        });
        Assert.True(music.mute);
        Assert.Equal("Track1", music.clip.name);
        Host.Seconds(1.5f);
        Assert.Equal("Track2", music.clip.name);
        Host.Seconds(1);
        Assert.Equal("Track1", music.clip.name);
        Assert.True(music.isPlaying);
    }

    [Theory]
    [InlineData(5, new[] { 0, 0, 0, 0, 0, 0 })]
    [InlineData(23, new[] { 6, 3, 0, 0, 0, 0 })]
    [InlineData(66, new[] { 6, 6, 6, 6, 6, 6 })]
    public void TheLevelSelectOpensTheLevelsUpToTheSavedProgress(int progress, int[] openPerStage)
    {
        // Releasing after progress - 1 makes progress the reached level. With 23, all six stage-1
        // levels and 21 to 23 are open, giving 6 and 3. Child 1 marks an open level.
        SaveManager.ReleaseNextLevel(progress - 1);
        Open(2);
        Assert.Equal(openPerStage, Scenes.levelMenu.levels.Select(s => s.stagesButtons.Count(b => b.transform.GetChild(1).gameObject.activeSelf)));
    }

    [Fact]
    public void EscapeLeavesTheLevelSelectForTheMenu()
    {
        SaveManager.CheckSaves();
        Open(2);
        Host.Key("escape", true);
        Host.Frames(1);
        Host.Key("escape", false);
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void AfterASwipeTheStageListSnapsToTheNearestStage()
    {
        SaveManager.CheckSaves();
        Open(2);
        var content = (RectTransform)Scenes.levelMenu.levels[0].transform.parent;
        // The content is dragged to x = -1000 between press and release; three seconds later it
        // must rest at -800, rounded to whole units.
        Host.Pointer(new Vector3(960, 540, 0), true);
        Host.Frames(1);
        content.anchoredPosition = new Vector2(-1000, 0);
        Host.Pointer(new Vector3(400, 540, 0), false);
        Host.Seconds(3);
        Assert.Equal(-800, content.anchoredPosition.x, 0);
    }

    [Theory]
    [InlineData(23, 2, "Level23")]
    [InlineData(71, -1, "Endless")]
    public void TheLoadingScreenShowsTheStageAndLoadsItsLevelOrEndlessAboveTheLastStage(int level, int text, string scene)
    {
        // Level 23 needs a scene to load and lights text index 2; 71, above 66, lights none and
        // loads Endless.
        Host.AddScene(-2, "Level23", () => { });
        GameLoader.LoadLevel(level);
        Host.Frames(1);
        LoadingScene loading = Scenes.loadingScene;
        Assert.Equal(text, Array.FindIndex(loading.texts, t => t.activeSelf));

        Host.Frames(5);
        Host.Press(loading.startButton.GetComponent<Button>());
        Tap();
        Assert.Equal(scene, Scene);
    }

    [Theory]
    [InlineData(16, 16, 3, 25000, new string[0])]
    [InlineData(66, 65, 2, 25001, new[] { "STAGE1_COMPLETE", "STAGE1_BRONZE", "STAGE1_SILVER", "STAGE3_REACHED", "STAGE3_BRONZE", "STAGE3_SILVER", "ENDLESS_25000" })]
    [InlineData(66, 66, 1, 100001, new[] { "STAGE1_COMPLETE", "STAGE1_BRONZE", "STAGE3_REACHED", "STAGE3_BRONZE", "ALL_STAGES_COMPLETE", "STAGE6_BRONZE", "ENDLESS_25000", "ENDLESS_100000" })]
    [InlineData(66, 66, 2, 0, new[] { "STAGE1_COMPLETE", "STAGE1_BRONZE", "STAGE1_SILVER", "STAGE3_REACHED", "STAGE3_BRONZE", "STAGE3_SILVER", "ALL_STAGES_COMPLETE", "STAGE6_BRONZE", "STAGE6_SILVER" })]
    [InlineData(66, 66, 3, 0, new[] { "STAGE1_COMPLETE", "STAGE1_BRONZE", "STAGE1_SILVER", "STAGE3_REACHED", "STAGE3_BRONZE", "STAGE3_SILVER", "ALL_STAGES_COMPLETE", "STAGE6_BRONZE", "STAGE6_SILVER" })]
    public void TheMenuReportsTheAchievementsOfTheProgressMedalsAndHighscore(int progress, int medalsUpTo, int medal, int highscore, string[] expected)
    {
        // The loop gives the medal to every number from 11 to medalsUpTo. Row one (progress 16,
        // highscore 25000) expects nothing. Medal 2 up to 65 leaves stage 6 without bronze or
        // silver, medal 1 gives only bronze, and medal 3 expects the same set as medal 2.
        SignIn();
        SaveManager.CheckSaves();
        SaveManager.ReleaseNextLevel(progress - 1);
        for (int level = 11; level <= medalsUpTo; level++) SaveManager.SetMedal(level, medal);
        SaveManager.CheckSetNewHighscore(highscore);
        Open(1);
        string shown = Output(() => Host.Press(Find(Scenes.mainMenu, "Achievements")));

        // Each id must be the second word of an Achievement line, colon included. Both sides are
        // sorted, so order is free but counts must match.
        Assert.Equal(expected.Select(id => "ACHIEVEMENT_ID_" + id + ":").Order(),
            shown.Split('\n').Where(line => line.StartsWith("Achievement ")).Select(line => line.Split(' ')[1]).Order());
    }
}
