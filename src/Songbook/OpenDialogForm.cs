using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FileTypes;
using SongBook.Explorers;
using SongBook.OwnerDrawnControls;

namespace SongBook
{
	/// <summary>
	/// OpenDialogForm
	/// 
	/// Поиск песни: the data folder's folders and songs in a list; a song opens converted by the
	/// file type that fits it, with its marks shown as styles. The explorer keeps its folder while
	/// the dialog is hidden, so MainForm shows it again where it was left.
	/// </summary>
	public class OpenDialogForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The least AnalyzeSimilarity score at which a file type converts the song; below it the
		/// song is shown as written.
		/// </summary>
		private const double SimilarityLimit = 0.5;

		private FileSystemExplorer explorer = new FileSystemExplorer();
		private FileType[] fileTypes = new FileType[] { new Pesennik() };
		private bool songShown;

		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItemBack;
		private OwnerDrawnListBox listBox;
		internal SongView songView;

		public OpenDialogForm()
		{
			InitializeComponent();
			ShowEntries();
		}

		/// <summary>
		/// Lists the explorer's folder with ".." first; folders are bold. An explorer error comes
		/// as one entry holding its text.
		/// </summary>
		private void ShowEntries()
		{
			listBox.Items.Clear();
			listBox.Items.Add(new EntryDescription("..", EntryType.etFolder));
			foreach (EntryDescription entry in explorer.GetEntries())
			{
				if (entry.type == EntryType.etFolder)
					entry.Font = new Font(entry.Font, FontStyle.Bold);
				listBox.Items.Add(entry);
			}
			listBox.SelectedIndex = -1;
			listBox.CheckScrollbar();

			songShown = false;
			songView.Visible = false;
			listBox.Visible = true;
			listBox.Focus();
			menuItemBack.Text = "Закрыть";
			Text = "Поиск песни " + explorer.GetEntryPath();
			listBox.Refresh();
		}

		/// <summary>
		/// A song opens; anything else is entered as a folder, and ".." goes up. Going up from the
		/// data folder itself leaves the dialog.
		/// </summary>
		private void OpenEntry(EntryDescription entry)
		{
			if (entry.type == EntryType.etFile)
			{
				ShowSong(entry.Name);
				return;
			}

			OperationResult result = explorer.ChangeEntryPath(entry.Name);
			switch (result)
			{
				case OperationResult.orOk:
					ShowEntries();
					break;
				case OperationResult.orEntryExit:
					Close();
					break;
				default:
					MessageBox.Show(entry.Name, result.ToString());
					break;
			}
		}

		private void ShowSong(string name)
		{
			string text = "";

			if (explorer.ReadFile(name, ref text) == OperationResult.orOk)
			{
				FileType bestType = null;
				double bestSimilarity = 0;
				foreach (FileType fileType in fileTypes)
				{
					double similarity = fileType.AnalyzeSimilarity(text);
					if (similarity > bestSimilarity)
					{
						bestSimilarity = similarity;
						bestType = fileType;
					}
				}
				if (bestType != null && bestSimilarity >= SimilarityLimit)
					text = bestType.ModifiedText;
			}
			// A read error's text is shown like a song.
			ShowMarkedText(text);

			songShown = true;
			listBox.Visible = false;
			songView.Visible = true;
			menuItemBack.Text = "Назад";
			Text = name;
		}

		/// <summary>
		/// Writes the text into the song view: chords bold and dark red, comments italic and grey,
		/// tabs in a fixed-width font, a variant break as a line; the marks themselves are not shown.
		/// </summary>
		private void ShowMarkedText(string text)
		{
			Font lyricsFont = new Font(FontFamily.GenericSansSerif, Config.Instance.FontSize);
			string[] pieces = text.Replace("\r\n", "\n").Split(SeparatingChar.chSIGN[0]);

			songView.Clear();
			songView.Append(pieces[0], lyricsFont, Color.Black);
			for (int i = 1; i < pieces.Length; i++)
			{
				string mark = pieces[i].Length > 0 ? pieces[i].Substring(0, 1) : "";
				string piece = pieces[i].Substring(mark.Length);
				switch (mark)
				{
					case SeparatingChar.chSPAN_CHORD:
						songView.Append(piece, new Font(lyricsFont, FontStyle.Bold), Color.DarkRed);
						break;
					case SeparatingChar.chSPAN_COMMENT:
						songView.Append(piece, new Font(lyricsFont, FontStyle.Italic), Color.Gray);
						break;
					case SeparatingChar.chSPAN_TAB:
						songView.Append(piece, new Font(FontFamily.GenericMonospace, lyricsFont.Size), Color.DarkBlue);
						break;
					case SeparatingChar.chVARIANT:
						songView.Append(new string('\u2500', 20) + piece, lyricsFont, Color.Gray);
						break;
					default:
						songView.Append(piece, lyricsFont, Color.Black);
						break;
				}
			}
			songView.ShowText();
		}

		private void OpenSelectedEntry()
		{
			if (listBox.SelectedIndex >= 0 && listBox.SelectedIndex < listBox.Items.Count)
				OpenEntry((EntryDescription)listBox.Items[listBox.SelectedIndex]);
		}

		// The list raises MouseUp only for a tap, after the tapped row is selected.
		private void listBox_MouseUp(object sender, MouseEventArgs e)
		{
			OpenSelectedEntry();
		}

		private void listBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
				OpenSelectedEntry();
		}

		private void menuItemBack_Click(object sender, EventArgs e)
		{
			if (songShown)
				ShowEntries();
			else
				Close();
		}

		private void InitializeComponent()
		{
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemBack = new System.Windows.Forms.MenuItem();
			this.listBox = new SongBook.OwnerDrawnControls.OwnerDrawnListBox();
			this.songView = new SongView();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.Add(this.menuItemBack);
			// 
			// menuItemBack
			// 
			this.menuItemBack.Text = "Закрыть";
			this.menuItemBack.Click += new System.EventHandler(this.menuItemBack_Click);
			// 
			// listBox
			// 
			this.listBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listBox.Location = new System.Drawing.Point(0, 0);
			this.listBox.Name = "listBox";
			this.listBox.Size = new System.Drawing.Size(240, 268);
			this.listBox.TabIndex = 0;
			this.listBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listBox_MouseUp);
			this.listBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBox_KeyDown);
			// 
			// songView
			// 
			this.songView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.songView.Location = new System.Drawing.Point(0, 0);
			this.songView.Name = "songView";
			this.songView.Size = new System.Drawing.Size(240, 268);
			this.songView.TabIndex = 1;
			this.songView.Visible = false;
			// 
			// OpenDialogForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.songView);
			this.Controls.Add(this.listBox);
			this.Menu = this.mainMenu;
			this.MinimizeBox = false;
			this.Name = "OpenDialogForm";
			this.Text = "Поиск песни";
			this.ResumeLayout(false);
		}
	}

	/// <summary>
	/// Shows a song as lines of pieces, each in its own font and colour, and scrolls it.
	/// </summary>
	internal class SongView : Panel
	{
		internal class Piece
		{
			public string Text;
			public Font Font;
			public Color Color;
		}

		private static readonly StringFormat Format = CreateFormat();

		internal List<List<Piece>> Lines = new List<List<Piece>>();

		public SongView()
		{
			AutoScroll = true;
			BackColor = Color.White;
			DoubleBuffered = true;
		}

		private static StringFormat CreateFormat()
		{
			StringFormat format = (StringFormat)StringFormat.GenericTypographic.Clone();
			format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
			return format;
		}

		public void Clear()
		{
			Lines.Clear();
			Lines.Add(new List<Piece>());
		}

		/// <summary>
		/// A line break in the text starts a new line; a tab stands as four spaces.
		/// </summary>
		public void Append(string text, Font font, Color color)
		{
			string[] parts = text.Replace("\t", "    ").Split('\n');
			for (int i = 0; i < parts.Length; i++)
			{
				if (i > 0)
					Lines.Add(new List<Piece>());
				if (parts[i] != "")
					Lines[Lines.Count - 1].Add(new Piece { Text = parts[i], Font = font, Color = color });
			}
		}

		/// <summary>
		/// The text shown, without its fonts and colours.
		/// </summary>
		internal string ShownText
		{
			get
			{
				List<string> lines = Lines.ConvertAll(line => string.Concat(line.ConvertAll(piece => piece.Text).ToArray()));
				return string.Join("\n", lines.ToArray());
			}
		}

		/// <summary>
		/// Sets the scroll area to the text's size and shows it from the top.
		/// </summary>
		public void ShowText()
		{
			SizeF size;
			using (Graphics graphics = CreateGraphics())
				size = DrawLines(graphics, false);
			AutoScrollPosition = new Point(0, 0);
			AutoScrollMinSize = new Size((int)size.Width + 1, (int)size.Height + 1);
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			DrawLines(e.Graphics, true);
		}

		/// <summary>
		/// Measures the lines on the Graphics, draws them there when asked, and returns the size
		/// they take.
		/// </summary>
		private SizeF DrawLines(Graphics graphics, bool draw)
		{
			float y = 0;
			float width = 0;
			foreach (List<Piece> line in Lines)
			{
				float x = 0;
				float height = Font.GetHeight(graphics);
				foreach (Piece piece in line)
				{
					if (draw)
					{
						using (Brush brush = new SolidBrush(piece.Color))
							graphics.DrawString(piece.Text, piece.Font, brush, x + AutoScrollPosition.X, y + AutoScrollPosition.Y, Format);
					}
					x += graphics.MeasureString(piece.Text, piece.Font, PointF.Empty, Format).Width;
					height = Math.Max(height, piece.Font.GetHeight(graphics));
				}
				width = Math.Max(width, x);
				y += height;
			}
			return new SizeF(width, y);
		}
	}
}
