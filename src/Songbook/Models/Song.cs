namespace Songbook.Models
{
    using PropertyChanged;
    using SQLite;

    /// <summary>
    /// SongBook Song SQLite table and properties
    /// </summary>
    [Table("Songs")]
    [AddINotifyPropertyChangedInterface]
    public class Song
    {
        /// <summary>
        /// Gets or sets the database id.
        /// </summary>
        /// <value>
        /// The database id.
        /// </value>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the songid.
        /// </summary>
        /// <value>
        /// The System Id.
        /// </value>
        public string SongID { get; set; }

        /// <summary>
        /// Gets or sets the Title.
        /// </summary>
        /// <value>
        /// The name of the Title.
        /// </value>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the surround sound.
        /// </summary>
        /// <value>
        /// The surround sound.
        /// </value>
        public string SurroundSound { get; set; }

        /// <summary>
        /// Gets or sets the artist.
        /// </summary>
        /// <value>
        /// The artist.
        /// </value>
        public string Artist { get; set; }

        /// <summary>
        /// Gets or sets the Player.
        /// </summary>
        /// <value>
        /// The value of Player
        /// </value>
        public string Player { get; set; }

        /// <summary>
        /// Gets or sets the color of the icon favorite.
        /// </summary>
        /// <value>
        /// The color of the icon favorite.
        /// </value>
        public string IconFavoriteColor { get; set; }
    }
}
