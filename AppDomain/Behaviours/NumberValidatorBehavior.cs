using System;
using AppDomain.Helpers;
using AppDomain.Models;
using Xamarin.Forms;
using System.Text.RegularExpressions;

namespace AppDomain.Behaviours
{
    /// <summary>
    /// Validates a mobile-number entry as digits only, colours the text red when it fails, and
    /// publishes the result for the page's own check: "mobileno_pro" to
    /// Constants.ProfileMobileValid, "mobileno_reg" to Constants.RegisterMobileValid.
    /// </summary>
    public class NumberValidatorBehavior : Behavior<Entry>
    {
        private const string NumberRegex = "^[0-9]+$";

        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create("IsValid", typeof(bool), typeof(NumberValidatorBehavior), defaultValue: false, defaultBindingMode: BindingMode.TwoWay);

        public bool IsValid
        {
            set { SetValue(IsValidProperty, value); }
            get { return (bool)GetValue(IsValidProperty); }
        }

        public string EntryType { get; set; }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnTextChanged;

            // Starts valid so an untouched, empty field is not shown as an error, and clears any
            // result a previous visit to the page left in Constants.
            SetValid(true);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Empty text counts as valid here; emptiness is left to a required-field check.
                SetValid(string.IsNullOrEmpty(e.NewTextValue) || Regex.IsMatch(e.NewTextValue, NumberRegex));

                //Make text red if it is not valid.
                ((Entry)sender).TextColor = IsValid ? (Color)Application.Current.Resources["EntryTextColor"] : (Color)Application.Current.Resources["ValidateErrorColor"];
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }

        private void SetValid(bool isValid)
        {
            IsValid = isValid;

            if (EntryType == "mobileno_pro")
            {
                Constants.ProfileMobileValid = isValid;
            }
            else if (EntryType == "mobileno_reg")
            {
                Constants.RegisterMobileValid = isValid;
            }
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.TextChanged -= OnTextChanged;
        }
    }
}
