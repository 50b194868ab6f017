// Stand-in for ZXing.Net.Mobile.Forms: only the members this app calls. The view encodes its value in
// its format with the served ZXing.Net whenever either changes; Matrix holds the code to be drawn.
using ZXing;
using ZXing.Common;
using Xamarin.Forms;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingBarcodeImageView : Image
    {
        public static readonly BindableProperty BarcodeFormatProperty = BindableProperty.Create(nameof(BarcodeFormat), typeof(BarcodeFormat), typeof(ZXingBarcodeImageView), BarcodeFormat.QR_CODE, propertyChanged: Encode);
        public static readonly BindableProperty BarcodeValueProperty = BindableProperty.Create(nameof(BarcodeValue), typeof(string), typeof(ZXingBarcodeImageView), null, propertyChanged: Encode);
        public static readonly BindableProperty BarcodeOptionsProperty = BindableProperty.Create(nameof(BarcodeOptions), typeof(EncodingOptions), typeof(ZXingBarcodeImageView), null, propertyChanged: Encode);

        public BarcodeFormat BarcodeFormat { get => (BarcodeFormat)GetValue(BarcodeFormatProperty); set => SetValue(BarcodeFormatProperty, value); }
        public string BarcodeValue { get => (string)GetValue(BarcodeValueProperty); set => SetValue(BarcodeValueProperty, value); }
        public EncodingOptions BarcodeOptions { get => (EncodingOptions)GetValue(BarcodeOptionsProperty); set => SetValue(BarcodeOptionsProperty, value); }

        /// <summary>The encoded code; null while there is no value.</summary>
        public BitMatrix Matrix { get; private set; }

        static void Encode(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (ZXingBarcodeImageView)bindable;
            var options = view.BarcodeOptions ?? new EncodingOptions();
            view.Matrix = string.IsNullOrEmpty(view.BarcodeValue) ? null
                : new MultiFormatWriter().encode(view.BarcodeValue, view.BarcodeFormat, options.Width, options.Height, options.Hints);
        }
    }
}

namespace ZXing.Net.Mobile.Forms.Android
{
    public static class Platform
    {
        public static void Init() { }
    }
}
