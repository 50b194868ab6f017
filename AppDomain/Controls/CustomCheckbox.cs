/*
 * An image that acts as a two-state tick box. The Checked change callback swaps the icon, and a
 * tap flips Checked. Because the default binding mode is two-way, that tap also writes back to a
 * bound source.
 */
using Xamarin.Forms;

namespace AppDomain.Controls
{
    /// <summary>
    /// A tick box drawn as the checked or unchecked icon; a tap toggles Checked.
    /// </summary>
    public class CustomCheckbox : Image
    {
        private const string CheckedImage = "Icon_Checked.png";
        private const string UncheckedImage = "Icon_Unchecked.png";

        public static readonly BindableProperty CheckedProperty =
            BindableProperty.Create("Checked", typeof(bool), typeof(CustomCheckbox), false, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((CustomCheckbox)bindable).Source = (bool)newValue ? CheckedImage : UncheckedImage);

        public bool Checked
        {
            get { return (bool)GetValue(CheckedProperty); }
            set { SetValue(CheckedProperty, value); }
        }

        public CustomCheckbox()
        {
            // Set here because the change callback does not run for the default value false.
            Source = UncheckedImage;

            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) => Checked = !Checked;
            GestureRecognizers.Add(tap);
        }
    }
}
