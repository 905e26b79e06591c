using Songbook.Controls;
using Xamarin.Forms;

namespace Songbook.Behaviors
{
    /// <summary>
    /// Shows the entry's error border while its text is empty and clears it once text is typed.
    /// </summary>
    public class EmptyEntryValidatorBehavior : Behavior<CustomEntry>
    {
        protected override void OnAttachedTo(CustomEntry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += Bindable_TextChanged;
        }

        protected override void OnDetachingFrom(CustomEntry bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.TextChanged -= Bindable_TextChanged;
        }

        private void Bindable_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((CustomEntry)sender).IsBorderErrorVisible = string.IsNullOrEmpty(e.NewTextValue);
        }
    }
}
