/*
 * Async operations that list playlists and playlist songs, and that save or remove a single record
 * of either kind. Every save and remove returns an int.
 */
using Songbook.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Songbook.Services
{
    public interface IPlaylistDatabase
    {
        Task<List<Playlist>> GetPlaylists();
        Task<List<PlaylistSong>> GetPlaylistSongs();
        Task<int> RemovePlaylist(Playlist playlist);
        Task<int> RemovePlaylistSong(PlaylistSong playlistSong);
        Task<int> SavePlaylist(Playlist playlist);
        Task<int> SavePlaylistSong(PlaylistSong playlistSong);
    }
}
