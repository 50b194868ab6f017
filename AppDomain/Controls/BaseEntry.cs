using Xamarin.Forms;

namespace AppDomain.Controls
{
    /// <summary>
    /// An entry with its own return-key kind. The platform renderer calls InvokeCompleted from the
    /// keyboard's action key; with Next, focus then moves to NextEntry.
    /// </summary>
    public class BaseEntry : Entry
    {
        /// <summary>
        /// Hides Entry's own ReturnTypeProperty. Done is the default, so an entry that sets no
        /// return type gets the Done key.
        /// </summary>
        public new static readonly BindableProperty ReturnTypeProperty =
            BindableProperty.Create("ReturnType", typeof(ReturnType), typeof(BaseEntry), ReturnType.Done);

        public new ReturnType ReturnType
        {
            get { return (ReturnType)GetValue(ReturnTypeProperty); }
            set { SetValue(ReturnTypeProperty, value); }
        }

        public static readonly BindableProperty NextEntryProperty =
            BindableProperty.Create("NextEntry", typeof(View), typeof(BaseEntry));

        public View NextEntry
        {
            get { return (View)GetValue(NextEntryProperty); }
            set { SetValue(NextEntryProperty, value); }
        }

        /// <summary>
        /// Raises Completed; with Next, focuses NextEntry when one is set.
        /// </summary>
        public void InvokeCompleted()
        {
            SendCompleted();

            if (ReturnType == ReturnType.Next)
            {
                NextEntry?.Focus();
            }
        }
    }
}
