/*
 * Async contract with one member, which returns a list of songs.
 */
using Songbook.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Songbook.Services
{
    public interface ISongDatabase
    {
       
        Task<List<Song>> GetSongs();
    }
}
