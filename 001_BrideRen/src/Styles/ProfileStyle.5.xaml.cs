using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrideRen.Styles
{
    public partial class ProfileStyle : ResourceDictionary
    {
    }
}
