/*
 * Shared test plumbing: tests reach private fields and methods by reflection, rewrite config.xml
 * and the sensor readings file in the program's folder, pump the message loop while polling, and
 * capture what device calls write to standard error. The assembly attribute turns off parallel
 * runs because these helpers change process-wide state: the config singleton, the GSENSOR
 * variable, the static sensor reader, the screen orientation and file descriptor 2.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SongBook.Tests
{
    /// <summary>
    /// What the tests share: the program's folder, its private parts, and the device's reports.
    /// </summary>
    internal static class Helpers
    {
        /// <summary>
        /// Folder of the assembly that holds Config; config.xml, gsensor.txt and the data folder
        /// used by the tests all live here.
        /// </summary>
        public static readonly string ProgramFolder = Path.GetDirectoryName(typeof(Config).Assembly.Location);

        /// <summary>
        /// Reads a non-public instance field declared on the target's runtime type; a misspelt name
        /// gives a null FieldInfo and so a NullReferenceException.
        /// </summary>
        public static T Get<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        public static object Call(object target, string name, params object[] arguments)
        {
            // A Type target means a static method on that type; any other object means an instance
            // method on its own type. GetMethod by name alone throws AmbiguousMatchException when
            // the name is overloaded.
            Type type = target as Type ?? target.GetType();
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Public | (target is Type ? BindingFlags.Static : BindingFlags.Instance);
            return type.GetMethod(name, flags).Invoke(target is Type ? null : target, arguments);
        }

        /// <summary>
        /// Starts from a fresh config.xml, or none.
        /// </summary>
        public static void ResetConfig(string xml = null)
        {
            string path = Path.Combine(ProgramFolder, "config.xml");
            // File.Delete does not fail when the file is absent, so a test can start with no
            // config at all.
            File.Delete(path);
            if (xml != null)
                File.WriteAllText(path, "<SongBook xmlns=\"SongBook\">" + xml + "</SongBook>");
            // Reload must follow the write so the singleton picks up the new file; the version is
            // then forced to a fixed value that the tests compare against.
            Config.Reload();
            Config.Instance.ProgrammVersion = "0.7.34 alpha";
        }

        /// <summary>
        /// Gives the program a new G-sensor reader: with readings, a sensor that reports them;
        /// with none, no sensor.
        /// </summary>
        public static string UseSensor(string readings)
        {
            // Null readings clear GSENSOR, since SetEnvironmentVariable with null removes the
            // variable.
            string file = readings == null ? null : Path.Combine(ProgramFolder, "gsensor.txt");
            if (file != null)
                File.WriteAllText(file, readings);
            Environment.SetEnvironmentVariable("GSENSOR", file);
            // The reader held in the static field is switched off before a new one replaces it,
            // and GSENSOR is already set when the new one is built. The returned path lets a test
            // rewrite the readings while the reader runs.
            FieldInfo reader = typeof(GlobalVariable).GetField("sensorReader", BindingFlags.NonPublic | BindingFlags.Static);
            ((HTCGSensorReader)reader.GetValue(null)).Enable = false;
            reader.SetValue(null, new HTCGSensorReader());
            return file;
        }

        public static bool WaitFor(Func<bool> condition)
        {
            // Up to 60 rounds of 50 ms, about three seconds; DoEvents lets timers and window
            // messages run on this thread meanwhile. The final check counts a change made during
            // the last sleep, and false means the condition never held in the whole wait.
            for (int i = 0; i < 60 && !condition(); i++)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(50);
            }
            return condition();
        }

        [DllImport("libc")]
        private static extern int dup(int fd);

        [DllImport("libc")]
        private static extern int dup2(int fd, int fd2);

        /// <summary>
        /// What the device stand-ins report on standard error while the action runs.
        /// </summary>
        public static string DeviceReports(Action action)
        {
            string file = Path.GetTempFileName();
            TextWriter error = Console.Error;
            // Keeps a copy of descriptor 2 so standard error can be put back after the action.
            int saved = dup(2);
            using (FileStream stream = new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            using (StreamWriter writer = new StreamWriter(stream) { AutoFlush = true })
            {
                // Points descriptor 2 at the temporary file so native writes land there, while
                // Console.SetError covers managed writes; both are restored in finally, before the
                // streams close, even when the action throws.
                dup2((int)stream.SafeFileHandle.DangerousGetHandle(), 2);
                Console.SetError(writer);
                try { action(); }
                finally
                {
                    dup2(saved, 2);
                    Console.SetError(error);
                }
            }
            // The file is read only after the writer and stream are disposed, so every report has
            // been flushed.
            string reports = File.ReadAllText(file);
            File.Delete(file);
            return reports;
        }
    }
}
