using System.Drawing;
using System.Windows.Forms;

namespace SongBook
{
    /// <summary>
    /// A picture box whose background lets the form show through around its image.
    /// </summary>
    public class TransparentPictureBox : PictureBox
    {
        public TransparentPictureBox()
        {
            BackColor = Color.Transparent;
        }
    }
}
