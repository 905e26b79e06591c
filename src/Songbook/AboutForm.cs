/*
 * Shows a small Windows Forms window with the program name, the version and a short date, both
 * read from Config.Instance when the form is built, and one menu item that closes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SongBook
{
	/// <summary>
	/// AboutForm
	/// 
	/// Сведения о программе: название, версия и дата
	/// </summary>
	public class AboutForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItemClose;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.Label labelVersion;
		private System.Windows.Forms.Label labelDate;

		public AboutForm()
		{
			InitializeComponent();

			labelVersion.Text = "Версия " + Config.Instance.ProgrammVersion;
			labelDate.Text = Config.Instance.ProgrammDateTime.ToShortDateString();
		}

		private void menuItemClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void InitializeComponent()
		{
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemClose = new System.Windows.Forms.MenuItem();
			this.labelName = new System.Windows.Forms.Label();
			this.labelVersion = new System.Windows.Forms.Label();
			this.labelDate = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.Add(this.menuItemClose);
			// 
			// menuItemClose
			// 
			this.menuItemClose.Text = "Закрыть";
			this.menuItemClose.Click += new System.EventHandler(this.menuItemClose_Click);
			// 
			// labelName
			// 
			this.labelName.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelName.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.labelName.Size = new System.Drawing.Size(240, 40);
			this.labelName.Text = "SongBook";
			this.labelName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelVersion
			// 
			this.labelVersion.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelVersion.Size = new System.Drawing.Size(240, 20);
			this.labelVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelDate
			// 
			this.labelDate.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelDate.Size = new System.Drawing.Size(240, 20);
			this.labelDate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// AboutForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.labelDate);
			this.Controls.Add(this.labelVersion);
			this.Controls.Add(this.labelName);
			this.Menu = this.mainMenu;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.Text = "О программе";
			this.ResumeLayout(false);
		}
	}
}
