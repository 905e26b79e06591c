// Stand-in for GSensorSDK, the HTC G-sensor of the device. There is no sensor here: the
// readings come from the file named by the environment variable GSENSOR, which holds
// "AngleX AngleY", and is read anew on each call, so a person can turn the "device" while the
// program runs. Without GSENSOR the constructor throws, as on a device that has no sensor.
using System;
using System.Globalization;
using System.IO;

namespace GSensorSDK
{
    public struct HTCGSensorData
    {
        public double AngleX;
        public double AngleY;
    }

    public class HTCGSensor
    {
        private readonly string readingsFile;
        private double[] readings = new double[2];

        public HTCGSensor()
        {
            readingsFile = Environment.GetEnvironmentVariable("GSENSOR");
            if (string.IsNullOrEmpty(readingsFile))
                throw new InvalidOperationException("No G-sensor on this device.");
            Read();
        }

        public HTCGSensorData GetRawSensorData()
        {
            Read();
            return new HTCGSensorData { AngleX = readings[0], AngleY = readings[1] };
        }

        // A file that can't be read at this moment leaves the last readings in place.
        private void Read()
        {
            try
            {
                string[] parts = File.ReadAllText(readingsFile).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                double[] values = new double[2];
                for (int i = 0; i < parts.Length && i < values.Length; i++)
                    values[i] = double.Parse(parts[i], CultureInfo.InvariantCulture);
                readings = values;
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
            catch (FormatException) { }
        }
    }
}
