/*
 * Checks a password Entry against a shared regex on every text change, tints the text with app
 * resource colours, and exposes the result through the two-way IsValid bindable property.
 * Attaching subscribes to TextChanged and starts IsValid at true, and detaching unsubscribes. When
 * EntryType is set, each result is also copied into the static Constants.RegisterPasswordValid
 * flag, so code without a binding can read it.
 */
using System;
using AppDomain.Helpers;
using AppDomain.Models;
using Prism.Behaviors;
using Xamarin.Forms;
using System.Text.RegularExpressions;

namespace AppDomain.Behaviours
{
    public class RegisterPasswordBehavior : BehaviorBase<Entry>
    {
        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create("IsValid", typeof(bool), typeof(PasswordValidatorBehavior), defaultValue: false, defaultBindingMode: BindingMode.TwoWay);

        public bool IsValid
        {
            set { SetValue(IsValidProperty, value); }
            get { return (bool)GetValue(IsValidProperty); }
        }

        public string EntryType { get; set; }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            // AssociatedObject can be used here because the base call above has already set it to
            // the attached Entry.
            AssociatedObject.TextChanged += OnTextChanged;

            IsValid = true;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(e.NewTextValue))
                {
                    // With the 250 ms timeout, a slow match throws instead of blocking. The catch
                    // below logs it, and IsValid and the colour stay as they were.
                    IsValid = Regex.IsMatch(e.NewTextValue, Constants.RegisterPasswordRegex, RegexOptions.None, TimeSpan.FromMilliseconds(250));

                    //Make text red if it is not valid.
                    ((Entry)sender).TextColor = IsValid ? (Color)Application.Current.Resources["EntryTextColor"] : (Color)Application.Current.Resources["ValidateErrorColor"];
                }
                else
                {
                    // Empty or null text counts as valid, and the text colour is not changed in
                    // this branch.
                    IsValid = true;
                }

                if (!string.IsNullOrEmpty(EntryType))
                {
                    Constants.RegisterPasswordValid = IsValid;
                }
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
