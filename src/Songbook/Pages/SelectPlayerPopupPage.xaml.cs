/*
 * A popup for choosing a player that can't be dismissed until a default player preference is
 * stored. The constructor reads that preference once to set IsPlayerSelected, which then decides
 * whether background taps and the back button may close it.
 */
using Acr.UserDialogs;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Songbook.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectPlayerPopupPage : PopupPage
    {
        private readonly IUserDialogs _userDialogs;
        private bool isPlayerSelected;
        public bool IsPlayerSelected
        {
            get { return isPlayerSelected; }
            set
            {
                if (isPlayerSelected != value)
                {
                    isPlayerSelected = value;
                    OnPropertyChanged(nameof(IsPlayerSelected));
                }
            }
        }
        public SelectPlayerPopupPage(IUserDialogs userDialogs)
		{
            _userDialogs = userDialogs;
            // The "none" fallback makes a missing preference count as no selection.
            if (Xamarin.Essentials.Preferences.Get("DefaultPlayer", "none") == "none")
            {
                IsPlayerSelected = false;
            }
            else
            {
                IsPlayerSelected = true;
            }
            InitializeComponent ();
            // Read only here, so later changes to IsPlayerSelected don't update background
            // closing.
            CloseWhenBackgroundIsClicked = this.IsPlayerSelected;
        }
        protected override bool OnBackButtonPressed()
        {
            if (this.IsPlayerSelected)
            {
                return base.OnBackButtonPressed();
            }
            else
            {
                _userDialogs.Toast("Please select a player first!");
                // Returning true consumes the back press, keeping the popup open.
                return true;
            }
        }
    }
}
