// Stand-in for Acr.UserDialogs: the loading indicator and toasts that the Songbook app shows.
// A phone draws them; here whoever hosts the app sets UserDialogs.Instance to its own IUserDialogs
// before the app starts.
namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        void ShowLoading(string title);
        void HideLoading();
        void Toast(string message);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; }
    }
}
