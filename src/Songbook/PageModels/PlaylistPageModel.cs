/*
 * Shows the songs of one playlist for one player. The user can search, sort, rename, delete or
 * switch the playlist and remove songs from it. Init takes the Player and Playlist, loads the
 * songs through the repository on a background task and then creates the commands; a later
 * "PlaylistSelected" message swaps another playlist into the same page model. Search and Sort each
 * replace Songs with a new filtered or ordered collection, and they share SearchString, SortBy and
 * IsSorted so that a forced re-sort keeps the current search. Rename, delete and change open popup
 * page models, and deletion completes only when the prompt popup answers on "DeletePlaylist".
 */
using Acr.UserDialogs;
using Xamarin.Forms;
using FreshMvvm;
using Rg.Plugins.Popup.Services;
using System.Threading.Tasks;
using Songbook.Models;
using Songbook.Services;
using System.Collections.ObjectModel;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Input;

namespace Songbook.PageModels
{
    public class PlaylistPageModel : FreshBasePageModel
    {

        /// <summary>
        /// Source of the playlist songs shown here and the target of playlist and song removals.
        /// </summary>
        readonly ISongbookRepository _songbookRepository;
        readonly IUserDialogs _userDialogs;

        public PlaylistPageModel(ISongbookRepository songbookRepository, IUserDialogs userDialogs)
        {

            _songbookRepository = songbookRepository;
            _userDialogs = userDialogs;

            // A "PlaylistSelected" message reuses this page model for another playlist: it takes
            // the new playlist, reloads its songs, hides rename and delete for the Favorites list
            // and re-sorts in the current order. The loading dialog is closed in finally even when
            // loading or sorting throws.
            MessagingCenter.Subscribe<Playlist>(this, "PlaylistSelected", async (playlist) =>
            {
                // Nothing is reloaded when the message carries the playlist already shown, as
                // compared with !=.
                if (playlist != Playlist)
                {
                    _userDialogs.ShowLoading("Loading " + playlist.Name);
                    try
                    {
                        Playlist = playlist;
                        await LoadPlaylistSongs();
                        if (Playlist.Name == "Favorites")
                            ShowRenameDeleteButton = false;
                        else
                            ShowRenameDeleteButton = true;
                        // Setting IsSorted makes Sort rebuild the list from the repository in the
                        // order SortBy already stands for, without moving on to the next key and
                        // without a toast.
                        IsSorted = true;
                        await Sort(SortBy);

                    }
                    finally
                    {
                        _userDialogs.HideLoading();
                    }
                }

            });

            // PromptPopupPageModel.Ok sends "DeletePlaylist" with the payload "Delete". Any other
            // payload is ignored, and so is the message in a page model whose page was left
            // before: only the playlist page on screen deletes its playlist.
            MessagingCenter.Subscribe<string>(this, "DeletePlaylist", async (action) =>
            {
                if (action == "Delete" && Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault()?.BindingContext == this)
                {
                    // The repository removal finishes before the toast and navigation; the page is
                    // popped first, then every popup, which also closes the prompt that sent the
                    // message.
                    await _songbookRepository.RemovePlaylist(Playlist);
                    _userDialogs.Toast("Playlist " + Playlist.Name + " deleted");
                    await CoreMethods.PopPageModel(false, true);
                    await CoreMethods.PopAllPopups();
                }

            });


        }


        /// <summary>
        /// Expects initData to be an object array with the Player at index 0 and the Playlist at
        /// index 1; Playlist must not be null, because its Name is read before loading. Being async
        /// void, Init returns to its caller at the first await, before the songs are loaded.
        /// </summary>
        public override async void Init(object initData)
        {

            base.Init(initData);


            var pars = initData as object[];
            Player = pars[0] as Player;
            Playlist = pars[1] as Playlist;

            _userDialogs.ShowLoading("Loading " + Playlist.Name);

            try
            {
                await LoadPlaylistSongs();

                if (Playlist.Name == "Favorites")
                    ShowRenameDeleteButton = false;
                else
                    ShowRenameDeleteButton = true;
                // Sorting starts with SortBy at Title and no forced re-sort; Sort reads the key
                // from its argument and moves SortBy on after each run.
                SortBy = SortItem.Title.ToString();
                IsSorted = false;
                // The commands are assigned only after the songs have loaded, so until then the
                // bindings see null commands; each assignment raises PropertyChanged, which lets
                // the view pick them up.
                SearchCommand = new Command<string>(async (x) => await Search(x));
                SortCommand = new Command<string>(async (x) => await Sort(x));
                ChangePlaylistCommand = new Command(async () => await ChangePlaylist());
                RenamePlaylistCommand = new Command(async () => await RenamePlaylist());
                RemovePlaylistCommand = new Command(async () => await RemovePlaylist());
                RemoveFromListCommand = new Command<Song>(async (x) => await RemoveFromList(x));
            }
            finally
            {
                _userDialogs.HideLoading();
            }


        }

        /// <summary>
        /// Replaces Songs with the full playlist from the repository, running the load on a
        /// thread-pool task; any search filter or sort order applied before is dropped.
        /// </summary>
        async Task LoadPlaylistSongs()
        {

            await Task.Run(() =>
            {
                Songs = _songbookRepository.LoadSongsFromPlaylist(Player, Playlist);
            });

        }



        /// <summary>
        /// Name of a SortItem; after each unforced sort it holds the key the next unforced Sort
        /// applies. The ordinal comparison means only an exact change raises PropertyChanged.
        /// </summary>
        private string _SortBy;
        public string SortBy
        {
            get => _SortBy;

            set
            {
                if (string.Equals(_SortBy, value, StringComparison.Ordinal))
                {
                    return;
                }

                _SortBy = value;
                RaisePropertyChanged(nameof(SortBy));
            }
        }


        private bool _isSongLoaded;
        public bool IsSongLoaded
        {
            get => _isSongLoaded;

            set
            {
                if (_isSongLoaded == value)
                {
                    return;
                }

                _isSongLoaded = value;
                RaisePropertyChanged(nameof(IsSongLoaded));
            }
        }

        private bool _isToolbarVisible;
        public bool IsToolbarVisible
        {
            get => _isToolbarVisible;

            set
            {
                if (_isToolbarVisible == value)
                {
                    return;
                }

                _isToolbarVisible = value;
                RaisePropertyChanged(nameof(IsToolbarVisible));
            }
        }

        /// <summary>
        /// When true, the next Sort reapplies the order for the current SortBy instead of
        /// advancing. Sort clears it after any run on a non-empty list, and it stays set while
        /// Songs is empty.
        /// </summary>
        private bool _isSorted;
        public bool IsSorted
        {
            get => _isSorted;

            set
            {
                if (_isSorted == value)
                {
                    return;
                }

                _isSorted = value;
                RaisePropertyChanged(nameof(IsSorted));
            }
        }

        /// <summary>
        /// False only for the playlist named exactly "Favorites"; set both in Init and on
        /// PlaylistSelected.
        /// </summary>
        private bool _showRenameDeleteButton;
        public bool ShowRenameDeleteButton
        {
            get => _showRenameDeleteButton;

            set
            {
                if (_showRenameDeleteButton == value)
                {
                    return;
                }

                _showRenameDeleteButton = value;
                RaisePropertyChanged(nameof(ShowRenameDeleteButton));
            }
        }

        /// <summary>
        /// Created empty on first read, so reading Songs never gives null; Search, Sort and
        /// RemoveFromList replace the whole collection rather than changing items in it.
        /// </summary>
        private ObservableCollection<Song> _songs;
        public ObservableCollection<Song> Songs
        {
            get => _songs ?? (_songs = new ObservableCollection<Song>());

            set
            {
                if (Equals(Songs, value))
                {
                    return;
                }

                _songs = value;
                RaisePropertyChanged(nameof(Songs));
            }
        }


        Song _SelectedSong;
        public Song SelectedSong
        {
            get { return _SelectedSong; }
            set
            {
                if (Equals(_SelectedSong, value))
                {
                    return;
                }
                _SelectedSong = value;


                RaisePropertyChanged(nameof(SelectedSong));
            }
        }

        private Playlist _playlist;
        public Playlist Playlist
        {
            get => _playlist;

            set
            {
                if (Equals(_playlist, value))
                {
                    return;
                }

                _playlist = value;
                RaisePropertyChanged(nameof(Playlist));
            }
        }

        private Player _player;
        public Player Player
        {
            get => _player;

            set
            {
                if (Equals(_player, value))
                {
                    return;
                }

                _player = value;
                RaisePropertyChanged(nameof(Player));
            }
        }

        string _SearchString;
        public string SearchString
        {
            get => _SearchString;

            set
            {
                if (string.Equals(_SearchString, value, StringComparison.Ordinal))
                {
                    return;
                }

                _SearchString = value;
                RaisePropertyChanged(nameof(SearchString));
            }
        }


        private ICommand _SortCommand;
        public ICommand SortCommand
        {
            get => _SortCommand;

            set
            {
                if (Equals(_SortCommand, value))
                {
                    return;
                }

                _SortCommand = value;
                RaisePropertyChanged(nameof(SortCommand));
            }
        }

        private ICommand _ChangePlaylistCommand;
        public ICommand ChangePlaylistCommand
        {
            get => _ChangePlaylistCommand;

            set
            {
                if (Equals(_ChangePlaylistCommand, value))
                {
                    return;
                }

                _ChangePlaylistCommand = value;
                RaisePropertyChanged(nameof(ChangePlaylistCommand));
            }
        }

        private ICommand _RenamePlaylistCommand;
        public ICommand RenamePlaylistCommand
        {
            get => _RenamePlaylistCommand;

            set
            {
                if (Equals(_RenamePlaylistCommand, value))
                {
                    return;
                }

                _RenamePlaylistCommand = value;
                RaisePropertyChanged(nameof(RenamePlaylistCommand));
            }
        }

        private ICommand _RemovePlaylistCommand;
        public ICommand RemovePlaylistCommand
        {
            get => _RemovePlaylistCommand;

            set
            {
                if (Equals(_RemovePlaylistCommand, value))
                {
                    return;
                }

                _RemovePlaylistCommand = value;
                RaisePropertyChanged(nameof(RemovePlaylistCommand));
            }
        }

        private ICommand _RemoveFromListCommand;
        public ICommand RemoveFromListCommand
        {
            get => _RemoveFromListCommand;

            set
            {
                if (Equals(_RemoveFromListCommand, value))
                {
                    return;
                }

                _RemoveFromListCommand = value;
                RaisePropertyChanged(nameof(RemoveFromListCommand));
            }
        }

        private ICommand _SearchCommand;
        public ICommand SearchCommand
        {
            get => _SearchCommand;

            set
            {
                if (Equals(_SearchCommand, value))
                {
                    return;
                }

                _SearchCommand = value;
                RaisePropertyChanged(nameof(SearchCommand));
            }
        }


        /// <summary>
        /// SearchString is stored first so that a later forced Sort filters the same way. Null or
        /// empty text restores the full playlist; otherwise only songs whose title or artist
        /// contains the text are kept, with case ignored through ToLower, e.g. "love" matches the
        /// title "Lovely Day". The filtered list keeps the order LoadSongsFromPlaylist returns; no
        /// sort is reapplied here.
        /// </summary>
        async Task Search(string searchString)
        {

            SearchString = searchString;



            if (string.IsNullOrEmpty(SearchString))
            {
                await LoadPlaylistSongs();
            }
            else
            {
                await Task.Run(() =>
                {
                    List<Song> loadedSongs = _songbookRepository.LoadSongsFromPlaylist(Player, Playlist)
                      .Where(x => x.Title.ToLower().Contains(SearchString.ToLower()) ||
                      x.Artist.ToLower().Contains(SearchString.ToLower())).ToList();
                    Songs = new ObservableCollection<Song>(loadedSongs);
                });
            }

        }


        /// <summary>
        /// Cycles the order through SongID, Title and Artist. In the plain branch the argument
        /// names the key applied now, and SortBy moves to the next: SongID sorts by numeric SongID
        /// and leaves Title, Title sorts by title and leaves Artist, Artist sorts by artist and
        /// leaves SongID. The forced branches map each SortBy value back to the order that produced
        /// it, so Artist reapplies the title order. Nothing happens when Songs is empty.
        /// </summary>
        async Task Sort(string sortby)
        {

            await Task.Run(() =>
            {
                if (Songs.Count > 0)
                {
                    List<Song> loadedSongs = new List<Song>();

                    // When the text is not a SortItem name, TryParse leaves the default value,
                    // Title, which is the first enum member.
                    Enum.TryParse(sortby, out SortItem sortKeyNew);

                    // A forced sort (IsSorted) rebuilds the list from the repository. When search
                    // text is set, only songs whose title or artist contains that text are kept,
                    // as Search keeps them.
                    if (IsSorted && string.IsNullOrEmpty(SearchString))
                    {
                        // Each key reapplies the order of the key before it in the cycle: Title
                        // stands for the SongID order, Artist for the title order and SongID for
                        // the artist order, and the key itself is kept.
                        switch (sortKeyNew)
                        {
                            case SortItem.Title:
                                loadedSongs = _songbookRepository.LoadSongsFromPlaylist(Player, Playlist).OrderBy(x => Convert.ToInt32(x.SongID)).ToList();
                                sortKeyNew = SortItem.Title;
                                break;
                            case SortItem.Artist:
                                loadedSongs = _songbookRepository.LoadSongsFromPlaylist(Player, Playlist).OrderBy(x => x.Title).ThenBy(x => x.Title.Length).ToList();
                                sortKeyNew = SortItem.Artist;
                                break;
                            case SortItem.SongID:
                                loadedSongs = _songbookRepository.LoadSongsFromPlaylist(Player, Playlist).OrderBy(x => x.Artist).ToList();
                                sortKeyNew = SortItem.SongID;
                                break;
                        }
                    }
                    else if (IsSorted && !string.IsNullOrEmpty(SearchString))
                    {

                        // Same mapping as above, applied after the search filter, so a re-sort
                        // after switching playlists still shows only matching songs.
                        switch (sortKeyNew)
                        {
                            case SortItem.Title:
                                loadedSongs = _songbookRepository.LoadSongsFromPlaylist(Player, Playlist).Where(x => x.Title.ToLower().Contains(SearchString.ToLower()) ||
                               x.Artist.ToLower().Contains(SearchString.ToLower())).OrderBy(x => Convert.ToInt32(x.SongID)).ToList();
                                sortKeyNew = SortItem.Title;
                                break;
                            case SortItem.Artist:
                                loadedSongs = _songbookRepository.LoadSongsFromPlaylist(Player, Playlist).Where(x => x.Title.ToLower().Contains(SearchString.ToLower()) ||
                               x.Artist.ToLower().Contains(SearchString.ToLower())).OrderBy(x => x.Title).ThenBy(x => x.Title.Length).ToList();
                                sortKeyNew = SortItem.Artist;
                                break;
                            case SortItem.SongID:
                                loadedSongs = _songbookRepository.LoadSongsFromPlaylist(Player, Playlist).Where(x => x.Title.ToLower().Contains(SearchString.ToLower()) ||
                               x.Artist.ToLower().Contains(SearchString.ToLower())).OrderBy(x => x.Artist).ToList();
                                sortKeyNew = SortItem.SongID;
                                break;

                        }
                    }
                    else
                    {

                        // The toast names the key applied now, before sortKeyNew moves on to the
                        // next one.
                        _userDialogs.Toast($"Songs sorted by {sortKeyNew}");


                        switch (sortKeyNew)
                        {
                            case SortItem.SongID:
                                // Convert.ToInt32 makes the order numeric, so SongID 2 comes
                                // before 10.
                                loadedSongs = Songs.OrderBy(x => Convert.ToInt32(x.SongID)).ToList();
                                sortKeyNew = SortItem.Title;
                                break;
                            case SortItem.Title:
                                // OrderBy on strings uses the default comparer, so the title order
                                // follows the current culture.
                                loadedSongs = Songs.OrderBy(x => x.Title).ThenBy(x => x.Title.Length).ToList();
                                sortKeyNew = SortItem.Artist;
                                break;
                            case SortItem.Artist:
                                loadedSongs = Songs.OrderBy(x => x.Artist).ToList();
                                sortKeyNew = SortItem.SongID;
                                break;
                        }


                    }

                    // These run on the background task too; IsSorted is cleared so the next call
                    // advances the cycle, and Songs is replaced last so that the view receives one
                    // new collection.
                    IsSorted = false;
                    SortBy = sortKeyNew.ToString();
                    Songs = new ObservableCollection<Song>(loadedSongs);






                }

            });

        }

        /// <summary>
        /// Opens the add-to-playlist popup with one object array: a new empty Song, the current
        /// Player and the text "Change Playlist". A playlist later sent on "PlaylistSelected" is
        /// taken up by the handler in the constructor.
        /// </summary>
        async Task ChangePlaylist()
        {

            var pars = new object[] { new Song(), Player, "Change Playlist" };
            await CoreMethods.PushPopupPageModel<AddToPlaylistPopupPageModel>(pars, true);

        }

        /// <summary>
        /// Passes the current Playlist as the popup's init data.
        /// </summary>
        async Task RenamePlaylist()
        {
            await CoreMethods.PushPopupPageModel<CreatePlaylistPopupPageModel>(Playlist, true);

        }

        /// <summary>
        /// The array holds the prompt's title, message and OK text; because the title is not "Send
        /// Message", PromptPopupPageModel.Ok answers on "DeletePlaylist", and the constructor's
        /// handler acts on that.
        /// </summary>
        async Task RemovePlaylist()
        {

            var pars = new object[] { "Delete Playlist", "Are you sure you want to delele this playlist?", "Delete" };

            await CoreMethods.PushPopupPageModel<PromptPopupPageModel>(pars, true);
        }


        /// <summary>
        /// Removes the song from the playlist in the repository before touching the songs shown;
        /// the local list then drops every entry with that SongID.
        /// </summary>
        async Task RemoveFromList(Song song)
        {
            await _songbookRepository.RemoveFromPlaylistSongs(Playlist, song);

            // The songs shown stay as searched and sorted, without the removed one.
            Songs = new ObservableCollection<Song>(Songs.Where(x => x.SongID != song.SongID));

            // Broadcasts the current Player on "PlayerSelected", the same message
            // SelectPlayerPopupPageModel sends when a player is chosen, so its subscribers can
            // react to the change.
            MessagingCenter.Send<Player>(Player, "PlayerSelected");

        }




        /// <summary>
        /// Member names are stored in SortBy and parsed back in Sort, so renaming a member changes
        /// the strings that pass through SortCommand.
        /// </summary>
        public enum SortItem
        {
            Title,
            Artist,
            SongID,
        }


    }
}
