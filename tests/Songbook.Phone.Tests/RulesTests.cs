/*
 * Tests the repository's player, playlist and favorite rules, the two bool converters and the
 * settings lookup, without a phone. Databases implements both database interfaces in memory.
 * Repository() seeds it with three songs and builds a SongbookRepository over it. LoadSongs must
 * run first, because the player and playlist queries read the loaded songs.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Songbook.Converters;
using Songbook.Data;
using Songbook.Models;
using Songbook.Services;

namespace Songbook.Phone.Tests
{
    public class RulesTests
    {
        /// <summary>
        /// Songs and playlists in memory, numbered as SQLite numbers new rows.
        /// </summary>
        private class Databases : ISongDatabase, IPlaylistDatabase
        {
            public List<Song> Songs = new List<Song>();
            public List<Playlist> Playlists = new List<Playlist>();
            public List<PlaylistSong> PlaylistSongs = new List<PlaylistSong>();
            /// <summary>
            /// One counter serves both tables, so playlist ids and playlist-song ids never repeat.
            /// It starts at 0, so the first saved row gets 1.
            /// </summary>
            private int lastId;

            public Task<List<Song>> GetSongs() => Task.FromResult(Songs.ToList());
            /// <summary>
            /// These return copies, so changing a loaded object does not change storage until it is
            /// saved again. That is why the renamed playlist below must be saved before the stored
            /// row is checked.
            /// </summary>
            public Task<List<Playlist>> GetPlaylists() => Task.FromResult(Playlists.Select(p => new Playlist { Id = p.Id, Name = p.Name }).ToList());
            public Task<List<PlaylistSong>> GetPlaylistSongs() => Task.FromResult(PlaylistSongs.Select(p => new PlaylistSong { Id = p.Id, SongId = p.SongId, Playlist = p.Playlist }).ToList());
            /// <summary>
            /// RemoveAll's count of removed rows is the affected-row result.
            /// </summary>
            public Task<int> RemovePlaylist(Playlist playlist) => Task.FromResult(Playlists.RemoveAll(p => p.Id == playlist.Id));
            public Task<int> RemovePlaylistSong(PlaylistSong song) => Task.FromResult(PlaylistSongs.RemoveAll(p => p.Id == song.Id));
            public Task<int> SavePlaylist(Playlist playlist) => Save(Playlists, playlist, p => p.Id, (p, id) => p.Id = id, p => new Playlist { Id = p.Id, Name = p.Name });
            public Task<int> SavePlaylistSong(PlaylistSong song) => Save(PlaylistSongs, song, p => p.Id, (p, id) => p.Id = id, p => new PlaylistSong { Id = p.Id, SongId = p.SongId, Playlist = p.Playlist });

            private Task<int> Save<T>(List<T> rows, T row, System.Func<T, int> id, System.Action<T, int> setId, System.Func<T, T> copy)
            {
                // An id of 0 marks a new row. It gets the next id, and the caller's object is
                // updated too, so saving Favorites and then Rock gives them ids 1 and 2.
                if (id(row) == 0)
                    setId(row, ++lastId);
                // Removing any row with the same id and then adding a copy turns a save of an
                // existing id into a replace. The row moves to the end of the list.
                rows.RemoveAll(r => id(r) == id(row));
                rows.Add(copy(row));
                return Task.FromResult(1);
            }
        }

        private static (SongbookRepository, Databases) Repository()
        {
            var databases = new Databases();
            // Player holds space-separated player codes; song 2 has an empty SurroundSound.
            databases.Songs.Add(new Song { SongID = "1", Title = "A", SurroundSound = "Y", Artist = "X", Player = "98mini 98i" });
            databases.Songs.Add(new Song { SongID = "2", Title = "B", SurroundSound = "", Artist = "Y", Player = "98pro(n)" });
            databases.Songs.Add(new Song { SongID = "3", Title = "C", SurroundSound = "Y", Artist = "Z", Player = "98d 98pro(n)" });
            return (new SongbookRepository(databases, databases), databases);
        }

        /// <summary>
        /// Single throws if the code is missing or appears twice.
        /// </summary>
        private static Player Player(SongbookRepository repository, string code) => repository.LoadPlayers().Single(p => p.PlayerCode == code);

        [Fact]
        public async Task PlayerSongsFilterAndMarks()
        {
            var (repository, _) = Repository();
            await repository.LoadSongs();
            Assert.Equal(new[] { "1" }, repository.LoadPlayerSongs(Player(repository, "98mini")).Select(s => s.SongID));
            Assert.Equal(new[] { "2", "3" }, repository.LoadPlayerSongs(Player(repository, "98pro(n)")).Select(s => s.SongID));
            // For "98pro(n)", song 3's "Y" comes back as the SurroundSound constant, and song 2
            // stays empty.
            Assert.Equal(new[] { "", SongbookRepository.SurroundSound }, repository.LoadPlayerSongs(Player(repository, "98pro(n)")).Select(s => s.SurroundSound));
            // Whether the mark shows depends on the player: "98d" and "98mini" get an empty value
            // for songs stored with "Y", while "98i" gets the constant.
            Assert.Equal(new[] { "" }, repository.LoadPlayerSongs(Player(repository, "98d")).Select(s => s.SurroundSound));
            Assert.Equal(new[] { "" }, repository.LoadPlayerSongs(Player(repository, "98mini")).Select(s => s.SurroundSound));
            Assert.Equal(new[] { SongbookRepository.SurroundSound }, repository.LoadPlayerSongs(Player(repository, "98i")).Select(s => s.SurroundSound));
            // LoadPlayerSongs leaves the loaded song's own value at "Y".
            Assert.Equal("Y", repository.Songs[0].SurroundSound);
        }

        [Fact]
        public async Task PlaylistRowsInsertRenameRemoveAndFavorites()
        {
            var (repository, databases) = Repository();
            await repository.LoadSongs();
            var favorites = new Playlist { Name = "Favorites" };
            var rock = new Playlist { Name = "Rock" };
            await repository.SavePlaylist(favorites);
            await repository.SavePlaylist(rock);
            Assert.True(repository.CheckIfExisting("rOCK"));
            Assert.False(repository.CheckIfExisting("Pop"));

            Assert.True(await repository.InsertSongToPlaylist("Rock", "2"));
            Assert.True(await repository.InsertSongToPlaylist("Rock", "3"));
            // Inserting the same song into the same playlist again returns false.
            Assert.False(await repository.InsertSongToPlaylist("Rock", "3"));
            Assert.True(await repository.InsertSongToPlaylist("Favorites", "3"));
            Assert.True(repository.CheckIfFavorite(Player(repository, "98d"), 3));
            Assert.False(repository.CheckIfFavorite(Player(repository, "98d"), 2));
            Assert.Equal("Gold", repository.LoadPlayerSongs(Player(repository, "98d")).Single().IconFavoriteColor);
            // Reversed, the counts read Rock 2, Favorites 1, so LoadPlaylists lists Favorites
            // first.
            Assert.Equal(new[] { 2, 1 }, repository.LoadPlaylists(Player(repository, "98pro(n)")).Select(p => p.SongCount).Reverse());

            rock = repository.Playlists.Single(p => p.Name == "Rock");
            rock.Name = "Classics";
            await repository.SavePlaylist(rock);
            // PlaylistSong rows refer to the playlist by name, so renaming must carry them over.
            // The songs still load, and the stored rows are later found under "Classics".
            Assert.Equal(new[] { "2", "3" }, repository.LoadSongsFromPlaylist(Player(repository, "98pro(n)"), rock).Select(s => s.SongID));
            Assert.Equal(new[] { "Classics" }, databases.Playlists.Where(p => p.Id == rock.Id).Select(p => p.Name));

            // A second row for song 2 is written straight to storage, past the duplicate check.
            // After reloading, RemoveFromPlaylistSongs removes every row for that song, leaving
            // only song 3.
            await databases.SavePlaylistSong(new PlaylistSong { SongId = 2, Playlist = "Classics" });
            await repository.LoadPlaylists();
            await repository.RemoveFromPlaylistSongs(rock, new Song { SongID = "2" });
            Assert.Equal(new[] { 3 }, databases.PlaylistSongs.Where(p => p.Playlist == "Classics").Select(p => p.SongId));

            await repository.RemovePlaylist(rock);
            // Removing a playlist also removes its song rows.
            Assert.DoesNotContain(databases.PlaylistSongs, p => p.Playlist == "Classics");
            Assert.Equal(new[] { "Favorites" }, repository.Playlists.Select(p => p.Name));
        }

        [Fact]
        public void Converters()
        {
            var favorite = new PlaylistBoolConverter();
            // Only the exact, case-sensitive "Favorites" gives true; null gives false.
            Assert.Equal(true, favorite.Convert("Favorites", typeof(bool), null, CultureInfo.InvariantCulture));
            Assert.Equal(false, favorite.Convert("favorites", typeof(bool), null, CultureInfo.InvariantCulture));
            Assert.Equal(false, favorite.Convert(null, typeof(bool), null, CultureInfo.InvariantCulture));
            var text = new StringNullOrEmptyBoolConverter();
            Assert.Equal(true, text.Convert("Y", typeof(bool), null, CultureInfo.InvariantCulture));
            // A whitespace-only string counts as empty, and a value that is not a string gives
            // false.
            Assert.Equal(false, text.Convert(" ", typeof(bool), null, CultureInfo.InvariantCulture));
            Assert.Equal(false, text.Convert(5, typeof(bool), null, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void AppSettingsLookups()
        {
            Assert.Equal("songs.db3", AppSettingsManager.Settings["songsDb"]);
            Assert.Equal("playlists.db3", AppSettingsManager.Settings["playlistsDb"]);
            Assert.NotEmpty(AppSettingsManager.Settings["recipient"]);
            // A missing key, and a path that goes below a plain string value, both return an empty
            // string rather than failing.
            Assert.Equal("", AppSettingsManager.Settings["missing"]);
            Assert.Equal("", AppSettingsManager.Settings["songsDb:deeper"]);
        }
    }
}
