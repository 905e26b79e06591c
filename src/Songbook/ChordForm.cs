/*
 * A dialog where the user types a chord name and, once typing pauses, sees the chord's resolved
 * name and a text table of its layouts. Each edit restarts a 3-second timer, and the tick builds a
 * ChordLayout from the typed text. It then prints one line per layout, with one 3-character column
 * per string. ChordFormDialog fills in the name and runs the tick once before showing the form
 * modally. GlobalVariable.ScreenOrientationNewState is called on construction and
 * ScreenOrientationStopCurrentState on close.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using Chords;


namespace SongBook
{
    public class ChordForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.TextBox tbLog;
        private System.Windows.Forms.TextBox tbChordIn;
        private System.Windows.Forms.TextBox tbChordOut;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Timer timer1;

        #region "Windows Form Designer generated code"
        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.tbLog = new System.Windows.Forms.TextBox();
            this.tbChordIn = new System.Windows.Forms.TextBox();
            this.tbChordOut = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.timer1 = new System.Windows.Forms.Timer();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbLog
            // 
            this.tbLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbLog.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular);
            this.tbLog.Location = new System.Drawing.Point(0, 22);
            this.tbLog.Multiline = true;
            this.tbLog.Name = "tbLog";
            this.tbLog.ReadOnly = true;
            this.tbLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbLog.Size = new System.Drawing.Size(240, 246);
            this.tbLog.TabIndex = 2;
            this.tbLog.WordWrap = false;
            // 
            // tbChordIn
            // 
            this.tbChordIn.Dock = System.Windows.Forms.DockStyle.Left;
            this.tbChordIn.Location = new System.Drawing.Point(0, 0);
            this.tbChordIn.Name = "tbChordIn";
            this.tbChordIn.Size = new System.Drawing.Size(98, 21);
            this.tbChordIn.TabIndex = 0;
            this.tbChordIn.TextChanged += new System.EventHandler(this.tbChordIn_TextChanged);
            // 
            // tbChordOut
            // 
            this.tbChordOut.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbChordOut.Location = new System.Drawing.Point(98, 0);
            this.tbChordOut.Name = "tbChordOut";
            this.tbChordOut.ReadOnly = true;
            this.tbChordOut.Size = new System.Drawing.Size(142, 21);
            this.tbChordOut.TabIndex = 1;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tbChordOut);
            this.panel1.Controls.Add(this.tbChordIn);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(240, 22);
            // 
            // timer1
            // 
            this.timer1.Interval = 3000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // ChordForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.tbLog);
            this.Controls.Add(this.panel1);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "ChordForm";
            this.Text = "Введите аккорд:";
            this.Closed += new System.EventHandler(this.ChordForm_Closed);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion



        #region  "Конструктор формы"

        public ChordForm()
        {
            //Этот вызов требуется конструктору Windows Form.
            InitializeComponent();

            // The input box takes half the panel; tbChordOut is docked Fill and takes the rest.
            tbChordIn.Width = panel1.Width / 2;

            GlobalVariable.ScreenOrientationNewState(true);
        }
        public void ChordFormDialog(string ChordName)
        {
            tbChordIn.Text = ChordName;
            // Setting Text above fires TextChanged and starts the timer. Calling the tick directly
            // shows results at once, and the tick then disables the timer so it does not fire
            // again.
            timer1_Tick(null, null);

            tbChordIn.Focus();

            // Blocks until the user closes the form.
            this.ShowDialog();
        }
        #endregion

        private void tbChordIn_TextChanged(object sender, EventArgs e)
        {
            // Turning the timer off and on resets its countdown, so the tick fires only 3000 ms
            // after the last keystroke.
            timer1.Enabled = false;
            timer1.Enabled = true;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                ChordLayout chordLayout = new ChordLayout();
                // Any exception from the search or the output below is caught, and its message
                // replaces the log.
                chordLayout.SearchLayouts(tbChordIn.Text);
                tbChordOut.Text = chordLayout.Chord.Name;

                tbLog.Text = "";
                string tbLogString;
                int i;
                foreach (List<int> layout in chordLayout.Layout)
                {
                    tbLogString = "";
                    for (i = 0; i < chordLayout.Fingerboard.StringCount; i++)
                    {
                        // A value of -1 prints as "x"; any other value prints as its number.
                        if (layout[i] == -1)
                        {
                            tbLogString = tbLogString + "x";
                        }
                        else
                        {
                            // After string i the line is padded with spaces to (i+1)*3 characters,
                            // so [-1,3,2,0,1,0] gives "x  3  2  0  1  0  ".
                            tbLogString = tbLogString + layout[i].ToString();
                        }
                        while (tbLogString.Length < i * 3 + 3) tbLogString = tbLogString + " ";
                    }
                    tbLogString = tbLogString + "\r\n";
                    tbLog.Text = tbLog.Text + tbLogString;
                }


                

            }
            catch (Exception exc)
            {
                tbLog.Text = exc.Message;
            }
            // Runs after success or failure, so each burst of typing produces one tick.
            timer1.Enabled = false;
        }

        private void ChordForm_Closed(object sender, EventArgs e)
        {
            GlobalVariable.ScreenOrientationStopCurrentState();
        }


    }
}
