using System;
using System.IO;
using SQLite;
using Songbook.Data;
using Songbook.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(SQLiteDBInterface))]
namespace Songbook.Data
{
    /// <summary>
    /// Opens SQLite files in the app's data folder, which is LocalApplicationData.
    /// </summary>
    public class SQLiteDBInterface : IDBInterface
    {
        public SQLiteAsyncConnection CreateConnection(string sqliteFilename)
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            return new SQLiteAsyncConnection(Path.Combine(folder, sqliteFilename));
        }
    }
}
