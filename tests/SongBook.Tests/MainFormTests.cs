/*
 * Runs the real program entry point and the main window's handlers, checking the window's texts
 * and pictures, the orientation after exit, what is saved to config.xml, and which device calls
 * the start and the timer make, as read from the captured standard-error reports.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using Xunit;
using static SongBook.Tests.Helpers;

namespace SongBook.Tests
{
    public class MainFormTests
    {
        /// <summary>
        /// Runs Program.Main and lets the check, then a click on Выход, happen once the main
        /// window is up; returns what the device was asked meanwhile.
        /// </summary>
        private static string RunProgram(Action<MainForm> check)
        {
            // The handler removes itself first, so the check and the bExit click happen on the
            // first idle only; the click closes the main window so Main returns and DeviceReports
            // can finish. Single fails if no main window, or more than one, is open.
            EventHandler idle = null;
            idle = (sender, e) =>
            {
                Application.Idle -= idle;
                MainForm form = Application.OpenForms.OfType<MainForm>().Single();
                check(form);
                Get<Button>(form, "bExit").PerformClick();
            };
            Application.Idle += idle;
            return DeviceReports(() => Call(typeof(Program), "Main"));
        }

        [Fact]
        public void StartShowsTheMainWindowAndExitSavesTheSettings()
        {
            ResetConfig();
            SystemSettings.ScreenOrientation = ScreenOrientation.Angle90;
            string[] buttons = null;
            RunProgram(form =>
            {
                Assert.Equal("SongBook 0.7.34 alpha", form.Text);
                // The button texts are copied out here and compared only after Main has returned.
                buttons = new[] { "bFindSong", "bFindChord", "bOptions", "bAbout", "bExit" }.Select(b => Get<Button>(form, b).Text).ToArray();
                Assert.Contains(form.Controls.OfType<TransparentPictureBox>(), p => p.Image != null && p.Visible);
            });
            Assert.Equal(new[] { "Поиск песни", "Поиск аккорда", "Настройки", "О программе", "Выход" }, buttons);
            // Angle90 was set before the start, yet the run leaves Angle0.
            Assert.Equal(ScreenOrientation.Angle0, SystemSettings.ScreenOrientation);
            Assert.Contains("<ProgrammVersion>0.7.34 alpha</ProgrammVersion>", File.ReadAllText(Path.Combine(ProgramFolder, "config.xml")));
        }

        [Fact]
        public void BacklightHeldAtStartWhenSaved()
        {
            ResetConfig("<BlockHighlightOff>true</BlockHighlightOff>");
            // With the backlight option saved as true the start asks for power state D0 on BKL1;
            // with a fresh config no BKL1 call is made at all.
            Assert.Contains("SetPowerRequirement(BKL1:, D0, 0x1, null, 0)", RunProgram(form => { }));
            ResetConfig();
            Assert.DoesNotContain("BKL1", RunProgram(form => { }));
        }

        [Fact]
        public void AboutShowsNameVersionAndDate()
        {
            ResetConfig();
            // The date is set after ResetConfig, which reloads the singleton, and before the About
            // window is built.
            Config.Instance.ProgrammDateTime = new DateTime(2010, 12, 8);
            using (AboutForm about = new AboutForm())
            {
                string texts = string.Join("|", about.Controls.OfType<Label>().Select(l => l.Text));
                Assert.Contains("SongBook", texts);
                Assert.Contains("0.7.34 alpha", texts);
                Assert.Contains(new DateTime(2010, 12, 8).ToShortDateString(), texts);
            }
        }

        [Fact]
        public void EachTickResetsTheIdleTimerOnlyWhileSleepIsBlocked()
        {
            ResetConfig();
            using (MainForm form = new MainForm())
            {
                // A fresh config has BlockHibernate on, so the tick resets the idle timer; with it
                // off the tick makes no device call at all.
                Assert.Contains("SystemIdleTimerReset()", DeviceReports(() => Call(form, "timer_Tick", null, EventArgs.Empty)));
                Config.Instance.BlockHibernate = false;
                Assert.Equal("", DeviceReports(() => Call(form, "timer_Tick", null, EventArgs.Empty)));
            }
        }
    }
}
