using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using System.Drawing.Drawing2D;

namespace SongBook.OwnerDrawnControls
{
    /// <summary>
    /// Owner-drawn list that paints the visible rows into an off-screen bitmap and copies it inside
    /// a one-pixel border. vs.Value is the index of the top visible row.
    /// </summary>
    public class OwnerDrawnListBox : UserControl
    {
        private const int SCROLL_WIDTH = 20;   // the width of the scroll bar
        private const int FONT_SIZE = 10;      // the font size
        private const int DRAW_OFFSET = 5;     // the indent of the text
        private ImageList imageList;             // the images used to paint things
        private Bitmap offScreen = null;         // off-screen bitmap
        private int itemHeight = -1;             // the item height
        private int selectedIndex = -1;          // selected item index
        private ArrayList items;                 // the list of items

        public OwnerDrawnListBox()
        {
            items = new ArrayList();
            using(Graphics g = CreateGraphics())
            {
                // Row height is 1.3 times the height of "A" in the control font. The ImageList
                // setter may raise it later.
                ItemHeight = (int)(g.MeasureString("A", Font).Height * 1.3);
                g.FillRectangle(new SolidBrush(this.BackColor), 0, 0, Width, Height);
            }
            
            // Required for Windows Form Designer support
            InitializeComponent();
            vs.Visible = true;
            vs.SmallChange = 1;
            vs.ValueChanged += new EventHandler(ScrollValueChanged);
        }

        /// <summary>
        /// Get the list of items held in the list box
        /// </summary>
        public ArrayList Items
        {
            get
            {
                return items;
            }
        }

        /// <summary>
        /// Get the off screen bitmap
        /// </summary>
        protected Bitmap OffScreen
        {
            get
            {
                return offScreen;
            }
        }

        /// <summary>
        /// Get the vertical scrollbar
        /// </summary>
        protected VScrollBar VScrollBar
        {
            get
            {
                return vs;
            }
        }

        /// <summary>
        /// Event that is triggered when the selected index changes
        /// </summary>
        public event EventHandler SelectedIndexChanged;

        /// <summary>
        /// Called when the selected index changes
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            if (SelectedIndexChanged != null)
            {
                SelectedIndexChanged(this, e);
            }
        }

        /// <summary>
        /// Set/Get the selected index
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return selectedIndex;
            }
            set
            {
                selectedIndex = value;
                OnSelectedIndexChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Set/Get the image list being used in the control
        /// </summary>
        public ImageList ImageList
        {
            get
            {
                return imageList;
            }
            set
            {
                imageList = value;
                if (imageList != null)
                {
                    // Only ever raises the height, to image height plus 2. With 16 pixel images, a
                    // measured 14 becomes 18 and a measured 20 stays 20.
                    ItemHeight = Math.Max(imageList.ImageSize.Height + 2, ItemHeight);
                }
            }
        }

        /// <summary>
        /// When the value of the vertical scroll bar changes then simply refresh
        /// </summary>
        /// <param name="o">Object that triggered the event</param>
        /// <param name="e">Event arguments</param>
        protected void ScrollValueChanged(object o, EventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Get/Set the item height
        /// </summary>
        public virtual  int ItemHeight
        {
            get
            {
                return itemHeight;
            }
            set
            {
                itemHeight = value;
            }
        }

        /// <summary>
        /// Ensure that a specified item is visible
        /// </summary>
        /// <param name="index"></param>
        public void EnsureVisible(int index)
        {
            // Above the top row, scroll so the item becomes the first row. Past the last drawn
            // row, scroll so it becomes the last, e.g. 8 rows and index 20 gives Value 13, showing
            // rows 13 to 20.
            if (index < vs.Value)
            {
                vs.Value = index;
                Refresh();
            }
            else if (index >= vs.Value + DrawCount)
            {
                vs.Value = index - DrawCount + 1;
                Refresh();
            }
        }

        /// <summary>
        /// Enable selecting the control
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnClick(EventArgs e)
        {
            Focus();
            base.OnClick(e);
        }

        /// <summary>
        /// Move up and down and do paging around the list
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // down the list
                case Keys.Down:
                    // vs.Maximum is Items.Count - 1 after CheckScrollbar, so Down stops on the
                    // last item.
                    if (SelectedIndex < vs.Maximum)
                    {
                        // The assignment raises SelectedIndexChanged before the list scrolls.
                        EnsureVisible(SelectedIndex = SelectedIndex + 1);
                        Refresh();
                    }
                    break;
                // up the list
                case Keys.Up:
                    // With no selection (-1) this is false, so Up does nothing.
                    if (SelectedIndex > vs.Minimum)
                    {
                        EnsureVisible(SelectedIndex = SelectedIndex - 1);
                        Refresh();
                    }
                    break;
                // page down
                case Keys.Next:
                    // Moves one page, clamped to the last item, e.g. 8 rows from index 5 goes to
                    // 13.
                    SelectedIndex = Math.Min(vs.Maximum, SelectedIndex + DrawCount);
                    EnsureVisible(SelectedIndex);
                    Refresh();
                    break;
                // page up
                case Keys.Prior:
                    SelectedIndex = Math.Max(vs.Minimum, SelectedIndex - DrawCount);
                    EnsureVisible(SelectedIndex);
                    Refresh();
                    break;
                // move to top
                case Keys.Home:
                    // An empty list gives -1, which means no selection.
                    SelectedIndex = Math.Min(0, items.Count - 1);
                    EnsureVisible(SelectedIndex);
                    Refresh();
                    break;
                // move to bottom
                case Keys.End:
                    // An empty list gives -1, which means no selection.
                    SelectedIndex = items.Count - 1;
                    EnsureVisible(SelectedIndex);
                    Refresh();
                    break;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Get the amount of items being drawn
        /// </summary>
        protected int DrawCount
        {
            get
            {
                // Rows from the top row to the end of the list, at most one page. With 30 items
                // (Maximum 29), Value 25 and LargeChange 8, only 5 rows are drawn.
                if (vs.Value + vs.LargeChange > vs.Maximum)
                {
                    return vs.Maximum - vs.Value + 1;
                }
                return vs.LargeChange;
            }
        }

        /// <summary>
        /// Resize the control
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnResize(EventArgs e)
        {
            // The scroll bar is placed by hand on the right edge. CheckScrollbar then rebuilds the
            // bitmap for the new size.
            vs.Bounds = new Rectangle(ClientSize.Width - SCROLL_WIDTH, 0, SCROLL_WIDTH, ClientSize.Height);
            CheckScrollbar();
            Refresh();
        }

        /// <summary>
        /// Check whether the scroll bar needs showing
        /// </summary>
        public void CheckScrollbar()
        {
            int fitCount;
            // The bitmap being replaced is disposed once the new one is in place.
            Bitmap oldOffScreen = offScreen;
            // number of items to fit onto the screen
            // Counts whole rows only, so a partial row at the bottom is not counted, e.g. 248
            // / 26 = 9.
            fitCount = ClientSize.Height / ItemHeight;
            // set up the scroll bar
            if (items.Count > fitCount)
            {
                vs.Visible = true;
                vs.Minimum = 0;
                vs.SmallChange = 1;
                // LargeChange doubles as the page size that DrawCount and paging use.
                vs.LargeChange = fitCount;
                // Narrower by the scroll bar so rows never draw under it. The -1 and -2 keep the
                // border drawn by OnPaintBackground visible around the bitmap placed at (1,1).
                offScreen = new Bitmap(ClientSize.Width - SCROLL_WIDTH - 1, ClientSize.Height - 2);
            }
            else
            {
                vs.Visible = false;
                vs.Minimum = 0;
                vs.SmallChange = 1;
                // Everything fits, so one page holds every item.
                vs.LargeChange = items.Count;
                offScreen = new Bitmap(ClientSize.Width - 1, ClientSize.Height - 2);
            }
            if (oldOffScreen != null)
                oldOffScreen.Dispose();
            // Value goes to 0 before Maximum shrinks, so it stays inside the scroll bar range.
            // Every check also scrolls back to the top. An empty list leaves Maximum at -1.
            vs.Value = 0;
            vs.Maximum = items.Count - 1;
        }

        /// <summary>
        /// Get the face name for the selected list item
        /// </summary>
        public string SelectedFaceName
        {
            get
            {
                // Needs a valid selection, since the ArrayList indexer throws for -1.
                return Items[SelectedIndex].ToString();
            }
        }

        /// <summary>
        /// Calculate the text color
        /// </summary>
        /// <param name="backgroundColor">The background color</param>
        /// <remarks>
        /// http://www.codeproject.com/dotnet/colcomp.asp
        /// </remarks>
        /// <returns>White or Black so that the text will stand out</returns>
        private Color CalcTextColor(Color backgroundColor)
        {
            if (backgroundColor.Equals(Color.Empty))
            {
                // An unset background is treated as light.
                return Color.Black;
            }
            // sum of the color components
            int fg = backgroundColor.R + backgroundColor.G + backgroundColor.B;
            // if the color is above the threshold then calculate black otherwise calculate white
            if (fg > 256)
            {
                // A component sum above 256 counts as light. Navy (0,0,128) sums to 128 and gets
                // white text; yellow (255,255,0) sums to 510 and gets black.
                return Color.Black;
            }
            return Color.White;
        }

        /// <summary>
        /// Paint the control
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // look after the off-screen paining
            // A paint can come before CheckScrollbar has made the bitmap, as when hiding the scroll
            // bar repaints at once.
            if (OffScreen == null)
                return;
            Graphics g = Graphics.FromImage(OffScreen);
            // Clears the whole bitmap first so rows from the previous scroll position do not show
            // through.
            using (Brush backBrush = new SolidBrush(BackColor))
                g.FillRectangle(backBrush, ClientRectangle);

            // basic top position of item is Yto start with
            int y = 0;
            for (int i = VScrollBar.Value; i < VScrollBar.Value + DrawCount; i++)
            {
                // only paint if there is something in the list
                if (i >= 0 && i < Items.Count)
                {
                    int x = DRAW_OFFSET;
                    // have the item to play with
                    ListItem item = null;
                    if (Items[i] is ListItem)
                    {
                        item = (ListItem)Items[i];
                    }

                    // The item text doubles as a font face name. Selected rows and plain items use
                    // this font; unselected ListItems use their own Font and ForeColor instead.
                    Font rowFont = new Font(Items[i].ToString(), FONT_SIZE, FontStyle.Regular);
                    Font font = rowFont;
                    Color color;
                    // check for the selected item
                    if (i == SelectedIndex)
                    {
                        // The highlight stops short of the scroll bar when it is visible.
                        g.FillRectangle(SystemBrushes.Highlight, 1, y + 1, ClientSize.Width - (VScrollBar.Visible ? VScrollBar.Width : 2), ItemHeight);
                        color = CalcTextColor(SystemColors.Highlight);
                    }
                    else
                    {
                        color = ForeColor;
                        if (item != null)
                        {
                            font = item.Font;
                            color = item.ForeColor;
                        }
                    }
                    // see if an image is being used in the paint
                    if (item != null && item.ImageIndex > -1 && ImageList != null)
                    {
                        Image image = ImageList.Images[item.ImageIndex];
                        if (image != null)
                        {
                            g.DrawImage(image, 0, y);
                            // The text is shifted right past the icon.
                            x += image.Width;
                        }
                    }
                    using (Brush textBrush = new SolidBrush(color))
                        g.DrawString(Items[i].ToString(), font, textBrush, x, y);
                    rowFont.Dispose();
                    y += ItemHeight;
                }
            }
            // Offset by one pixel to stay inside the border.
            e.Graphics.DrawImage(OffScreen, 1, 1);
            g.Dispose();
        }
        /// <summary>
        /// Paint a square border around the control
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Only the border is drawn here. The interior is covered by the bitmap in OnPaint.
            e.Graphics.DrawRectangle(Pens.Black, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
        }
        #region mouse handling
        private MouseEventArgs mouseE;          // hold the event data when the mouse is pressed down
        private bool mousePress = false;        // mouse is pressed down
        private bool scrollingDetected = false; // scrolling has been detected
        private int mouseX;                     // the x axis of the mouse on a down press
        private int mouseY;                     // the y axix of the mouse on a down press
        private int mouseVSB;                   // mouse value of scroll bar
        private int sIndex;                     // index of list
        /// <summary>
        /// Mouse pressed
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Kept so a tap can replay the press on release. Base handlers see nothing until the
            // gesture is known to be a tap.
            mouseE = e;
            mousePress = true;
            // calculate the mouse position, the vs value and the index of the item that has been pressed
            mouseX = e.X;
            mouseY = e.Y;
            mouseVSB = vs.Value;
            scrollingDetected = false;
            // Row under the finger, e.g. Value 10, Y 55 and height 26 gives index 12.
            sIndex = vs.Value + e.Y / ItemHeight;
        }
        /// <summary>
        /// Mouse release
        /// </summary>
        /// <param name="e">Event Processing</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // A drag finishes the scroll; anything else is treated as a tap. The drag offset is in
            // whole rows with integer division, so dragging up 60 pixels at height 26 scrolls down
            // 2 rows.
            mousePress = false;
            // if a scroll has happened then finish the scroll off
            if (scrollingDetected)
            {
                // calculate the new vs value
                int newVS = mouseVSB - ((e.Y - mouseY) / ItemHeight);
                // check it is not less than minimum
                if (newVS < vs.Minimum)
                {
                    newVS = vs.Minimum;
                }
                // now check that it is not beyond maximum
                if (newVS > vs.Maximum)
                {
                    newVS = vs.Maximum;
                }
                vs.Value = newVS;
            }
            else
            {
                // For a tap, base MouseDown, the selection change and base MouseUp are delivered
                // in that order, so a drag never changes the selection.
                base.OnMouseDown(mouseE);
                // A tap below the last item selects nothing.
                SelectedIndex = sIndex < items.Count ? sIndex : -1;
                Refresh();
                base.OnMouseUp(e);
            }
        }
        /// <summary>
        /// Mouse has moved
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // only perform movement if the mouse is pressed down
            if (mousePress)
            {
                // calculate the new vs value
                int newVS = mouseVSB - ((e.Y - mouseY) / ItemHeight);
                // check that y has moved a long way enough
                if (Math.Abs(e.Y - mouseY) > DRAW_OFFSET)
                {
                    // Moving more than DRAW_OFFSET (5) pixels marks the gesture as a drag until
                    // the next press.
                    scrollingDetected = true;
                }
                else
                {
                    // Small jitter is ignored and the gesture stays a tap.
                    return;
                }

                // check that we are moving
                if (newVS == vs.Value)
                {
                    return;
                }

                // match the mouse y position to the specific location to avoid
                // jumpiness
                if (newVS < vs.Minimum)
                {
                    newVS = vs.Minimum;
                    // At an end, the anchor moves to the current finger position, so reversing the
                    // drag scrolls at once instead of first undoing the overshoot.
                    mouseVSB = vs.Minimum;
                    mouseY = e.Y;
                }
                // now check that it is not beyond maximum
                if (newVS > vs.Maximum)
                {
                    newVS = vs.Maximum;
                    mouseVSB = vs.Maximum;
                    mouseY = e.Y;
                }
                vs.Value = newVS;
                base.OnMouseMove(e);
            }
        }
        #endregion
        /// <summary>
        /// Clean up when destroying the control
        /// </summary>
        /// <param name="disposing">Whether we are disposing</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private VScrollBar vs;
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.vs = new System.Windows.Forms.VScrollBar();
            this.SuspendLayout();
            // 
            // vs
            // 
            this.vs.Dock = System.Windows.Forms.DockStyle.Right;
            this.vs.Location = new System.Drawing.Point(180, 0);
            this.vs.Name = "vs";
            this.vs.Size = new System.Drawing.Size(13, 248);
            this.vs.TabIndex = 0;
            // 
            // OwnerDrawnListBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.vs);
            this.Name = "OwnerDrawnListBox";
            this.Size = new System.Drawing.Size(193, 248);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
