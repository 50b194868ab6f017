using System;
using AppDomain.Helpers;
using AppDomain.Models;
using Prism.Behaviors;
using Xamarin.Forms;
using System.Text.RegularExpressions;

namespace AppDomain.Behaviours
{
    /// <summary>
    /// Validates a log-in password entry against Constants.PasswordRegex and colours the text red
    /// when it fails to match.
    /// </summary>
    public class PasswordValidatorBehavior : BehaviorBase<Entry>
    {
        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create("IsValid", typeof(bool), typeof(PasswordValidatorBehavior), defaultValue: false, defaultBindingMode: BindingMode.TwoWay);

        public bool IsValid
        {
            set { SetValue(IsValidProperty, value); }
            get { return (bool)GetValue(IsValidProperty); }
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnTextChanged;

            // Starts valid so an untouched, empty field is not shown as an error.
            IsValid = true;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Empty text counts as valid here; emptiness is left to the page's own check.
                IsValid = string.IsNullOrEmpty(e.NewTextValue) || Regex.IsMatch(e.NewTextValue, Constants.PasswordRegex, RegexOptions.None, TimeSpan.FromMilliseconds(250));

                //Make text red if it is not valid.
                ((Entry)sender).TextColor = IsValid ? (Color)Application.Current.Resources["EntryTextColor"] : (Color)Application.Current.Resources["ValidateErrorColor"];
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.TextChanged -= OnTextChanged;
        }
    }
}
