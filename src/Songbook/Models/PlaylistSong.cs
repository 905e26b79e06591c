namespace Songbook.Models
{
    using PropertyChanged;
    using SQLite;

    /// <summary>
    /// Each row links one song to one playlist, which is held as a string, not the integer Id. With
    /// no unique constraint, one pair can be stored twice.
    /// </summary>
    [Table("PlaylistSongs")]
    [AddINotifyPropertyChangedInterface]
    public class PlaylistSong
    {
       /// <summary>
       /// Gets or sets the ID.
       /// </summary>
       /// <value>The Id value.</value>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the song ID.
        /// </summary>
        /// <value>The value of songId.</value>
        public int SongId { get; set; }

        /// <summary>
        /// Gets or sets the playlist.
        /// </summary>
        /// <value>The value of playlist.</value>
        public string Playlist { get; set; }
    }
}
