// Stand-in for Xamarin.Essentials, whose package throws off a phone: the preferences, the SMS
// composer and the main thread that the Songbook app uses. Preferences are kept across starts in
// "preferences.txt" in the app's data folder (LocalApplicationData), one "key=value" a line. A
// phone opens its messaging app with the message; here the message is written to standard output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        private static readonly object preferencesLock = new object();

        private static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "preferences.txt");

        public static string Get(string key, string defaultValue)
        {
            lock (preferencesLock)
            {
                return Read().TryGetValue(key, out string value) ? value : defaultValue;
            }
        }

        public static void Set(string key, string value)
        {
            lock (preferencesLock)
            {
                Dictionary<string, string> preferences = Read();
                preferences[key] = value;
                File.WriteAllLines(FilePath, preferences.Select(p => p.Key + "=" + p.Value));
            }
        }

        private static Dictionary<string, string> Read()
        {
            var preferences = new Dictionary<string, string>();
            if (File.Exists(FilePath))
            {
                foreach (string line in File.ReadAllLines(FilePath).Where(l => l.Contains("=")))
                    preferences[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
            }
            return preferences;
        }
    }

    public class SmsMessage
    {
        public SmsMessage(string body, string recipient)
        {
            Body = body;
            Recipients = new List<string> { recipient };
        }

        public string Body { get; set; }
        public List<string> Recipients { get; set; }
    }

    public static class Sms
    {
        public static Task ComposeAsync(SmsMessage message)
        {
            Console.WriteLine("sms to " + string.Join(", ", message.Recipients) + ":");
            Console.WriteLine(message.Body);
            return Task.CompletedTask;
        }
    }

    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action)
        {
            Device.BeginInvokeOnMainThread(action);
        }
    }
}
