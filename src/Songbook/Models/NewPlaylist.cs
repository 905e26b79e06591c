/*
 * Holds a new playlist's name input as a Field that starts non-null.
 */
using PropertyChanged;

namespace Songbook.Models
{
    [AddINotifyPropertyChangedInterface]
    public class NewPlaylist
    {
        public Field Name { get; set; } = new Field();
    }
}
