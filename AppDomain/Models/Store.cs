/*
 * Holds one store for display and converts API store records into it. GetStores sorts the API
 * records by StoreDisplayName and maps each one through GetStore. GetStore trims and joins address
 * parts into three display lines and falls back to StoreName when no display name is given. Both
 * methods log a failure and return null rather than throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppDomain.Helpers;

namespace AppDomain.Models
{
    public class Store
    {
        public int StoreId { get; set; }
        public string StoreName { get; set; }
        public string StoreDisplayName { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string AddressLine3 { get; set; }
        public string PostCode { get; set; }
        public int CountyId { get; set; }
        public string CountyName { get; set; }
        public int CountryId { get; set; }
        public string CountryName { get; set; }
        public string OpeningHours { get; set; }
        public string StoreComments { get; set; }
        public string ContactNumber { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public Store()
        {
        }

        /// <summary>
        /// A null store or any other exception is logged and gives null, which GetStores then
        /// skips.
        /// </summary>
        public Store GetStore(StoreApi store)
        {
            try
            {
                // Address Stuff
                string storeCounty = string.IsNullOrEmpty(store.CountyName) ? "" : store.CountyName.Trim() + " - ";
                // With the county and CountryName, AddressLine2 forms display line 2, e.g.
                // "Main St - Kent - UK".
                string addressLine2 = string.IsNullOrEmpty(store.AddressLine2) ? "" : store.AddressLine2.Trim() + " - ";
                // Each part carries its own trailing separator only when it is present, so empty
                // parts leave no stray dashes or commas. CountryName and ContactNumber are
                // appended without a separator, and a null one adds nothing.
                string postCode = string.IsNullOrEmpty(store.PostCode) ? "" : store.PostCode.Trim() + ", ";

                // AddressLine3 joins postcode and number, so PostCode "P" with ContactNumber "N"
                // gives "P, N", and a blank postcode leaves just "N".
                return new Store()
                {
                    StoreId = store.StoreId,
                    StoreName = store.StoreName,
                    StoreDisplayName = string.IsNullOrEmpty(store.StoreDisplayName) ? store.StoreName : store.StoreDisplayName,
                    AddressLine1 = string.IsNullOrEmpty(store.AddressLine1) ? "" : store.AddressLine1.Trim(),
                    AddressLine2 = addressLine2 + storeCounty + store.CountryName,
                    AddressLine3 = postCode + store.ContactNumber,
                    PostCode = store.PostCode,
                    CountyId = store.CountyId,
                    CountyName = store.CountyName,
                    CountryId = store.CountryId,
                    CountryName = store.CountryName,
                    OpeningHours = store.OpeningHours,
                    StoreComments = store.StoreComments,
                    ContactNumber = store.ContactNumber,
                    Latitude = store.Latitude,
                    Longitude = store.Longitude
                };
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
        }

        internal List<Store> GetStores(List<StoreApi> storesApi)
        {
            try
            {
                List<Store> output = new List<Store>();

                // Sorting uses the API's display name before the StoreName fallback, so records
                // with a null StoreDisplayName sort first even though they show StoreName.
                if (storesApi != null && storesApi.Count > 0)
                {
                    storesApi = storesApi.OrderBy(x => x.StoreDisplayName).ToList();
                }

                // A null storesApi skips the sort but fails here, and the catch then returns null
                // rather than an empty list.
                foreach (var store in storesApi)
                {
                    Store storeItem = GetStore(store);

                    if (storeItem != null)
                    {
                        output.Add(storeItem);
                    }
                }
                return output;
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
        }
    }
}
