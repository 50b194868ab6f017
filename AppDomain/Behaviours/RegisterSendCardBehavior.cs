/*
 * Sets the two-way Show property from an Entry's text. Show becomes true when the text is null, or
 * when it reads "false" ignoring case and surrounding spaces; otherwise it becomes false. Whenever
 * Show is set to false, a non-empty CompareToEntry is emptied. Attaching starts Show at false and
 * subscribes to TextChanged, and detaching unsubscribes.
 */
using System;
using AppDomain.Helpers;
using Xamarin.Forms;
using Prism.Behaviors;

namespace AppDomain.Behaviours
{
    public class RegisterSendCardBehavior : BehaviorBase<Entry>
    {
        private const int MinLength = 1;

        public string EntryType { get; set; }

        public static readonly BindableProperty ShowProperty =
            BindableProperty.Create("Show", typeof(bool), typeof(RegisterSendCardBehavior), defaultValue: false, defaultBindingMode: BindingMode.TwoWay);

        public bool Show
        {
            set { SetValue(ShowProperty, value); }
            get { return (bool)GetValue(ShowProperty); }
        }

        public static readonly BindableProperty CompareToEntryProperty = BindableProperty.Create(
            "CompareToEntry", typeof(Entry), typeof(RegisterSendCardBehavior), null, BindingMode.OneWay);

        public Entry CompareToEntry
        {
            get { return (Entry)GetValue(CompareToEntryProperty); }
            set { SetValue(CompareToEntryProperty, value); }
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnEntryTextChanged;

            Show = false;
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
                    // For example, " False " trims and lowercases to "false", so Show becomes
                    // true. Text such as "no" or "" sets Show to false.
                    if (text.Trim().ToLower() == "false")
                    {
                        Show = true;
                    }
                    else
                    {
                        Show = false;

                        // Setting CompareToEntry.Text raises that Entry's own TextChanged, so its
                        // handlers run again. The empty check avoids assigning when the Entry is
                        // already blank.
                        if (CompareToEntry != null && !string.IsNullOrEmpty(CompareToEntry.Text))
                        {
                            CompareToEntry.Text = "";
                        }
                    }
                }
                else
                {
                    // Null text sets Show to true, the same as "false", whereas empty text sets it
                    // to false.
                    Show = true;
                }
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }
    }
}
