/*
 * Debounces typing in a SearchBar. Each text change restarts a 200 ms wait. Only when the wait
 * ends with no further change does it run the bar's SearchCommand with the new text on the main
 * thread, then give the bar focus if it lacks it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Songbook.Behaviors
{
    public class SearchAsYouTypeBehavior : Behavior<SearchBar>
    {
        public CancellationTokenSource _cancellationTokenSource;
        protected override void OnAttachedTo(SearchBar bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += Bindable_TextChanged;
        }

        protected override void OnDetachingFrom(SearchBar bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.TextChanged -= Bindable_TextChanged;
        }           

        private async void Bindable_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Cancelling the previous source ends the earlier handler's pending delay. For
            // example, typing "a" then "ab" within 200 ms searches only for "ab"; the cancelled
            // wait throws and is swallowed below.
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource = new CancellationTokenSource();
            var cancellationToken = _cancellationTokenSource.Token;

            try
            {
                await Task.Delay(TimeSpan.FromMilliseconds(200), cancellationToken);

                // Catches a cancel that arrives after the delay has completed but before this
                // continuation resumes.
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                Device.BeginInvokeOnMainThread(() =>
                {
                    var searchBar = (SearchBar)sender;
                    searchBar.SearchCommand?.Execute(e.NewTextValue);
                    if (!searchBar.IsFocused)
                    {
                        searchBar.Focus();
                    }
                });
            }
            catch (OperationCanceledException)
            {
            }
        }
    }
}
