using Xamarin.Forms;

namespace AppDomain.Controls
{
    /// <summary>
    /// An entry for numbers; the platform renderer strips its stock background.
    /// </summary>
    public class NumericEntry : Entry
    {
    }
}
