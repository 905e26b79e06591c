/*
 * Checks that the options window loads every control from Config, applies the saved angle while
 * open, writes changes on save and leaves config.xml untouched on cancel, and that Config falls
 * back to its defaults when the file is absent or unreadable. Backlight requests are read from the
 * captured standard-error reports.
 */
using System.IO;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using Xunit;
using static SongBook.Tests.Helpers;

namespace SongBook.Tests
{
    public class OptionFormTests
    {
        /// <summary>
        /// Each option here differs from its default and from what Change sets, so a control that
        /// ignores the config, or a save that is lost, shows up in the asserts.
        /// </summary>
        private const string Saved = "<BlockHibernate>false</BlockHibernate><BlockHighlightOff>true</BlockHighlightOff><FontSize>14</FontSize><HTCGSensorUse>false</HTCGSensorUse><ScreenOrientation>Angle180</ScreenOrientation>";

        [Fact]
        public void OptionsOpenWithTheSavedValuesAndHoldTheSavedAngle()
        {
            ResetConfig(Saved);
            // Without a sensor the sensor choice is disabled and the manual angle is selected.
            UseSensor(null);
            using (OptionForm form = new OptionForm())
            {
                Assert.True(Get<CheckBox>(form, "checkBoxLight").Checked);
                Assert.False(Get<CheckBox>(form, "checkBoxSleepDevice").Checked);
                Assert.Equal(14, Get<NumericUpDown>(form, "numericUpDownFontSize").Value);
                Assert.True(Get<RadioButton>(form, "radioAngle180").Checked);
                Assert.False(Get<RadioButton>(form, "rbHTCGSensor").Enabled);
                Assert.True(Get<RadioButton>(form, "rbManualAngle").Checked);
                Assert.Equal(ScreenOrientation.Angle180, SystemSettings.ScreenOrientation);
            }
        }

        /// <summary>
        /// Flips every option away from Saved: backlight off, sleep blocked, font 12, Angle90.
        /// </summary>
        private static void Change(OptionForm form)
        {
            Get<CheckBox>(form, "checkBoxLight").Checked = false;
            Get<CheckBox>(form, "checkBoxSleepDevice").Checked = true;
            Get<NumericUpDown>(form, "numericUpDownFontSize").Value = 12;
            Get<RadioButton>(form, "radioAngle90").Checked = true;
        }

        [Fact]
        public void SaveWritesConfigAndAsksForTheBacklight()
        {
            ResetConfig(Saved);
            UseSensor(null);
            SystemSettings.ScreenOrientation = ScreenOrientation.Angle0;
            string reports = DeviceReports(() =>
            {
                // As the start holds the backlight with the saved option.
                NativeMethods.setBackLightOn();
                using (OptionForm form = new OptionForm())
                {
                    form.Show();
                    Change(form);
                    Get<MenuItem>(form, "menuItemSave").PerformClick();
                }
            });
            Assert.Contains("SetPowerRequirement(BKL1:, Unspecified", reports);
            // A D0 request logs the handle it got after " = "; the backreference \1 demands a
            // later release of that same handle, so a hold made in this run is given back.
            Assert.Matches(@"SetPowerRequirement\(BKL1:, D0, [^\n]* = (\d+)\n(.|\n)*ReleasePowerRequirement\(\1\)", reports);
            // The screen returns to the Angle0 it had before the form opened, although Angle90 is
            // saved.
            Assert.Equal(ScreenOrientation.Angle0, SystemSettings.ScreenOrientation);

            // Reloading from disk shows the save reached config.xml, not only the singleton.
            Config.Reload();
            Assert.False(Config.Instance.BlockHighlightOff);
            Assert.True(Config.Instance.BlockHibernate);
            Assert.Equal(12, Config.Instance.FontSize);
            Assert.Equal(ScreenOrientation.Angle90, Config.Instance.ScreenOrientation);
            using (OptionForm form = new OptionForm())
                Assert.True(Get<RadioButton>(form, "radioAngle90").Checked);
        }

        [Fact]
        public void CancelLeavesConfigAsItWas()
        {
            ResetConfig(Saved);
            UseSensor(null);
            // Saving first rewrites the hand-written XML in the form Config writes itself, so the
            // later byte comparison can only see a change made by the window.
            Config.Save();
            string path = Path.Combine(ProgramFolder, "config.xml");
            string before = File.ReadAllText(path);
            string reports = DeviceReports(() =>
            {
                using (OptionForm form = new OptionForm())
                {
                    form.Show();
                    Change(form);
                    Get<MenuItem>(form, "menuItemCancel").PerformClick();
                }
            });
            Assert.Equal(before, File.ReadAllText(path));
            // Cancel still asks for D0 on the backlight, as the saved option holds it.
            Assert.Contains("SetPowerRequirement(BKL1:, D0", reports);
        }

        [Fact]
        public void ConfigReloadsWhatWasSavedAndFallsBackToDefaults()
        {
            ResetConfig();
            // A missing file gives the defaults: font 9, sleep blocked.
            Assert.Equal(9, Config.Instance.FontSize);
            Assert.True(Config.Instance.BlockHibernate);
            Config.Instance.FontSize = 17;
            Config.Instance.ScreenOrientation = ScreenOrientation.Angle270;
            Config.Save();
            // This in-memory change is dropped by Reload, which takes the value saved in the file.
            Config.Instance.FontSize = 3;
            Config.Reload();
            Assert.Equal(17, Config.Instance.FontSize);
            Assert.Equal(ScreenOrientation.Angle270, Config.Instance.ScreenOrientation);

            // A file that is not XML does not make Reload fail; the defaults come back.
            File.WriteAllText(Path.Combine(ProgramFolder, "config.xml"), "not xml");
            Config.Reload();
            Assert.Equal(9, Config.Instance.FontSize);
        }
    }
}
