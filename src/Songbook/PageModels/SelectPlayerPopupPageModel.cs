/*
 * Backs a popup that lists the players from the repository and lets the user pick one by position,
 * optionally storing it as the default. Init loads the players on a background task, then sets the
 * default check box for the current Position, then creates the select command. After that, each
 * Position change recomputes the check box against the "DefaultPlayer" preference. Selecting
 * broadcasts the chosen player on "PlayerSelected", writes the preference when asked and closes
 * the popup.
 */
using FreshMvvm;
using Songbook.Models;
using Songbook.Services;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Collections.ObjectModel;
using Xamarin.Essentials;


namespace Songbook.PageModels
{
    public class SelectPlayerPopupPageModel : FreshBasePageModel
    {

        readonly ISongbookRepository _songbookRepository;


        public SelectPlayerPopupPageModel(ISongbookRepository songbookRepository)
        {
            _songbookRepository = songbookRepository;
        }


        /// <summary>
        /// SetDefaultPlayer indexes Players, so it runs only after the await has filled the list;
        /// the command is created last.
        /// </summary>
        public override async void Init(object initData)
        {
            base.Init(initData);


            await LoadPlayers();
            SetDefaultPlayer(Position);
            SelectPlayerCommand = new Command(async () => await SelectPlayer());

        }


        private ObservableCollection<Player> _players;
        public ObservableCollection<Player> Players
        {
            get => _players;

            set
            {
                if (Equals(Players, value))
                {
                    return;
                }

                _players = value;
                RaisePropertyChanged(nameof(Players));
            }
        }


        /// <summary>
        /// Index into Players of the chosen player; each change reruns SetDefaultPlayer, so the
        /// value must stay within Players and Players must be loaded before it changes.
        /// </summary>
        int _position;
        public int Position
        {
            get => _position;

            set
            {
                if (_position == value)
                {
                    return;
                }

                _position = value;
                RaisePropertyChanged(nameof(Position));

                SetDefaultPlayer(_position);
            }
        }

        private bool _SetAsDefault;
        public bool SetAsDefault
        {
            get => _SetAsDefault;

            set
            {
                if (_SetAsDefault == value)
                {
                    return;
                }

                _SetAsDefault = value;
                RaisePropertyChanged(nameof(SetAsDefault));
            }
        }



        /// <summary>
        /// Ticks SetAsDefault when the stored "DefaultPlayer" code equals this player's PlayerCode.
        /// With nothing stored, the fallback "none" is compared instead, so the box stays unticked
        /// unless a PlayerCode is "none".
        /// </summary>
        void SetDefaultPlayer(int position)
        {
            if (Preferences.Get("DefaultPlayer", "none") == Players[position].PlayerCode)
            {
                SetAsDefault = true;
            }
            else
            {
                SetAsDefault = false;
            }
        }

        async Task LoadPlayers()
        {
            await Task.Run(() =>
            {
                Players = new ObservableCollection<Player>(_songbookRepository.LoadPlayers());

            });


        }




        private ICommand _SelectPlayerCommand;
        public ICommand SelectPlayerCommand
        {
            get => _SelectPlayerCommand;

            set
            {
                if (Equals(_SelectPlayerCommand, value))
                {
                    return;
                }

                _SelectPlayerCommand = value;
                RaisePropertyChanged(nameof(SelectPlayerCommand));
            }
        }

        /// <summary>
        /// Runs on the main thread: the "PlayerSelected" message goes out before the preference
        /// write and before the popup closes. An unticked SetAsDefault leaves any stored default
        /// unchanged.
        /// </summary>
        async Task SelectPlayer()
        {

            await Device.InvokeOnMainThreadAsync(async () =>
            {
                MessagingCenter.Send<Player>(Players[Position], "PlayerSelected");

                if (SetAsDefault == true)
                    Preferences.Set("DefaultPlayer", Players[Position].PlayerCode);

                await CoreMethods.PopPopupPageModel(true);


            });


        }



    }
}
