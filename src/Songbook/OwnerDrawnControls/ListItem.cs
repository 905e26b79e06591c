using System.Drawing;

namespace SongBook.OwnerDrawnControls
{
    /// <summary>
    /// An OwnerDrawnListBox row that carries its own font, colour and image. ImageIndex -1 paints
    /// no image.
    /// </summary>
    public class ListItem
    {
        public Font Font = new Font(FontFamily.GenericSansSerif, 9F, FontStyle.Regular);
        public Color ForeColor = Color.Black;
        public int ImageIndex = -1;
    }
}
