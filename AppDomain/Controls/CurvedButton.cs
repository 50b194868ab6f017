using Xamarin.Forms;

namespace AppDomain.Controls
{
    /// <summary>
    /// A button the platform renderer draws with rounded corners, filled with BackgroundColor and
    /// edged with BorderColor.
    /// </summary>
    public class CurvedButton : Button
    {
    }
}
