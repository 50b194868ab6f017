namespace BrideRen.Styles
{
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Styles\\ProfileStyle.xaml")]
    public partial class ProfileStyle : global::Xamarin.Forms.ResourceDictionary
    {
        /// <summary>
        /// Parses the markup at runtime, so markup errors only surface when the dictionary is
        /// constructed.
        /// </summary>
        private void __InitComponentRuntime()
        {
            // Passing this type locates the embedded markup resource that supplies the styles.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::BrideRen.Styles.ProfileStyle));
        }
    }
}
