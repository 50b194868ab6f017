/*
 * Wraps one sqlite-net connection that caches the signed-in user, app settings and app content
 * sent as App* objects: client options, intro screens, pages, menus, points filters, countries,
 * counties, titles, registration and profile field rules, and stores. Most content types follow
 * one pattern: a Save method maps the incoming object to table rows, turning 0/1 integer flags
 * into bools; a Has method reports whether the table holds any row; and Get methods read rows
 * back, often sorted by SeqNo. The connection opened in the constructor is shared by every method,
 * so tables must be created before saving or reading, and Dispose closes it. Content methods pass
 * errors on to the caller, while the settings and user methods return null or false instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppDomain.Helpers;
using AppDomain.Models;
using SQLite;
using Log = AppDomain.Helpers.Log;


namespace BrideRen.Services
{
    public class DBService : IDisposable
    {
        /// <summary>
        /// Opened once by the path constructor and reused by every query until Dispose closes it.
        /// </summary>
        private readonly SQLiteConnection _dbConn;

        public DBService(string dbPath)
        {
            try
            {
                // The second argument is sqlite-net's storeDateTimeAsTicks flag, so DateTime
                // columns are written as tick counts.
                _dbConn = new SQLiteConnection(dbPath, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DBService()
        {
        }

        /// <summary>
        /// Creates the user and settings tables first, then the content tables. sqlite-net's
        /// CreateTable creates a missing table and adds model columns missing from an existing one,
        /// so stored rows survive repeated calls.
        /// </summary>
        public void CreateAllTables()
        {
            CreateMainTables();
            CreateOthersTables();
        }

        public void CreateMainTables()
        {
            _dbConn.CreateTable<AppDomain.Models.User>();
            _dbConn.CreateTable<AppDomain.Models.AppSettings>();
        }

        /// <summary>
        /// Kept apart from CreateMainTables so the content tables can be rebuilt alone:
        /// DropOthersTables followed by this call empties all cached content but leaves the user
        /// and settings rows in place.
        /// </summary>
        public void CreateOthersTables()
        {
            _dbConn.CreateTable<Client>();
            _dbConn.CreateTable<Page>();
            _dbConn.CreateTable<PageItem>();
            _dbConn.CreateTable<Intro>();
            _dbConn.CreateTable<MenuItem>();
            _dbConn.CreateTable<HomeMenuItem>();
            _dbConn.CreateTable<PointsFilterItem>();
            _dbConn.CreateTable<Country>();
            _dbConn.CreateTable<County>();
            _dbConn.CreateTable<Title>();
            _dbConn.CreateTable<RegistrationItem>();
            _dbConn.CreateTable<ProfileItem>();
            _dbConn.CreateTable<Store>();
        }

        /// <summary>
        /// Drops the same tables CreateAllTables creates. After this, every query here fails with a
        /// missing-table error until the tables are created again.
        /// </summary>
        public void DropAllTables()
        {
            _dbConn.DropTable<AppDomain.Models.User>();
            _dbConn.DropTable<AppDomain.Models.AppSettings>();
            DropOthersTables();
        }

        public void DropOthersTables()
        {
            _dbConn.DropTable<Client>();
            _dbConn.DropTable<Page>();
            _dbConn.DropTable<PageItem>();
            _dbConn.DropTable<Intro>();
            _dbConn.DropTable<MenuItem>();
            _dbConn.DropTable<HomeMenuItem>();
            _dbConn.DropTable<PointsFilterItem>();
            _dbConn.DropTable<Country>();
            _dbConn.DropTable<County>();
            _dbConn.DropTable<Title>();
            _dbConn.DropTable<RegistrationItem>();
            _dbConn.DropTable<ProfileItem>();
            _dbConn.DropTable<Store>();
        }

        #region Settings

        /// <summary>
        /// Reads the first settings row. Any exception yields null, the same result as an empty
        /// table, so callers treat both the same way.
        /// </summary>
        public AppSettings GetAppSettings()
        {
            try
            {
                return _dbConn.Table<AppDomain.Models.AppSettings>().FirstOrDefault();
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// An ID of 0 marks settings not yet stored, so they are inserted. Any other ID is written
        /// with Update, which matches on the primary key; if no row has that key, sqlite-net
        /// changes nothing.
        /// </summary>
        public void SaveAppSettings(AppSettings appSettings)
        {
            try
            {
                if (appSettings.ID == 0)
                {
                    _dbConn.Insert(appSettings);
                }
                else
                {
                    _dbConn.Update(appSettings);
                }
            }
            catch (Exception ex)
            {
            }
        }

        #endregion
        #region User


        /// <summary>
        /// Uses the "isLoggedIn" preference as a fast path and only falls back to the stored user
        /// while the preference is false. For example, with the preference false and a stored user
        /// whose IsLoggedIn is true, the preference is set to true and true is returned; later
        /// calls return true from the preference alone. Nothing here sets the preference back to
        /// false.
        /// </summary>
        public bool GetIsUserLoggedIn()
        {
            try
            {
                var loggedIn = Pref.GetPreference("isLoggedIn", false);
                if (!loggedIn)
                {
                    // A missing user gives null, which the ?? turns into false.
                    loggedIn = GetUser()?.IsLoggedIn ?? false;
                    if (loggedIn)
                        Pref.SetPreference("isLoggedIn", true);
                }
                return loggedIn;
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns the first user row, or null when the table is empty. Errors are logged and also
        /// return null.
        /// </summary>
        public User GetUser()
        {
            try
            {
                return _dbConn.Table<User>().Any() ? _dbConn.Table<User>().FirstOrDefault() : null;
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
        }

        public string GetMemberIdAndCleanUserTable()
        {
            try
            {
                var user = GetUser();

                // A missing user, or one with a null MemberId, returns null and leaves the table
                // unchanged.
                if (user?.MemberId != null)
                {
                    // This updates with a fresh User under the stored row's key, so that row keeps
                    // its key but has every other column reset to its default. The member id is
                    // read from the earlier copy, which is why GetUser runs before this line.
                    _dbConn.Update(new User { ID = user.ID });
                    return user.MemberId;
                }

                return null;
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
        }

        #endregion

        #region Client


        /// <summary>
        /// Returns the first Client row, or null when none is stored. SaveClient only ever inserts,
        /// so if it has run more than once, this returns whichever row SQLite yields first.
        /// </summary>
        public Client GetClient()
        {
            try
            {
                return _dbConn.Table<Client>().FirstOrDefault();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Always inserts a new row rather than replacing one, so a second call leaves two Client
        /// rows. HasClient reports whether any row exists.
        /// </summary>
        public void SaveClient(AppClient appClient)
        {
            try
            {
                // Each integer flag becomes true only when it equals exactly 1. For example,
                // Showpoints of 0 or 2 both give ShowPoints false.
                var client = new Client
                {
                    ClientName = appClient.ClientName,
                    ShowPoints = appClient.Showpoints == 1,
                    ShowDonationsFilter = appClient.ShowDonationsFilter == 1,
                    ShowRewardsFilter = appClient.ShowRewardsFilter == 1,
                    MaxCompetitions = appClient.MaxCompetitions,
                    CompetitionTypeId = appClient.CompetitionTypeId,
                    HomeMenuRowItems = appClient.HomeMenuRowItems,
                    HomeMenuRows = appClient.HomeMenuRows,
                    ShowFilterAllText = appClient.ShowFilterAllText == 1,
                    DeviceTypeIds = appClient.DeviceTypeIds,
                    VirtualOn = appClient.VirtualOn,
                    RegistrationTypeId = appClient.RegistrationTypeId,
                    TAndCLink = appClient.TAndCLink,
                    OpeningHours = appClient.OpeningHours,
                    ContactNumber = appClient.ContactNumber,
                    Website = appClient.Website,
                    EmailAddress = appClient.EmailAddress,
                    Address = appClient.Address,
                    ShowBarCodeSwitch = appClient.ShowBarCodeSwitch == 1
                };

                _dbConn.Insert(client);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool HasClient()
        {
            try
            {
                return _dbConn.Table<Client>().Any();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region Intro

        /// <summary>
        /// Builds one Intro row per source item. A null or empty ImageSource is replaced with
        /// "BlankImage.png", so every stored row names an image.
        /// </summary>
        public void SaveIntro(AppIntros appIntros)
        {
            try
            {
                var intros = appIntros.Intros.Select(item => new Intro
                {
                    HeaderText = item.HeaderText,
                    DetailText = item.DetailText,
                    ImageSource = string.IsNullOrEmpty(item.ImageSource) ? "BlankImage.png" : item.ImageSource,
                    IsImageVisible = item.IsImageVisible == 1,
                    IsHeaderVisible = item.IsHeaderVisible == 1,
                    IsDetailVisible = item.IsDetailVisible == 1,
                    SeqNo = item.SeqNo
                }).ToList();

                // The second argument makes sqlite-net run the whole batch in one transaction, so
                // one failing row rolls back every row in it. The other list-based Save methods
                // use the same call.
                _dbConn.InsertAll(intros, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool HasIntro()
        {
            try
            {
                return _dbConn.Table<Intro>().Any();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public List<Intro> GetIntro()
        {
            try
            {
                // SeqNo sorts ascending, which sets the display order of the intro screens.
                return _dbConn.Query<Intro>("SELECT * FROM Intro Order By SeqNo");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region Page        

        /// <summary>
        /// Collects every page and all of their items first, then inserts the pages as one batch
        /// and the items as a second batch. Each batch has its own transaction, so a failure in the
        /// items batch leaves the pages already stored.
        /// </summary>
        public void SavePage(AppPages appPages)
        {
            try
            {
                var pages = new List<Page>();
                var pageItems = new List<PageItem>();
                foreach (AppPage appPage in appPages.Pages)
                {
                    pages.Add(new Page
                    {
                        PageId = appPage.PageID,
                        PageName = appPage.PageName,
                        PageTitle = appPage.PageTitle
                    });

                    // The source items carry no page key, so each row takes the PageID of the page
                    // it sits under. GetPage later uses that key to find the items again.
                    pageItems.AddRange(appPage.PageItems.Select(item => new PageItem
                    {
                        BrowserUrl = item.BrowserURL,
                        PageId = appPage.PageID,
                        IsBrowserBtn = item.IsBrowserBtn,
                        ItemName = item.ItemName,
                        ItemText = item.ItemText
                    }));
                }

                _dbConn.InsertAll(pages, true);
                _dbConn.InsertAll(pageItems, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool HasPages()
        {
            try
            {
                return _dbConn.Table<Page>().Any();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns an empty AppPage, not null, when no page has this id, so callers can read its
        /// members without a null check. For example, GetPage(7) with no page 7 stored gives an
        /// AppPage whose fields are all at their defaults.
        /// </summary>
        public AppPage GetPage(int pageId)
        {
            try
            {
                var page = _dbConn.Table<Page>().FirstOrDefault(i => i.PageId == pageId);
                if (page == null) return new AppPage();

                // pageId is an int, so the text formatted into the SQL can only be a number. The
                // stored rows are then mapped back to the AppPageItem shape that SavePage read
                // from.
                var pageItems = _dbConn.Query<PageItem>($"SELECT * FROM PageItem WHERE PageId = {pageId}").Select(item => new AppPageItem
                {
                    BrowserURL = item.BrowserUrl,
                    IsBrowserBtn = item.IsBrowserBtn,
                    ItemName = item.ItemName,
                    ItemText = item.ItemText
                }).ToList();

                return new AppPage
                {
                    PageID = page.PageId,
                    PageName = page.PageName,
                    PageTitle = page.PageTitle,
                    PageItems = pageItems
                };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region Menu        

        /// <summary>
        /// Finds the first menu item whose TargetPage equals the given value and stores
        /// lastTargetPageId on it. If none matches, nothing is written; if several match, only the
        /// first is updated.
        /// </summary>
        public void UpdateMenuItem(string targetPage, int lastTargetPageId)
        {
            try
            {
                var menuItem = _dbConn.Table<MenuItem>().FirstOrDefault(x => x.TargetPage.Equals(targetPage));
                if (menuItem == null) return;

                menuItem.LastTargetPageId = lastTargetPageId;

                _dbConn.Update(menuItem);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Flags are converted as in SaveClient: only 1 gives true. Rows are added to any already
        /// stored, not swapped for them.
        /// </summary>
        public void SaveMenu(AppMenu appMenu)
        {
            try
            {
                var menuItems = appMenu.MenuItems.Select(item => new MenuItem
                {
                    MenuItemText1 = item.MenuItemText1,
                    MenuItemText2 = item.MenuItemText2,
                    MenuItemImage = item.MenuItemImage,
                    TargetPage = item.TargetPage,
                    TargetUrl = item.TargetUrl,
                    IsBrowserItem = item.IsBrowserItem == 1,
                    IsBadgeVisible = item.IsBadgeVisible == 1,
                    SeqNo = item.SeqNo
                }).ToList();

                _dbConn.InsertAll(menuItems, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool HasMenu()
        {
            try
            {
                return _dbConn.Table<MenuItem>().Any();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public List<MenuItem> GetMenu()
        {
            try
            {
                // Rows come back sorted by SeqNo, ascending.
                return _dbConn.Query<MenuItem>("SELECT * FROM MenuItem Order By SeqNo ");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// True when at least one menu item targets exactly 'Profile'. SQLite's default =
        /// comparison is case-sensitive, so 'profile' would not match.
        /// </summary>
        public bool MenuHasProfile()
        {
            try
            {
                var profileItem = _dbConn.Query<MenuItem>("SELECT * FROM MenuItem Where TargetPage = 'Profile' ").FirstOrDefault();                
                return profileItem != null;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region HomeMenu                

        /// <summary>
        /// A null or empty background colour becomes "Transparent". MenuId is SeqNo as text, so
        /// SeqNo 4 gives MenuId "4", and two items sharing a SeqNo also share a MenuId.
        /// </summary>
        public void SaveHomeMenu(AppHomeMenu appHomeMenu)
        {
            try
            {
                var homeMenuItems = appHomeMenu.HomeMenuItems.Select(item => new HomeMenuItem
                {
                    MenuItemBgColor = string.IsNullOrEmpty(item.MenuItemBgColor)
                        ? "Transparent"
                        : item.MenuItemBgColor,
                    MenuItemImage = item.MenuItemImage,
                    MenuItemText1 = item.MenuItemText1,
                    TargetPage = item.TargetPage,
                    TargetUrl = item.TargetUrl,
                    IsBrowserItem = item.IsBrowserItem == 1,
                    SeqNo = item.SeqNo,
                    MenuId = "" + item.SeqNo + ""
                }).ToList();

                _dbConn.InsertAll(homeMenuItems, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool HasHomeMenu()
        {
            try
            {
                return _dbConn.Table<HomeMenuItem>().Any();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public List<HomeMenuItem> GetHomeMenu()
        {
            try
            {
                return _dbConn.Query<HomeMenuItem>("SELECT * FROM HomeMenuItem ORDER BY SeqNo ");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region PointsFilter        

        public void SavePointsFilter(AppPtsFilter appPtsFilter)
        {
            try
            {
                // The Select is not turned into a list here; InsertAll walks the sequence once as
                // it inserts.
                var filterItems = appPtsFilter.FilterItems.Select(item => new PointsFilterItem
                {
                    FilterText = item.FilterText,
                    FilterPoints = item.FilterPoints,
                    SeqNo = item.SeqNo
                });

                _dbConn.InsertAll(filterItems, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool HasPointsFilter()
        {
            try
            {
                return _dbConn.Table<PointsFilterItem>().Any();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public List<PointsFilterItem> GetPointsFilterItems()
        {
            try
            {
                return _dbConn.Query<PointsFilterItem>("SELECT * FROM PointsFilterItem Order By SeqNo");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region Country

        public void SaveCountries(AppCountries appCountries)
        {
            try
            {
                // Like SavePointsFilter, the mapping runs lazily while InsertAll enumerates it.
                var items = appCountries.CountryItems.Select(item =>
                    new Country {CountryId = item.CountryId, CountryText = item.CountryText, CountryCode = item.CountryCode});

                _dbConn.InsertAll(items, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool HasCountries()
        {
            try
            {
                return _dbConn.Table<Country>().Any();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public List<Country> GetCountries(string countryId)
        {
            try
            {
                // Sorted by CountryText so the list appears alphabetically.
                return _dbConn.Query<Country>("SELECT * FROM Country ORDER BY CountryText");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Only countries with a CountryCode are returned. A country stored with a null code is
        /// left out, but one with an empty-string code still passes IS NOT NULL.
        /// </summary>
        public List<Country> GetMobileCountries()
        {
            try
            {
                return _dbConn.Query<Country>("SELECT * FROM Country WHERE CountryCode IS NOT NULL ORDER BY CountryText");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region County        

        public void SaveCounties(AppCounties appCounties)
        {
            try
            {
                var counties = appCounties.CountyItems.Select(item => new County
                {
                    CountyId = item.CountyId,
                    CountryId = item.CountryId,
                    CountyText = item.CountyText
                }).ToList();

                _dbConn.InsertAll(counties, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool HasCounties()
        {
            try
            {
                return _dbConn.Table<County>().Any();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the counties of every country, sorted by name. Nothing here filters by
        /// CountryId, so any per-country filtering happens on the returned list.
        /// </summary>
        public List<County> GetCounties()
        {
            try
            {
                return _dbConn.Query<County>("SELECT * FROM County ORDER BY CountyText");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region Titles        

        public void SaveTitles(AppTitles appTitles)
        {
            try
            {
                var titles = appTitles.TitleItems.Select(item => new Title {TitleId = item.TitleId, TitleText = item.TitleText}).ToList();

                _dbConn.InsertAll(titles, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool HasTitles()
        {
            try
            {
                return _dbConn.Table<Title>().Any();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public List<Title> GetTitles()
        {
            try
            {
                // Without ORDER BY, rows come back in whatever order SQLite returns them.
                return _dbConn.Query<Title>("SELECT * FROM Title");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region RegistrationItems        

        /// <summary>
        /// Uses the same 0/1 flag rule as the other Save methods: a value of 1 gives true, any
        /// other value gives false.
        /// </summary>
        public void SaveRegistrationItems(AppRegistration appRegistration)
        {
            try
            {
                var registrationItems = appRegistration.RegistrationItems.Select(item => new RegistrationItem
                {
                    ItemID = item.ItemID,
                    PageNo = item.PageNo,
                    IsRequired = item.IsRequired == 1,
                    Validate = item.Validate == 1
                }).ToList();

                _dbConn.InsertAll(registrationItems, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool HasRegistrationItems()
        {
            try
            {
                return _dbConn.Table<RegistrationItem>().Any();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public List<RegistrationItem> GetRegistrationItems()
        {
            try
            {
                return _dbConn.Query<RegistrationItem>("SELECT * FROM RegistrationItem ");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// sqlite-net stores bools as integers, so Validate = 1 selects rows saved as true. Rows
        /// with PageNo 0 are excluded here and in the other filtered registration and profile
        /// queries.
        /// </summary>
        public List<RegistrationItem> GetRegistrationItemsForValidation()
        {
            try
            {
                return _dbConn.Query<RegistrationItem>("SELECT * FROM RegistrationItem WHERE Validate = 1 AND PageNo != 0 ");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public List<RegistrationItem> GetRegistrationRequiredItems()
        {
            try
            {
                // Same filter as GetRegistrationItemsForValidation, but on IsRequired instead of
                // Validate.
                return _dbConn.Query<RegistrationItem>("SELECT * FROM RegistrationItem WHERE IsRequired = 1 AND PageNo != 0 ");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region ProfileItems        

        /// <summary>
        /// Same mapping and flag rule as SaveRegistrationItems, written to the profile table.
        /// </summary>
        public void SaveProfileItems(AppProfile appProfile)
        {
            try
            {
                var profileItems = appProfile.ProfileItems.Select(item => new ProfileItem
                {
                    ItemID = item.ItemID,
                    PageNo = item.PageNo,
                    IsRequired = item.IsRequired == 1,
                    Validate = item.Validate == 1
                }).ToList();

                _dbConn.InsertAll(profileItems, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool HasProfileItems()
        {
            try
            {
                return _dbConn.Table<ProfileItem>().Any();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public List<ProfileItem> GetProfileItems()
        {
            try
            {
                return _dbConn.Query<ProfileItem>("SELECT * FROM ProfileItem ");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public List<ProfileItem> GetProfileItemsForValidation()
        {
            try
            {
                // Only rows to validate that sit on a non-zero page are returned.
                return _dbConn.Query<ProfileItem>("SELECT * FROM ProfileItem WHERE Validate = 1 AND PageNo != 0 ");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public List<ProfileItem> GetProfileRequiredItems()
        {
            try
            {
                return _dbConn.Query<ProfileItem>("SELECT * FROM ProfileItem WHERE IsRequired = 1 AND PageNo != 0 ");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the PageNo of the first profile item with ItemID 15 on a non-zero page, or 0
        /// when there is none. Because the query excludes PageNo 0, a result of 0 can only mean no
        /// match. For example, a row with ItemID 15 and PageNo 2 gives 2, while a row with PageNo 0
        /// alone gives 0.
        /// </summary>
        public int GetProfilePageWithMobile()
        {
            try
            {
                var pageNo = 0;
                var result = _dbConn.Query<ProfileItem>("SELECT * FROM ProfileItem Where ItemID = 15 AND PageNo != 0 ").FirstOrDefault();

                if (result != null)
                {
                    pageNo = result.PageNo;
                }

                return pageNo;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region Stores        

        /// <summary>
        /// Replaces the stored stores with the given list rather than adding to them. The delete
        /// runs only when GetStores finds rows, and the new list is then inserted in one
        /// transaction. An empty list leaves the table empty.
        /// </summary>
        public void SaveStores(List<Store> stores)
        {
            try
            {
                var prevStores = GetStores();
                if (prevStores != null && prevStores.Count > 0)
                {
                    _dbConn.DeleteAll<Store>();
                }

                _dbConn.InsertAll(stores, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public List<Store> GetStores()
        {
            try
            {
                // Returns an empty list, not null, when no stores are saved.
                return _dbConn.Query<Store>("SELECT * FROM Store");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        /// <summary>
        /// Closes the shared connection. After this, every other method here fails, so the instance
        /// cannot be reused.
        /// </summary>
        public void Dispose()
        {
            _dbConn.Dispose();
        }
    }
}
