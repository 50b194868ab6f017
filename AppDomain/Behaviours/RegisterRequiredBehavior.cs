/*
 * Marks an Entry as filled in once its trimmed text has at least one character, recolours it, and
 * pushes the result through the two-way IsValid property. Text that starts with a space is trimmed
 * and written back into the Entry. When RegistrationItemId is non-zero, the result is also copied
 * to the item with that ItemID in both static lists, Constants.RegistrationRequiredItems and
 * Constants.ProfileRequiredItems, in whichever of them is loaded.
 */
using System;
using System.Linq;
using AppDomain.Helpers;
using AppDomain.Models;
using Xamarin.Forms;
using Prism.Behaviors;

namespace AppDomain.Behaviours
{
    public class RegisterRequiredBehavior : BehaviorBase<Entry>
    {
        private const int MinLength = 1;

        public static readonly BindableProperty IsValidProperty =
        BindableProperty.Create("IsValid", typeof(bool), typeof(RegisterRequiredBehavior), defaultValue: false, defaultBindingMode: BindingMode.TwoWay);

        public int RegistrationItemId { get; set; }

        public bool IsValid
        {
            set { SetValue(IsValidProperty, value); }
            get { return (bool)GetValue(IsValidProperty); }
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnEntryTextChanged;

            IsValid = true;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.TextChanged -= OnEntryTextChanged;
        }

        void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var text = e.NewTextValue;

                if (text != null)
                {
                    // Whitespace does not count. For example, "  " trims to length 0 and is
                    // invalid, while " a" trims to length 1 and is valid.
                    IsValid = (text.Trim().Length >= MinLength);

                    // Assigning Text trims both ends and raises TextChanged again, so this handler
                    // runs again on the trimmed value. Text that has only trailing spaces is left
                    // unchanged.
                    if (text.Length > 0 && text.Substring(0, 1).Equals(" "))
                    {
                        ((Entry)sender).Text = text.Trim();
                    }
                    //Make text red if it is not valid.

                    ((Entry)sender).TextColor = IsValid ? (Color)Application.Current.Resources["EntryTextColor"] : (Color)Application.Current.Resources["ValidateErrorColor"];
                }
                else
                {
                    // Null text counts as valid, unlike empty text, which fails the length check
                    // above.
                    IsValid = true;
                }

                // Zero means no item is linked, so neither list is updated.
                if (RegistrationItemId != 0 && Constants.RegistrationRequiredItems != null)
                {
                    var item = Constants.RegistrationRequiredItems.FirstOrDefault(i => i.ItemID == RegistrationItemId);

                    if (item != null)
                    {
                        item.IsValid = IsValid;
                    }
                }

                if (RegistrationItemId != 0 && Constants.ProfileRequiredItems != null)
                {
                    var item = Constants.ProfileRequiredItems.FirstOrDefault(i => i.ItemID == RegistrationItemId);

                    if (item != null)
                    {
                        item.IsValid = IsValid;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }
    }
}
