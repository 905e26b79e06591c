/*
 * Player record of four strings, all null until set; the attribute adds change notification to
 * each setter.
 */
using PropertyChanged;

namespace Songbook.Models
{
    [AddINotifyPropertyChangedInterface]
    public class Player
    {
        public string Name { get; set; }
        public string ImageUrl { get; set; }
        public string PlayerCode { get; set; }
        public string Status { get; set; }
    }
}
