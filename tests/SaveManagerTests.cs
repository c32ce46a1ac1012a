/*
 * Checks SaveManager's stored values: CheckSaves defaults, the highscore rule, level release
 * across stages, medal and score arrays, and the cloud save written by SaveGame and read by
 * LoadGame. Cloud tests save signed in, then clear local preferences with NewPhone or change them,
 * so only the cloud copy can supply what is asserted.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class SaveManagerTests : GameTest
{
    /// <summary>A new phone: the preferences are gone, the cloud save is still there.</summary>
    static void NewPhone()
    {
        Host.Reset();
        SaveManager.CheckSaves();
        SignIn();
    }

    [Fact]
    public void CheckSavesGivesDefaultsAndKeepsWhatIsSaved()
    {
        // Rumble is set first to show CheckSaves keeps an existing value while filling in defaults
        // such as level 11.
        SaveManager.SetRumble(true);
        SaveManager.CheckSaves();
        Assert.Equal(11, SaveManager.GetActualLevel());
        Assert.Equal(0, SaveManager.GetHighscore());
        Assert.False(SaveManager.IsMusicMute() || SaveManager.IsEffectMute());
        Assert.Equal(0, SaveManager.GetPlayTime());
        Assert.True(SaveManager.IsRumble());
    }

    [Fact]
    public void OnlyAHigherScoreIsANewHighscore()
    {
        SaveManager.CheckSaves();
        // A score equal to the highscore is not new. Level scores follow the same rule per level,
        // and an unscored level reads 0.
        Assert.True(SaveManager.CheckSetNewHighscore(500));
        Assert.False(SaveManager.CheckSetNewHighscore(500));
        Assert.False(SaveManager.CheckSetNewHighscore(300));
        Assert.Equal(500, SaveManager.GetHighscore());

        Assert.True(SaveManager.CheckSetNewLevelHighscore(12, 200));
        Assert.False(SaveManager.CheckSetNewLevelHighscore(12, 100));
        Assert.Equal(200, SaveManager.GetLevelScore(12));
        Assert.Equal(0, SaveManager.GetLevelScore(13));
    }

    [Theory]
    [InlineData(11, 12)]
    [InlineData(16, 21)]
    [InlineData(66, 66)]
    public void ReleaseNextLevelOpensTheNextLevelAcrossStagesAndNeverGoesBack(int won, int expected)
    {
        // Releasing 11 afterwards must not lower progress. Winning 16, the last of stage 1, opens
        // 21, and winning 66 leaves 66.
        SaveManager.CheckSaves();
        SaveManager.ReleaseNextLevel(won);
        SaveManager.ReleaseNextLevel(11);
        Assert.Equal(expected, SaveManager.GetActualLevel());
    }

    [Fact]
    public void MedalsAndScoresOfAllLevelsRoundTrip()
    {
        // Arrays are indexed six per stage: level 24 sits at (2-1)*6 + (4-1) = 9 and level 66 at
        // 35.
        SaveManager.SetMedal(11, 1);
        SaveManager.SetMedal(66, 3);
        SaveManager.CheckSetNewLevelHighscore(24, 900);
        int[] medals = SaveManager.GetMedals(), scores = SaveManager.GetLevelScores();
        Assert.Equal(new[] { 1, 3 }, new[] { medals[0], medals[35] });
        Assert.Equal(900, scores[9]);

        Host.Reset();
        SaveManager.SetMedals(medals);
        SaveManager.SetLevelScores(scores);
        Assert.Equal(3, SaveManager.GetLevelMedal(66));
        Assert.Equal(900, SaveManager.GetLevelScore(24));
    }

    [Fact]
    public void ACloudSaveWithMorePlayTimeRestoresProgressAndSettings()
    {
        SaveManager.CheckSaves();
        SignIn();
        SaveManager.ReleaseNextLevel(16);
        SaveManager.SetMedal(16, 2);
        SaveManager.CheckSetNewHighscore(4000);
        SaveManager.SetEffectMute(true);
        SaveManager.SetMusicMute(true);
        SaveManager.SetRumble(true);
        SaveManager.SetPlayTime(120);
        SaveManager.SaveGame("CloudSave");

        // After NewPhone the play time is back to its default, so the cloud's 120 wins, every
        // value comes from the cloud, and the callback runs.
        NewPhone();
        bool called = false;
        SaveManager.LoadGame("CloudSave", () => called = true);

        Assert.True(called);
        Assert.Equal(21, SaveManager.GetActualLevel());
        Assert.Equal(2, SaveManager.GetLevelMedal(16));
        Assert.Equal(4000, SaveManager.GetHighscore());
        Assert.True(SaveManager.IsEffectMute());
        Assert.True(SaveManager.IsMusicMute());
        Assert.True(SaveManager.IsRumble());
        Assert.Equal(120, SaveManager.GetPlayTime());
    }

    [Fact]
    public void ACloudSaveWithLessPlayTimeIsLoadedOnlyWhenChosen()
    {
        SaveManager.CheckSaves();
        SignIn();
        SaveManager.SetPlayTime(10);
        SaveManager.SaveGame("CloudSave");
        SaveManager.ReleaseNextLevel(11);
        SaveManager.SetPlayTime(50);

        // Local 50 outweighs the cloud's 10, so progress 12 stays and play times add to 60;
        // compareNoTime takes the cloud's 10.
        SaveManager.LoadGame("CloudSave", null);
        Assert.Equal(12, SaveManager.GetActualLevel());
        Assert.Equal(60, SaveManager.GetPlayTime());

        SaveManager.LoadGame("CloudSave", null, compareNoTime: true);
        Assert.Equal(10, SaveManager.GetPlayTime());
    }

    [Fact]
    public void ACloudLoadRefusesDataThatIsNotASaveFile()
    {
        SaveManager.CheckSaves();
        SignIn();
        SaveManager.SetPlayTime(30);
        SaveManager.SaveGame("CloudSave");
        // The cloud file is overwritten with a serialized Version; LoadGame must throw and keep
        // play time 0.
        using (var stream = new MemoryStream())
        {
            new BinaryFormatter().Serialize(stream, new Version(1, 0));
            File.WriteAllBytes(Path.Combine(folder, "saves", "CloudSave.data"), stream.ToArray());
        }

        NewPhone();
        Assert.Throws<SerializationException>(() => SaveManager.LoadGame("CloudSave", null));
        Assert.Equal(0, SaveManager.GetPlayTime());
    }
}
