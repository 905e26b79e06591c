/*
 * Drives the screen orientation from a readings file through the sensor reader, and through the
 * nested orientation states of GlobalVariable, where each new state applies an angle and each stop
 * puts back the one in force before it.
 */
using System.IO;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using Xunit;
using static SongBook.Tests.Helpers;

namespace SongBook.Tests
{
    public class OrientationTests
    {
        [Fact]
        public void ChordWindowFollowsTheSensorAndReturnsOnClose()
        {
            ResetConfig();
            // A fresh config plus a sensor means the sensor option is on and offered in the
            // options window.
            string readings = UseSensor("0 90");
            Assert.True(Config.Instance.HTCGSensorUse);
            using (OptionForm options = new OptionForm())
                Assert.True(Get<RadioButton>(options, "rbHTCGSensor").Enabled);

            SystemSettings.ScreenOrientation = ScreenOrientation.Angle270;
            using (ChordForm form = new ChordForm())
            {
                form.Show();
                // The chord window follows the readings file; the reader works apart from this
                // thread, so WaitFor pumps messages until the angle changes.
                Assert.True(WaitFor(() => SystemSettings.ScreenOrientation == ScreenOrientation.Angle0));
                File.WriteAllText(readings, "270 0");
                Assert.True(WaitFor(() => SystemSettings.ScreenOrientation == ScreenOrientation.Angle90));
                form.Close();
            }
            // Closing puts back the Angle270 set before the window opened, and a new reading no
            // longer moves the screen; WaitFor there spends its full wait and returns false.
            Assert.Equal(ScreenOrientation.Angle270, SystemSettings.ScreenOrientation);
            File.WriteAllText(readings, "0 90");
            Assert.False(WaitFor(() => SystemSettings.ScreenOrientation != ScreenOrientation.Angle270));
        }

        [Fact]
        public void WithoutSensorOrWithManualChosenTheSavedAngleHolds()
        {
            ResetConfig("<ScreenOrientation>Angle90</ScreenOrientation>");
            UseSensor(null);
            Assert.False(Config.Instance.HTCGSensorUse);

            SystemSettings.ScreenOrientation = ScreenOrientation.Angle0;
            // States nest: Angle0, then 90 from the config, then 180 after the config changes;
            // each stop unwinds one step, 180 to 90 to 0.
            GlobalVariable.ScreenOrientationNewState(true);
            Assert.Equal(ScreenOrientation.Angle90, SystemSettings.ScreenOrientation);
            Config.Instance.ScreenOrientation = ScreenOrientation.Angle180;
            GlobalVariable.ScreenOrientationNewState(false);
            Assert.Equal(ScreenOrientation.Angle180, SystemSettings.ScreenOrientation);
            GlobalVariable.ScreenOrientationStopCurrentState();
            Assert.Equal(ScreenOrientation.Angle90, SystemSettings.ScreenOrientation);
            GlobalVariable.ScreenOrientationStopCurrentState();
            Assert.Equal(ScreenOrientation.Angle0, SystemSettings.ScreenOrientation);

            UseSensor("0 90");
            // A sensor is present, but with its use turned off the saved angle applies.
            Config.Instance.HTCGSensorUse = false;
            GlobalVariable.ScreenOrientationNewState(true);
            Assert.Equal(ScreenOrientation.Angle180, SystemSettings.ScreenOrientation);
            GlobalVariable.ScreenOrientationStopCurrentState();
        }

        [Theory]
        [InlineData("0 91", ScreenOrientation.Angle0)]
        [InlineData("0 231", ScreenOrientation.Angle180)]
        [InlineData("300 0", ScreenOrientation.Angle90)]
        [InlineData("51 0", ScreenOrientation.Angle270)]
        [InlineData("270 90", ScreenOrientation.Angle0)]
        [InlineData("130 130", null)]
        public void SensorAngleRanges(string readings, ScreenOrientation? expected)
        {
            ResetConfig();
            UseSensor(readings);
            HTCGSensorReader reader = new HTCGSensorReader();
            // Each reading is tried from two starting angles, so a case that sets a fixed angle
            // can be told apart from one that leaves the screen as it was (null expected).
            foreach (ScreenOrientation before in new[] { ScreenOrientation.Angle0, ScreenOrientation.Angle90 })
            {
                SystemSettings.ScreenOrientation = before;
                // CheckStatus is called directly with a null state, so no timer is needed.
                reader.CheckStatus(null);
                Assert.Equal(expected ?? before, SystemSettings.ScreenOrientation);
            }
        }
    }
}
