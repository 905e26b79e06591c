/*
 * Subclasses ListView with constructors that pass the caching strategy through, and declares event
 * args carrying a selected index.
 */
using System;
using Xamarin.Forms;

namespace Songbook.Controls
{
    public class CustomListView : ListView
    {
        public CustomListView()
        {

        }

        public CustomListView(ListViewCachingStrategy strategy) : base(strategy)
        {

        }
    }

    public class ItemSelectedEventArgs : EventArgs
    {
        public int SelectedIndex { get; set; }
    }
}
