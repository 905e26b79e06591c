/*
 * A popup page whose layout is declared in XAML and compiled at build time.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace Songbook.Pages {
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreatePlaylistPopupPage : PopupPage {
        
        public CreatePlaylistPopupPage() {
            // Builds the XAML-declared controls, so named elements are null until this call has
            // run.
            this.InitializeComponent();
        }
    }
}
