/*
 * Code-behind whose XAML is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace Songbook.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ContactFormPopupPage
	{
		public ContactFormPopupPage ()
		{
			// Builds the controls declared in XAML.
			InitializeComponent ();
		}
	}
}
