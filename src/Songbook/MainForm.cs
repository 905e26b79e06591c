/*
 * Shows the program's main menu: a header picture and buttons that open the song search, chord,
 * options and about dialogs modally. After each dialog returns, the handler forces a garbage
 * collection, waits for finalizers, and then reactivates this form. The song search dialog is
 * created once and kept for reuse. The chord, options and about dialogs are disposed each time. A
 * timer resets the system idle timer while Config.Instance.BlockHibernate is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace SongBook
{
	/// <summary>
	/// MainForm
	/// 
	/// Главная форма программыSongBook.PocketPC
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		private OpenDialogForm openDialogForm;
		
		// required designer variable
		private System.ComponentModel.IContainer components;
		
		#region Windows Form Designer generated code

		private System.Windows.Forms.Button bFindSong;
		private System.Windows.Forms.Button bFindChord;
		private System.Windows.Forms.Button bOptions;
		private System.Windows.Forms.Timer timer;
		private System.Windows.Forms.Button bAbout;
		private System.Windows.Forms.PictureBox pictureBox;
		private System.Windows.Forms.Button bExit;
		private TransparentPictureBox transpPictureBox = new TransparentPictureBox();

		#endregion Windows Form Designer generated code
		
		/// <summary>
		/// Конструктор MainForm
		/// </summary>
		public MainForm()
		{
			InitializeComponent();

			// Force Portrait Mode
			SystemSettings.ScreenOrientation = Microsoft.WindowsCE.Forms.ScreenOrientation.Angle0;

			Text = "SongBook " + Config.Instance.ProgrammVersion;
			
			// Центральная картинка
			transpPictureBox.Dock = DockStyle.Top;
			// The designer loads the image into pictureBox, which stays hidden, so that instance
			// is reused here rather than loading the resource again.
			transpPictureBox.Image = pictureBox.Image;
			transpPictureBox.Location = new Point(0, 0);
			// The height scales with the form width at a ratio of 170 to 240. At the designer
			// width of 240 this gives 170; at 480 it gives 340.
			transpPictureBox.Height = 170 * ClientSize.Width / 240; // 70%
			transpPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
			transpPictureBox.Visible = true;
			Controls.Add(transpPictureBox);
		}

		private void bFindSong_Click(object sender, System.EventArgs e)
		{
			// The dialog is created lazily and is never disposed here, so one instance and its
			// state survive between openings.
			if (openDialogForm == null)
			{
				openDialogForm = new OpenDialogForm();
			}
			openDialogForm.ShowDialog(); // Активировать форму OpenDialogForm в режиме диалога

			// This runs after the modal dialog has returned, so memory the dialog left behind is
			// collected before control returns to the menu.
			GC.Collect();
			GC.WaitForPendingFinalizers();

			Activate(); // Активация
		}

		private void bFindChord_Click(object sender, System.EventArgs e)
		{
			using (ChordForm chordForm = new ChordForm())
			{
				// The chord dialog opens with the chord name "Am".
				chordForm.ChordFormDialog("Am");
			}

			GC.Collect();
			GC.WaitForPendingFinalizers();

			Activate(); // Активация
		}

		private void bOptions_Click(object sender, System.EventArgs e)
		{
			using (OptionForm optionForm = new OptionForm())
			{
				optionForm.ShowDialog();
			}

			GC.Collect();
			GC.WaitForPendingFinalizers();

			Activate(); // Активация
		}

		private void bAbout_Click(object sender, System.EventArgs e)
		{
			using (AboutForm aboutForm = new AboutForm())
			{
				aboutForm.ShowDialog();
			}

			GC.Collect();
			GC.WaitForPendingFinalizers();
			
			Activate(); // Активация
		}

		private void timer_Tick(object sender, System.EventArgs e)
		{
			// The setting is read on every tick (every 5000 ms), so a change saved in the options
			// dialog takes effect without restarting the timer.
			if (Config.Instance.BlockHibernate)
			{
				NativeMethods.SystemIdleTimerReset(); // Сброс
			}
		}

		private void bExit_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.bFindSong = new System.Windows.Forms.Button();
			this.bFindChord = new System.Windows.Forms.Button();
			this.bOptions = new System.Windows.Forms.Button();
			this.timer = new System.Windows.Forms.Timer();
			this.bAbout = new System.Windows.Forms.Button();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.bExit = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// bFindSong
			// 
			this.bFindSong.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.bFindSong.Location = new System.Drawing.Point(61, 166);
			this.bFindSong.Name = "bFindSong";
			this.bFindSong.Size = new System.Drawing.Size(120, 22);
			this.bFindSong.TabIndex = 0;
			this.bFindSong.Text = "Поиск песни";
			this.bFindSong.Click += new System.EventHandler(this.bFindSong_Click);
			// 
			// bFindChord
			// 
			this.bFindChord.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.bFindChord.Location = new System.Drawing.Point(61, 192);
			this.bFindChord.Name = "bFindChord";
			this.bFindChord.Size = new System.Drawing.Size(120, 22);
			this.bFindChord.TabIndex = 1;
			this.bFindChord.Text = "Поиск аккорда";
			this.bFindChord.Click += new System.EventHandler(this.bFindChord_Click);
			// 
			// bOptions
			// 
			this.bOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.bOptions.Location = new System.Drawing.Point(61, 218);
			this.bOptions.Name = "bOptions";
			this.bOptions.Size = new System.Drawing.Size(120, 22);
			this.bOptions.TabIndex = 2;
			this.bOptions.Text = "Настройки";
			this.bOptions.Click += new System.EventHandler(this.bOptions_Click);
			// 
			// timer
			// 
			this.timer.Enabled = true;
			this.timer.Interval = 5000;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// bAbout
			// 
			this.bAbout.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.bAbout.Location = new System.Drawing.Point(61, 244);
			this.bAbout.Name = "bAbout";
			this.bAbout.Size = new System.Drawing.Size(120, 22);
			this.bAbout.TabIndex = 3;
			this.bAbout.Text = "О программе";
			this.bAbout.Click += new System.EventHandler(this.bAbout_Click);
			// 
			// pictureBox
			// 
			this.pictureBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.pictureBox.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox.Image")));
			this.pictureBox.Location = new System.Drawing.Point(0, 0);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(240, 108);
			this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox.Visible = false;
			// 
			// bExit
			// 
			this.bExit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.bExit.Location = new System.Drawing.Point(61, 270);
			this.bExit.Name = "bExit";
			this.bExit.Size = new System.Drawing.Size(120, 22);
			this.bExit.TabIndex = 5;
			this.bExit.Text = "Выход";
			this.bExit.Click += new System.EventHandler(this.bExit_Click);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.Controls.Add(this.bExit);
			this.Controls.Add(this.pictureBox);
			this.Controls.Add(this.bAbout);
			this.Controls.Add(this.bOptions);
			this.Controls.Add(this.bFindChord);
			this.Controls.Add(this.bFindSong);
			this.MinimizeBox = false;
			this.Name = "MainForm";
			this.Text = "SongBook xxxx";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
