using Xamarin.Forms;

namespace AppDomain.Behaviours
{
    /// <summary>
    /// Cuts an entry's text back to its first MaxLength characters, typed or pasted.
    /// </summary>
    public class MaxLengthBehavior : Behavior<Entry>
    {
        public int MaxLength { get; set; }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnTextChanged;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Setting Text raises TextChanged again, with text that is short enough.
            if (e.NewTextValue != null && e.NewTextValue.Length > MaxLength)
            {
                ((Entry)sender).Text = e.NewTextValue.Substring(0, MaxLength);
            }
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.TextChanged -= OnTextChanged;
        }
    }
}
