using Xamarin.Forms;

namespace AppDomain.Controls
{
    /// <summary>
    /// The date-of-birth picker of the sign-up and profile pages.
    /// </summary>
    public class DatePickerControl : DatePicker
    {
    }
}
