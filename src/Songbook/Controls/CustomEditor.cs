/*
 * Extends the Xamarin.Forms Editor with three bindable properties for an error state: whether an
 * error border shows, its color and a message. Each CLR property wraps its BindableProperty. Each
 * setter skips a value equal to the current one before storing it and raising a change notice. The
 * class only holds these values; nothing here reads them to change how the editor looks.
 */
using System;
using Xamarin.Forms;

namespace Songbook.Controls
{
    public class CustomEditor : Editor
    {
        /// <summary>
        /// Defaults to false; the two-way mode lets a binding push changes made on the control back
        /// to its source.
        /// </summary>
        public static readonly BindableProperty IsBorderErrorVisibleProperty = BindableProperty.Create(nameof(IsBorderErrorVisible),
                                                                                                       typeof(bool),
                                                                                                       typeof(CustomEditor),
                                                                                                       false,
                                                                                                       BindingMode.TwoWay);

        /// <summary>
        /// Defaults to Transparent and, like the visibility flag, binds two-way.
        /// </summary>
        public static readonly BindableProperty BorderErrorColorProperty = BindableProperty.Create(nameof(BorderErrorColor),
                                                                                                   typeof(Xamarin.Forms.Color),
                                                                                                   typeof(CustomEditor),
                                                                                                   Color.Transparent,
                                                                                                   BindingMode.TwoWay);

        /// <summary>
        /// One-way with an empty-string default, so the message flows only from the source into the
        /// control.
        /// </summary>
        public static readonly BindableProperty ErrorTextProperty = BindableProperty.Create(nameof(ErrorText),
                                                                                                   typeof(string),
                                                                                                   typeof(CustomEditor),
                                                                                                   string.Empty,
                                                                                                   BindingMode.OneWay);

        public bool IsBorderErrorVisible
        {
            get { return (bool)GetValue(IsBorderErrorVisibleProperty); }
            // Bindings write through SetValue directly, so this equality check and the extra
            // notice apply only when code assigns the property.
            set
            {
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
                // Ordinal comparison, so null and an empty string count as different and both
                // reach SetValue.
                if (string.Equals(ErrorText, value, StringComparison.Ordinal))
                    return;

                SetValue(ErrorTextProperty, value);
                OnPropertyChanged(nameof(ErrorText));
            }
        }
    }
}
