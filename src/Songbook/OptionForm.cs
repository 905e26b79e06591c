/*
 * Shows the options dialog, which edits the power, screen orientation and font size settings held
 * in Config.Instance. The constructor copies the config values into the controls. When the form
 * closes, Save or any other close writes them back and calls Config.Save; Cancel skips that step.
 * Either way, closing then applies the backlight mode from the config and ends the orientation
 * state that the constructor began. The G-sensor choice is enabled only when
 * GlobalVariable.HTCGSensorExist is true. The four angle buttons are enabled only while manual
 * orientation is selected.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace SongBook
{
	/// <summary>
	/// OptionsForm
	/// 
	/// Установка настроек программы
	/// </summary>
	public class OptionForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Starts true, so every way of closing saves; only menuItemCancel_Click clears it.
		/// </summary>
		private bool NeedSavingParameters = true;
		
		// required designer variable
		private System.ComponentModel.IContainer components;
		
		#region Windows Form Designer generated code

		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabPageDevice;
		private System.Windows.Forms.MenuItem menuItemSave;
		private System.Windows.Forms.MenuItem menuItemCancel;
		private System.Windows.Forms.Panel panelCharge;
		private System.Windows.Forms.Label labelChargeHeader;
		private System.Windows.Forms.CheckBox checkBoxSleepDevice;
		private System.Windows.Forms.CheckBox checkBoxLight;
		private System.Windows.Forms.Panel panelOrientation;
		private System.Windows.Forms.Label labelOrientationHeader;
		private System.Windows.Forms.RadioButton rbManualAngle;
		private System.Windows.Forms.RadioButton rbHTCGSensor;
		private System.Windows.Forms.Panel panelManualAngle;
		private System.Windows.Forms.Panel panelAngle;
		private System.Windows.Forms.RadioButton radioAngle270;
		private System.Windows.Forms.RadioButton radioAngle180;
		private System.Windows.Forms.RadioButton radioAngle90;
		private System.Windows.Forms.RadioButton radioAngle0;
		private System.Windows.Forms.Panel panelLeftSpace;
		private System.Windows.Forms.TabPage tabPageFormat;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.NumericUpDown numericUpDownFontSize;

		#endregion Windows Form Designer generated code

		/// <summary>
		/// Конструктор формы OptionForm
		/// </summary>
		public OptionForm()
		{
			InitializeComponent();

			// Paired with ScreenOrientationStopCurrentState in OptionForm_Closed.
			GlobalVariable.ScreenOrientationNewState(false);

			checkBoxLight.Checked = Config.Instance.BlockHighlightOff;
			checkBoxSleepDevice.Checked = Config.Instance.BlockHibernate;
			rbHTCGSensor.Checked = Config.Instance.HTCGSensorUse;
			rbHTCGSensor.Enabled = GlobalVariable.HTCGSensorExist;

			// If the stored value matches none of the four cases, the designer default radioAngle0
			// stays checked.
			switch (Config.Instance.ScreenOrientation)
			{
				case ScreenOrientation.Angle0: radioAngle0.Checked = true; break;
				case ScreenOrientation.Angle90: radioAngle90.Checked = true; break;
				case ScreenOrientation.Angle180: radioAngle180.Checked = true; break;
				case ScreenOrientation.Angle270: radioAngle270.Checked = true; break;
			}

			if (!GlobalVariable.HTCGSensorExist)
			{
				rbHTCGSensor.Checked = false;
			}
			// rbManualAngle shares a panel with rbHTCGSensor, so checking it clears the sensor
			// choice. This guarantees that one of the two is selected when the sensor is off or
			// absent.
			if (!rbHTCGSensor.Checked)
			{
				rbManualAngle.Checked = true;
			}

			// The designer limits this control to 1 through 20, so the stored FontSize has to lie
			// within that range.
			numericUpDownFontSize.Value = Config.Instance.FontSize;

			// Called directly because CheckedChanged does not fire when rbManualAngle keeps its
			// designer state (unchecked). Without this call, panelManualAngle's enabled state
			// could be left out of sync.
			rbManualAngle_CheckedChanged(null, null);
		}

		/// <summary>
		/// метод - SaveOptions
		/// 
		/// Сохрание настроек
		/// </summary>
		private void SaveOptions()
		{
			Config.Instance.BlockHighlightOff = checkBoxLight.Checked;
			Config.Instance.BlockHibernate = checkBoxSleepDevice.Checked;
			Config.Instance.HTCGSensorUse = rbHTCGSensor.Checked;
			// The decimal value is cast to int; the designer sets no fractional increment.
			Config.Instance.FontSize = (int)numericUpDownFontSize.Value;

			// The angle buttons share panelAngle, so at most one of these conditions is true.
			if (radioAngle0.Checked) Config.Instance.ScreenOrientation = ScreenOrientation.Angle0;
			if (radioAngle90.Checked) Config.Instance.ScreenOrientation = ScreenOrientation.Angle90;
			if (radioAngle180.Checked) Config.Instance.ScreenOrientation = ScreenOrientation.Angle180;
			if (radioAngle270.Checked) Config.Instance.ScreenOrientation = ScreenOrientation.Angle270;

			// Persists only after every field has been assigned.
			Config.Save();
		}

		/// <summary>
		/// Обработчик события - OptionForm_Closed
		/// 
		/// Выход
		/// </summary>
		private void OptionForm_Closed(object sender, EventArgs e)
		{
			// Saving happens in Closed rather than in the Save menu handler, so closing the form
			// by any means other than Cancel also saves.
			if (NeedSavingParameters)
			{
				SaveOptions();
			}

			// After a cancel, this reads the unchanged config value, so the backlight follows the
			// previous setting and ignores the checkbox.
			if (Config.Instance.BlockHighlightOff)
			{
				NativeMethods.setBackLightOn();
			}
			else
			{
				NativeMethods.setBackLightUnspecified();
			}

			GlobalVariable.ScreenOrientationStopCurrentState();
		}

		/// <summary>
		/// Обработчик события - rbManualAngle_CheckedChanged
		/// 
		/// Выбор ручного указания угла поворота экрана
		/// </summary>
		private void rbManualAngle_CheckedChanged(object sender, System.EventArgs e)
		{
			// Disabling the panel also disables the four angle buttons inside it.
			panelManualAngle.Enabled = rbManualAngle.Checked;
		}

		/// <summary>
		/// Обработчик события - menuItemSave_Click
		/// 
		/// Выход
		/// </summary>
		private void menuItemSave_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Обработчик события - menuItemCancel_Click
		/// 
		/// Выход
		/// </summary>
		private void menuItemCancel_Click(object sender, EventArgs e)
		{
			// Must be set before Close, because the Closed handler reads it during Close.
			NeedSavingParameters = false;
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
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemSave = new System.Windows.Forms.MenuItem();
			this.menuItemCancel = new System.Windows.Forms.MenuItem();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabPageDevice = new System.Windows.Forms.TabPage();
			this.panelOrientation = new System.Windows.Forms.Panel();
			this.panelManualAngle = new System.Windows.Forms.Panel();
			this.panelAngle = new System.Windows.Forms.Panel();
			this.radioAngle270 = new System.Windows.Forms.RadioButton();
			this.radioAngle180 = new System.Windows.Forms.RadioButton();
			this.radioAngle90 = new System.Windows.Forms.RadioButton();
			this.radioAngle0 = new System.Windows.Forms.RadioButton();
			this.panelLeftSpace = new System.Windows.Forms.Panel();
			this.rbManualAngle = new System.Windows.Forms.RadioButton();
			this.rbHTCGSensor = new System.Windows.Forms.RadioButton();
			this.labelOrientationHeader = new System.Windows.Forms.Label();
			this.panelCharge = new System.Windows.Forms.Panel();
			this.checkBoxSleepDevice = new System.Windows.Forms.CheckBox();
			this.checkBoxLight = new System.Windows.Forms.CheckBox();
			this.labelChargeHeader = new System.Windows.Forms.Label();
			this.tabPageFormat = new System.Windows.Forms.TabPage();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.numericUpDownFontSize = new System.Windows.Forms.NumericUpDown();
			this.tabControl.SuspendLayout();
			this.tabPageDevice.SuspendLayout();
			this.panelOrientation.SuspendLayout();
			this.panelManualAngle.SuspendLayout();
			this.panelAngle.SuspendLayout();
			this.panelCharge.SuspendLayout();
			this.tabPageFormat.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.Add(this.menuItemSave);
			this.mainMenu.MenuItems.Add(this.menuItemCancel);
			// 
			// menuItemSave
			// 
			this.menuItemSave.Text = "Сохранить";
			this.menuItemSave.Click += new System.EventHandler(this.menuItemSave_Click);
			// 
			// menuItemCancel
			// 
			this.menuItemCancel.Text = "Отмена";
			this.menuItemCancel.Click += new System.EventHandler(this.menuItemCancel_Click);
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabPageDevice);
			this.tabControl.Controls.Add(this.tabPageFormat);
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.Location = new System.Drawing.Point(0, 0);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(240, 268);
			this.tabControl.TabIndex = 2;
			// 
			// tabPageDevice
			// 
			this.tabPageDevice.Controls.Add(this.panelOrientation);
			this.tabPageDevice.Controls.Add(this.panelCharge);
			this.tabPageDevice.Location = new System.Drawing.Point(0, 0);
			this.tabPageDevice.Name = "tabPageDevice";
			this.tabPageDevice.Size = new System.Drawing.Size(240, 245);
			this.tabPageDevice.Text = "Устройство";
			// 
			// panelOrientation
			// 
			this.panelOrientation.Controls.Add(this.panelManualAngle);
			this.panelOrientation.Controls.Add(this.rbManualAngle);
			this.panelOrientation.Controls.Add(this.rbHTCGSensor);
			this.panelOrientation.Controls.Add(this.labelOrientationHeader);
			this.panelOrientation.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelOrientation.Location = new System.Drawing.Point(0, 68);
			this.panelOrientation.Name = "panelOrientation";
			this.panelOrientation.Size = new System.Drawing.Size(240, 140);
			// 
			// panelManualAngle
			// 
			this.panelManualAngle.Controls.Add(this.panelAngle);
			this.panelManualAngle.Controls.Add(this.panelLeftSpace);
			this.panelManualAngle.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelManualAngle.Location = new System.Drawing.Point(0, 60);
			this.panelManualAngle.Name = "panelManualAngle";
			this.panelManualAngle.Size = new System.Drawing.Size(240, 80);
			// 
			// panelAngle
			// 
			this.panelAngle.Controls.Add(this.radioAngle270);
			this.panelAngle.Controls.Add(this.radioAngle180);
			this.panelAngle.Controls.Add(this.radioAngle90);
			this.panelAngle.Controls.Add(this.radioAngle0);
			this.panelAngle.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelAngle.Location = new System.Drawing.Point(36, 0);
			this.panelAngle.Name = "panelAngle";
			this.panelAngle.Size = new System.Drawing.Size(204, 80);
			// 
			// radioAngle270
			// 
			this.radioAngle270.Dock = System.Windows.Forms.DockStyle.Top;
			this.radioAngle270.Location = new System.Drawing.Point(0, 60);
			this.radioAngle270.Name = "radioAngle270";
			this.radioAngle270.Size = new System.Drawing.Size(204, 20);
			this.radioAngle270.TabIndex = 3;
			this.radioAngle270.Text = "270";
			// 
			// radioAngle180
			// 
			this.radioAngle180.Dock = System.Windows.Forms.DockStyle.Top;
			this.radioAngle180.Location = new System.Drawing.Point(0, 40);
			this.radioAngle180.Name = "radioAngle180";
			this.radioAngle180.Size = new System.Drawing.Size(204, 20);
			this.radioAngle180.TabIndex = 2;
			this.radioAngle180.Text = "180";
			// 
			// radioAngle90
			// 
			this.radioAngle90.Dock = System.Windows.Forms.DockStyle.Top;
			this.radioAngle90.Location = new System.Drawing.Point(0, 20);
			this.radioAngle90.Name = "radioAngle90";
			this.radioAngle90.Size = new System.Drawing.Size(204, 20);
			this.radioAngle90.TabIndex = 1;
			this.radioAngle90.Text = "90";
			// 
			// radioAngle0
			// 
			this.radioAngle0.Checked = true;
			this.radioAngle0.Dock = System.Windows.Forms.DockStyle.Top;
			this.radioAngle0.Location = new System.Drawing.Point(0, 0);
			this.radioAngle0.Name = "radioAngle0";
			this.radioAngle0.Size = new System.Drawing.Size(204, 20);
			this.radioAngle0.TabIndex = 0;
			this.radioAngle0.Text = "0";
			// 
			// panelLeftSpace
			// 
			this.panelLeftSpace.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelLeftSpace.Location = new System.Drawing.Point(0, 0);
			this.panelLeftSpace.Name = "panelLeftSpace";
			this.panelLeftSpace.Size = new System.Drawing.Size(36, 80);
			// 
			// rbManualAngle
			// 
			this.rbManualAngle.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbManualAngle.Location = new System.Drawing.Point(0, 40);
			this.rbManualAngle.Name = "rbManualAngle";
			this.rbManualAngle.Size = new System.Drawing.Size(240, 20);
			this.rbManualAngle.TabIndex = 3;
			this.rbManualAngle.Text = "Вручную";
			this.rbManualAngle.CheckedChanged += new System.EventHandler(this.rbManualAngle_CheckedChanged);
			// 
			// rbHTCGSensor
			// 
			this.rbHTCGSensor.Checked = true;
			this.rbHTCGSensor.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbHTCGSensor.Location = new System.Drawing.Point(0, 20);
			this.rbHTCGSensor.Name = "rbHTCGSensor";
			this.rbHTCGSensor.Size = new System.Drawing.Size(240, 20);
			this.rbHTCGSensor.TabIndex = 2;
			this.rbHTCGSensor.Text = "G-сенсор (HTC коммуникатор)";
			// 
			// labelOrientationHeader
			// 
			this.labelOrientationHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelOrientationHeader.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelOrientationHeader.Location = new System.Drawing.Point(0, 0);
			this.labelOrientationHeader.Name = "labelOrientationHeader";
			this.labelOrientationHeader.Size = new System.Drawing.Size(240, 20);
			this.labelOrientationHeader.Text = "Угол поворота экрана";
			// 
			// panelCharge
			// 
			this.panelCharge.Controls.Add(this.checkBoxSleepDevice);
			this.panelCharge.Controls.Add(this.checkBoxLight);
			this.panelCharge.Controls.Add(this.labelChargeHeader);
			this.panelCharge.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelCharge.Location = new System.Drawing.Point(0, 0);
			this.panelCharge.Name = "panelCharge";
			this.panelCharge.Size = new System.Drawing.Size(240, 68);
			// 
			// checkBoxSleepDevice
			// 
			this.checkBoxSleepDevice.Checked = true;
			this.checkBoxSleepDevice.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxSleepDevice.Dock = System.Windows.Forms.DockStyle.Top;
			this.checkBoxSleepDevice.Location = new System.Drawing.Point(0, 40);
			this.checkBoxSleepDevice.Name = "checkBoxSleepDevice";
			this.checkBoxSleepDevice.Size = new System.Drawing.Size(240, 20);
			this.checkBoxSleepDevice.TabIndex = 1;
			this.checkBoxSleepDevice.Text = "Запретить отключение устройства";
			// 
			// checkBoxLight
			// 
			this.checkBoxLight.Dock = System.Windows.Forms.DockStyle.Top;
			this.checkBoxLight.Location = new System.Drawing.Point(0, 20);
			this.checkBoxLight.Name = "checkBoxLight";
			this.checkBoxLight.Size = new System.Drawing.Size(240, 20);
			this.checkBoxLight.TabIndex = 0;
			this.checkBoxLight.Text = "Запретить отключение подсветки";
			// 
			// labelChargeHeader
			// 
			this.labelChargeHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelChargeHeader.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelChargeHeader.Location = new System.Drawing.Point(0, 0);
			this.labelChargeHeader.Name = "labelChargeHeader";
			this.labelChargeHeader.Size = new System.Drawing.Size(240, 20);
			this.labelChargeHeader.Text = "Параметры питания";
			// 
			// tabPageFormat
			// 
			this.tabPageFormat.Controls.Add(this.panel1);
			this.tabPageFormat.Location = new System.Drawing.Point(0, 0);
			this.tabPageFormat.Name = "tabPageFormat";
			this.tabPageFormat.Size = new System.Drawing.Size(232, 242);
			this.tabPageFormat.Text = "Формат";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.numericUpDownFontSize);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(232, 48);
			// 
			// label1
			// 
			this.label1.Dock = System.Windows.Forms.DockStyle.Top;
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(232, 20);
			this.label1.Text = "Размер шрифта";
			// 
			// numericUpDownFontSize
			// 
			this.numericUpDownFontSize.Dock = System.Windows.Forms.DockStyle.Left;
			this.numericUpDownFontSize.Location = new System.Drawing.Point(0, 20);
			this.numericUpDownFontSize.Maximum = new decimal(new int[] {
			20,
			0,
			0,
			0});
			this.numericUpDownFontSize.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.numericUpDownFontSize.Name = "numericUpDownFontSize";
			this.numericUpDownFontSize.Size = new System.Drawing.Size(137, 22);
			this.numericUpDownFontSize.TabIndex = 1;
			this.numericUpDownFontSize.Value = new decimal(new int[] {
			9,
			0,
			0,
			0});
			// 
			// OptionForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.tabControl);
			this.Menu = this.mainMenu;
			this.MinimizeBox = false;
			this.Name = "OptionForm";
			this.Text = "Настройки";
			this.Closed += new System.EventHandler(this.OptionForm_Closed);
			this.tabControl.ResumeLayout(false);
			this.tabPageDevice.ResumeLayout(false);
			this.panelOrientation.ResumeLayout(false);
			this.panelManualAngle.ResumeLayout(false);
			this.panelAngle.ResumeLayout(false);
			this.panelCharge.ResumeLayout(false);
			this.tabPageFormat.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	
	}
}
