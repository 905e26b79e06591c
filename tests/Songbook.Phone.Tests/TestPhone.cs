using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Rg.Plugins.Popup.Services;
using Songbook.Models;
using SQLite;
using Xamarin.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Songbook.Phone.Tests
{
    /// <summary>
    /// Starts the app on the stand-in phone with a catalogue made for the tests. The app keeps
    /// one connection to each database for the whole test run, so each start clears the
    /// playlists and the saved default player instead of the files.
    /// </summary>
    internal static class TestPhone
    {
        public static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "songbook-phone-tests-" + Environment.ProcessId);

        static TestPhone()
        {
            // The test runner holds pool threads; without spares the app's timers fire late.
            System.Threading.ThreadPool.SetMinThreads(16, 16);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            Directory.CreateDirectory(DataFolder);
            using (var catalogue = new SQLiteConnection(Path.Combine(DataFolder, "songs.db3")))
            {
                catalogue.CreateTable<Song>();
                catalogue.DeleteAll<Song>();
                catalogue.InsertAll(new[]
                {
                    Song("1001", "My Way", "Y", "Frank Sinatra", "98mini 98i 98pro(n) 98d"),
                    Song("1002", "Yesterday", "", "The Beatles", "98mini 98i 98pro(n)"),
                    Song("1010", "Dancing Queen", "Y", "ABBA", "98i 98pro(n)"),
                    Song("1023", "Bohemian Rhapsody", "", "Queen", "98i 98d"),
                    Song("1105", "Let It Be", "Y", "The Beatles", "98pro(n) 98d"),
                    Song("1207", "Hotel California", "", "Eagles", "98mini 98d"),
                    Song("1520", "Killing Me Softly", "Y", "Roberta Flack", "98i"),
                });
            }
        }

        private static Song Song(string id, string title, string surround, string artist, string player)
        {
            return new Song { SongID = id, Title = title, SurroundSound = surround, Artist = artist, Player = player };
        }

        /// <summary>
        /// A restart keeps the playlists and preferences of the start before.
        /// </summary>
        public static PhoneHost.Phone Start(string defaultPlayer = null, bool restart = false)
        {
            // Page models of an earlier start still listen to messages until collected.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            string playlists = Path.Combine(DataFolder, "playlists.db3");
            if (!restart && File.Exists(playlists))
            {
                using (var database = new SQLiteConnection(playlists))
                {
                    database.DeleteAll<Playlist>();
                    database.DeleteAll<PlaylistSong>();
                }
            }
            string preferences = Path.Combine(DataFolder, "preferences.txt");
            if (!restart)
                File.Delete(preferences);
            if (defaultPlayer != null)
                File.WriteAllText(preferences, "DefaultPlayer=" + defaultPlayer);

            var phone = new PhoneHost.Phone();
            phone.Start();
            return phone;
        }

        /// <summary>
        /// The numbered list items on the screen.
        /// </summary>
        public static string[] Items(string screen)
        {
            return screen.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => System.Text.RegularExpressions.Regex.IsMatch(l, @"^[> ]*\d+\. ")).ToArray();
        }

        /// <summary>
        /// Takes the action and checks that the app did on the phone's main thread what a phone
        /// wants there: the player and playlist messages, and the changes of open popups' page
        /// models.
        /// </summary>
        public static string DoOnMainThread(PhoneHost.Phone phone, string action)
        {
            var offMainThread = new List<string>();
            var listener = new object();
            void Check(string what) { if (Device.IsInvokeRequired) lock (offMainThread) offMainThread.Add(what); }
            MessagingCenter.Subscribe<Player>(listener, "PlayerSelected", p => Check("PlayerSelected"));
            MessagingCenter.Subscribe<Playlist>(listener, "PlaylistSelected", p => Check("PlaylistSelected"));
            PropertyChangedEventHandler changed = (sender, e) => Check(e.PropertyName);
            var popups = PopupNavigation.Instance.PopupStack.Select(p => p.BindingContext).OfType<INotifyPropertyChanged>().ToList();
            popups.ForEach(p => p.PropertyChanged += changed);
            try
            {
                string shown = phone.Do(action);
                Assert.Empty(offMainThread);
                return shown;
            }
            finally
            {
                popups.ForEach(p => p.PropertyChanged -= changed);
                MessagingCenter.Unsubscribe<Player>(listener, "PlayerSelected");
                MessagingCenter.Unsubscribe<Playlist>(listener, "PlaylistSelected");
            }
        }

        public static string Last(string output)
        {
            return output.Substring(output.LastIndexOf("== ", StringComparison.Ordinal));
        }
    }
}
