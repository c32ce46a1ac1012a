// Stand-in for Google Play Games services: saved games. The cloud store is a folder on this
// machine (the setting PLAYGAMES_SAVES, else "playgames-saves" in the temporary folder) where each
// saved game is name.data (its bytes), name.meta (played time and last-modified ticks, then the
// description) and name.png (its cover).
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus { Success, AuthenticationError }
    public enum SelectUIStatus { SavedGameSelected, UserClosedUI }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
        TimeSpan TotalTimePlayed { get; }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy strategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> callback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate update, byte[] data, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ShowSelectSavedGameUI(string title, uint maxDisplay, bool allowCreate, bool allowDelete, Action<SelectUIStatus, ISavedGameMetadata> callback);
    }

    public struct SavedGameMetadataUpdate
    {
        internal TimeSpan? playedTime;
        internal string description;
        internal byte[] cover;

        public class Builder
        {
            SavedGameMetadataUpdate update;

            public Builder WithUpdatedPlayedTime(TimeSpan time) { update.playedTime = time; return this; }
            public Builder WithUpdatedDescription(string text) { update.description = text; return this; }
            public Builder WithUpdatedPngCoverImage(byte[] png) { update.cover = png; return this; }
            public SavedGameMetadataUpdate Build() => update;
        }
    }

    class FolderSavedGameClient : ISavedGameClient
    {
        readonly ILocalUser user;

        internal FolderSavedGameClient(ILocalUser user) { this.user = user; }

        class Metadata : ISavedGameMetadata
        {
            public string Filename { get; set; }
            public TimeSpan TotalTimePlayed { get; set; }
            public long modified;
            public string description = "";
        }

        static string Folder()
        {
            string dir = Environment.GetEnvironmentVariable("PLAYGAMES_SAVES");
            return Directory.CreateDirectory(string.IsNullOrEmpty(dir) ? Path.Combine(Path.GetTempPath(), "playgames-saves") : dir).FullName;
        }

        static string PathOf(string filename, string ext) => Path.Combine(Folder(), filename + ext);

        static Metadata Load(string filename)
        {
            string[] lines = File.ReadAllText(PathOf(filename, ".meta")).Split('\n', 3);
            return new Metadata { Filename = filename, TotalTimePlayed = TimeSpan.FromTicks(long.Parse(lines[0])), modified = long.Parse(lines[1]), description = lines[2] };
        }

        static void Store(Metadata game, byte[] data)
        {
            game.modified = DateTime.UtcNow.Ticks;
            File.WriteAllBytes(PathOf(game.Filename, ".data"), data);
            File.WriteAllText(PathOf(game.Filename, ".meta"), game.TotalTimePlayed.Ticks + "\n" + game.modified + "\n" + game.description);
        }

        static void Log(string text)
        {
            if (PlayGamesPlatform.DebugLogEnabled)
                Debug.Log("Play Games: " + text);
        }

        /// <summary>
        /// Source and strategy are ignored in this stub: each name has one copy, so no conflict
        /// ever arises.
        /// </summary>
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy strategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (!user.authenticated) {
                Log("cannot open " + filename + ", not signed in");
                callback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }
            if (!File.Exists(PathOf(filename, ".meta")))
                Store(new Metadata { Filename = filename }, new byte[0]);
            Log("opened " + filename);
            callback(SavedGameRequestStatus.Success, Load(filename));
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> callback)
        {
            Log("read " + metadata.Filename);
            callback(SavedGameRequestStatus.Success, File.ReadAllBytes(PathOf(metadata.Filename, ".data")));
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate update, byte[] data, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            Metadata game = Load(metadata.Filename);
            game.TotalTimePlayed = update.playedTime ?? game.TotalTimePlayed;
            game.description = update.description ?? game.description;
            if (update.cover != null)
                File.WriteAllBytes(PathOf(game.Filename, ".png"), update.cover);
            Store(game, data);
            Log("wrote " + game.Filename);
            callback(SavedGameRequestStatus.Success, game);
        }

        /// <summary>
        /// No picker is shown in this stub: title, maxDisplay and both allow flags are ignored and
        /// the most recently written game is chosen, or UserClosedUI comes back when the folder has
        /// none, whereas the real call waits for the player to choose.
        /// </summary>
        public void ShowSelectSavedGameUI(string title, uint maxDisplay, bool allowCreate, bool allowDelete, Action<SelectUIStatus, ISavedGameMetadata> callback)
        {
            Metadata newest = Directory.GetFiles(Folder(), "*.meta").Select(f => Load(Path.GetFileNameWithoutExtension(f))).MaxBy(g => g.modified);
            Log(newest == null ? "no saved game to select" : "selected " + newest.Filename);
            callback(newest == null ? SelectUIStatus.UserClosedUI : SelectUIStatus.SavedGameSelected, newest);
        }
    }
}
