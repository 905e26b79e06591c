/*
 * Code-behind for a popup page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace Songbook.Pages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddToPlaylistPopupPage : global::Rg.Plugins.Popup.Pages.PopupPage {
        
        public AddToPlaylistPopupPage() {
            // Builds the layout from XAML; its named elements stay null until this runs.
            this.InitializeComponent();
        }
    }
}
