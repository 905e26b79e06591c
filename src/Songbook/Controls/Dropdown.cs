/*
 * Holds a list of string items and a selected index, and lets other code report a choice through
 * OnItemSelected, which raises ItemSelected with the chosen position.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Songbook.Controls;

public class Dropdown : View
{
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource),
        typeof(List<string>),
        typeof(List<string>));
    /// <summary>
    /// The default of -1 means that no item is chosen.
    /// </summary>
    public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex),
        typeof(int),
        typeof(int),
        -1);

    public List<string> ItemsSource
    {
        get => (List<string>)GetValue(ItemsSourceProperty);
        set
        {
            // Equals on a list compares references, so reassigning the same list after adding
            // items to it returns here without a notice.
            if (Equals(ItemsSource, value))
            {
                return;
            }
            SetValue(ItemsSourceProperty, value);
            OnPropertyChanged(nameof(ItemsSource));
        }
    }

    public int SelectedIndex
    {
        get => (int)GetValue(SelectedIndexProperty);
        set
        {
            if (SelectedIndex == value)
            {
                return;
            }
            SetValue(SelectedIndexProperty, value);
            OnPropertyChanged(nameof(SelectedIndex));
        }
    }

    public event EventHandler<ItemSelectedEventArgs> ItemSelected;

    /// <summary>
    /// Only raises the event; SelectedIndex keeps its value unless it is set separately.
    /// </summary>
    public void OnItemSelected(int pos)
    {
        ItemSelected?.Invoke(this, new ItemSelectedEventArgs { SelectedIndex = pos });
    }
}
