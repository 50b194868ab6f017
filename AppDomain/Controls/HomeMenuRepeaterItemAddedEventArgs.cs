using System;
using Xamarin.Forms;

namespace AppDomain.Controls
{
    /// <summary>
    /// The item the home menu repeater added and the view it made for it.
    /// </summary>
    public class HomeMenuRepeaterItemAddedEventArgs : EventArgs
    {
        public HomeMenuRepeaterItemAddedEventArgs(object item, View view)
        {
            Item = item;
            View = view;
        }

        public object Item { get; }

        public View View { get; }
    }
}
