/*
 * Contract for opening an SQLite async connection for a given file name.
 */
using SQLite;

namespace Songbook.Services
{
    public interface IDBInterface
    {
        SQLiteAsyncConnection CreateConnection(string sqliteFilename);
    }
}
