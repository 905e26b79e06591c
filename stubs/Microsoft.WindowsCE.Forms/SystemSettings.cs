// Stand-in for Microsoft.WindowsCE.Forms, the Pocket PC's forms assembly: only the screen
// orientation that SongBook sets. There is no device screen to turn, so the value is kept and
// each change is reported on standard error; the first value set is a change too.
using System;

namespace Microsoft.WindowsCE.Forms
{
    public enum ScreenOrientation
    {
        Angle0 = 0,
        Angle90 = 90,
        Angle180 = 180,
        Angle270 = 270
    }

    public static class SystemSettings
    {
        private static ScreenOrientation? screenOrientation;

        public static ScreenOrientation ScreenOrientation
        {
            get { return screenOrientation ?? ScreenOrientation.Angle0; }
            set
            {
                if (screenOrientation != value)
                    Console.Error.WriteLine("device: screen orientation " + value);
                screenOrientation = value;
            }
        }
    }
}
