/*
 * Groups name, email and message inputs as Fields, each created at construction so none starts
 * null.
 */
using PropertyChanged;

namespace Songbook.Models
{
    [AddINotifyPropertyChangedInterface]
    public class Form
    {
        public Field Name { get; set; } = new Field();
        public Field Email { get; set; } = new Field();
        public Field Message { get; set; } = new Field();
    }
}
