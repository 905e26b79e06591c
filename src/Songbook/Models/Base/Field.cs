using PropertyChanged;

namespace Songbook.Models.Base
{
    /// <summary>
    /// One form field: its text and, once checked, whether it is invalid and why.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class Field
    {
        public string Text { get; set; }
        public string NotValidMessageError { get; set; }
        public bool IsNotValid { get; set; }
    }
}
