/*
 * Intercepts the hardware back button so that the first press only shows a toast asking for a
 * second press, and later presses fall through to the default back handling.
 */
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Songbook.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlayerPage : ContentPage
    {
        private readonly IUserDialogs _userDialogs;

        public PlayerPage(IUserDialogs userDialogs)
        {
            _userDialogs = userDialogs;
            BackPressedCount = 0;
            InitializeComponent();
        }


        public int BackPressedCount
        {
            get => _backPressedCount;
            set
            {
                // Setting an equal value raises no change notification.
                if (_backPressedCount == value) return;
                _backPressedCount = value;
                OnPropertyChanged();
            }
        }
        protected override bool OnBackButtonPressed()
        {
            if (BackPressedCount == 0)
            {
                BackPressedCount++;
                _userDialogs.Toast("Press back again to exit!");
                // Returning true marks the press as handled, so the page stays open.
                return true;
            }

            return base.OnBackButtonPressed();
        }

        private int _backPressedCount;
    }

}
