/*
 * Repository operations for songs and playlists: synchronous checks for existing playlist names
 * and player favorites, async loads, saves and removals, and per-player loads that return
 * observable collections. LoadPlaylists is overloaded: the parameterless form returns only a Task,
 * and the Player form returns a collection.
 */
using Songbook.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Songbook.Services
{
    public interface ISongbookRepository
    {
        bool CheckIfExisting(string playlistName);
        bool CheckIfFavorite(Player player, int songId);
        Task<bool> InsertSongToPlaylist(string playlistName, string songId);
        List<Player> LoadPlayers();
        ObservableCollection<Song> LoadPlayerSongs(Player player);
        Task LoadPlaylists();
        ObservableCollection<Playlist> LoadPlaylists(Player player);
        Task LoadSongs();
        ObservableCollection<Song> LoadSongsFromPlaylist(Player player, Playlist playlist);
        Task RemoveFromPlaylistSongs(Playlist playlist, Song song);
        Task RemovePlaylist(Playlist playlist);
        Task SavePlaylist(Playlist playlist);
    }
}
