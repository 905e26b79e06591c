// Stand-in for Rg.Plugins.Popup: popup pages, their scale animation settings, and the popup
// stack that is shown above the app's navigation page. A phone draws and animates popups; here
// the stack keeps them in order and a host shows the top one.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions
    {
        Center,
        Left,
        Right,
        Top,
        Bottom
    }
}

namespace Rg.Plugins.Popup.Animations
{
    public class ScaleAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; }
        public double ScaleOut { get; set; }
        public uint DurationIn { get; set; }
        public uint DurationOut { get; set; }
        public bool HasBackgroundAnimation { get; set; }
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;
        public ScaleAnimation Animation { get; set; }
    }
}

namespace Rg.Plugins.Popup.Services
{
    /// <summary>
    /// The open popups, the last one on top. Changes run on the main thread, whatever thread asks.
    /// </summary>
    public class PopupNavigation
    {
        public static PopupNavigation Instance { get; } = new PopupNavigation();

        private readonly List<PopupPage> popupStack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack => popupStack;

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            return Device.InvokeOnMainThreadAsync(() =>
            {
                popupStack.Add(page);
                page.SendAppearing();
            });
        }

        public Task PopAsync(bool animate = true)
        {
            return Device.InvokeOnMainThreadAsync(() =>
            {
                if (popupStack.Count > 0)
                    Remove(popupStack[popupStack.Count - 1]);
            });
        }

        public Task PopAllAsync(bool animate = true)
        {
            return Device.InvokeOnMainThreadAsync(() =>
            {
                while (popupStack.Count > 0)
                    Remove(popupStack[popupStack.Count - 1]);
            });
        }

        private void Remove(PopupPage page)
        {
            popupStack.Remove(page);
            page.SendDisappearing();
        }
    }
}
