/*
 * Starts the app by registering the database, repository and dialog services in the FreshMvvm
 * container, then showing the player page inside a colored navigation container.
 */
using Acr.UserDialogs;
using FreshMvvm;
using Songbook.Data;
using Songbook.PageModels;
using Songbook.Services;
using Xamarin.Forms;

namespace Songbook
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

			SetupIOC();
			// Runs after SetupIOC because resolving the start page model builds it through the
			// container, so the services it needs must already be registered.
			SetupBasicNav();
		}

		/// <summary>
		///     Registers services
		/// </summary>
        private void SetupIOC()
		{
			FreshIOC.Container.Register<ISongDatabase, SongDatabase>();
			FreshIOC.Container.Register<IPlaylistDatabase, PlaylistDatabase>();
			FreshIOC.Container.Register<ISongbookRepository, SongbookRepository>();
			// Registers the already-created dialogs object itself, so every resolve returns that
			// one instance.
			FreshIOC.Container.Register(UserDialogs.Instance);
		}

		/// <summary>
		///     Changes the start page model
		/// </summary>
		void SetupBasicNav()
		{
			var navContainer = new FreshNavigationContainer(FreshPageModelResolver.ResolvePageModel<PlayerPageModel>());
			navContainer.BarBackgroundColor = Color.FromHex("#1a2835");
			navContainer.BackgroundColor = Color.FromHex("#161d22");
			MainPage = navContainer;
		}

		protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
	}
}
