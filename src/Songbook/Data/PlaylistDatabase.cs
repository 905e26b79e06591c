using Newtonsoft.Json;
using SQLite;
using Songbook.Models;
using Songbook.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Songbook.Data
{
    public class PlaylistDatabase : IPlaylistDatabase
    {
        // initializa database instance lazily
        static readonly Lazy<SQLiteAsyncConnection> lazyInitializer = new Lazy<SQLiteAsyncConnection>(() =>
        {
            // The file name comes from the playlistsDb setting and is opened once for the whole
            // app.
            return DependencyService.Get<IDBInterface>().CreateConnection(AppSettingsManager.Settings["playlistsDb"]);
        });

        // Shared connection, created on first use
        static SQLiteAsyncConnection Database => lazyInitializer.Value;
        static bool initialized = false;
        readonly Task initialization;

        public PlaylistDatabase()
        {
            // Setup is not awaited here, so each query waits for it before it runs; the false
            // argument is passed unchanged to SafeFireAndForget.
            initialization = InitializeAsync();
            initialization.SafeFireAndForget(false);
        }

        async Task InitializeAsync()
        {
            if(!initialized)
            {
                // Skips setup when the connection already has a Playlist mapping, so WAL mode and
                // the creation of both tables run only once per connection.
                if(!Database.TableMappings.Any(m => m.MappedType.Name == typeof(Playlist).Name))
                {
                    await Database.EnableWriteAheadLoggingAsync().ConfigureAwait(false);
                    await Database.CreateTablesAsync(CreateFlags.None, typeof(Playlist), typeof(PlaylistSong)).ConfigureAwait(false);
                }
                initialized = true;
            }
        }

        // Get all the playlists
        public async Task<List<Playlist>> GetPlaylists()
        {
            await initialization;
            return await Database.Table<Playlist>().ToListAsync();
        }

        // Add a new playlist or UPDATE an existing playlist
        public async Task<int> SavePlaylist(Playlist playlist)
        {
            await initialization;
            // An Id of 0 marks a playlist that has not been stored yet; any other value is treated
            // as an existing row and updated.
            if (playlist.Id == 0)
            {
                return await Database.InsertAsync(playlist);
            }
            else
            {
                return await Database.UpdateAsync(playlist);
            }
        }

        // Remove playlist from database
        public async Task<int> RemovePlaylist(Playlist playlist)
        {
            await initialization;
            return await Database.DeleteAsync(playlist);
        }

        // Get all the playlist songs
        public async Task<List<PlaylistSong>> GetPlaylistSongs()
        {
            await initialization;
            return await Database.Table<PlaylistSong>().ToListAsync();
        }

        // Add a new playlist song or UPDATE an existing playlist song
        public async Task<int> SavePlaylistSong(PlaylistSong playlistSong)
        {
            await initialization;
            // Same rule as for playlists: Id 0 inserts, any other Id updates.
            if (playlistSong.Id == 0)
            {
                return await Database.InsertAsync(playlistSong);
            }
            else
            {
                return await Database.UpdateAsync(playlistSong);
            }
        }

        // Remove playlist song from database
        public async Task<int> RemovePlaylistSong(PlaylistSong playlistSong)
        {
            await initialization;
            return await Database.DeleteAsync(playlistSong);
        }
    }
}
