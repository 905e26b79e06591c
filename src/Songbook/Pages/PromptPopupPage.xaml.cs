/*
 * Defines a popup page whose layout comes from its XAML, compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace Songbook.Pages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PromptPopupPage : global::Rg.Plugins.Popup.Pages.PopupPage {
        public PromptPopupPage() {
            // Builds the XAML-declared content and must run before the page is shown.
            this.InitializeComponent();
        }
    }
}
