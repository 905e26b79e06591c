/*
 * Supplies the song list from a SQLite database whose connection is made once, on first use, from
 * a platform service and a configured database name. Construction starts table setup without
 * waiting, and each query awaits that same setup task before reading.
 */
using Songbook.Models;
using Songbook.Services;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Songbook.Data
{
    public class SongDatabase : ISongDatabase
    {
        /// <summary>
        /// Lazy defers the platform lookup and connection until Database is first read, then every
        /// instance shares that one connection.
        /// </summary>
        static readonly Lazy<SQLiteAsyncConnection> lazyInitializer = new Lazy<SQLiteAsyncConnection>(() =>
        {
            return DependencyService.Get<IDBInterface>().CreateConnection(AppSettingsManager.Settings["songsDb"]);
        });

        static SQLiteAsyncConnection Database => lazyInitializer.Value;
        static bool initialized = false;
        readonly Task initialization;

        public SongDatabase()
        {
            // Not awaited. The constructor returns before the table setup finishes, so each
            // query waits for it first.
            initialization = InitializeAsync();
            initialization.SafeFireAndForget(false);
        }

        async Task InitializeAsync()
        {
            if (!initialized)
            {
                // Setup runs only when no mapping for Song is registered yet; it turns on
                // write-ahead logging before creating the table.
                if (!Database.TableMappings.Any(m => m.MappedType.Name == typeof(Song).Name))
                {
                    await Database.EnableWriteAheadLoggingAsync().ConfigureAwait(false);
                    await Database.CreateTablesAsync(CreateFlags.None, typeof(Song)).ConfigureAwait(false);
                }
                initialized = true;
            }
        }

        public async Task<List<Song>> GetSongs()
        {
            await initialization;
            return await Database.Table<Song>().ToListAsync();
        }
    }
}
