namespace Songbook.Models
{
    using PropertyChanged;
    using SQLite;

    /// <summary>
    /// SQLite assigns Id on insert. SongCount is ignored by SQLite, so it is never stored and reads
    /// 0 after loading until set.
    /// </summary>
    [Table("Playlists")]
    [AddINotifyPropertyChangedInterface]
    public class Playlist
    {
        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        /// <value>The value of the ID.</value>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The value of the name.</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the count of the song.
        /// </summary>
        /// <value>The value of song count.</value>
        [Ignore]
        public int SongCount { get; set; }
    }
}
