/*
 * Keeps in-memory caches of songs, playlists and playlist-song rows loaded from two database
 * services, and builds per-player views from them. Each write goes to the playlist database and is
 * followed by LoadPlaylists, which replaces both playlist caches, so later reads see the reloaded
 * lists. LoadSongs must run before the player queries, since those filter the Songs cache.
 * Playlist membership is keyed by playlist name, not id, so renames and removals find rows by
 * name.
 */
using Songbook.Controls;
using Songbook.Models;
using Songbook.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Songbook.Data
{
    public class SongbookRepository : ISongbookRepository
    {
        /// <summary>
        /// Marker string put in a song's SurroundSound field for players that show surround data.
        /// </summary>
        public const string SurroundSound = "\uF5C5";

        public List<Song> Songs = new List<Song>();
        public List<Playlist> Playlists = new List<Playlist>();
        public List<PlaylistSong> PlaylistSongs = new List<PlaylistSong>();

        readonly ISongDatabase _songDatabase;
        readonly IPlaylistDatabase _playlistDatabase;

        public SongbookRepository(ISongDatabase songDatabase, IPlaylistDatabase playlistDatabase)
        {
            _songDatabase = songDatabase;
            _playlistDatabase = playlistDatabase;
        }

        public async Task LoadSongs()
        {
            Songs = await _songDatabase.GetSongs();

            await LoadPlaylists();
        }

        public async Task LoadPlaylists()
        {
            Playlists = await _playlistDatabase.GetPlaylists();
            PlaylistSongs = await _playlistDatabase.GetPlaylistSongs();
        }

        public List<Player> LoadPlayers()
        {
            return new List<Player>()
            {
                new Player()
                {
                    Name = "Premiere 98 mini",
                    ImageUrl = "P98mini.png",
                    PlayerCode = "98mini",
                    Status = String.Empty
                },
                new Player()
                {
                    Name = "Premiere 98i",
                    ImageUrl = "P98i.png",
                    PlayerCode = "98i",
                    Status = String.Empty
                },
                new Player()
                {
                    Name = "Premiere 98 pro(n)",
                    ImageUrl = "P98pro.png",
                    PlayerCode = "98pro(n)",
                    Status = String.Empty
                },
                new Player()
                {
                    Name = "Premiere 98d",
                    ImageUrl = "P98d.png",
                    PlayerCode = "98d",
                    Status = String.Empty
                }
            };
        }

        /// <summary>
        /// Keeps songs whose Player field contains the player's code as a substring and returns new
        /// Song copies, leaving the cached Songs unchanged. A copy's SurroundSound is the marker
        /// only for the 98i and 98pro(n) codes when the source has surround data, else empty; its
        /// icon color is Gold for favorites and Gray otherwise.
        /// </summary>
        public ObservableCollection<Song> LoadPlayerSongs(Player player)
        {
            var songList = new List<Song>();
            var songs = Songs.Where(x => x.Player.Contains(player.PlayerCode)).ToList();

            foreach (var item in songs)
            {
                var surroundSound = string.Empty;
                var favoriteColor = "Gray";

                if (player.PlayerCode == "98i" || player.PlayerCode == "98pro(n)")
                {
                    if (!string.IsNullOrEmpty(item.SurroundSound))
                        surroundSound = SurroundSound;
                }

                // Convert.ToInt32 throws FormatException for a non-numeric SongID and turns null
                // into 0.
                var songId = Convert.ToInt32(item.SongID);
                if (CheckIfFavorite(player, songId))
                    favoriteColor = "Gold";

                songList.Add(new Song()
                {
                    SongID = item.SongID,
                    Title = item.Title,
                    SurroundSound = surroundSound,
                    Artist = item.Artist,
                    Player = item.Player,
                    IconFavoriteColor = favoriteColor
                });
            }

            return new ObservableCollection<Song>(songList);
        }

        /// <summary>
        /// Writes SongCount onto the cached Playlist objects themselves, each count being the size
        /// of that playlist's view for this player; the returned collection holds those same
        /// objects.
        /// </summary>
        public ObservableCollection<Playlist> LoadPlaylists(Player player)
        {
            foreach (var playlist in Playlists)
            {
                playlist.SongCount = LoadSongsFromPlaylist(player, playlist).Count();
            }

            return new ObservableCollection<Playlist>(Playlists);
        }

        /// <summary>
        /// Order follows the rows in PlaylistSongs; ids with no matching song for this player are
        /// dropped, and a repeated row adds the same song twice. Example: rows 5, 9, 5 with only
        /// song 5 on the player give [5, 5].
        /// </summary>
        public ObservableCollection<Song> LoadSongsFromPlaylist(Player player, Playlist playlist)
        {
            var allSongs = LoadPlayerSongs(player);
            var playlistSongIds = PlaylistSongs.Where(x => x.Playlist == playlist.Name).Select(x => x.SongId).ToList();
            var songList = new List<Song>();

            foreach (var id in playlistSongIds)
            {
                var songId = id.ToString();
                var song = allSongs.Where(x => x.SongID == songId).FirstOrDefault();

                if (song != null)
                    songList.Add(song);
            }

            return new ObservableCollection<Song>(songList);
        }

        public async Task<bool> InsertSongToPlaylist(string playlistName, string songId)
        {
            // The duplicate test uses the cached rows, not the database, and compares numerically,
            // so "07" and "7" are the same song.
            var alreadyExist = PlaylistSongs.Where(x => x.Playlist == playlistName).Any(x => x.SongId == Convert.ToInt32(songId));
            if (alreadyExist)
                return false;

            PlaylistSong playlistSong = new PlaylistSong()
            {
                SongId = Convert.ToInt32(songId),
                Playlist = playlistName,
            };

            await _playlistDatabase.SavePlaylistSong(playlistSong);
            await LoadPlaylists();
            return true;
        }

        public async Task SavePlaylist(Playlist playlist)
        {
            // A rename has already changed the playlist's name, so its rows are found in the cache
            // under the name stored before this save. The caches are refreshed only after every
            // row is written.
            var storedName = (await _playlistDatabase.GetPlaylists()).FirstOrDefault(x => x.Id == playlist.Id)?.Name;

            await _playlistDatabase.SavePlaylist(playlist);

            foreach (var song in PlaylistSongs.Where(x => x.Playlist == storedName))
            {
                PlaylistSong playlistSong = new PlaylistSong()
                {
                    Id = song.Id,
                    SongId = song.SongId,
                    Playlist = playlist.Name
                };

                await _playlistDatabase.SavePlaylistSong(playlistSong);
            }

            await LoadPlaylists();
        }

        public async Task RemovePlaylist(Playlist playlist)
        {
            await _playlistDatabase.RemovePlaylist(playlist);

            // Rows come from the cache as loaded before this call; the cache is only replaced by
            // the reload after the loop.
            foreach (var song in PlaylistSongs.Where(x => x.Playlist == playlist.Name))
            {
                await _playlistDatabase.RemovePlaylistSong(song);
            }

            await LoadPlaylists();
        }

        public async Task RemoveFromPlaylistSongs(Playlist playlist, Song song)
        {
            var songId = Convert.ToInt32(song.SongID);

            // Removes every matching row, so repeated entries of the song in this playlist all go.
            foreach (var playlistSong in PlaylistSongs.Where(x => x.Playlist == playlist.Name && x.SongId == songId))
            {
                await _playlistDatabase.RemovePlaylistSong(playlistSong);
            }

            await LoadPlaylists();
        }

        public bool CheckIfFavorite(Player player, int songId)
        {
            // A song is a favorite when any row of the playlist named exactly "Favorites" holds
            // its id, whichever player is passed.
            return PlaylistSongs
                .Where(x => x.Playlist == "Favorites")
                .Any(x => x.SongId == songId);
        }

        public bool CheckIfExisting(string playlistName)
        {
            // Name match ignores case using the current culture's lowercase mapping.
            return Playlists.Any(x => x.Name.ToLower() == playlistName.ToLower());
        }
    }
}
