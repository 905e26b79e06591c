/*
 * Shows or hides a toolbar item by adding it to, or removing it from, its parent page's toolbar
 * list whenever the visibility property changes. The list edits are queued on the main thread.
 */
using Xamarin.Forms;

namespace Songbook.Controls;

public class CustomToolbarItem : ToolbarItem
{
    /// <summary>
    /// Defaults to visible, and every change of the stored value runs OnIsVisibleChanged.
    /// </summary>
    public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create("BindableToolbarItem", typeof(bool), typeof(ToolbarItem), true, BindingMode.TwoWay, null, OnIsVisibleChanged);

    public CustomToolbarItem()
    {
        // Inside the constructor the item has no parent yet, so this call returns at the first
        // check.
        InitVisibility();
    }

    public bool IsVisible
    {
        get => (bool)this.GetValue(IsVisibleProperty);
        set
        {
            if (IsVisible == value)
            {
                return;
            }
            this.SetValue(IsVisibleProperty, value);
            OnPropertyChanged(nameof(IsVisible));
        }
    }

    private void InitVisibility()
    {
        OnIsVisibleChanged(this, false, IsVisible);
    }

    private static void OnIsVisibleChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        if (bindable is CustomToolbarItem item && item.Parent is null)
        {
            return;
        }

        if (bindable is CustomToolbarItem customItem)
        {
            // A parent that is not a Page yields null here, and the method leaves the toolbar
            // alone.
            var items = (customItem.Parent as Page)?.ToolbarItems;
            if (Equals(items, null))
            {
                return;
            }

            // The Contains checks stop the item being added twice or removed when absent. They run
            // with the queued change, so a show queued behind a hide still takes effect.
            if ((bool)newvalue)
            {
                Device.BeginInvokeOnMainThread(() => { if (!items.Contains(customItem)) items.Add(customItem); });
            }
            else
            {
                Device.BeginInvokeOnMainThread(() => { if (items.Contains(customItem)) items.Remove(customItem); });
            }
        }
    }
}
