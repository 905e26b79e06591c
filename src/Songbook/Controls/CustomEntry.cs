/*
 * Adds three bindable properties to a Xamarin.Forms Entry: whether an error border shows, its
 * colour, and an error message. A view model can bind them, and other code can read them. Each
 * property wrapper reads and writes through its BindableProperty. It sets a new value only when
 * the value differs from the current one.
 */
using System;
using Xamarin.Forms;

namespace Songbook.Controls
{
    /// <summary>
    /// Entry carrying error-border state for binding, as CustomEditor does. This class only stores
    /// the values and draws nothing itself.
    /// </summary>
    public class CustomEntry : Entry
    {
        /// <summary>
        /// Defaults to false. It binds two-way, so a change made on the control also flows back to
        /// the bound source.
        /// </summary>
        public static readonly BindableProperty IsBorderErrorVisibleProperty = BindableProperty.Create(nameof(IsBorderErrorVisible),
                                                                                                       typeof(bool),
                                                                                                       typeof(CustomEntry),
                                                                                                       false,
                                                                                                       BindingMode.TwoWay);

        /// <summary>
        /// Defaults to Color.Transparent and also binds two-way.
        /// </summary>
        public static readonly BindableProperty BorderErrorColorProperty = BindableProperty.Create(nameof(BorderErrorColor),
                                                                                                   typeof(Xamarin.Forms.Color),
                                                                                                   typeof(CustomEntry),
                                                                                                   Color.Transparent,
                                                                                                   BindingMode.TwoWay);

        /// <summary>
        /// Starts as an empty string rather than null. It binds one-way, so values flow only from
        /// the source to the control.
        /// </summary>
        public static readonly BindableProperty ErrorTextProperty = BindableProperty.Create(nameof(ErrorText),
                                                                                                   typeof(string),
                                                                                                   typeof(CustomEntry),
                                                                                                   string.Empty,
                                                                                                   BindingMode.OneWay);

        public bool IsBorderErrorVisible
        {
            get { return (bool)GetValue(IsBorderErrorVisibleProperty); }
            set
            {
                // An equal value returns early, so nothing is stored and no PropertyChanged is
                // raised for it.
                if (IsBorderErrorVisible == value)
                    return;

                SetValue(IsBorderErrorVisibleProperty, value);
                OnPropertyChanged(nameof(IsBorderErrorVisible));
            }
        }

        public Xamarin.Forms.Color BorderErrorColor
        {
            get { return (Xamarin.Forms.Color)GetValue(BorderErrorColorProperty); }
            set
            {
                // Color is compared by value, so assigning a colour with the same components
                // counts as no change.
                if (BorderErrorColor == value)
                    return;

                SetValue(BorderErrorColorProperty, value);
                OnPropertyChanged(nameof(BorderErrorColor));
            }
        }

        public string ErrorText
        {
            get { return (string)GetValue(ErrorTextProperty); }
            set
            {
                // The comparison is ordinal, so text that differs only in letter case counts as a
                // change. Null and the default empty string also differ, so setting null over a
                // fresh entry does go through.
                if (string.Equals(ErrorText, value, StringComparison.Ordinal))
                    return;

                SetValue(ErrorTextProperty, value);
                OnPropertyChanged(nameof(ErrorText));
            }
        }
    }
}
