/*
 * Backs a popup that names a playlist object handed in by the caller, either creating it or
 * renaming it. Init copies any existing name into a separate editable field and picks the title
 * from whether a name exists. Saving validates the text, writes it onto the caller's playlist
 * object and stores it through the repository. It then broadcasts the playlist as
 * "PlaylistSelected" before closing.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Songbook.Models;
using Songbook.Services;
using Xamarin.Forms;

namespace Songbook.PageModels
{
    public class CreatePlaylistPopupPageModel : FreshMvvm.FreshBasePageModel
    {
        #region Fields

        private readonly ISongbookRepository _songbookRepository;
        private NewPlaylist _playlist;
        private Playlist _existingPlaylist;
        private string _title;
        private bool _errorVisibility;
        private ICommand _savePlaylistCommand;

        #endregion

        #region Constructors

        public CreatePlaylistPopupPageModel(ISongbookRepository songbookRepository)
        {
            _songbookRepository = songbookRepository;
        }

        #endregion

        #region Methods

        /// <summary>
        /// initData must be a Playlist. An empty name means create mode; any other name means
        /// rename mode, with the current name filled in.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);

            // The edited text lives in NewPlaylist, so the playlist itself keeps its old name
            // until a save succeeds.
            Playlist = new NewPlaylist();
            ExistingPlaylist = initData as Playlist;

            if (string.IsNullOrEmpty(ExistingPlaylist.Name))
            {
                Title = "Create Playlist";
            }
            else
            {
                Title = "Rename Playlist";
                Playlist.Name.Text = ExistingPlaylist.Name;
            }

            SavePlaylistCommand = new Command(async () => await SavePlaylist());
        }

        private async Task SavePlaylist()
        {
            await Device.InvokeOnMainThreadAsync(async () =>
            {
                if (string.IsNullOrEmpty(Playlist.Name.Text))
                {
                    Playlist.Name.NotValidMessageError = "Name is required";
                    Playlist.Name.IsNotValid = true;
                    return;
                }

                // Any name the repository already reports blocks the save. This runs after the
                // emptiness check, so an empty name always gets the "required" message.
                if (_songbookRepository.CheckIfExisting(Playlist.Name.Text))
                {
                    Playlist.Name.NotValidMessageError = "Playlist already exists";
                    Playlist.Name.IsNotValid = true;
                    return;
                }

                // The error flag is cleared only here, after both checks pass, so a failed attempt
                // leaves its error showing until a save succeeds.
                Playlist.Name.IsNotValid = false;

                // Playlist is a class, since the as cast needs a reference type, so this renames
                // the very object the caller passed; the save and the broadcast both use it.
                ExistingPlaylist.Name = Playlist.Name.Text;

                await _songbookRepository.SavePlaylist(ExistingPlaylist);

                // Sent after saving, so listeners such as the add-to-playlist popup reload a list
                // that already holds the new name.
                MessagingCenter.Send(ExistingPlaylist, "PlaylistSelected");
                await CoreMethods.PopPopupPageModel(true);
            });
        }

        public NewPlaylist Playlist
        {
            get { return _playlist; }
            set
            {
                if (Equals(Playlist, value))
                {
                    return;
                }

                _playlist = value;
                RaisePropertyChanged(nameof(Playlist));
            }
        }

        public Playlist ExistingPlaylist
        {
            get { return _existingPlaylist; }
            set
            {
                if (Equals(ExistingPlaylist, value))
                {
                    return;
                }

                _existingPlaylist = value;
                RaisePropertyChanged(nameof(ExistingPlaylist));
            }
        }

        public bool ErrorMessageVisibility
        {
            get { return _errorVisibility; }
            set
            {
                if (Equals(_errorVisibility, value))
                {
                    return;
                }

                _errorVisibility = value;
                RaisePropertyChanged(nameof(ErrorMessageVisibility));
            }
        }

        public ICommand SavePlaylistCommand
        {
            get { return _savePlaylistCommand; }
            set
            {
                if (Equals(_savePlaylistCommand, value))
                {
                    return;
                }

                _savePlaylistCommand = value;
                RaisePropertyChanged(nameof(SavePlaylistCommand));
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

        #endregion
    }
}
