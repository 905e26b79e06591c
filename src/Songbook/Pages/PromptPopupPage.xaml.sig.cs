#pragma warning disable

namespace Songbook.Pages {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class PromptPopupPage : global::Rg.Plugins.Popup.Pages.PopupPage {
        /// <summary>
        /// Bindings expect Title, Message, OkText, OkCommand and CancelCommand on BindingContext.
        /// </summary>
        public PromptPopupPage() {
            this.InitializeComponent();
        }
    }
}
