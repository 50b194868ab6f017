/*
 * Adds client and page loading on top of MainBaseViewModel. Construction reads the client record
 * from App.DbService into TheClient. LoadPage fetches a page record by its enum id, sets the title
 * from it and logs the visit. Each load catches its own exceptions and passes them to HandleError,
 * so a failed load leaves the previous property value in place instead of throwing to the caller.
 */
using System;

using Prism.Navigation;
using Prism.Services;

using AppDomain.ViewModels;
using AppDomain.Interfaces;
using AppDomain.Helpers;
using AppDomain.Models;

namespace BrideRen.ViewModels
{
    public class BaseViewModel : MainBaseViewModel
    {
        public BaseViewModel(INavigationService navigationService, IBaseService baseService, IPageDialogService pageDialogService = null) : base(navigationService, baseService, pageDialogService)
        {
            try
            {
                LoadClient();
            }
            catch (Exception e)
            {
                HandleError(e);
            }
        }

        /// <summary>
        /// The enum value is cast to its int for the page lookup. The page name logged below is
        /// taken from the loaded record, not from the enum.
        /// </summary>
        public void LoadPage(PageEnum pageId)
        {
            try
            {
                ThePage = App.DbService.GetPage((int)pageId);
                SetTitle();

                Log.HandleEventPageAccess(ThePage.PageName, pageId);
            }
            catch (Exception e)
            {
                HandleError(e);
            }
        }

        void LoadClient()
        {
            try
            {
                TheClient = App.DbService.GetClient();
            }
            catch (Exception e)
            {
                HandleError(e);
            }
        }
    }
}
