#define PocketPC

using System;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace SongBook
{
    /// <summary>
    /// Values are passed by number to SetPowerRequirement, so the order must not change: D0 is 0
    /// and Unspecified is -1.
    /// </summary>
    enum DevicePowerState
    {
        Unspecified = -1,   // Unspecified device power state
        D0,                 // Full power, full functionality
        LowPower,           // Semi-powered and/or some functionality
        Standby,            // Low power state, some activity, power to memory
        Sleep,              // Lowest power, no activity, power to memory
        Off,                // Off and inactive, state is lost
        Max,                // Force 32-bit size before Windows CE .NET 4.2.
        PowerOffOn,         // Power Off/ Process state change.
        Critical,           // Critical suspend.
        Boot,               // Boot state.
        Dx                  // Dx : Just a place holder, not really used.
    }

    sealed class NativeMethods
    {
        /// <summary>
        /// Device-name flag for SetPowerRequirement: the first argument is taken as a device name
        /// such as "BKL1:".
        /// </summary>
        public static uint POWER_NAME = 0x00000001;

        /// <summary>
        /// The backlight requirement that setBackLightOn holds, until it is released.
        /// </summary>
        private static IntPtr backLightRequirement = IntPtr.Zero;
        
        /// <summary>
        /// Because of Conditional("PocketPC"), calls to these methods are compiled only where that
        /// symbol is defined. They must return void. SetPowerRequirement returns the handle that
        /// ReleasePowerRequirement takes back, so it has no such attribute; it is called only in
        /// this file, which defines PocketPC.
        /// </summary>
        [DllImport("coredll.dll")]
        [Conditional("PocketPC")]
        internal static extern void SystemIdleTimerReset();

        [DllImport("coredll.dll", SetLastError = true)]
        [Conditional("PocketPC")]
        internal static extern void SetDevicePower(
            string pvDevice,
            int dwDeviceFlags,
            DevicePowerState DeviceState
            );

        [DllImport("coredll.dll", SetLastError = true)]
        internal static extern IntPtr SetPowerRequirement(
            string DeviceName,
            DevicePowerState State,
            uint dwDeviceFlags,
            string Name,                        // Reserved, set to null.
            ulong Reserved                      // Reserved, set to 0.
            );

        [DllImport("coredll.dll", SetLastError = true)]
        internal static extern uint ReleasePowerRequirement(IntPtr hPowerReq);

        /// <summary>
        /// Gives back the backlight requirement held by setBackLightOn, if any.
        /// </summary>
        private static void releaseBackLight()
        {
            if (backLightRequirement != IntPtr.Zero)
                ReleasePowerRequirement(backLightRequirement);
            backLightRequirement = IntPtr.Zero;
        }

        /// <summary>
        /// Asks for the "BKL1:" backlight device to be held at full power (D0), in place of a
        /// requirement held before. Any exception is swallowed, so the caller goes on as before.
        /// </summary>
        public static void setBackLightOn()
        {
            try
            {
                releaseBackLight();
                backLightRequirement = SetPowerRequirement(
                    "BKL1:",
                    DevicePowerState.D0,
                    POWER_NAME,
                    null,
                    0);
            }
            catch (Exception exc)
            {
                exc.Message.ToString();
            }

        }

        /// <summary>
        /// Releases the backlight requirement held by setBackLightOn and makes the same request with
        /// Unspecified instead of D0. Exceptions are swallowed here too.
        /// </summary>
        public static void setBackLightUnspecified()
        {
            try
            {
                releaseBackLight();
                SetPowerRequirement(
                    "BKL1:",
                    DevicePowerState.Unspecified,
                    POWER_NAME,
                    null,
                    0);
            }
            catch (Exception exc)
            {
                exc.Message.ToString();
            }
        }
    }
}
