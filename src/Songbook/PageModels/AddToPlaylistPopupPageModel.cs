/*
 * Backs a popup that lists the player's playlists and acts on the one the user taps. Init unpacks
 * the song, player and title, loads the playlists off the UI thread and builds the create command.
 * A tap sets SelectedPlaylist, and the title decides what happens: insert the song, open the
 * playlist page, or broadcast the choice. The "PlaylistSelected" message ties this together: this
 * model sends it, and so does the create popup after a save, and each one carrying a named
 * playlist makes this model reload its list.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Songbook.Models;
using Songbook.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Acr.UserDialogs;
using Songbook.Models.Base;

namespace Songbook.PageModels
{
    public class AddToPlaylistPopupPageModel : FreshMvvm.FreshBasePageModel
    {
        #region Fields

        private readonly ISongbookRepository _songbookRepository;
        private readonly IUserDialogs _userDialogs;
        private ObservableCollection<Playlist> _playlists;
        private Song _song;
        private Player _player;
        private string _title;
        private ICommand _createPlaylistCommand;

        #endregion

        #region Constructors

        public AddToPlaylistPopupPageModel(ISongbookRepository songbookRepository, IUserDialogs userDialogs)
        {
            _songbookRepository = songbookRepository;
            _userDialogs = userDialogs;

            // Reloads the list whenever any sender broadcasts a playlist. A playlist with no name,
            // such as the blank one handed to the create popup, leaves the list as it is.
            MessagingCenter.Subscribe<Playlist>(this, "PlaylistSelected", async (playlist) =>
            {
                if (!string.IsNullOrEmpty(playlist.Name))
                {
                    Playlists = await Task.Run(() => _songbookRepository.LoadPlaylists(Player));
                }
            });
        }

        #endregion

        #region Methods

        /// <summary>
        /// initData must be an object array holding the song, the player and the title text, in
        /// that order; the title later decides what a tap does.
        /// </summary>
        public async override void Init(object initData)
        {
            base.Init(initData);

            var objects = initData as object[];
            Song = objects[0] as Song;
            Player = objects[1] as Player;
            Title = objects[2] as string;

            // Loading runs off the UI thread; the Playlists setter then raises its change notice
            // back on the UI thread.
            Playlists = await Task.Run(() => _songbookRepository.LoadPlaylists(Player));

            // The command is assigned only after loading finishes, so the create button has no
            // command while the load runs.
            CreatePlaylistCommand = new Command(async () => await CreatePlaylist());
        }

        /// <summary>
        /// Inserts the song, by its ID, into the named playlist. A true result sends
        /// "PlayerSelected" with the current player and closes the popup; false means the song was
        /// already there, so only a toast is shown.
        /// </summary>
        private async Task AddToPlaylist(Playlist playlist)
        {
            await Device.InvokeOnMainThreadAsync(async () =>
            {
                if (await _songbookRepository.InsertSongToPlaylist(playlist.Name, Song.SongID))
                {
                    MessagingCenter.Send(Player, "PlayerSelected");
                    await CoreMethods.PopPopupPageModel(true);
                }
                else
                {
                    _userDialogs.Toast("Song already in this playlist");
                    return;
                }
            });
        }

        private void SelectPlaylist(Playlist playlist)
        {
            MessagingCenter.Send(playlist, "PlaylistSelected");
        }

        public ObservableCollection<Playlist> Playlists
        {
            // Created on first read, so bindings get an empty list rather than null before loading
            // ends.
            get { return _playlists ?? (_playlists = new ObservableCollection<Playlist>()); }
            set
            {
                if (Equals(Playlists, value))
                {
                    return;
                }

                _playlists = value;
                RaisePropertyChanged(nameof(Playlists));
            }
        }

        public Playlist SelectedPlaylist
        {
            // Always null, so the list never shows a selection and tapping the same row again
            // still reaches the setter.
            get { return null; }
            set
            {
                // Because the getter is fixed at null, only a null value returns here, so clearing
                // the selection does nothing.
                if (Equals(SelectedPlaylist, value))
                {
                    return;
                }

                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    // Matched by exact text: "Add to playlist" inserts the song, "Select Playlist"
                    // opens that playlist's page with the player and then closes the popup, and
                    // any other title broadcasts the choice.
                    if (Title == "Add to playlist")
                    {
                        await AddToPlaylist(value);
                    }
                    else if (Title == "Select Playlist")
                    {
                        object[] viewParameters = { Player, value };
                        await CoreMethods.PushPageModel<PlaylistPageModel>(viewParameters);
                        await CoreMethods.PopPopupPageModel(true);
                    }
                    else
                    {
                        SelectPlaylist(value);
                        await CoreMethods.PopPopupPageModel(true);
                    }
                });

                RaisePropertyChanged(nameof(SelectedPlaylist));
            }
        }

        public Song Song
        {
            get { return _song; }
            set
            {
                if (Equals(_song, value))
                {
                    return;
                }

                _song = value;
                RaisePropertyChanged(nameof(Song));
            }
        }

        public Player Player
        {
            get { return _player; }
            set
            {
                if (Equals(Player, value))
                {
                    return;
                }

                _player = value;
                RaisePropertyChanged(nameof(Player));
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                if (string.Equals(_title, value, StringComparison.Ordinal))
                {
                    return;
                }

                _title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        public ICommand CreatePlaylistCommand
        {
            get { return _createPlaylistCommand; }
            set
            {
                if (Equals(_createPlaylistCommand, value))
                {
                    return;
                }

                _createPlaylistCommand = value;
                RaisePropertyChanged(nameof(CreatePlaylistCommand));
            }
        }

        private async Task CreatePlaylist()
        {
            Playlist playlist = new Playlist();

            // The blank playlist puts the create popup into create mode; once saved, it comes back
            // named through "PlaylistSelected", which reloads this list.
            await CoreMethods.PushPopupPageModel<CreatePlaylistPopupPageModel>(playlist, true);
        }

        #endregion
    }
}
