/*
 * Adds two bindable properties to the search bar, a border color and an integer border width. Each
 * property's wrapper ignores a value equal to the current one, and otherwise stores it and raises
 * a change notice.
 */
using Xamarin.Forms;

namespace Songbook.Controls;

public class CustomSearchBar : SearchBar
{
    public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CustomSearchBar));
    /// <summary>
    /// No default is given, so the width reads as 0 until it is set.
    /// </summary>
    public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(int), typeof(CustomSearchBar));
    public Color BorderColor
    {
        get => (Color)this.GetValue(BorderColorProperty);
        set
        {
            if (BorderColor == value)
            {
                return;
            }
            this.SetValue(BorderColorProperty, value);
            OnPropertyChanged(nameof(BorderColor));
        }
    }

    public int BorderWidth
    {
        get => (int)this.GetValue(BorderWidthProperty);
        set
        {
            if (BorderWidth == value)
            {
                return;
            }
            this.SetValue(BorderWidthProperty, value);
            OnPropertyChanged(nameof(BorderWidth));
        }
    }
}
