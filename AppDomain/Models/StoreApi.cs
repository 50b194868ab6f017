/*
 * Shapes a store as the API returns it. Unlike Store it has no AddressLine3, which Store.GetStore
 * builds from PostCode and ContactNumber, while AddressLine2 is reshaped there with the county and
 * country.
 */
namespace AppDomain.Models
{
    public class StoreApi
    {
        public int StoreId { get; set; }
        public string StoreName { get; set; }
        public string StoreDisplayName { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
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
    }
}
