using System;
using AppDomain.Helpers;
using Rg.Plugins.Popup.Pages;

namespace BrideRen.Views
{
    /// <summary>
    /// The reserve popup: the member sets how many units to reserve and confirms.
    /// </summary>
    public partial class OfferReservePopup : PopupPage
    {
        public OfferReservePopup()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }
        }
    }
}
