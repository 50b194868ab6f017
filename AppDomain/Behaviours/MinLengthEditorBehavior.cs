using Xamarin.Forms;

namespace AppDomain.Behaviours
{
    /// <summary>
    /// Sets IsValid while an editor holds at least MinLength characters, leading and trailing
    /// spaces left out. The page binds to IsValid through x:Reference.
    /// </summary>
    public class MinLengthEditorBehavior : Behavior<Editor>
    {
        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create("IsValid", typeof(bool), typeof(MinLengthEditorBehavior), defaultValue: false);

        public bool IsValid
        {
            set { SetValue(IsValidProperty, value); }
            get { return (bool)GetValue(IsValidProperty); }
        }

        public int MinLength { get; set; }

        protected override void OnAttachedTo(Editor bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnTextChanged;

            // Starts valid so an untouched editor is not shown as an error.
            IsValid = true;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            IsValid = (e.NewTextValue ?? "").Trim().Length >= MinLength;
        }

        protected override void OnDetachingFrom(Editor bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.TextChanged -= OnTextChanged;
        }
    }
}
