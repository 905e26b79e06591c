using System.Collections.Generic;
using Microsoft.WindowsCE.Forms;

namespace SongBook
{
    /// <summary>
    /// Program-wide state: the one G-sensor reader, and the screen orientation states that the
    /// windows start and stop in pairs.
    /// </summary>
    public static class GlobalVariable
    {
        private class OrientationState
        {
            public bool SensorEnabled;
            public ScreenOrientation Orientation;
        }

        private static HTCGSensorReader sensorReader = new HTCGSensorReader();
        private static Stack<OrientationState> states = new Stack<OrientationState>();

        public static bool HTCGSensorExist
        {
            get { return sensorReader.GSensorExist; }
        }

        /// <summary>
        /// With useSensor true the G-sensor turns the screen when the options say so and a sensor
        /// exists; otherwise the screen holds the angle chosen in the options. What held before is
        /// kept for ScreenOrientationStopCurrentState.
        /// </summary>
        public static void ScreenOrientationNewState(bool useSensor)
        {
            OrientationState state = new OrientationState();
            state.SensorEnabled = sensorReader.Enable;
            state.Orientation = SystemSettings.ScreenOrientation;
            states.Push(state);

            if (useSensor && Config.Instance.HTCGSensorUse && HTCGSensorExist)
            {
                sensorReader.Enable = true;
            }
            else
            {
                sensorReader.Enable = false;
                SystemSettings.ScreenOrientation = Config.Instance.ScreenOrientation;
            }
        }

        /// <summary>
        /// Returns to what held before the matching ScreenOrientationNewState.
        /// </summary>
        public static void ScreenOrientationStopCurrentState()
        {
            OrientationState state = states.Pop();
            sensorReader.Enable = state.SensorEnabled;
            SystemSettings.ScreenOrientation = state.Orientation;
        }
    }
}
