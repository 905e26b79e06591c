using Songbook.Controls;
using Xamarin.Forms;

namespace Songbook.Behaviors
{
    /// <summary>
    /// Shows the editor's error border while its text is empty and clears it once text is typed.
    /// </summary>
    public class EmptyEditorValidatorBehavior : Behavior<CustomEditor>
    {
        protected override void OnAttachedTo(CustomEditor bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += Bindable_TextChanged;
        }

        protected override void OnDetachingFrom(CustomEditor bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.TextChanged -= Bindable_TextChanged;
        }

        private void Bindable_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((CustomEditor)sender).IsBorderErrorVisible = string.IsNullOrEmpty(e.NewTextValue);
        }
    }
}
